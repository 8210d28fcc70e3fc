/*
 * Drives the theatre layout editing screen: it loads the player's saved theatre deck, lets the
 * player pick a stage, wall, floor, chair and placed interior items, prices any picks the player
 * does not own, and confirms the change through dialogs. Setting must run first, because it caches
 * scene objects into a LayoutCtrlPrm and builds the visitor pool; OnEnable then reloads the saved
 * deck each time the screen appears. A pending pick lives in m_userLayoutTmp and moves into
 * m_userLayoutClone on Next. RenewBuyPrice turns the difference from the saved deck into a
 * BuyAvator, and the decide and complete callbacks copy the clone into the saved deck and pass a
 * request to the TheatreController. Screen state changes only by setting TheaterMode, and dialog
 * callbacks switch it back.
 */
using UnityEngine;
using System.Collections;
using System;

public class LayoutMain : SystemCtrlBase {

	// 定数
	public const float	FRAME_W = 144.0f;

	//=================================================================
	// メンバ変数
	//=================================================================
	[HideInInspector]
	public LayoutLocalUserStatus m_userStatus;
	/// <summary>
	/// Declared but not read or written by any method shown here.
	/// </summary>
	AvatorObject[] m_avatorObjectList = null;
	/// <summary>
	/// Items that must be bought to apply the current clone. It is rebuilt by RenewBuyPrice and
	/// cleared in OnEnable, and null means Next has not been pressed since the screen opened.
	/// </summary>
	BuyAvator m_buyAvator = null;
	/// <summary>
	/// Rows for the purchase confirmation dialog, rebuilt on each press of the decide button. In
	/// the branch with no purchase it is reused as a plain change counter filled with placeholder
	/// 1s.
	/// </summary>
	ArrayList m_buyItemList = null;


	
	TheatreController m_menuController;
	TheaterMain m_theaterMain;

	ArrayList m_visitorPool;
	Transform m_floor;	// レイアウトで使う床
	static string[] placeMessage = {
		"配置：置物・壁左前",
		"配置：置物・壁左奥",
		"配置：置物・壁右奥",
		"配置：置物・壁右前",
		"配置：置物・壁床左前",
		"配置：置物・壁床左奥",
		"配置：置物・壁床右奥",
		"配置：置物・壁床右前",
		"配置：置物・床左奥",
		"配置：置物・床左前",
		"配置：置物・床右前",
		"配置：置物・床右奥",
		string.Empty,
		"配置：ステージ",
		"配置：壁",
		"配置：床",
		"配置：イス",
	};
	static string[] skillMessageBase = {
		string.Empty,
		"フィーバー観客の出現率",
		"楽屋での＊＊＊の出現率",
	};
	/// <summary>
	/// Declared but not assigned by any method shown here.
	/// </summary>
	ArrayList m_avatorList;		// レイアウトで選択する表示アバターリスト
	UILabel m_buyPriceEpLabel;	// EPの値段
	UILabel m_buyPriceStoneLabel;	// 石の値段
	bool m_isInit = false;	// 初期化チェック用
	TweenPosition m_layoutAnim;
	MenuDispCtrl m_dispInteriorInfo;
	GameObject m_effectFloor;
	GameObject m_effectWall;
	GameObject m_effectStage;
	GameObject m_effectChair;
	GameObject m_buyStatusFrame;
	GameObject m_buyStatusFrameStone;
	TweenPositionDisp m_dispHeader;
	SkillInfoBarMain m_skillInfoBarMain;

	Transform[] m_selectPlaceBtnList;

	/// <summary>
	/// Edited layout that the Next button confirms. It is compared with m_userStatus.theatreDeck to
	/// decide what to buy, and copied into the deck only on completion.
	/// </summary>
	LayoutTheatreDeckData m_userLayoutClone;	// レイアウト編集用クローン
	/// <summary>
	/// Scratch copy for the single pick currently being edited. It is re-cloned from
	/// m_userLayoutClone on every frame tap, so an unconfirmed pick is dropped when another frame
	/// is tapped or the edit is cancelled.
	/// </summary>
	LayoutTheatreDeckData m_userLayoutTmp;	// テンポラリ

	/// <summary>
	/// Shared holder of scene references, the selected item (tgtData, idx, id) and the running EP
	/// and stone totals. The avatar select panel reaches it through GetLayoutCtrlPrm and the
	/// properties.
	/// </summary>
	LayoutCtrlPrm m_layoutCtrlParam;

	LayoutAvatorSelectCtrl m_avatorSelectCtrl;


	//=================================================================
	// プロパティー
	//=================================================================
	public LayoutLocalUserStatus LocalUserStatus {
		get { return m_userStatus; }
	}
	public ArrayList VisitorPool {
		get { return m_visitorPool; }
	}
	public LayoutTheatreDeckData UserLayoutClone {
		get { return m_userLayoutClone; }
	}
	public LayoutCtrlPrm LayoutCtrlParam {
		get { return m_layoutCtrlParam; }
	}
	// メソッド


	public void Setting( bool isFriend_)
	{


		// ステータス管理クラスのセット
		m_userStatus = new LayoutLocalUserStatus();
		// Loads the saved status before anything is cloned from it. The clone and tmp below are
		// separate copies, so edits never touch the saved deck until OnLayoutCompleteCallback
		// copies them back.
		m_userStatus.Load( isFriend_);

		m_userLayoutClone = m_userStatus.theatreDeck.Clone();
		m_userLayoutTmp = m_userLayoutClone.Clone();

		// コントローラのセット
		m_layoutCtrlParam = new LayoutCtrlPrm();
		// Setting receives this object before any of its fields are filled, so it must not rely on
		// the references assigned further down in this method.
		m_layoutCtrlParam.Setting( this);

		m_menuController = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		m_theaterMain = Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl;

		m_floor = m_menuController.GetFloorObjectsParent();

		// レイアウトモードで出現する設置ボタンの配列
		m_selectPlaceBtnList 	= new Transform[ 3];
		// Index 0 is the wall slot button, and 1 and 2 are the floor slot buttons;
		// SetDispSelectPlaceBtn relies on this order.
		Transform parent 		= m_floor.SafeFind( "SelectPlaceBtn");
		m_selectPlaceBtnList[0]	= parent.SafeFind( "PlaceA");
		m_selectPlaceBtnList[1]	= parent.SafeFind( "PlaceB");
		m_selectPlaceBtnList[2]	= parent.SafeFind( "PlaceC");

		// レイアウト反映時のエフェクト
		m_effectFloor 		= m_menuController.GetBackgroundParent().SafeFind( "EffectChgFloor").gameObject;
		m_effectWall 		= transform.SafeFind( "EffectChgWall").gameObject;
		m_effectStage 		= transform.SafeFind( "EffectChgStage").gameObject;
		m_effectChair 		= transform.SafeFind( "EffectChgChair").gameObject;

		m_layoutAnim 		= transform.GetSafeComponent<TweenPosition>();
		m_dispHeader 		= transform.SafeFind( "Header").GetSafeComponent<TweenPositionDisp>();
		m_skillInfoBarMain	= m_dispHeader.transform.SafeFind( "SkillInfoBar").GetSafeComponent<SkillInfoBarMain>();

		m_buyStatusFrame 		= m_dispHeader.transform.SafeFind( "BuyStatusBase/BuyStatusFrame").gameObject;
		m_buyStatusFrameStone 	= m_dispHeader.transform.SafeFind( "BuyStatusBase/BuyStatusFrameStone").gameObject;
		m_buyPriceEpLabel 		= m_dispHeader.transform.SafeFind( "BuyStatusBase/BuyStatusFrame/EpBase/LabelEp").GetSafeComponent<UILabel>();
		m_buyPriceEpLabel.text 	= "0";
		m_buyPriceStoneLabel 	= m_buyStatusFrameStone.transform.SafeFind( "StoneBase/LabelStone").GetSafeComponent<UILabel>();
		m_buyPriceStoneLabel.text	= "0";


		m_dispInteriorInfo = transform.SafeFind( "InteriorInfo").GetSafeComponent<MenuDispCtrl>();	// インテリア情報

		// 背景スプライト
		Transform bgTrans = m_menuController.GetBackgroundParent();
		m_layoutCtrlParam.stageTex 	= bgTrans.SafeFind( "Theater/Stage").GetSafeComponent<UITexture>();
		m_layoutCtrlParam.wallTexL 	= bgTrans.SafeFind( "Theater/WallL").GetSafeComponent<UITexture>();
		m_layoutCtrlParam.wallTexR 	= bgTrans.SafeFind( "Theater/WallR").GetSafeComponent<UITexture>();
		m_layoutCtrlParam.floorTex 	= bgTrans.SafeFind( "Theater/Floor").GetSafeComponent<UITexture>();

		// イスを選択したら観客スプライトリセット
		Transform chairTrans = m_floor.SafeFind( "LayoutChairDammy");
		// The dummy chair is switched on only while its sprites are collected, because
		// GetComponentsInChildren without the include-inactive flag skips inactive objects. It is
		// switched off again right after.
		chairTrans.gameObject.SetActive( true);
		UISprite[] chairSprites = chairTrans.GetComponentsInChildren<UISprite>();
		// Sized to half of all sprites found, with BlobShadow sprites skipped in the loop. For
		// example, 8 sprites with 4 shadows give 4 chair sprites.
		UISprite[] chairParents = new UISprite[chairSprites.Length/2];
		int count = 0;
		for ( int j = 0; j < chairSprites.Length; j++) {

			if ( chairSprites[j].name == "BlobShadow") { continue; }
			chairParents[count] = chairSprites[j];
			count++;
		}
		m_layoutCtrlParam.chairSprite = new UISprite[chairParents.Length];
		for ( int j = 0; j < chairParents.Length; j++) {
			m_layoutCtrlParam.chairSprite[j] = chairParents[j];
		}
		chairTrans.gameObject.SetActive( false);

		// インテリアテクスチャ 12個
		Transform avatorTrans = m_theaterMain.transform.SafeFind( "Avator");
		UITexture[] avatorTexs = avatorTrans.GetComponentsInChildren<UITexture>();
		// Exactly 12 interior slots are filled. Each texture is stored by the number after the
		// underscore in its name, not by its order in the hierarchy, so a texture named Avator_7
		// always lands in interiorTex[7].
		for ( int j = 0; j < 12; j++) {

			// A slot with no texture in the scene is looked up by that name form (Avator_N).
			UITexture avatorTex = j < avatorTexs.Length ? avatorTexs[j] : avatorTrans.SafeFind( "Avator_" + j).GetSafeComponent<UITexture>();
			// The name must contain an underscore followed by an integer, otherwise Split or Parse
			// throws and Setting stops part way.
			int idx = int.Parse( avatorTex.name.Split('_')[1]);
			m_layoutCtrlParam.interiorTex[ idx] = avatorTex;
		}

		// 情報部分のオブジェクト
		Transform infoTrans = transform.SafeFind( "InteriorInfo");
		Transform frameTrans = infoTrans.SafeFind( "LayoutFrame");		// フレームトランス
		m_layoutCtrlParam.avatorTex = frameTrans.SafeFind( "AvatorTex").GetSafeComponent<UITexture>();	// テクスチャ
		Transform baseTrans = infoTrans.SafeFind( "InfomationBase");	// アイテム情報ベース
		m_layoutCtrlParam.priceLabel = baseTrans.SafeFind( "PriceLabel").GetSafeComponent<UILabel>();	// 値段
		m_layoutCtrlParam.priceIcon	 = baseTrans.SafeFind( "EpIcon").GetSafeComponent<UISprite>();	// EPアイコン
		m_layoutCtrlParam.numLabel 	= baseTrans.SafeFind( "NumLabel").GetSafeComponent<UILabel>();	// 所持数
		// These lookups use GetComponent instead of GetSafeComponent, so a missing label leaves
		// the field null rather than going through the safe lookup.
		m_layoutCtrlParam.nameLabel	= baseTrans.SafeFind( "NameLabel").GetComponent<UILabel>();	// 名前
		m_layoutCtrlParam.setEffectLabel		= baseTrans.SafeFind( "SetEffectLabel").GetComponent<UILabel>();	// 効果
		m_layoutCtrlParam.seriesNameLabel 		= baseTrans.SafeFind( "SeriesNameLabel").GetComponent<UILabel>();	// シリーズ名
		m_layoutCtrlParam.seriesEffectLabel		= baseTrans.SafeFind( "SeriesEffectLabel").GetComponent<UILabel>();	// シリーズ効果

		// 今回使用する劇場専用観客列取得
		GameObject[] visitorLines = m_theaterMain.GetVisitorLines();
		m_visitorPool = new ArrayList();
		int count2 = 0;
		for ( int j = 0; j < visitorLines.Length; j++) {

			if ( !visitorLines[j].activeSelf) { continue; }

			for ( int k = 0; k < 10; k++) {

				m_visitorPool.Add( visitorLines[j].transform.SafeFind( "chair_" + ( count2 + k).ToString()).GetSafeComponent<UISprite>());
			}
			count2 += 10;
		}

		// id の初期化
		m_layoutCtrlParam.id = 0;

		// アバター選択パネルの初期化
		m_avatorSelectCtrl = transform.SafeFind( "AvatorSelectPanel").GetSafeComponent<LayoutAvatorSelectCtrl>();
		// The panel gets this object last, after every field it might read through the accessors
		// has been filled.
		m_avatorSelectCtrl.SetLayoutMain( this);
	}
	public void SettingLoadDisp(TheatreDeckData data_, EventDelegate.Callback cb_)
	{
		// Guards against a call before Setting; in that case only an error is logged and cb_ is
		// never invoked.
		if ( m_layoutCtrlParam == null) {
			Singleton<LogCatcher>.GetInstance().LogError( "LayoutMain: SettinLoad > layoutCtrl is null");
			return;
		}

		LayoutTheatreDeckData data = new LayoutTheatreDeckData();
		// In a friend's theatre the deck is converted with the flag set to true; every other mode
		// uses false. GetLayoutDeckData applies the same rule.
		if ( m_menuController.TheaterMode != TheatreController.THEATER_MODE.FRIEND_TEATER) {
			data.Setting( data_, false);
		}
		else {
			data.Setting( data_, true);
		}
		// Only the theatre display is refreshed from the converted deck; m_userLayoutClone and the
		// saved deck are left unchanged.
		m_layoutCtrlParam.SetTheaterAvatorDispAll( data, cb_);
	}
	public void SettingLoadLayoutAll(TheatreDeckData data_, EventDelegate.Callback cb_)
	{
		if ( m_layoutCtrlParam == null) {
			Singleton<LogCatcher>.GetInstance().LogError( "LayoutMain: SettinLoad > layoutCtrl is null");
			return;
		}

		LayoutTheatreDeckData data = GetLayoutDeckData( data_);
		// Unlike SettingLoadDisp, this goes through LayoutLoadAll, which is given the converted
		// deck and the callback.
		m_layoutCtrlParam.LayoutLoadAll( data, cb_);
	}
	public LayoutTheatreDeckData GetLayoutDeckData(TheatreDeckData data_)
	{
		LayoutTheatreDeckData data = new LayoutTheatreDeckData();
		if ( m_menuController.TheaterMode != TheatreController.THEATER_MODE.FRIEND_TEATER) {
			data.Setting( data_, false);
		}
		else {
			data.Setting( data_, true);
		}
		return data;
	}
	public LayoutCtrlPrm GetLayoutCtrlPrm()
	{
		return m_layoutCtrlParam;
	}
	// スキルバー部分のセット
	void RenewSkillInfoBar()
	{
		string message 		= null;
		// The skill bar text is taken from the clone, so it reflects confirmed edits that are not
		// saved yet.
		message = m_userLayoutClone.GetSkillBonusText();

		m_skillInfoBarMain.SetMessage( message);
	}
	/// <summary>
	/// Unity calls Start after the first OnEnable, so the deck has already been reloaded when the
	/// list is first built here with Open(true).
	/// </summary>
	void Start()
	{
		Singleton<LogCatcher>.GetInstance().Log( "LayoutMain Setting Start");

		// セットされたデータをもとにアバター一覧を作る
		CreateAvatorList();

		// タブの表示を更新する
		RenewTabBadge();
	}
	void RenewTabBadge()
	{
		m_avatorSelectCtrl.RenewTabBadge();
	}
	void DeleteTabBadge(LayoutAvatorSelectCtrl.TAB_ID id_)
	{
		m_avatorSelectCtrl.DeleteTabBadge( id_);
	}
	void OnEnable()
	{
		// The status is reloaded on every enable, choosing friend or own data from the current
		// mode. This needs m_menuController and m_userStatus from Setting, so Setting must run
		// before the object is first enabled.
		if ( m_menuController.TheaterMode != TheatreController.THEATER_MODE.FRIEND_TEATER) {
			m_userStatus.Load( false);
		}
		else {
			m_userStatus.Load( true);
		}

		m_userLayoutClone 	= m_userStatus.theatreDeck.Clone();
		m_userLayoutTmp 	= m_userLayoutClone.Clone();

		// Clearing the purchase set means a decide press before any Next leaves with no dialog.
		// Resetting both label colours drops any red shortage colour from the last visit.
		m_buyAvator = null;
		m_buyPriceEpLabel.color 	= Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255); 
		m_buyPriceStoneLabel.color 	= Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255);

		RenewSkillInfoBar();

		RenewTabBadge();
		m_avatorSelectCtrl.RenewPage();
	}
	public void ResetSetting()
	{
		// 表示のリセット
		m_userLayoutClone = m_userStatus.theatreDeck.Clone();
		m_userLayoutTmp = m_userLayoutClone.Clone();

		// On the RIDE tab only the clones are reset; the control parameter, the price labels and
		// the list stay as they are.
		if ( m_avatorSelectCtrl.TabId != LayoutAvatorSelectCtrl.TAB_ID.RIDE) {
			m_layoutCtrlParam.Init();
			// The labels are null-checked here, although elsewhere they are used without a check.
			if ( m_buyPriceEpLabel != null) { m_buyPriceEpLabel.text = "0"; }
			if ( m_buyPriceStoneLabel != null) { m_buyPriceStoneLabel.text = "0"; }
			ChangeAvatorList();
		}
	}
	public void SetDispHeader( bool flag_)
	{
		m_dispHeader.Disp( flag_);
	}

	void CreateAvatorList()
	{
		m_avatorSelectCtrl.Open( true);
	}

	void ChangeAvatorList()
	{
		m_avatorSelectCtrl.Open( false);
	}

	public void SettingAvatorInfo()
	{
		m_layoutCtrlParam.RenewTheaterAvatorDisp();
		m_layoutCtrlParam.RenewAvatorInfoDisp();
	}

	public AvatarData GetSelectAvatorData()
	{
		return m_layoutCtrlParam.tgtData;	// 選択しているアバターデータを返す
	}

	//----------------------------------------------
	// 床に表示されるカーソルの位置変更
	//----------------------------------------------
	public void DispFloorCursor( bool isActive_)
	{
		m_theaterMain.DispFloorCursor( isActive_);
	}
	public void SetFloorCursorCellPos( Vector2 idx_)
	{
		m_theaterMain.SetFloorCursorCellPos( idx_);
	}
	public Transform GetFloor()
	{
		return m_floor;
	}
	public LayoutAvatorSelectCtrl GetDispAvatorSelect()
	{
		return m_avatorSelectCtrl;
	}
	public MenuDispCtrl GetDispInteriorInfo()
	{
		return m_dispInteriorInfo;
	}
	// アバター外観ボタン
	public void SetBtnLookLabelText( string text_)
	{
	}
	// アバターセレクト部分のアニメが終わったら
	public void OnFinishedAvatorSelectMove()
	{
		// The textures are loaded only when this object's local x is below 568 once the move ends;
		// at or beyond that position nothing is loaded.
		if ( transform.localPosition.x < 568.0f) {
			m_avatorSelectCtrl.LoadTexAll();
		}
	}
	GameObject CreateEffect( Transform parent_, GameObject prefab_)
	{
		// Spawns a live copy of a hidden effect template under the same parent at the template's
		// local position and unit scale. The returned object is not kept by any caller shown here.
		GameObject obj = GameObject.Instantiate( prefab_) as GameObject;
		obj.transform.parent = parent_;
		obj.transform.localPosition = prefab_.transform.localPosition;
		obj.transform.localScale = Vector3.one;
		obj.SetActive( true);

		return obj;
	}
	public void SetDispSelectPlaceBtn( bool flag_)
	{
		// Wall items show only slot button A, floor items show B and C, and items for any other
		// place change no buttons.
		if ( m_layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_WALL) {
			m_selectPlaceBtnList[0].gameObject.SetActive( flag_);
		}
		else if ( m_layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR) {
			m_selectPlaceBtnList[1].gameObject.SetActive( flag_);
			m_selectPlaceBtnList[2].gameObject.SetActive( flag_);
		}
	}
	public void HideSelectPlaceBtn()
	{
		m_selectPlaceBtnList[0].gameObject.SetActive( false);
		m_selectPlaceBtnList[1].gameObject.SetActive( false);
		m_selectPlaceBtnList[2].gameObject.SetActive( false);
	}

	void LockAvatorWork( AvatarData data_)
	{
		// Shows the item's unlock text and moves to LAYOUT_CHECK. Closing the dialog returns
		// through TheaterModeBack to the mode that was active before.
		m_menuController.GetDialogCtrl().OpenMessageTall( "開放条件", data_.unlockText);
		m_menuController.GetDialogCtrl().SetCloseCallback( OnClickLockDlgClose);
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
	}
	public void OnClickLockDlgClose()
	{
		m_menuController.TheaterModeBack();
	}

	// 選択
	public void OnDecideAvator( LayoutAvatorFrameCtrl ctrl_)
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_TAP);

		// idとかを設定
		m_layoutCtrlParam.tgtData = ctrl_.AvatorData;

		// The frame's object name must have at least three underscore-separated parts, with
		// integers in parts 1 and 2. A name shaped like X_4_17 gives idx 4 and id 17.
		m_layoutCtrlParam.idx = int.Parse( ctrl_.gameObject.name.Split('_')[1]);
		m_layoutCtrlParam.id = int.Parse( ctrl_.gameObject.name.Split('_')[2]);
		Debug.Log( "Click Frame: idx=" + m_layoutCtrlParam.idx.ToString() + ": id=" + m_layoutCtrlParam.id.ToString());

		// A locked item is not kept as the selection: tgtData is cleared after the unlock dialog
		// opens, and no effect, sound or mode change follows.
		if ( !m_layoutCtrlParam.tgtData.isOpen) {
			LockAvatorWork( m_layoutCtrlParam.tgtData);
			m_layoutCtrlParam.tgtData = null;
			return;
		}
	
		// 現在のデータのデフォルトはm_userLayoutClone
		// 編集する場合はm_userLayoutTmpで編集して、OKボタンを押したらコピーして購入処理
		// 購入処理後にCopy するとデフォルトに戻る

		m_userLayoutTmp = m_userLayoutClone.Clone();
		// id をクローンにセットして
		switch ( m_avatorSelectCtrl.TabId) {
			case LayoutAvatorSelectCtrl.TAB_ID.STAGE:
				m_userLayoutTmp.stageId = m_layoutCtrlParam.id;
				CreateEffect( m_effectStage.transform.parent, m_effectStage);
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR);
				break;
			case LayoutAvatorSelectCtrl.TAB_ID.WALL:
				m_userLayoutTmp.wallId = m_layoutCtrlParam.id;
				CreateEffect( m_effectWall.transform.parent, m_effectWall);
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR);
				break;
			case LayoutAvatorSelectCtrl.TAB_ID.FLOOR:
				m_userLayoutTmp.floorId = m_layoutCtrlParam.id;
				CreateEffect( m_effectFloor.transform.parent, m_effectFloor);
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR);
				break;
			case LayoutAvatorSelectCtrl.TAB_ID.CHAIR:
				m_userLayoutTmp.chairId = m_layoutCtrlParam.id;
				CreateEffect( m_effectChair.transform.parent, m_effectChair);
				MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR);
				break;
			// Interior picks change nothing here; the slot is chosen later with the place buttons,
			// which write into m_userLayoutTmp.
			case LayoutAvatorSelectCtrl.TAB_ID.INTERIOR:
				break;
		}
		// The new mark is cleared on the shared AvatarData object as well as on the frame, so it
		// stays cleared while this status object is kept.
		if ( m_layoutCtrlParam.tgtData.isNew) {
			m_layoutCtrlParam.tgtData.isNew = false;
			ctrl_.SetNewIcon( false);
		}

		// buyPriceStone still holds the total from the last RenewBuyPrice, not a price for this
		// pick. Any stone cost shows the stone frame instead of the EP frame.
		if ( m_layoutCtrlParam.buyPriceStone > 0) {
			m_buyStatusFrameStone.SetActive( true);
			m_buyStatusFrame.SetActive( false);
		}
		else {
			m_buyStatusFrameStone.SetActive( false);
			m_buyStatusFrame.SetActive( true);
		}

		// 選択したらインテリアに移行
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_INTERIOR;
	}

	// 外観を見るボタン
	public void OnClickBtnLook()
	{
		// Toggles the look mode: the first press enters LAYOUT_LOOK, and a press while already in
		// it goes back to the previous mode.
		if( m_menuController.TheaterMode != TheatreController.THEATER_MODE.LAYOUT_LOOK)
		{
			m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_LOOK;
		}
		else
		{
			m_menuController.TheaterModeBack();
		}
	}
	// 場所 とか id とか数で変えるっていうのが 5匹いるのが困る
	void SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE place_, int id_, int num_ = 1)
	{
		// place_ selects which list id_ indexes; for interiors id_ is the interior list index and
		// num_ is the number to buy. Any other place returns without adding a row.
		AvatarData avatorData = null;
		switch ( place_) {
			case	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0:
				avatorData = m_userStatus.stageList[ id_];
				break;
			case	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1:
				avatorData = m_userStatus.wallList[ id_];
				break;
			case	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2:
				avatorData = m_userStatus.floorList[ id_];
				break;
			case	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3:
				avatorData = m_userStatus.chairList[ id_];
				break;
			case	AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4:
				avatorData = m_userStatus.interiorList[ id_];
				break;
			default:
				return;
		}

		DialogCtrl.ItemFrameInfo itemInfo = new DialogCtrl.ItemFrameInfo();
		itemInfo.iconAssetName = avatorData.assetName;
		// A positive price is shown as EP and any other price as stone, using its absolute value.
		// A price of -50 with num_ 2 gives the message name x 2 and 100 stone.
		itemInfo.msg = avatorData.name + " x " + Mathf.Abs( num_).ToString();
		if ( avatorData.price > 0) {
			itemInfo.dispEp = ( avatorData.price*num_).ToString();
		}
		else {
			itemInfo.dispStone = ( Mathf.Abs( avatorData.price)*num_).ToString();
		}

		m_buyItemList.Add( itemInfo);
	}

	// 決定ボタン
	public void OnClickBtnDecide()
	{

		//　確認の処理だからボードを表示
		if ( m_buyAvator == null) {
			m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
			return;
		}

		LayoutTheatreDeckData userTheatreDeck = m_userStatus.theatreDeck;
		m_buyItemList = new ArrayList();
		// -1 means nothing to buy for that place; each other entry becomes one dialog row.
		if ( m_buyAvator.stageId != -1) {
			SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, m_buyAvator.stageId);
		}
		if ( m_buyAvator.wallId != -1) {
			SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, m_buyAvator.wallId);
		}
		if ( m_buyAvator.floorId != -1) {
			SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, m_buyAvator.floorId);
		}
		if ( m_buyAvator.chairId != -1) {
			SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, m_buyAvator.chairId);
		}
		for ( int j = 0; j < m_buyAvator.interiorId.Length; j++) {
			if ( m_buyAvator.interiorId[ j] != -1) {
				// For interiors the loop index is the list index and the stored value is the count
				// to buy, so one row covers several copies.
				SetItemFrameInfoFromAvatorData( AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4, j, m_buyAvator.interiorId[ j]);
			}
		}


		if ( m_buyItemList.Count > 0) {

			// Rows can exist with both totals at zero when the items to buy have price 0; that
			// case falls through to the plain confirmation below instead of a purchase dialog.
			if ( m_layoutCtrlParam.buyPriceEp > 0 || m_layoutCtrlParam.buyPriceStone > 0) {

				// Balances after paying; both must be zero or more. For example 500 EP against a
				// price of 300 leaves 200, which passes.
				int emotional = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
				int stone = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
				
				if ( emotional >= 0 && stone >= 0) {
				
					DialogCtrl.ItemFrameInfo[] itemInfoArray = new DialogCtrl.ItemFrameInfo[ m_buyItemList.Count];
					for ( int j = 0; j < itemInfoArray.Length; j++) {
						itemInfoArray[j] = m_buyItemList[j] as DialogCtrl.ItemFrameInfo;
					}

					// The dialog shows the current balance, the cost and the remaining amount for
					// EP and for stone, followed by the rows.
					m_menuController.GetDialogCtrl().OpenItemList( "購入インテリア確認", "現在の内容でレイアウトを変更します。\n下記のアイテムを購入します。", Singleton<UserStatus>.GetInstance().playerState.emotional, m_layoutCtrlParam.buyPriceEp, emotional, Singleton<UserStatus>.GetInstance().playerState.jewel, m_layoutCtrlParam.buyPriceStone, stone, itemInfoArray);
					m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutCompleteCallback);
					m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
					m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);
					m_menuController.GetDialogCtrl().SetBuyStoneCallback( OnLayoutBuyStoneCallback);
				}
				else {

					OnLayoutBuyErrorCallback();
				}

				// Both the purchase dialog and the shortage dialog run in LAYOUT_CHECK; their
				// callbacks set LAYOUT or MAIN afterwards.
				m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
			}
			else {
				m_buyItemList = new ArrayList();
				// Counts each place where the clone differs from the saved deck. If nothing
				// differs, no dialog opens and the mode goes straight to MAIN.
				if ( userTheatreDeck.stageId != m_userLayoutClone.stageId) {
					m_buyItemList.Add( 1);
				}
				if ( userTheatreDeck.wallId != m_userLayoutClone.wallId) {
					m_buyItemList.Add( 1);
				}
				if ( userTheatreDeck.floorId != m_userLayoutClone.floorId) {
					m_buyItemList.Add( 1);
				}
				if ( userTheatreDeck.chairId != m_userLayoutClone.chairId) {
					m_buyItemList.Add( 1);
				}
				for ( int j = 0; j < userTheatreDeck.interiorId.Length; j++) {
					if ( userTheatreDeck.interiorId[ j] != m_userLayoutClone.interiorId[ j]) {
						m_buyItemList.Add( 1);
					}
				}
				if ( m_buyItemList.Count > 0) {
					m_menuController.GetDialogCtrl().OpenMessage2Button( "レイアウト変更", "レイアウトを変更します。\nよろしいですか？");
					m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutCompleteCallback);
					m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
					m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);

					m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
				}
				else {
					m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
				}
			}
		}
		else {
			// Same change count as in the free-purchase branch above, used when nothing is being
			// bought at all.
			m_buyItemList = new ArrayList();
			if ( userTheatreDeck.stageId != m_userLayoutClone.stageId) {
				m_buyItemList.Add( 1);
			}
			if ( userTheatreDeck.wallId != m_userLayoutClone.wallId) {
				m_buyItemList.Add( 1);
			}
			if ( userTheatreDeck.floorId != m_userLayoutClone.floorId) {
				m_buyItemList.Add( 1);
			}
			if ( userTheatreDeck.chairId != m_userLayoutClone.chairId) {
				m_buyItemList.Add( 1);
			}
			for ( int j = 0; j < userTheatreDeck.interiorId.Length; j++) {
				if ( userTheatreDeck.interiorId[ j] != m_userLayoutClone.interiorId[ j]) {
					m_buyItemList.Add( 1);
				}
			}
			if ( m_buyItemList.Count > 0) {
				m_menuController.GetDialogCtrl().OpenMessage2Button( "レイアウト変更", "レイアウトを変更します。\nよろしいですか？");
				m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutCompleteCallback);
				m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
				m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);
					
				m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
			}
			else {
				m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
			}
		}

	}
	public void ChangeVisitorAtlas()
	{
		// Uses the asset of the chair selected in the clone, so it must run while the clone still
		// holds the new chair id.
		VisitorAtlasAssetCallback theatreCallback = new VisitorAtlasAssetCallback( ref m_visitorPool, m_userStatus.chairList[m_userLayoutClone.chairId].assetName, null);
	}
	// キャンセルボタン
	// レイアウトモードのときはキャンセルが出るけど、他のときはオレンジのBackボタンになるように指示あったので注意
	public void OnClickBtnCancel()
	{

		// Cancel does three things: in LAYOUT it asks whether to abandon all edits, in
		// LAYOUT_INTERIOR it drops only the pending pick by redrawing from the clone, and in any
		// other mode it steps back one mode.
		if ( m_menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT) {
			m_menuController.GetDialogCtrl().OpenMessage2Button( "変更キャンセル", "レイアウト変更を中止して劇場に戻ります。\nよろしいですか？");
			m_menuController.GetDialogCtrl().SetPositiveCallback( OnLayoutReturnCallback);
			m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
			m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);

			m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
		}
		else if ( m_menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT_INTERIOR) {
			m_avatorSelectCtrl.RenewEquipFrame();
			m_layoutCtrlParam.ResetTheaterAvatorDisp( m_userLayoutClone);
			m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
		}
		else {
			m_menuController.TheaterModeBack();
		}
	}
	
	// 次へボタン
	public void OnClickBtnNext()
	{
		if ( m_menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT_INTERIOR) {
			// Confirms the pending pick into the clone, then recalculates prices, equip frames and
			// skill text from the clone.
			m_userLayoutClone = m_userLayoutTmp.Clone();
			RenewBuyPrice();
			m_avatorSelectCtrl.RenewEquipFrame();
			RenewSkillInfoBar();

			m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
		}
	}
	void AddPrice( AvatarData data_, int num_ = 1)
	{
		// A positive price adds to the EP total and any other price adds its negation to the stone
		// total. A price of -30 with num_ 2 adds 60 stone, and a price of 0 adds nothing.
		int price = data_.price;
		if ( price > 0) {
			m_layoutCtrlParam.buyPriceEp += ( price*num_);
		}
		else {
			m_layoutCtrlParam.buyPriceStone += ( ( price*-1)*num_);
		}
	}
	
	public void RenewBuyPrice()
	{
		LayoutTheatreDeckData userTheatreDeck = m_userStatus.theatreDeck;
		// Totals are rebuilt from zero on every call, and a new BuyAvator replaces the old one, so
		// no charge carries over from an earlier call.
		m_layoutCtrlParam.buyPriceEp 	= 0;
		m_layoutCtrlParam.buyPriceStone = 0;

		m_buyAvator = new BuyAvator( m_userStatus.interiorList.Count);

		// A stage, wall, floor or chair is charged only when it differs from the saved deck and
		// the player owns none of it (num 0). Reselecting the saved item is free.
		if ( ( m_userLayoutClone.stageId != userTheatreDeck.stageId) && ( m_userStatus.stageList[m_userLayoutClone.stageId].num == 0)) {
			AddPrice( m_userStatus.stageList[ m_userLayoutClone.stageId]);
			m_buyAvator.stageId = m_userLayoutClone.stageId;
		}
		if ( ( m_userLayoutClone.wallId != userTheatreDeck.wallId) && ( m_userStatus.wallList[m_userLayoutClone.wallId].num == 0)) {
			AddPrice( m_userStatus.wallList[ m_userLayoutClone.wallId]);
			m_buyAvator.wallId = m_userLayoutClone.wallId;
		}
		if ( ( m_userLayoutClone.floorId != userTheatreDeck.floorId) && ( m_userStatus.floorList[m_userLayoutClone.floorId].num == 0)) {
			AddPrice( m_userStatus.floorList[ m_userLayoutClone.floorId]);
			m_buyAvator.floorId = m_userLayoutClone.floorId;
		}
		if ( ( m_userLayoutClone.chairId != userTheatreDeck.chairId) && ( m_userStatus.chairList[m_userLayoutClone.chairId].num == 0)) {
			AddPrice( m_userStatus.chairList[ m_userLayoutClone.chairId]);
			m_buyAvator.chairId = m_userLayoutClone.chairId;
		}

		int ul;
		// Counts how many slots in the clone use each interior list index, with -1 slots skipped.
		// Every non -1 slot value must be a valid list index.
		int[] interiorTotals = new int[ m_userStatus.interiorList.Count];
		for ( ul = 0; ul < interiorTotals.Length; ul++) {
			interiorTotals[ul] = 0;
		}
		for ( int j = 0; j < m_userLayoutClone.interiorId.Length; j++) {
			if ( m_userLayoutClone.interiorId[j] != -1) {
				interiorTotals[ m_userLayoutClone.interiorId[j]]++;
			}
		}

		for ( int j = 0; j < interiorTotals.Length; j++) {
			if ( interiorTotals[ j] != 0) {
				// Only copies beyond the owned count are bought. Owning 1 and placing 3 gives sub
				// -2, so 2 copies are charged and interiorId holds 2.
				int sub = m_userStatus.interiorList[ j].num - interiorTotals[j];
				if ( sub < 0) {
					AddPrice( m_userStatus.interiorList[ j], ( sub*-1));
					m_buyAvator.interiorId[ j] = ( sub*-1);
				}
			}
		}

		m_buyPriceEpLabel.text = m_layoutCtrlParam.buyPriceEp.ToString();
		// A total above the current balance is shown in red, otherwise in white; stone is checked
		// against jewel in the same way.
		if ( m_layoutCtrlParam.buyPriceEp > Singleton<UserStatus>.GetInstance().playerState.emotional) {
			m_buyPriceEpLabel.color = Singleton<DorviTra>.GetInstance().Color( 255, 0, 0, 255);
		}
		else {
			m_buyPriceEpLabel.color = Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255);
		}
		m_buyPriceStoneLabel.text = m_layoutCtrlParam.buyPriceStone.ToString();
		if ( m_layoutCtrlParam.buyPriceStone > Singleton<UserStatus>.GetInstance().playerState.jewel) {
			m_buyPriceStoneLabel.color = Singleton<DorviTra>.GetInstance().Color( 255, 0, 0, 255);
		}
		else {
			m_buyPriceStoneLabel.color = Singleton<DorviTra>.GetInstance().Color( 255, 255, 255, 255);
		}
	}

	// 設置する場所を指定するボタン
	public void OnClickedSelectPlaceBtn()
	{
		// The slot index is the number after the first underscore in the pressed button's name.
		// The button must be one of the place buttons currently shown, with m_layoutCtrlParam.id
		// set to an interior list index.
		int idx = int.Parse( UIButton.current.name.Split('_')[1]);

		AvatarData avatorData = m_userStatus.interiorList[ m_layoutCtrlParam.id];

		// Pressing a slot that already holds this item empties it, so the same button both places
		// and removes.
		if ( m_userLayoutTmp.interiorId[ idx] == m_layoutCtrlParam.id) {
			m_userLayoutTmp.interiorId[idx] = -1;
		}
		else {
			// 非売品だったら所持数の確認をする
			if ( !avatorData.isBuy)
			{
				int num = 0;
				for ( int j = 0; j < m_userLayoutTmp.interiorId.Length; j++) {
					if ( m_userLayoutTmp.interiorId[j] == m_layoutCtrlParam.id) {
						num++;
					}
				}

				if ( num >= avatorData.num) {
					m_menuController.GetDialogCtrl().OpenMessage( "このインテリアは非売品です", "非売品のインテリアは所持数以上配置できません。");
					m_menuController.GetDialogCtrl().SetCloseCallback( OnClickNotSaleInteriorDlgClose);
					m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
					return;
				}
			}
			m_userLayoutTmp.interiorId[idx] = m_layoutCtrlParam.id;
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.SET_AVATOR_INTERIOR);
		}

		// 配置場所のボタンを反転
		m_layoutCtrlParam.ChangeInteriorTexture( idx, m_userLayoutTmp.interiorId[idx]);		

	}
	void OnClickNotSaleInteriorDlgClose()
	{
		m_menuController.TheaterModeBack();
	}

	void MakeRequestParamAvatorData()
	{
		// Reads the saved deck, so this must run after userTheatreDeck.Copy in
		// OnLayoutCompleteCallback to send the new layout.
		LayoutTheatreDeckData userTheatreDeck = m_userStatus.theatreDeck;
		int id;

		TheatreController.RequestParamTheaterAvatar request = new TheatreController.RequestParamTheaterAvatar();
		// Request fields carry each item's own id from the list, not the list index stored in the
		// deck.
		id = m_userStatus.stageList[userTheatreDeck.stageId].id;
		request.stage = id;
		if ( m_buyAvator.stageId != -1) {
			request.buyList.Add( id);
		}
		id = m_userStatus.wallList[userTheatreDeck.wallId].id;
		request.wall = id;
		if ( m_buyAvator.wallId != -1) {
			request.buyList.Add( id);
		}
		id = m_userStatus.floorList[userTheatreDeck.floorId].id;
		request.floor = id;
		if ( m_buyAvator.floorId != -1) {
			request.buyList.Add( id);
		}
		id = m_userStatus.chairList[userTheatreDeck.chairId].id;
		request.chair = id;
		if ( m_buyAvator.chairId != -1) {
			request.buyList.Add( id);
		}
		for ( int j = 0; j < userTheatreDeck.interiorId.Length; j++) {
			if ( userTheatreDeck.interiorId[j] == -1) {
				// An empty slot is sent as 0, and interiors keeps one entry per slot in slot
				// order.
				request.interiors.Add( 0);
			}
			else {
				id = m_userStatus.interiorList[userTheatreDeck.interiorId[j]].id;
				request.interiors.Add( id);
			}
		}

		for ( int j = 0; j < m_buyAvator.interiorId.Length; j++) {
			// Uses greater than zero, not the -1 check, and adds the item id once per copy to buy:
			// a count of 2 adds it twice.
			if ( m_buyAvator.interiorId[j] > 0) {
				id = m_userStatus.interiorList[j].id;
				Debug.Log( "add mstId = " + id);
				for ( int k = 0; k < m_buyAvator.interiorId[j]; k++) {
					request.buyList.Add( id);
				}
			}
		}

		m_menuController.SetRequestParamTheaterAvatar( request);
	}

	public void OnLayoutCompleteCallback()
	{
		if ( m_layoutCtrlParam.buyPriceEp > 0 || m_layoutCtrlParam.buyPriceStone > 0) {
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.BUY_AVATOR);
		}
		else {
			MonoSingleton<TheaterSound>.GetInstance().PlaySE( TheaterSound.SE_LABEL.CMN_DECIDE);
		}
		LayoutTheatreDeckData userTheatreDeck = m_userStatus.theatreDeck;
		// The chair is compared before the Copy below; once copied, both decks hold the same id
		// and a change could no longer be detected.
		if ( userTheatreDeck.chairId != m_userLayoutClone.chairId) {
			ChangeVisitorAtlas();
		}
		// RenewStatus gets the purchase set before the saved deck is overwritten and the request
		// is built, keeping this order: status, copy, request.
		m_layoutCtrlParam.RenewStatus( m_buyAvator);
		userTheatreDeck.Copy( m_userLayoutClone);
		MakeRequestParamAvatorData();

		// Back from the confirmation (LAYOUT_CHECK) to LAYOUT, whose leaving to MAIN hides the layout and sends the change.
		m_menuController.TheaterModeBack();
		// Two steps are used: the step back leaves the confirmation for LAYOUT, and only then is
		// MAIN set.
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;

	}
	public void OnLayoutCancelCallback()
	{
		// Any dismissal returns to LAYOUT with the clone, prices and purchase set kept, so the
		// player can keep editing.
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
	}
	public void OnLayoutBuyStoneCallback()
	{
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
	}
	public void OnLayoutBuyErrorCallback()
	{
		int emotional = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
		int stone = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
		
		// An EP shortage is reported first; the stone dialog appears only when EP is enough. The
		// shortfall is the negated remainder, so 100 EP against a price of 150 reports 50.
		if ( emotional < 0) {
			emotional = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
			stone = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
			m_menuController.GetDialogCtrl().OpenMessageNegative( "☆が足りません！", "所持☆が足りないため、購入できません。\n不足☆： " + (emotional*-1).ToString());
			m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
			m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);
		}
		
		else if ( stone < 0) {
			emotional = Singleton<UserStatus>.GetInstance().playerState.emotional - m_layoutCtrlParam.buyPriceEp;
			stone = Singleton<UserStatus>.GetInstance().playerState.jewel - m_layoutCtrlParam.buyPriceStone;
			m_menuController.GetDialogCtrl().OpenMessageBuyStone( "夢石が足りません！", "所持夢石が足りないため、購入できません。\n夢石：不足分 " + (stone*-1).ToString());
			m_menuController.GetDialogCtrl().SetNegativeCallback( OnLayoutCancelCallback);
			m_menuController.GetDialogCtrl().SetCloseCallback( OnLayoutCancelCallback);
			m_menuController.GetDialogCtrl().SetBuyStoneCallback( OnLayoutBuyStoneCallback);
		}
	}
	public void OnLayoutReturnCallback()
	{
		// The display reset receives the edited clone before the clone is replaced by a fresh copy
		// of the saved deck, so that order is kept.
		m_layoutCtrlParam.ResetAllTheaterAvatorDisp( m_userLayoutClone);
		m_userLayoutClone = m_userStatus.theatreDeck.Clone();
		m_avatorSelectCtrl.RenewEquipFrame();
		m_menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
	}

	/// <summary>
	/// Bundles the UI references of a single avatar frame.
	/// </summary>
	public class AvatorObject
	{
		public UITexture avatorTex;		// アバターテクスチャ ( 使わないかも)
		public TextureAssetCallBack avatorTexCb;
		public UILabel priceLabel;		// 値段
		public UILabel numLabel;		// 所持数
		public Transform epIcon;			// EPマーク
		public UISprite epIconSpr;
		public Transform newIcon;
		public Transform saleIcon;
		public Transform sklIcon;
		public Transform equipFrame;		// 装備枠
		public Transform hideFrame;		// 見せられないときの枠
	}

	/// <summary>
	/// Purchase set built by RenewBuyPrice. Each single place holds the list index to buy or -1,
	/// and interiorId is indexed by interior list index and holds a copy count or -1.
	/// </summary>
	public class BuyAvator
	{
		public int stageId;
		public int wallId;
		public int floorId;
		public int chairId;
		public int[] interiorId;
		/// <summary>
		/// interiorListNum_ should be the interior list length, because RenewBuyPrice and
		/// MakeRequestParamAvatorData index interiorId with list indices.
		/// </summary>
		public BuyAvator( int interiorListNum_)
		{
			stageId		= -1;
			wallId		= -1;
			floorId		= -1;
			chairId		= -1;
			interiorId	= new int[interiorListNum_];
			for ( int j = 0; j < interiorId.Length; j++) {
				interiorId[ j] = -1;
			}
		}
	}

}
