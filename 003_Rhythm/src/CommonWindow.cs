/*
 * Shows one shared, scene-persistent message window with one or two buttons. LoadCallBack turns a
 * list of received entries into a dictionary keyed by type. Open looks an entry up by name, copies
 * it, finds the window under the current UI root, fades it in and shows the buttons for its mode.
 * A button press hides the window, records the choice in a static field and runs the matching
 * callback; pressing the first button of a window whose type is "CmnWinErr" then quits the
 * application. Until LoadCallBack has run, or for an unknown name, Open shows whatever data it
 * already holds, which starts as the built-in network-error entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class CommonWindow : MonoSingleton<CommonWindow>
{
	//! 表示データ
	public class ReceiveData
	{
		public string mode;
		public string type;
		public string head_str;
		public string body_str;
		public string btn1_str;
		public string btn2_str;
	}

	//! 内部表示データ
	public class Data
	{
		public MODE	mode;
		public string type;
		public string headStr;
		public string bodyStr;
		public string btn1Str;
		public string btn2Str;

		//Constractor
		public Data()
		{
			mode = MODE.BTN1;
			type = "CmnWinErr";
			headStr = "ネットワークエラー";
			bodyStr = "データが取得できません[br]アプリケーションを終了します";
			btn1Str = "はい";
			btn2Str = string.Empty;
		}

		//! Shallow copy
		public Data Clone()
		{
			// A shallow copy is enough because every field is an enum or a string. It lets
			// SetHeadStr and SetBodyStr change the shown text without altering the dictionary
			// entry.
			return (Data)this.MemberwiseClone();
		}
	}

	public delegate void CallBack();

	public enum MODE
	{
		NO = 0,
		BTN1,
		BTN2,
		MAX,
	}

	public enum DECIDE
	{
		NO = 0,
		BTN1,
		BTN2,
		MAX,
	}

	//! 展開先オブジェクト
	private GameObject	m_goWindow;
	private UILabel		m_head;
	private UILabel		m_body;
	/// <summary>
	/// m_btn is the centre button used in BTN1 mode; m_btn1 is the right button and m_btn2 the left
	/// button, both used in BTN2 mode.
	/// </summary>
	private UILabel		m_btn;
	private UILabel		m_btn1;
	private UILabel		m_btn2;

	//! CallBack
	private CallBack	m_btn1CallBack;
	private CallBack	m_btn2CallBack;

	//!アニメーション
	private TweenAlpha	m_anim;

	//!表示データ
	private Dictionary<string,Data>	m_dataDict;
	private	Data			m_data = new Data();

	//! 選択結果
	private static DECIDE m_decide = DECIDE.NO;

	/// <summary>
	/// The component is kept across scene loads, while the window itself is found again under each
	/// scene's UI root in GetGameObject.
	/// </summary>
	private void Awake()
	{
		base.Awake();

		// 破棄しないを設定
		Dorbetor.Scene.DontDestroyOnLoad(this.transform.gameObject);
	}

	//! Load
	public void Load()
	{
		if(m_dataDict == null)
		{
		}
	}

	//! Is Enable to open ?
	public bool isActive()
	{
		// Only checks for "UI Root (2D)", while GetGameObject also accepts "UI Root".
		return GameObject.Find("UI Root (2D)") != null;
	}

	//! 通信後コールバック
	public void LoadCallBack( List<CommonWindow.ReceiveData> _res)
	{
		m_dataDict = new Dictionary<string, Data>();
		for(int i = 0; i < _res.Count; i++)
		{
			Data addData = new Data();
			addData.type = _res[i].type;
			//	モードサーチ
			addData.mode = MODE.MAX;
			// The mode must equal an enum name such as "BTN2"; anything else leaves MAX, which
			// Open reports as a mode error.
			for(MODE index = MODE.NO; index < MODE.MAX; index++)
			{
				if(_res[i].mode.CompareTo(index.ToString()) == 0)
				{
					addData.mode = index;
					break;
				}
			}
			if(addData.mode == MODE.MAX)
			{
				Dorbetor.Log.e("Can't find mode. " + _res[i].mode);
			}
			addData.headStr = _res[i].head_str;
			// [br] markers become newlines here, and SetBodyStr does the same for text set later.
			addData.bodyStr = _res[i].body_str.Replace("[br]", "\n");
			addData.btn1Str = _res[i].btn1_str;
			addData.btn2Str = _res[i].btn2_str;
			// A duplicate type makes Dictionary.Add throw. Calling LoadCallBack again replaces the
			// whole dictionary.
			m_dataDict.Add(addData.type, addData);
			Dorbetor.Log.i("Add Common window :" + addData.type);
		}

		Dorbetor.Log.i("CommonWindow dictionary Loaded.");
	}

	//! 決定したかどうか
	public DECIDE GetDecide
	{
		get
		{
			return m_decide;
		}
	}

	//! Get Active Result
	public bool GetActive()
	{
		if(m_goWindow == null)
		{
			return false;
		}
		return m_goWindow.activeSelf;
	}

	//! 表示
	public void Open(	string _name, 
						CallBack _btn1CallBack = null, CallBack _btn2CallBack = null
					)
	{
		if(this == null)
		{
			return;
		}


		// An open window is closed as if its first button were pressed. This runs its old
		// callback, and quits if it is the error type, before the new callbacks are stored.
		if(GetActive() == true)
		{
			OnClickBtn1();
			Dorbetor.Log.i("CommonWindow is active. Force OnClick Btn1");
		}
		GetGameObject();

		//	データ取得
		if(m_dataDict == null)
		{
			Dorbetor.Log.e("Common window setting is not loaded.");
			//内部エラー
		}
		else if(m_dataDict.ContainsKey(_name) == false)
		{
			Dorbetor.Log.e("Can't find common window type.: " + _name);
			// 引数エラー
		}
		else
		{
			// When the dictionary is missing or lacks the name, m_data keeps the previous window's
			// data, or the network-error default on first use.
			m_data = m_dataDict[_name].Clone();
		}

		//	アニメーション
		if(m_anim)
		{
			// The old tween is removed before a new fade from 0 to 1 over 0.3 seconds is added.
			GameObject.Destroy(m_anim);
			m_anim = null;
		}
		SetTweenAlpha(m_goWindow, ref m_anim, 0.0f, 1.0f, 0.3f);

		//	入力
		SetHeadStr(m_data.headStr);
		SetBodyStr(m_data.bodyStr);
		// The centre button reuses btn1Str.
		m_btn.text = m_data.btn1Str;
		m_btn1.text = m_data.btn1Str;
		m_btn2.text = m_data.btn2Str;
		switch(m_data.mode)
		{

		case MODE.BTN1:
			m_btn.transform.parent.gameObject.SetActive(true);
			m_btn1.transform.parent.gameObject.SetActive(false);
			m_btn2.transform.parent.gameObject.SetActive(false);
			break;
		case MODE.BTN2:
			m_btn.transform.parent.gameObject.SetActive(false);
			m_btn1.transform.parent.gameObject.SetActive(true);
			m_btn2.transform.parent.gameObject.SetActive(true);
			break;
		// NO or MAX only logs, leaving the buttons as the last window set them.
		default:
			Dorbetor.Log.e("CommonWindow mode error. " + m_data.mode);
			break;
		}
		m_btn1CallBack = _btn1CallBack;
		m_btn2CallBack = _btn2CallBack;
		m_decide = DECIDE.NO;

		m_goWindow.SetActive(true);
	}

	//! サブヘッダーのセット
	public void SetHeadStr(string _str)
	{
		m_data.headStr = _str;
		m_head.text = m_data.headStr;
	}

	//! サブヘッダーの取得
	public string GetHeadStr()
	{
		return m_data.headStr;
	}

	//! ボディのセット
	public void SetBodyStr(string _str)
	{
		m_data.bodyStr = _str.Replace("[br]", "\n");
		m_body.text = m_data.bodyStr;
	}

	//! ボディの取得
	public string GetBodyStr()
	{
		return m_data.bodyStr;
	}

	//! BTN1 CallBack set
	public void SetBtn1CallBack(CallBack _callBack)
	{
		m_btn1CallBack = _callBack;
	}

	//! BTN2 CallBack set
	public void SetBtn2CallBack(CallBack _callBack)
	{
		m_btn2CallBack = _callBack;
	}

	public void OnClickBtn1()
	{
		m_decide = DECIDE.BTN1;
		Base.SafeDestroy<TweenAlpha>(ref m_anim);
		m_goWindow.SetActive(false);
		if(m_btn1CallBack != null)
		{
			m_btn1CallBack();
		}
		Dorbetor.Log.i("Cw OnClick Btn1");
		if(m_data.type.CompareTo("CmnWinErr") == 0)
		{
			Dorbetor.Log.e("CommonWindow error.");
			Application.Quit();
		}
	}

	public void OnClickBtn2()
	{
		m_decide = DECIDE.BTN2;
		Base.SafeDestroy<TweenAlpha>(ref m_anim);
		m_goWindow.SetActive(false);
		if(m_btn2CallBack != null)
		{
			m_btn2CallBack();
		}
		Dorbetor.Log.i("Cw OnClick Btn2");
	}

	//! オブジェクトの取得
	private void GetGameObject()
	{
		// Looked up on every Open so that the window under the current scene's UI root is used;
		// "UI Root" is the fallback.
		GameObject root = GameObject.Find("UI Root (2D)");
		if(root == null)
		{
			root = GameObject.Find("UI Root");
		}
		Transform parent = root.transform;
		Transform chTran = Utility.FindChild(parent, "MenuCommonWindow");
		m_goWindow = chTran.gameObject;

		Transform parentBtnC = chTran.SafeFind("BtnCenter").transform;
		Transform parentBtnR = chTran.SafeFind("BtnRight").transform;
		Transform parentBtnL = chTran.SafeFind("BtnLeft").transform;

		Transform target = null;
		target = chTran.SafeFind("HeadStr");
		m_head = target.GetSafeComponent<UILabel>();
		target = chTran.SafeFind("BodyStr");
		m_body = target.GetSafeComponent<UILabel>();
		target = parentBtnC.SafeFind("BtnCenterStr");
		m_btn = target.GetSafeComponent<UILabel>();
		target = parentBtnR.SafeFind("BtnRightStr");
		m_btn1 = target.GetSafeComponent<UILabel>();
		target = parentBtnL.SafeFind("BtnLeftStr");
		m_btn2 = target.GetSafeComponent<UILabel>();
	}

	//! Alpha
	private void SetTweenAlpha( GameObject _go, ref TweenAlpha _anim, float _from, float _to, float _dur = 0.5f)
	{
		// Any tween still held is destroyed before the new one is added with an ease-out curve.
		Base.SafeDestroy<TweenAlpha>(ref _anim);
		_anim = _go.AddComponent<TweenAlpha>();
		_anim.from		= _from;
		_anim.to		= _to;
		_anim.method	= UITweener.Method.EaseOut;
		_anim.duration	= _dur;
	}
}
