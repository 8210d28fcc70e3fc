/*
 * Animates a story result panel in up to three stages: the tension gauge counts up, then the heart
 * level, then the talk-point gauge. SetTension, SetHeart and SetTalkPoint record before and after
 * values, draw the starting state and together choose which stages run through animDispType, so
 * SetHeart, which assigns it, must come before SetTalkPoint, which adds to it. StartAnim starts
 * Update after a 0.5 s wait. Each later stage only advances once the previous stage's timer passes
 * 1.5 s.
 */
using UnityEngine;

public class StoryResultFrame : MonoBehaviour
{
    /// <summary>
    /// These map from animDispType, where a heart change adds 1 and gained talk points add 2; a
    /// heart change plus gained points gives 3, TensionHeartTalkPoint.
    /// </summary>
    public enum AnimDispType
    {
        TensionOnly,
        TensionHeart,
        TensionTalkPoint,
        TensionHeartTalkPoint,
    }


    //残りチケット
    public GageUVAction TensionGauge;
    public UILabel TensionCountNum;
    public GameObject TensionMax;
    public GameObject TensionEffect;
    public GameObject TensionGaugeEffect;
    public UITweener[] TensionTweeners;

    /// <summary>
    /// Seconds into the tension stage. The gauge reaches its target at 0.8 s because of the 1.25
    /// factor, and the stage counts as finished after 1.5 s.
    /// </summary>
    private float TensionAnimTime = 0;
    private int tension_before;
    private int tension_after;
    private int tension_count;

    /// <summary>
    /// Both defaults are replaced from master data in SetTension; usedTension is the amount of
    /// tension per count unit and is used as a divisor.
    /// </summary>
    private int maxTension = 500;
    private int usedTension = 100;

    //ハート更新
    public HeartGageCtrl HeartCtrl;
    public GameObject HeartEffect;
    public UITweener[] HeartTweeners;

    private float HeartAnimTime = 0;
    private int heart_before;
    private int heart_after;
    private int heart_lv;

    //体験ポイント更新
    private int animDispType;
    private float talkPointUpAnimTime = 0;
    private bool isStartTalkPointUpAnim = false;
    public TalkPointUpGageCtrl talkPointUpGageCtrl;

    //アニメ全体制御
    private bool m_bStartAnim = false;
    private float StartWaitTimer;


    // Update is called once per frame
    void Update()
    {
        if (m_bStartAnim)
        {
            float deltatime = Time.deltaTime;
            StartWaitTimer -= deltatime;
            // Nothing animates until the start wait has run out.
            if (StartWaitTimer < 0)
            {
                UpdateTensionAnim(deltatime);

                // Tension advances every frame after the wait. A later stage receives a zero delta
                // until the earlier stage's timer passes 1.5 s, so its display stays at the
                // starting value.
                switch (GetAnimDispType)
                {
                    case StoryResultFrame.AnimDispType.TensionOnly:
                        if (TensionAnimTime > 1.5f )
                        {
                            m_bStartAnim = false;
                        }
                        break;

                    case StoryResultFrame.AnimDispType.TensionHeart:
                        if (TensionAnimTime > 1.5f )
                        {
                            UpdateHeartAnim(deltatime);
                        }else
                        {
                            UpdateHeartAnim(0);
                        }

                        if (HeartAnimTime > 1.5f )
                        {
                            m_bStartAnim = false;
                        }
                        break;

                    case StoryResultFrame.AnimDispType.TensionTalkPoint:
                        if (TensionAnimTime > 1.5f )
                        {
                            // True until the talk-point animation has started, so StartAnimation
                            // is triggered once.
                            UpdateTalkPointAnim(deltatime, !isStartTalkPointUpAnim);
                        }
                        else
                        {
                            // A zero delta and false keep the timer frozen and the animation
                            // unstarted.
                            UpdateTalkPointAnim(0f, false);
                        }

                        if (talkPointUpAnimTime > 1.5f )
                        {
                            m_bStartAnim = false;
                        }
                        break;

                    case StoryResultFrame.AnimDispType.TensionHeartTalkPoint:
                        if (TensionAnimTime > 1.5f )
                        {
                            UpdateHeartAnim(deltatime);
                        }else
                        {
                            UpdateHeartAnim(0);
                        }

                        if (HeartAnimTime > 1.5f )
                        {
                            UpdateTalkPointAnim(deltatime, !isStartTalkPointUpAnim);
                        }
                        else
                        {
                            UpdateTalkPointAnim(0f, false);
                        }

                        if (talkPointUpAnimTime > 1.5f )
                        {
                            m_bStartAnim = false;
                        }
                        break;
                }
            }
        }
    }

    public void SetTension(int _before, int _after)
    {
        tension_before = _before;
        tension_after = _after;

        // Starting the timer at 1 gives a rate of 1.25, clamped to 1, so the gauge shows the after
        // value at once and the stage ends 0.5 s later.
        if (tension_before == tension_after)
        {
            //テンション数に変更がない場合はアニメなし
            TensionAnimTime = 1;
        }
        else
        {
            TensionAnimTime = 0;
        }

        int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
        int id = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
        MasterData.UserDataSystem userData = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, id);

        maxTension = userData.tension_limit;
        usedTension = userData.tension_used;

        // With usedTension 100 and a before value of 250, the count shows 2 and the gauge shows
        // 0.5.
        tension_count = tension_before / usedTension;
        TensionCountNum.text = tension_count.ToString();
        TensionGauge.Set((tension_before % usedTension) * (1f / usedTension));

        if (tension_before < maxTension)
        {
            TensionMax.SetActive(false);
        }
        else
        {
            TensionMax.SetActive(true);
        }
    }

    public void SetHeart(int _before, int _after)
    {
        heart_before = _before;
        heart_after = _after;

        // animDispType is assigned here rather than added to, so calling SetHeart after
        // SetTalkPoint drops the talk-point flag.
        if (heart_before == heart_after)
        {
            //ハート数に変更がない場合はアニメなし
            HeartAnimTime = 1;
            animDispType = 0;
        }
        else
        {
            HeartAnimTime = 0;
            animDispType = 1;
        }
        HeartCtrl.Set(heart_before);
        // Records the level at the before value, so the effect in UpdateHeartAnim fires only when
        // the level changes.
        heart_lv = HeartCtrl.Level;
    }

    private void UpdateTensionAnim(float _deltaTime)
    {
        TensionAnimTime += _deltaTime;
        // The rate reaches 1 at 0.8 s. At 0.4 s the rate is 0.5, so going from 100 to 300 gives
        // 200, which is a count of 2 with usedTension 100.
        float time_rate = Mathf.Clamp01((TensionAnimTime * 1.25f));

        float now_count = Mathf.Lerp((float)tension_before, (float)tension_after, time_rate);
        int now_i = (int)(now_count / usedTension);

        // The effect and tweens restart each time the whole-unit count changes, not on every
        // change of value.
        if (now_i != tension_count)
        {
            //カウント数が変われば
            TensionEffect.SetActive(true);
            TensionGaugeEffect.SetActive(true);

            foreach (var Tweener in TensionTweeners)
            {
                Tweener.ResetToBeginning();
                Tweener.PlayForward();
            }

            tension_count = now_i;

            // The max marker is shown only here, when a count change coincides with reaching
            // maxTension.
            if (now_count >= maxTension)
            {
                TensionMax.SetActive(true);
            }
        }

        TensionCountNum.text = tension_count.ToString();
        // The gauge shows the fractional remainder within the current unit.
        TensionGauge.Set((now_count % usedTension) * (1f / usedTension));
    }

    private void UpdateHeartAnim(float _deltaTime)
    {
        HeartAnimTime += _deltaTime;
        float time_rate = Mathf.Clamp01((HeartAnimTime * 1.25f));

        float now_count = Mathf.Lerp((float)heart_before, (float)heart_after, time_rate);
        HeartCtrl.Set((int)now_count);
        int level = HeartCtrl.Level;

        if (heart_lv != level)
        {
            //ハート数が変わればエフェクト
            HeartEffect.SetActive(true);
            foreach (UITweener Tweener in HeartTweeners)
            {
                Tweener.ResetToBeginning();
                Tweener.PlayForward();
            }

            heart_lv = level;
        }
    }

    public AnimDispType GetAnimDispType
    {
        get
        {
            return (AnimDispType)animDispType;
        }
    }

    public void SetTalkPoint(PlayerData.RevolTalkPointUpParam _param)
    {
        // Without a gauge, animDispType is left as it is and UpdateTalkPointAnim returns early.
        if(talkPointUpGageCtrl == null)
        {
            return;
        }
        talkPointUpGageCtrl.Init(_param, false);

        // Only GET_PONINT adds the talk-point stage. Otherwise the timer starts at 1, although
        // that stage is not part of the chosen type.
        if (_param.RevolStatus == PlayerData.REVOL_TALK_POINT_STATUS.GET_PONINT)
        {
            animDispType += 2;
        }
        else
        {
            talkPointUpAnimTime = 1;
        }
    }

    private void UpdateTalkPointAnim(float _deltaTime, bool _isStart)
    {
        if(talkPointUpGageCtrl == null)
        {
            return;
        }

        // Starts the gauge animation at most once until OnEnable resets the flag.
        if (isStartTalkPointUpAnim == false && _isStart)
        {
            talkPointUpGageCtrl.StartAnimation(true, false);
            isStartTalkPointUpAnim = _isStart;
        }
        talkPointUpAnimTime += _deltaTime;
    }

    /// <summary>
    /// The stage timers are not reset here; OnEnable resets them.
    /// </summary>
    public void StartAnim()
    {
        StartWaitTimer = 0.5f;
        m_bStartAnim = true;
    }

    /// <summary>
    /// Because the stage timers are zeroed here, values set by SetTension, SetHeart or SetTalkPoint
    /// before the object is enabled are lost, and those stages then animate from zero.
    /// </summary>
    void OnEnable()
    {
        TensionEffect.SetActive(false);
        if (HeartEffect != null)
        {
            HeartEffect.SetActive(false);
        }

        TensionAnimTime = 0;
        HeartAnimTime = 0;
        StartWaitTimer = 0.5f;
        talkPointUpAnimTime = 0;
        isStartTalkPointUpAnim = false;
    }
}
