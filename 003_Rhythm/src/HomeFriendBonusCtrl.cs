/*
 * Shows a modal reporting the login bonus help count and gacha point reward. It opens with
 * TweenScale group 0, then group 1, and closes in reverse order. m_isWorking blocks OnClickClose
 * until 0.1 s after the opening ends; after closing and another 0.1 s, the callback runs and the
 * object deactivates.
 */
using UnityEngine;

public class HomeFriendBonusCtrl : SystemCtrlBase
{
	EventDelegate.Callback	m_callback;
	HashGeneric				m_tweenerList;
	bool					m_isWorking;
	float					m_time;

	/// <summary>
	/// 表示
	/// </summary>
	public void Open( EventDelegate.Callback cb_ )
	{
		this.gameObject.SetActive( true );

		m_callback		= cb_;
		m_tweenerList	= new HashGeneric();

		TweenScale[] tweeners = this.transform.GetComponentsInChildren<TweenScale>();

		foreach( var t in tweeners )
		{
			m_tweenerList.Add( t.tweenGroup, t );
		}

		// Uses NGUI colour tags: the counts appear in red inside black text, and [-] ends the
		// colour.
		this.transform.SafeFind( "Base/MsgLabel" ).GetSafeComponent<UILabel>().text = "[000000]ほかの劇場で[FF0000]" + UserStatus.GetInstance().loginBonus.musicalHelpNum + "回[000000]友情出演しました！[-]";
		this.transform.SafeFind( "Base/Msg2Label" ).GetSafeComponent<UILabel>().text = "[000000]報酬としてガチャpt[FF0000]x" + UserStatus.GetInstance().loginBonus.musicalHelpPoint + "[000000]を直接付与しました。[-]";

		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 0 ).onFinished, OnFinishedOpenStep0 );

		// Unlike the news modal, the opening starts at once instead of after a texture load.
		m_tweenerList.Get<TweenScale>( 0 ).PlayForward();

		m_isWorking = true;
	}


	/// <summary>
	/// 展開完了コールバック.
	/// </summary>
	private void OnFinishedOpenStep0()
	{
		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 1 ).onFinished, OnFinishedOpenStep1 );

		m_tweenerList.Get<TweenScale>( 1 ).PlayForward();
	}

	/// <summary>
	/// 展開完了コールバック.
	/// </summary>
	private void OnFinishedOpenStep1()
	{
		m_tweenerList.Get<TweenScale>( 0 ).onFinished.Clear();
		m_tweenerList.Get<TweenScale>( 1 ).onFinished.Clear();


		AddTask( UpdateClearDelay );
	}

	/// <summary>
	/// 操作不可タイムアウトタスク.
	/// </summary>
	private bool UpdateClearDelay( object value_ )
	{
		m_time += Time.deltaTime;

		// Input stays blocked until frame times add up to 0.1 s.
		if( m_time < 0.1f ){
			return false;
		}
		m_time		= 0f;
		m_isWorking = false;

		return true;
	}

	/// <summary>
	/// 閉じるボタンクリック時のコールバック.
	/// </summary>
	public void	OnClickClose()
	{
		if( m_isWorking )
		{
			return;
		}

		m_isWorking = true;

		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 1 ).onFinished, OnFinishedCloseStep0 );
		m_tweenerList.Get<TweenScale>( 1 ).PlayReverse();
	}

	/// <summary>
	/// モーダル完了コールバック.
	/// </summary>
	private void OnFinishedCloseStep0()
	{
		EventDelegate.Set( m_tweenerList.Get<TweenScale>( 0 ).onFinished, OnFinishedCloseStep1 );
		m_tweenerList.Get<TweenScale>( 0 ).PlayReverse();
	}

	/// <summary>
	/// モーダル完了コールバック.
	/// </summary>
	private void OnFinishedCloseStep1()
	{
		AddTask( UpdateClearDelayFinish );
	}

	/// <summary>
	/// 操作不可タイムアウトタスク.
	/// </summary>
	private bool UpdateClearDelayFinish( object value_ )
	{
		m_time += Time.deltaTime;

		if( m_time < 0.1f ){
			return false;
		}
		m_time = 0f;

		m_isWorking = false;
		// m_callback is invoked without a null check, so Open must be given a callback.
		m_callback();
		this.gameObject.SetActive( false );

		return true;
	}
}
