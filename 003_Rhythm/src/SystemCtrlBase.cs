using System.Collections;
using UnityEngine;

/// <summary>
/// 画面部品の基底クラス。
/// シーンのコントローラー（SceneCtrlBase）の参照、シーン共通ダイアログ（DialogBuilder）、タスク登録、
/// 通信待ち（Request）、ガードフェード／ガードマスク、アセットバンドルの予約読み込みを提供する。
/// </summary>
public class SystemCtrlBase : SystemCtrlObject
{
	/// ガードマスクの標準色（半透明の黒）
	public static readonly Color ColorGuardMask = new Color(0f, 0f, 0f, 0.5f);

	/// 現在のシーンのコントローラー
	private static SystemCtrlBase s_controller;

	/// 現在のシーンのダイアログ
	private static DialogBuilder s_dialogBuilder;

	private ReserveLoadAssetBundleManager m_reserveLoadManager;

	//---------------------------------------------
	// コントローラー
	//---------------------------------------------
	public void SetController(SystemCtrlBase controller)
	{
		s_controller = controller;
	}

	public T Controller<T>() where T : SystemCtrlBase
	{
		return s_controller as T;
	}

	private SceneCtrlBase SceneController()
	{
		return s_controller as SceneCtrlBase;
	}

	/// <summary>
	/// The component on the scene controller's main tree.
	/// </summary>
	public T SceneMainComponent<T>() where T : Component
	{
		return SceneController().sceneMain.GetSafeComponent<T>();
	}

	//---------------------------------------------
	// 検索
	//---------------------------------------------
	public Transform SafeFind(string name)
	{
		return transform.SafeFind(name);
	}

	public T GetSafeComponent<T>(Transform tr) where T : Component
	{
		return tr.GetSafeComponent<T>();
	}

	public SystemCtrlObject InstantiateSystemCtrlObject(GameObject prefab, Transform parent, bool isActive, string name, int no)
	{
		GameObject obj = (GameObject)Instantiate(prefab);
		obj.transform.parent = parent;
		obj.transform.localPosition = prefab.transform.localPosition;
		obj.transform.localScale = prefab.transform.localScale;
		// Without a name the clone is named after the prefab and its number: "CellBase" and 2 give
		// "CellBase2".
		obj.name = (name ?? prefab.name) + no.ToString();
		obj.SetActive(isActive);
		SystemCtrlObject ctrlObj = obj.GetComponent<SystemCtrlObject>();
		if (ctrlObj == null)
		{
			ctrlObj = obj.AddComponent<SystemCtrlObject>();
		}
		ctrlObj.SearchBasicComponent();
		return ctrlObj;
	}

	//---------------------------------------------
	// ダイアログ
	//---------------------------------------------
	/// <summary>
	/// The scene's one dialog, looked up once per scene (inactive too); a scene without one gets an
	/// empty dialog object, whose parts are then reported missing by name.
	/// </summary>
	public DialogBuilder DialogBuilder()
	{
		if (s_dialogBuilder == null)
		{
			DialogBuilder[] list = Resources.FindObjectsOfTypeAll<DialogBuilder>();
			if (list.Length > 0)
			{
				s_dialogBuilder = list[0];
			}
			else
			{
				// In an unwritten scene it is a blank placeholder child of the controller (stubs/UnityEngine/Placeholders.cs).
				Transform found = s_controller != null ? s_controller.transform.Find("DialogBuilder") : null;
				GameObject obj = found != null ? found.gameObject : new GameObject("DialogBuilder");
				if (s_controller != null)
				{
					obj.transform.parent = s_controller.transform;
				}
				s_dialogBuilder = obj.AddComponent<DialogBuilder>();
				obj.SetActive(false);
			}
		}
		return s_dialogBuilder;
	}

	//---------------------------------------------
	// タスク
	//---------------------------------------------
	/// <summary>
	/// The delegates get this component as their value.
	/// </summary>
	public void AddTask(UpdateSystemCtrl.TaskDelegate update, UpdateSystemCtrl.TaskDelegate init = null, UpdateSystemCtrl.TaskDelegate term = null)
	{
		AddTask(update, this, init, term);
	}

	public void AddTask(UpdateSystemCtrl.TaskDelegate update, object value, UpdateSystemCtrl.TaskDelegate init, UpdateSystemCtrl.TaskDelegate term)
	{
		UpdateSystemCtrl updater = GetComponent<UpdateSystemCtrl>();
		if (updater == null)
		{
			updater = gameObject.AddComponent<UpdateSystemCtrl>();
		}
		updater.AddTask(update, value, init, term);
	}

	//---------------------------------------------
	// 通信
	//---------------------------------------------
	/// <summary>
	/// Runs the request at once, then calls finished once the request manager has nothing in
	/// flight.
	/// </summary>
	public void Request(EventDelegate.Callback request, EventDelegate.Callback finished)
	{
		if (request != null)
		{
			request();
		}
		StartCoroutine(WaitRequest(finished));
	}

	private IEnumerator WaitRequest(EventDelegate.Callback finished)
	{
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			yield return null;
		}
		if (finished != null)
		{
			finished();
		}
	}

	//---------------------------------------------
	// ガード（シーンのコントローラーが持つ。コントローラーの無いシーンでは表示せず、コールバックだけ呼ぶ）
	//---------------------------------------------
	public void SetGuardFadeOut(Color color)
	{
		if (SceneController() != null)
		{
			SceneController().SetGuardFadeColor(color, 1f);
		}
	}

	public void BeginGuardFadeIn(float time)
	{
		BeginGuardFadeIn(time, Color.white, null);
	}

	public void BeginGuardFadeIn(float time, Color color, EventDelegate.Callback callback = null)
	{
		BeginGuardFade(color, 0f, time, callback);
	}

	public void BeginGuardFadeOut(float time, Color color, EventDelegate.Callback callback = null)
	{
		BeginGuardFade(color, 1f, time, callback);
	}

	private void BeginGuardFade(Color color, float alpha, float time, EventDelegate.Callback callback)
	{
		if (SceneController() != null)
		{
			SceneController().StartGuardFade(color, alpha, time, callback);
		}
		else if (callback != null)
		{
			callback();
		}
	}

	public void DispGuardMaskLayer(bool isActive, float alpha = 0.5f, string key = null)
	{
		DispGuardMaskLayer(isActive, new Color(ColorGuardMask.r, ColorGuardMask.g, ColorGuardMask.b, alpha), key);
	}

	/// <summary>
	/// The mask stays up while any key still holds it; a call without a key uses the common one.
	/// </summary>
	public void DispGuardMaskLayer(bool isActive, Color color, string key)
	{
		if (SceneController() != null)
		{
			SceneController().SetGuardMaskLayer(isActive, color, key ?? string.Empty);
		}
	}

	public void DispConnectingLayer(bool isDisp)
	{
		if (SceneController() != null)
		{
			SceneController().SetConnectingLayer(isDisp);
		}
	}

	//---------------------------------------------
	// アセットバンドルの予約読み込み
	//---------------------------------------------
	private ReserveLoadAssetBundleManager ReserveLoadManager()
	{
		if (m_reserveLoadManager == null)
		{
			m_reserveLoadManager = new ReserveLoadAssetBundleManager();
		}
		return m_reserveLoadManager;
	}

	public void ReserveLoadTex(ref UITexture texture, string assetName)
	{
		ReserveLoadManager().ReserveLoadTex(ref texture, assetName);
	}

	public void ReserveLoadVisitorAtlas(ref ArrayList spriteList, string assetName)
	{
		ReserveLoadManager().ReserveLoadVisitorAtlas(ref spriteList, assetName);
	}

	public void ReserveLoadVisitorAtlas(ref UISprite[] spriteList, string assetName)
	{
		ArrayList list = new ArrayList(spriteList);
		ReserveLoadManager().ReserveLoadVisitorAtlas(ref list, assetName);
	}

	public void SetReserveLoadAsseBundleCallbackAllFinished(EventDelegate.Callback callback)
	{
		ReserveLoadManager().SetCallbackAllFinished(callback);
	}

	public void StartReserveLoadAssetBundle()
	{
		ReserveLoadManager().StartLoad();
	}
}
