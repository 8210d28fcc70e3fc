/*
 * Shared frame-level helpers: scene-hierarchy lookups and attaching objects, NGUI sprite swapping
 * and resizing, digit counting, vector angles and directions, a frame-rate factor, and
 * single-pointer tap tracking. Each Update call refreshes the frame factor and, unless taps are
 * disabled, pushes a new TapData snapshot into a two-slot buffer. The IsTap, GetTapPoint and drag
 * queries all read that buffer, so they report what the most recent Update saw. SetTapInvalid and
 * ClearTapBuffer change the buffer directly between updates.
 */
using UnityEngine;

using System;
using System.Collections;

//--- 共通で使用する汎用処理
public class DorviTra : Singleton<DorviTra>
{
    public const float TGT_FPS = 60;

    /// <summary>
    /// Snapshot of the primary button or touch for one Update call. isTap stays true while the
    /// button is held, isTapTrigger is true only on the press frame, and isTapRelease is true only
    /// on the release frame.
    /// </summary>
    class TapData
    {
        public bool isTapDown;
        public bool isTapUp;
        public bool isTap;
        public bool isTapTrigger;
        public bool isTapRelease;
        public Vector3 tapPoint;
    }

    /// <summary>
    /// Number of snapshots the buffer is meant to hold: the previous frame and the current one.
    /// </summary>
    const int TAP_BUFF_MAX = 2;

    /// <summary>
    /// Frame-rate factor written by UpdateCountValue and read through GetCountValue.
    /// </summary>
    private float countValue = 0;

    /// <summary>
    /// Buffer indices. Index 1 is always the newest snapshot, because UpdateTapData appends at the
    /// end and drops index 0.
    /// </summary>
    private int TAP_NOW = 1;
    private int TAP_PREV = 0;

    /// <summary>
    /// Holds TapData objects. It starts empty and is filled by the first UpdateTapData call, so the
    /// tap queries need at least one Update call before they run.
    /// </summary>
    private ArrayList tapBuff = new ArrayList();
    /// <summary>
    /// While true, Update skips UpdateTapData, so the buffer keeps whatever SetTapInvalid left in
    /// it.
    /// </summary>
    private bool isTapInvalid = false;
    
    public enum DRAG_DIRECTION
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    /// <summary>
    /// Builds a slash-separated path by walking up through the parents. For example, a target
    /// "Hand" under "Arm" under root "Body" gives "Body/Arm/Hand".
    /// </summary>
    public string GetGameObjectPath(GameObject target_)
    {
        string path = target_.transform.name;

        Transform ts = target_.transform.parent;

        while (true)
        {
            if (ts == null)
            {
                break;
            }

            // Prepending each parent's name keeps the root first and the target last.
            path = ts.name + "/" + path;
            ts = ts.parent;
        }

        return path;
    }

    /// <summary>
    /// GetComponentsInChildren includes tgt_ itself, so a name_ equal to tgt_'s own name returns
    /// tgt_. Otherwise the first match in hierarchy order wins. Returns null when nothing matches.
    /// </summary>
    public GameObject GetChild(GameObject tgt_,string name_)
    {
        Transform[] tss = tgt_.GetComponentsInChildren<Transform>();

        foreach (Transform ts in tss)
        {
            if (ts.gameObject.name == name_)
            {
                return ts.gameObject;
            }
        }

        return null;
    }

    /// <summary>
    /// 指定したオブジェクトにアタッチする
    /// </summary>
    /// <param name="tgt_"></param>
    /// <param name="attachObj_"></param>
    /// <param name="name_"></param>
    public void AttachObj(GameObject tgt_, GameObject attachObj_,string name_)
    {
        // The child named name_ must exist under tgt_, because a null result would make
        // parentObj.transform throw.
        GameObject parentObj = GetChild(tgt_, name_);

        // The position comes from the named child, but the rotation comes from tgt_ itself.
        attachObj_.transform.position = parentObj.transform.position;
        attachObj_.transform.rotation = tgt_.transform.rotation;
        // The parent is assigned after the world position and rotation are set. Assigning
        // Transform.parent keeps the world pose, so the object ends up exactly at the child's
        // position.
        attachObj_.transform.parent = parentObj.transform;
    }

    public void AttachObj(GameObject tgt_, GameObject attachObj_)
    {
        // Snaps attachObj_ onto tgt_'s world position and rotation, then reparents it, so its
        // local offset becomes zero.
        attachObj_.transform.position = tgt_.transform.position;
        attachObj_.transform.rotation = tgt_.transform.rotation;
        attachObj_.transform.parent   = tgt_.transform;
    }

    public void AttachObj(GameObject tgt_, GameObject attachObj_, string name_, Vector3 pos_, Quaternion rot_)
    {
        GameObject parentObj = GetChild(tgt_, name_);
        
        // pos_ and rot_ are world values applied before reparenting, and reparenting keeps them as
        // world values.
        attachObj_.transform.position = pos_;
        attachObj_.transform.rotation  = rot_;
        attachObj_.transform.parent = parentObj.transform;
    }

    public void ChangeSpriteNGUI(UISprite spr_, string spriteName_)
    {
        // Setting the name first matters: GetAtlasSprite then returns the atlas data for the new
        // sprite, and the widget is resized to that sprite's native width and height.
        spr_.spriteName = spriteName_;

        UISpriteData spriteData = spr_.GetAtlasSprite();

        spr_.width = spriteData.width;
        spr_.height = spriteData.height;
    }

    /// <summary>
    /// Swaps only the sprite name and keeps the widget's current size. A null sprite is ignored.
    /// </summary>
    public void ChangeSpriteNGUINoFit(UISprite spr_, string spriteName_)
    {
        if (spr_ != null)
        {
            spr_.spriteName = spriteName_;
        }
    }

    public void SpriteUVScaleNGUI(UISprite spr_, Vector2 defSize_, float value_, bool isVertical_ = false)
    {
        if (!isVertical_)
        {
            // Scales the default width by value_ and clamps it to 0 through the full width. For
            // example, defSize_.x 200 with value_ 0.25 gives 50, value_ 1.5 gives 200, and a
            // negative value gives 0.
            int width = Mathf.Clamp((int)(defSize_.x * value_), 0, (int)defSize_.x);

            UISpriteData spriteData = spr_.GetAtlasSprite();

            // The width is also written into the UISpriteData returned by GetAtlasSprite, not only
            // onto the widget.
            spriteData.width = (int)width;
            spr_.width = width;
        }
        else
        {
            int height = Mathf.Clamp((int)(defSize_.y * value_), 0, (int)defSize_.y);

            UISpriteData spriteData = spr_.GetAtlasSprite();

            spriteData.height = (int)height;
            spr_.height = height;
        }
    }

    /// <summary>
    /// 指定した数字の桁数を取得
    /// </summary>
    /// <param name="num_"></param>
    /// <returns></returns>
    public int CalcDigitNum(int num_)
    {
        // Counts the divisions by 10 that leave a positive value, then adds one for the leading
        // digit. For example, 1234 gives 123, 12 and 1, so three counts plus one makes 4. Zero
        // gives 1.
        int countNum = 0;

        while (true)
        {
            num_ = num_ / 10;

            if (num_ > 0)
            {
                countNum++;
                continue;
            }

            break;
        }

        countNum++;

        return countNum;
    }

    /// <summary>
    /// ベクトルのクソ回転値を計算
    /// </summary>
    /// <param name="vec_"></param>
    /// <returns></returns>
    public float CalcVectorAngle(Vector3 vec_)
    {
        // Acos of x over the 2D length gives the angle from the +x axis in radians, between 0 and
        // pi, and the next line converts it to degrees.
        float angle = Mathf.Acos(vec_.x / Mathf.Sqrt(vec_.x * vec_.x + vec_.y * vec_.y));
        angle = angle * 180 / 3.14159265f;

        // Acos cannot tell upward from downward, so a negative y mirrors the angle into the
        // 180–360 range. For example, (1,-1) gives 45 and becomes 315.
        if (vec_.y < 0)
        {
            angle = 360 - angle;
        }

        return angle;
    }

    /// <summary>
    /// 経過値を更新
    /// </summary>
    private void UpdateCountValue()
    {
        // Time.deltaTime multiplied by 60 gives about 1.0 at 60 fps and about 2.0 at 30 fps, so
        // per-frame amounts scaled by it stay the same per second.
        countValue = Time.deltaTime * TGT_FPS;
    }

    /// <summary>
    /// 経過値を取得
    /// 経過値というのはフレームレート補正値
    /// </summary>
    /// <returns></returns>
    public float GetCountValue()
    {
        return countValue;
    }

    /// <summary>
    /// Builds the current frame's TapData from the mouse-button and touch state and appends it,
    /// dropping the oldest entry. Starting from an empty buffer, two blank entries are added first
    /// and one is then removed, leaving [blank, now], so the TAP_PREV and TAP_NOW indices are valid
    /// after the first call.
    /// </summary>
    private void UpdateTapData()
    {
        //初期化
        if (tapBuff.Count <= (TAP_BUFF_MAX - 1))
        {
            for (int i = 0; i < TAP_BUFF_MAX; i++)
            {
                tapBuff.Add(new TapData());
            }
        }

        TapData tapNow = new TapData();

        tapNow.isTapDown = Input.GetMouseButtonDown(0);

        tapNow.isTapUp = Input.GetMouseButtonUp(0);

        // A release wins over a press in the same frame: isTap becomes false and the point is
        // reset to zero.
        if (tapNow.isTapUp == true)
        {
            //離した瞬間
            tapNow.isTap = false;
            tapNow.isTapTrigger = false;
            tapNow.isTapRelease = true;

            tapNow.tapPoint     = Vector3.zero;
        }
        else
        {
            // On the press frame the point comes from the first touch on touch-capable devices, or
            // from the mouse otherwise. A touch device that reports no touches gives zero.
            if (tapNow.isTapDown == true)
            {
                //入った瞬間
                tapNow.isTap = true;
                tapNow.isTapTrigger = true;
                tapNow.isTapRelease = false;

                //タップ座標を取得
                if (Input.touchSupported)
                {
                    if (Input.touches.Length > 0)
                    {
                        tapNow.tapPoint = (Vector3)Input.touches[0].position;
                    }
                    else
                    {
                        tapNow.tapPoint = Vector3.zero;
                    }
                }
                else
                {
                    tapNow.tapPoint = Input.mousePosition;
                }
            }
            else
            {
                // On frames with no press or release, the held state carries over from the newest
                // snapshot, so isTap stays true from press until release.
                TapData tapPrev = (TapData)tapBuff[TAP_NOW];

                //通常時
                tapNow.isTap = tapPrev.isTap;

                tapNow.isTapTrigger = false;
                tapNow.isTapRelease = false;

                //タップ座標を取得
                if (Input.touchSupported)
                {
                    if (Input.touches.Length > 0)
                    {
                        tapNow.tapPoint = (Vector3)Input.touches[0].position;
                    }
                    else
                    {
                        // With no active touch, the last known point is kept, so the previous and
                        // current points match and the drag queries report NONE.
                        tapNow.tapPoint = tapPrev.tapPoint;
                    }
                }
                else
                {
                    tapNow.tapPoint = Input.mousePosition;
                }
            }
        }

        // Keeps the buffer at two entries by removing index 0 and appending, so the entry at
        // TAP_NOW becomes TAP_PREV on the next call.
        if (tapBuff.Count < 2)
        {
            tapBuff.Add(tapNow);
        }
        else
        {
            tapBuff.RemoveAt(0);
            tapBuff.Add(tapNow);
        }
    }

    public void ClearTapBuffer()
    {
        // Replaces the buffer with an empty list. The next UpdateTapData call refills it with
        // blank entries before adding the new snapshot.
        tapBuff = new ArrayList();
    }

    public bool IsTap()
    {
        // Reads the newest snapshot at index TAP_NOW.
        return ((TapData)tapBuff[TAP_NOW]).isTap;
    }

    public bool IsTapTrigger()
    {
        return ((TapData)tapBuff[TAP_NOW]).isTapTrigger;
    }

    public bool IsTapRelease()
    {
        return ((TapData)tapBuff[TAP_NOW]).isTapRelease;
    }

    public Vector3 GetTapPoint()
    {
        return ((TapData)tapBuff[TAP_NOW]).tapPoint;
    }


    public Vector3 GetPrevTapPoint()
    {
        return ((TapData)tapBuff[TAP_PREV]).tapPoint;
    }

    /// <summary>
    /// Compares the newest and previous tap points. Movement shorter than range_ gives NONE;
    /// otherwise only the sign of the x change decides. Comparing squared lengths avoids a square
    /// root: with range_ 10, a move of (6,8) has sqrMagnitude 100, which is not below 100, so it
    /// counts as a drag.
    /// </summary>
    public DRAG_DIRECTION GetDragDirectionLR(float range_)
    {
        if (tapBuff.Count <= 1)
        {
            return DRAG_DIRECTION.NONE;
        }

        Vector3 pos = GetTapPoint();

        Vector3 prevPos = GetPrevTapPoint();

        float sqr = (pos - prevPos).sqrMagnitude;

        if (sqr < range_ * range_)
        {
            return DRAG_DIRECTION.NONE;
        }

        // Equal x values fall through to RIGHT.
        if (pos.x < prevPos.x)
        {
            return DRAG_DIRECTION.LEFT;
        }
        else
        {
            return DRAG_DIRECTION.RIGHT;
        }

    }

    /// <summary>
    /// Same distance test as GetDragDirectionLR, but decided by the y change. Equal y values give
    /// UP.
    /// </summary>
    public DRAG_DIRECTION GetDragDirectionUD(float range_)
    {
        if (tapBuff.Count <= 1)
        {
            return DRAG_DIRECTION.NONE;
        }

        Vector3 pos = GetTapPoint();

        Vector3 prevPos = GetPrevTapPoint();

        float sqr = (pos - prevPos).sqrMagnitude;

        if (sqr < range_ * range_)
        {
            return DRAG_DIRECTION.NONE;
        }

        if (pos.y < prevPos.y)
        {
            return DRAG_DIRECTION.DOWN;
        }
        else
        {
            return DRAG_DIRECTION.UP;
        }
    }

    /// <summary>
    /// 取得したベクトルを上下左右のどの方向に向いているか取得
    /// </summary>
    /// <param name="delta_"></param>
    /// <returns></returns>
    public DRAG_DIRECTION GetVectorDirection(Vector3 delta_)
    {
        // Uses the same 0–360 degree angle as CalcVectorAngle, then splits the circle into
        // 90-degree sectors centred on 90, 180, 270 and 0, which return DOWN, LEFT, UP and RIGHT
        // in that order. For example, (-1,0) gives 180, which returns LEFT.
        float angle = Mathf.Acos(delta_.x / Mathf.Sqrt(delta_.x * delta_.x + delta_.y * delta_.y));
        angle = angle * 180 / 3.14159265f;

        if (delta_.y < 0)
        {
            angle = 360 - angle;
        }

        // Every lower bound is inclusive. Angles of 315 and above, and angles below 45, fall to
        // the final else and return RIGHT.
        if (angle >= 45 && angle < 135)
        {
            return DRAG_DIRECTION.DOWN;
        }
        else if (angle >= 135 && angle < 225)
        {
            return DRAG_DIRECTION.LEFT;
        }
        else if (angle >= 225 && angle < 315)
        {
            return DRAG_DIRECTION.UP;
        }
        else
        {
            return DRAG_DIRECTION.RIGHT;
        }
    }

    /// <summary>
    /// タップ判定を制御する
    /// </summary>
    /// <param name="flag_"></param>
    public void SetTapInvalid(bool flag_)
    {
        // Disabling taps also shifts a blank TapData into the newest slot, so IsTap, IsTapTrigger
        // and IsTapRelease return false right away instead of repeating the last frame.
        isTapInvalid = flag_;

        if (isTapInvalid == true)
        {
            if (tapBuff.Count > 0)
            {
                tapBuff.RemoveAt(0);
            }

            // After RemoveAt(0), a two-entry buffer becomes [previous newest, blank].
            tapBuff.Add(new TapData());
        }
    }

    public Color Color(int r_, int g_, int b_, int a_)
    {
        // Scales each 0–255 integer channel by the same constant, so 255 gives about 1.0 and 0
        // gives 0.
        return new Color(0.003921569f * r_, 0.003921569f * g_, 0.003921569f * b_, 0.003921569f * a_);
    }

    public void Update()
    {
        // The tap buffer is frozen while taps are disabled, but the frame factor below is
        // refreshed on every call.
        if (isTapInvalid == false)
        {
            UpdateTapData();
        }

        UpdateCountValue();
    }
}
