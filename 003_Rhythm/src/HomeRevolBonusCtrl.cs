/*
 * Opens and closes a talk-point notice using the same two-stage TweenScale open/close sequence,
 * m_isWorking guard and 0.1 s delays as the premium bonus dialog. Open refreshes the login revol
 * data when its status is not NONE, then chooses the body text from that status and adds a
 * campaign line above it when the campaign flag is set. Closing ends by calling the callback given
 * to Open and hiding the dialog.
 */
using UnityEngine;

public class HomeRevolBonusCtrl : SystemCtrlBase
{
	//クリック時のデリゲート参照用

	EventDelegate.Callback m_callback;
	/// <summary>
	/// TweenScale children keyed by tweenGroup; groups 0 and 1 are played in turn.
	/// </summary>
	HashGeneric m_tweenerList;
	/// <summary>
	/// Set from Open until the open delay ends, and from a close click until the close finishes;
	/// while set, close clicks are ignored.
	/// </summary>
	bool       m_isWorking = false;
	float      m_time = 0f;


	public UILabel titleText;
	public UILabel revolText;

	public void Open(EventDelegate.Callback cb_)
	{
		gameObject.SetActive(true);
		m_callback = cb_;

		// 子供のTweenを取得
		m_tweenerList = new HashGeneric();
		var tweenList =	transform.GetComponentsInChildren<TweenScale>();
		foreach(var tw in tweenList)
		{
			m_tweenerList.Add(tw.tweenGroup, tw);
		}


		//ラベル情報の書き換え
		string tmpText = string.Empty;

		// The revol data is refreshed before the switch reads the status, so the message reflects
		// the refreshed values.
		if(Singleton<UserStatus>.GetInstance().loginBonus.LoginRevolStatus != PlayerData.REVOL_TALK_POINT_STATUS.NONE)
		{
			//更新して再設定
			Singleton<UserStatus>.GetInstance().loginBonus.cardRevolData.UpdateRevolParam();
		}

		// NONE and any status not listed leave tmpText empty, and the body label is cleared.
		switch(Singleton<UserStatus>.GetInstance().loginBonus.LoginRevolStatus)
		{
			default://NONEとか

				break;
			case PlayerData.REVOL_TALK_POINT_STATUS.GET_PONINT://ptが入った時

				tmpText = "[000000]プライベートモードの設定効果により、\nトークptを獲得しました。[-]";
				break;

			case PlayerData.REVOL_TALK_POINT_STATUS.BEFORE_MAX:

				tmpText = "[000000]トークptのゲージがロックされているため、\nこれ以上トークptを貯められません。\nロックを解除するには、\n該当キャストを覚醒させてください。[-]";
				break;

			case PlayerData.REVOL_TALK_POINT_STATUS.POINT_MAX:

				tmpText = "[000000]トークptが最大値に達しているため、\nこれ以上トークptを貯められません。\n該当キャストをスター覚醒させるか、\nキャストを変更してください。[-]";
				break;

			case PlayerData.REVOL_TALK_POINT_STATUS.COMPLETION:

				tmpText = "[000000]該当キャストがスター覚醒しているため、\nこれ以上トークptを貯められません。[-]";
				break;

		}


		titleText.text = "トークpt獲得";

		if(!string.IsNullOrEmpty(tmpText))
		{
			// Any non-zero campaign flag adds a red campaign line in front of the status text; it
			// is never shown on its own.
			if(Singleton<UserStatus>.GetInstance().loginBonus.loginRevolCampaignFlag != 0)
			{
				revolText.text = "[ff0000]【キャンペーンにつき効果UP中!!】[-]\n" + tmpText;
			}
			else
			{
				revolText.text = tmpText;
			}
		}
		else
		{
			revolText.text = string.Empty;
		}

		EventDelegate.Set(m_tweenerList.Get<TweenScale>(0).onFinished, OnFinishedOpenStep0);
		m_tweenerList.Get<TweenScale>(0).PlayForward();

		m_isWorking = true;

	}


	void OnFinishedOpenStep0()
	{
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(1).onFinished, OnFinishedOpenStep1);
		m_tweenerList.Get<TweenScale>(1).PlayForward();
	}

	void OnFinishedOpenStep1()
	{
		// The finish handlers are cleared so that later tween completions cannot restart the open
		// sequence.
		m_tweenerList.Get<TweenScale>(0).onFinished.Clear();
		m_tweenerList.Get<TweenScale>(1).onFinished.Clear();

		AddTask(UpdateClearDelay);
	}

	bool UpdateClearDelay(object value_)
	{
		m_time += Time.deltaTime;
		if(m_time < 0.1f)
		{
			return false;
		}

		m_time = 0f;
		m_isWorking = false;

		//やったもの勝ちなので、もういっかい押せるよーにしておく
		return true;
	}


	//リストボタン用-----------
	//画角の外側に設置
	public void OnClickClose()
	{
		//すでに何かやっている場合は何もしない。
		if(m_isWorking==true)return;

		m_isWorking = true;
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(1).onFinished, OnFinishedCloseStep0);
		// Closing plays group 1 in reverse, then group 0.
		m_tweenerList.Get<TweenScale>(1).PlayReverse();
	}
	void OnFinishedCloseStep0()
	{
		EventDelegate.Set(m_tweenerList.Get<TweenScale>(0).onFinished, OnFinishedCloseStep1);
		m_tweenerList.Get<TweenScale>(0).PlayReverse();
	}
	void OnFinishedCloseStep1()
	{
		AddTask(UpdateClearDelayFinish);
	}

	bool UpdateClearDelayFinish(object value_)
	{
		m_time += Time.deltaTime;
		if(m_time < 0.1f)
		{
			return false;
		}

		m_time = 0f;



		m_isWorking = false;
		// Unlike the premium dialog, nothing is cloned, so no objects are destroyed here.
		m_callback.Invoke();
		gameObject.SetActive(false);
		return true;
	}
}
