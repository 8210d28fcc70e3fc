/*
 * Shows one detail panel for the selected gacha inside a scroll view. Init destroys any earlier
 * panel, returns early for friend-type gachas, then instantiates the prefab, passes it the gacha
 * data and the scroll view, and parents it at the start position. OnDestroy removes the panel, and
 * OnEnable resets the scroll position.
 */
using UnityEngine;

public class GachaDetailListBase : GachaBase 
{
	public GachaMainController controller;
	public GameObject GachaDetailListPrefab;
	public UIScrollView ScrollView;
	public Transform TransPanelList;

	// パネル表示の開始座標および項目間の余白
	private const float PANEL_START_X   = 0.0f;
	/// <summary>
	/// Only PANEL_START_X and PANEL_START_Y are read. The panel is placed at (0, 295).
	/// </summary>
	private const float PANEL_START_Y   = 295.0f;
	private const float PANEL_BETWEEN_X = 0.0f;
	private const float PANEL_BETWEEN_Y = 30.0f;

	// 召喚ボックス詳細項目用スクリプト
	private GachaDetailList gachaDetailList;

	// Use this for initialization
	void Awake()
	{
	}

	// Use this for initialization
	void Start () 
	{
	}

	void Update ()
	{
	}

	// インスタンスが破棄されたときに呼ばれる
	void OnDestroy()
	{
		// 召喚ボックス詳細項目を削除
		if (gachaDetailList != null)
		{
			MonoBehaviour.Destroy(gachaDetailList.gameObject);
			// 念のためnull設定しておく
			gachaDetailList = null;
		}
	}

	// 表示データの設定
	public void Init(System.Collections.Generic.List<GachaData> _gachaDataList, GachaData _selectGachaData)
	{
		// 表示情報初期化
		float posY = PANEL_START_Y;
		// 召喚ボックス詳細項目を削除
		if (gachaDetailList != null)
		{
			// Destroy takes effect at the end of the frame, so the old panel is deactivated first
			// to hide it at once.
			gachaDetailList.gameObject.SetActive(false);
			MonoBehaviour.Destroy(gachaDetailList.gameObject);
			// 念のためnull設定しておく
			gachaDetailList = null;
		}

		// 友達召喚はリストを出さない
		if (_selectGachaData.GachaV2Type == GachaData.V2Type.Friend)
		{
			// Any earlier panel is already removed by this point, so a friend gacha shows an empty
			// list.
			return;
		}

		// 召喚ボックス詳細項目インスタンスの作成
		GameObject row = (GameObject)Object.Instantiate(GachaDetailListPrefab);
		gachaDetailList = row.GetComponent<GachaDetailList>();
		// 詳細更新
		gachaDetailList.Init (_selectGachaData);

		// ドラッグスクロールの設定
		gachaDetailList.SetDragScrollView (ScrollView);
		// 召喚ボックス詳細項目にペアレントを設定
		row.transform.parent        = this.TransPanelList;
		row.transform.localScale    = new Vector3(1, 1, 1);
		// The two-argument Vector3 constructor sets z to 0.
		row.transform.localPosition = new Vector3(PANEL_START_X, posY);
		// 召喚ボックス詳細項目の表示オン
		gachaDetailList.gameObject.SetActive(true);
	}

	void OnEnable () 
	{
		// Every time the screen is enabled, the list scrolls back to its starting position.
		ScrollView.ResetPosition ();
	}
}
