using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シーンのコントローラーの基底クラス。
/// シーンを直接起動した時（Boot を経由していない時）はテストログインしてブート処理を行い、
/// その後シーン処理へ進む。
///   ブート : OnInitBoot → OnRequestBoot → (通信待ち) → OnFinishedRequestBoot
///   シーン : OnInitScene → OnRequestScene → (通信待ち) → OnFinishedRequestScene
///   メイン : StartSceneMain でシーンのメイン階層が起動し、以降毎フレーム OnUpdateScene
/// シーン共通のガード（フェード・入力ガードマスク・通信中表示）もここが持つ。
/// </summary>
public class SceneCtrlBase : SystemCtrlBase
{
	private enum STEP
	{
		LOGIN,			// テストログイン待ち
		INIT_BOOT,		// ブート初期化・リクエスト
		WAIT_BOOT,		// ブートの通信待ち
		INIT_SCENE,		// シーン初期化・リクエスト
		WAIT_SCENE,		// シーンの通信待ち
		WAIT_MAIN,		// StartSceneMain 待ち
		MAIN,			// メイン更新
		END,			// 更新終了
	}

	/// テストログイン（シーン単体起動）
	public bool isTestLogin = false;

	/// シーンのメイン階層（StartSceneMain まで非アクティブ）
	public Transform sceneMain = null;

	private STEP m_step = STEP.LOGIN;
	private bool m_isStartSceneMain = false;

	// ガード
	private UITexture m_guardFade = null;
	private UITexture m_guardMask = null;
	private GameObject m_connecting = null;
	private HashSet<string> m_guardMaskKeys = new HashSet<string>();
	private float m_fadeFrom;
	private float m_fadeTo;
	private float m_fadeTime;
	private float m_fadeTimer;
	private bool m_isFading = false;
	private List<EventDelegate.Callback> m_fadeCallbacks = new List<EventDelegate.Callback>();

	public Transform SceneMain
	{
		get { return sceneMain; }
	}

	//---------------------------------------------
	// 派生クラスで修正を行う関数
	//---------------------------------------------
	protected virtual void OnAwake() {}
	protected virtual void OnInitBoot() {}
	protected virtual void OnRequestBoot() {}
	protected virtual void OnFinishedRequestBoot() {}
	protected virtual void OnInitScene() {}
	protected virtual void OnRequestScene() {}
	protected virtual void OnFinishedRequestScene() {}

	/// <returns>true でメイン更新を終える</returns>
	protected virtual bool OnUpdateScene()
	{
		return false;
	}

	//---------------------------------------------
	// 処理
	//---------------------------------------------
	private void Awake()
	{
		SetController(this);

		if (sceneMain == null)
		{
			sceneMain = transform.Find("SceneMain");
		}
		if (sceneMain == null)
		{
			sceneMain = new GameObject("SceneMain").transform;
			sceneMain.parent = transform;
		}
		// The main tree sleeps until StartSceneMain, so its Awake sees the data the scene requests
		// have brought.
		sceneMain.gameObject.SetActive(false);

		// Boot has started the session when the game came up through Boot and Title; without it
		// the scene was started on its own and logs in and loads its data itself.
		if (!Boot.isDoneInit())
		{
			isTestLogin = true;
		}
		if (isTestLogin)
		{
			Singleton<ValreTo>.GetInstance().TestLogin();
			m_step = STEP.LOGIN;
		}
		else
		{
			m_step = STEP.INIT_SCENE;
		}

		OnAwake();
	}

	private void Update()
	{
		UpdateGuardFade();

		switch (m_step)
		{
		case STEP.LOGIN:
			// The session key arrives with a login and with a new account alike.
			if (Singleton<UserStatus>.GetInstance().sKey != null)
			{
				// As Title does on the way through Boot: the player detail a boot phase asks for
				// waits for the player state.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
				m_step = STEP.INIT_BOOT;
			}
			break;
		case STEP.INIT_BOOT:
			OnInitBoot();
			OnRequestBoot();
			m_step = STEP.WAIT_BOOT;
			break;
		case STEP.WAIT_BOOT:
			if (!IsRequesting())
			{
				OnFinishedRequestBoot();
				m_step = STEP.INIT_SCENE;
			}
			break;
		case STEP.INIT_SCENE:
			OnInitScene();
			OnRequestScene();
			m_step = STEP.WAIT_SCENE;
			break;
		case STEP.WAIT_SCENE:
			if (!IsRequesting())
			{
				// Set before the call: the scene may start its main part from inside it.
				m_step = STEP.WAIT_MAIN;
				OnFinishedRequestScene();
			}
			break;
		case STEP.WAIT_MAIN:
			if (m_isStartSceneMain)
			{
				m_step = STEP.MAIN;
			}
			// The update runs from the frame after the scene requests: a scene may start its main part from it (FriendTheatre).
			else if (OnUpdateScene())
			{
				m_step = STEP.END;
			}
			break;
		case STEP.MAIN:
			if (OnUpdateScene())
			{
				m_step = STEP.END;
			}
			break;
		}
	}

	private bool IsRequesting()
	{
		return MonoSingleton<RequestManager>.GetInstance().GetIsRequesting();
	}

	/// <summary>
	/// Wakes the main tree; OnUpdateScene runs every frame from the frame after the scene requests
	/// have finished.
	/// </summary>
	protected void StartSceneMain()
	{
		m_isStartSceneMain = true;
		sceneMain.gameObject.SetActive(true);
	}

	/// <summary>
	/// Runs the routine on this controller, with the controller as its value, and calls finished
	/// when it ends.
	/// </summary>
	protected void Coroutine(Func<object, IEnumerator> routine, EventDelegate.Callback finished)
	{
		StartCoroutine(RunCoroutine(routine(this), finished));
	}

	private IEnumerator RunCoroutine(IEnumerator routine, EventDelegate.Callback finished)
	{
		yield return StartCoroutine(routine);
		if (finished != null)
		{
			finished();
		}
	}

	//---------------------------------------------
	// ガード
	//---------------------------------------------
	private UITexture CreateLayer(string name, int depth)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = transform;
		UITexture layer = obj.AddComponent<UITexture>();
		layer.depth = depth;
		obj.SetActive(false);
		return layer;
	}

	/// <summary>
	/// Covers the screen at once with the colour at the given alpha.
	/// </summary>
	public void SetGuardFadeColor(Color color, float alpha)
	{
		if (m_guardFade == null)
		{
			m_guardFade = CreateLayer("GuardFadeLayer", 10000);
		}
		m_isFading = false;
		m_guardFade.color = color;
		m_guardFade.alpha = alpha;
		m_guardFade.gameObject.SetActive(alpha > 0f);
	}

	/// <summary>
	/// Fades the cover from its alpha now to the given one over time seconds; a cover faded to
	/// nothing is taken away. A fade cut short by a new one hands its callback on: each is called
	/// when the last fade ends.
	/// </summary>
	public void StartGuardFade(Color color, float alpha, float time, EventDelegate.Callback callback)
	{
		float from = (m_guardFade != null && m_guardFade.gameObject.activeSelf) ? m_guardFade.alpha : 0f;
		SetGuardFadeColor(color, from);
		m_guardFade.gameObject.SetActive(true);
		m_fadeFrom = from;
		m_fadeTo = alpha;
		m_fadeTime = time;
		m_fadeTimer = 0f;
		if (callback != null)
		{
			m_fadeCallbacks.Add(callback);
		}
		m_isFading = true;
		UpdateGuardFade();
	}

	private void UpdateGuardFade()
	{
		if (!m_isFading)
		{
			return;
		}
		m_fadeTimer += Time.deltaTime;
		float rate = (m_fadeTime <= 0f) ? 1f : Mathf.Clamp01(m_fadeTimer / m_fadeTime);
		m_guardFade.alpha = Mathf.Lerp(m_fadeFrom, m_fadeTo, rate);
		if (rate < 1f)
		{
			return;
		}
		m_isFading = false;
		m_guardFade.gameObject.SetActive(m_fadeTo > 0f);
		List<EventDelegate.Callback> callbacks = new List<EventDelegate.Callback>(m_fadeCallbacks);
		m_fadeCallbacks.Clear();
		foreach (EventDelegate.Callback callback in callbacks)
		{
			callback();
		}
	}

	public void SetGuardMaskLayer(bool isActive, Color color, string key)
	{
		if (m_guardMask == null)
		{
			m_guardMask = CreateLayer("GuardMaskLayer", 9999);
		}
		if (isActive)
		{
			m_guardMaskKeys.Add(key);
			m_guardMask.color = color;
		}
		else
		{
			m_guardMaskKeys.Remove(key);
		}
		m_guardMask.gameObject.SetActive(m_guardMaskKeys.Count > 0);
	}

	public void SetConnectingLayer(bool isDisp)
	{
		if (m_connecting == null)
		{
			m_connecting = CreateLayer("ConnectingLayer", 10001).gameObject;
		}
		m_connecting.SetActive(isDisp);
	}
}
