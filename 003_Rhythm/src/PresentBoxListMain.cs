/*
 * Drives the gift box screen. It splits the user's gift data into unclaimed and claimed lists and
 * shows the list for the active tab in a ScrollListBuilder. It claims single, checked, item-only
 * or all gifts. ReceiveItem checks the chosen gifts against card stock limits and fills the shared
 * receive lists. After the accept request it picks one of three follow-ups: a CardNewbieScene for
 * each first-owned card, the card list panel when two or more card copies arrive, or a completion
 * dialog. Closing the completion or expand dialog runs RequestDispRenew and then
 * OnFinishedRequestDispRenew, which reload server data, rebuild both lists and redraw the scroll
 * view.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using ShopAllTop;

public class PresentBoxListMain : SystemTreeCtrlBase, CardNewbieSceneInterface
{
	/*============================================================*/
	//Define
	/*============================================================*/
	private const string CARD_RECEIVING_ERROR = "[FF0000]所持上限を拡張するか強化レッスンをしてください。";
	/// <summary>
	/// Selects which list the scroll view shows. PRESENT reads m_presentInfoList and HISTORY reads
	/// m_historyInfoList, and only PRESENT cells get receive and check buttons.
	/// </summary>
	private enum INFO_MODE {
		PRESENT,
		HISTORY,
	}

	/// <summary>
	/// Per-cell state attached with SetValue in SetCellInfoData and read back by OnClickCheckBox
	/// and OnClickAllCheckReceive. A fresh instance is made each time a cell is filled, so checks
	/// start cleared after every rebuild.
	/// </summary>
	private class PRESENT_INFO
	{
		public bool isCheck;

		public PRESENT_INFO()	{
			this.isCheck = false;
		}
	}

	/// <summary>
	/// Page size for every list request in RequestDispRenew, and the value m_boxMax starts from.
	/// </summary>
	private const int DISP_RIMIT = 200;

	/*============================================================*/
	//Public
	/*============================================================*/
    public CardNewbieScene cardNewbieScenePrefab;//カードニュービエシーン.

	/*============================================================*/
	//Private
	/*============================================================*/
	private List<PresentBoxData> m_presentInfoList;
	private List<PresentBoxData> m_historyInfoList;
	/// <summary>
	/// Gift ids passed to RequestOrderPresentBoxAccept. Each ReceiveItem call rebuilds it, and it
	/// holds only gifts that passed the card stock checks.
	/// </summary>
	private List<ulong> m_receiveItemList;
	/// <summary>
	/// Assets of the same accepted gifts, in the same order, used to word the completion dialog.
	/// </summary>
	private List<AssetData.Asset> m_receiveItemInfoList;
	private INFO_MODE m_infoMode;
	
	private ScrollListBuilder m_scrollView;
	private TabSwitchAction m_presentTab;
	private TabSwitchAction m_historyTab;
	/// <summary>
	/// One entry per accepted card copy, so a gift of 3 copies adds the same CardData 3 times. Its
	/// count decides whether the card list panel is shown.
	/// </summary>
	private List<CardData> m_receiveCardList;
	/// <summary>
	/// Cards the user gets for the first time, one per master id, consumed from the front by
	/// SettingCardNewbie.
	/// </summary>
	private List<CardData> m_cardNewbieList;
	/// <summary>
	/// Set when any card gift is skipped for stock limits. It switches the result dialogs from the
	/// OK button to the lesson and expand buttons.
	/// </summary>
	private bool m_isCardError;
    private CardNewbieScene m_cardNewbieScene;

	private int m_pageNo;
	private int m_pageMax;
	private int m_boxMax;
	private UILabel m_receiveAreaLabel;
	/// <summary>
	/// Label text indexed by m_pageNo in OnClickReceiveAreaBtn.
	/// </summary>
	private string[] ReceiveAreaNameTable = new string[] { "1-200", "201-400", "401-600", "601-800", "801-1000" };

	/// <summary>
	/// Gets the receive card list.
	/// </summary>
	/// <value>The receive card list.</value>
	public List<CardData> ReceiveCardList
	{
		get{ return this.m_receiveCardList; }
	}

	/*============================================================*/
	//Prefab設定用
	/*============================================================*/
	[SerializeField] private MenuCommonDisp m_menuCommonDisp = null;

	/*========================================================*/
	[SerializeField]
	private ExpandCardBoxDialog _expandCardBoxDialog = null;

	/// <summary>
	/// Base button positions in the result dialogs. The completion dialog adds a downward offset to
	/// them as its message grows.
	/// </summary>
	private static readonly Vector3 BtnBasePos = new Vector3(0f, -20f, 0f);
	private static readonly Vector3 BtnLessonPos = new Vector3(-120f, -20f, 0f);
	private static readonly Vector3 BtnExpandPos = new Vector3(120f, -20f, 0f);
	/*============================================================*/
	//Awake
	/*============================================================*/
	private void Awake()
	{
		base.SearchBasicComponent (false);
		this.AppendComponent<UIButtonCustom>();
		this.m_presentTab = this.AccessComponent<UIButton>("PresentTab").transform.GetSafeComponent<TabSwitchAction>();
		this.m_historyTab = this.AccessComponent<UIButton>("HistoryTab").transform.GetSafeComponent<TabSwitchAction>();
		this.m_receiveAreaLabel = this.AccessComponent<UILabel>("ReceiveAreaLabel");

		this.AppendComponent<ScrollListBuilder>();
		this.m_scrollView = this.AccessComponent<ScrollListBuilder>("ScrollListBuilderBase");
		this.m_boxMax = DISP_RIMIT;
		this.AccessComponent<UILabel>("HelpLabel").text = "※" + this.m_boxMax + "件を超えると古いプレゼントから破棄されます";
		this.m_pageNo = 0;
		// With m_boxMax equal to DISP_RIMIT this is 200 / 200 = 1, so the modulo in
		// OnClickReceiveAreaBtn keeps m_pageNo at 0.
		this.m_pageMax = this.m_boxMax / PresentBoxListMain.DISP_RIMIT;
		// The page switch button starts hidden.
		this.AccessComponent<UIPanel>("ReceiveAreaBtn").gameObject.SetActive(false);

		// The lists must exist before Build, which takes the present count as its cell count; the
		// init delegate then fills each cell from that list.
		this.CreateDataList();
		this.m_scrollView
			.Build(this.m_presentInfoList.Count)
			.SetCellSettingInitDelegate(OnInitScrollList)
			.SetCellSettingTermDelegate(OnTermScrollListToFadeIn)
		;
		this.m_infoMode = INFO_MODE.PRESENT;
	}

	/// <summary>
	/// Rebuilds both lists from UserStatus. Unclaimed gifts are presentBoxList entries with status
	/// DEFAULT, history is presentBoxLog entries with status POP, and any other status is left out.
	/// The badge shows the unclaimed count and hides at zero.
	/// </summary>
	private void CreateDataList()
	{
		int presentDispNum = 0;
		int historyDispNum = 0;
		this.m_presentInfoList = new List<PresentBoxData>();
		this.m_historyInfoList = new List<PresentBoxData>();

		foreach(PresentBoxData data in Singleton<UserStatus>.GetInstance().presentBoxList){
			if(data.status == PresentBoxData.STATUS.DEFAULT){
				this.m_presentInfoList.Add(data);
				presentDispNum++;
			}
		}
		foreach(PresentBoxData data in Singleton<UserStatus>.GetInstance().presentBoxLog){
			if(data.status == PresentBoxData.STATUS.POP){
				this.m_historyInfoList.Add(data);
				historyDispNum++;
			}
		}

		//バッジ.
		if(presentDispNum == 0){
			this.SetActiveObject<UISprite>("PresentBadgeSpr", false);
		}else{
			this.SetActiveObject<UISprite>("PresentBadgeSpr", true);
			this.ChangeLabel( "PresentBadgeLabel", presentDispNum.ToString() );
		}
	}

	/// <summary>
	/// ScrollListにリスト情報をセット.
	/// </summary>
	/// <param name="cellObj_">Cell object_.</param>
	/// <param name="info_">Info_.</param>
	private void SetCellInfoData(ScrollListBuilderObject cellObj_, PresentBoxData info_)
	{
		AssetData.Asset assetVal = info_.asset;

		cellObj_.Contents.AppendComponent<UIButtonCustom>();
		// OnFinishedLoadTex hides the cell's loading icon once the icon texture arrives.
		cellObj_.Contents.ChangeTexture("IconTex", assetVal.fileIconS, OnFinishedLoadTex);
		// Consent form items always show x1 whatever assetNum holds. Other items show assetNum,
		// e.g. x5 for an asset of 5.
		if(assetVal.AssetType == AssetData.TYPE.AGREE){
			//アイテムが同意書の場合
			cellObj_.Contents.ChangeLabel("TitleLabel", Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(assetVal.AssetType, assetVal.assetId)
		                          + " x1");
		}else{
			cellObj_.Contents.ChangeLabel("TitleLabel", Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(assetVal.AssetType, assetVal.assetId)
			                              + " x" + assetVal.assetNum.ToString());
		}

		cellObj_.Contents.ChangeLabel("DetailLabel", "獲得：" + info_.message
		                         + "\n付与日時：" + info_.createDate);
		var press = new PRESENT_INFO();
		cellObj_.Contents.SetValue(press);
		// History cells get no actions. Present cells wire the receive and check buttons, and
		// CheckSpr starts hidden because the new PRESENT_INFO is unchecked.
		if(this.m_infoMode == INFO_MODE.PRESENT){
			cellObj_.Contents.SetActiveObject<UILabel>("ReceiveLabel", false);
			cellObj_.AttachOnClickDelegate(cellObj_.Contents.AccessComponent<UIButtonCustom>("ReceiveBtn").onClick, this.OnClickReceive);
			cellObj_.AttachButtonDelegate(cellObj_.Contents.AccessComponent<UIButton>("CheckBoxBtn").onClick, this.OnClickCheckBox);
			cellObj_.Contents.SetActiveObject<UISprite>("CheckSpr", press.isCheck);
		}else{
			cellObj_.Contents.SetActiveObject<UIButtonCustom>("ReceiveBtn", false);
			cellObj_.Contents.SetActiveObject<UIButton>("CheckBoxBtn", false);
		}
	}

	/// <summary>
	/// スクロールビルダー初期化.
	/// </summary>
	/// <returns><c>true</c>, if scroll list was inited, <c>false</c> otherwise.</returns>
	/// <param name="cellList_">Cell list_.</param>
	private bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// ContentsNo is the cell's index into the list of the current mode.
		foreach(ScrollListBuilderObject cellObj in cellList_){
			if(m_infoMode == INFO_MODE.PRESENT){
				SetCellInfoData(cellObj, m_presentInfoList[cellObj.ContentsNo]);
			}else if(m_infoMode == INFO_MODE.HISTORY){
				SetCellInfoData(cellObj, m_historyInfoList[cellObj.ContentsNo]);
			}
		}
		// With no cells, a mode-specific empty message is shown in place of the list.
		if(cellList_.Count == 0){
			if(m_infoMode == INFO_MODE.PRESENT){
				this.ChangeLabel("NoItemInfoLabel", "受け取っていないアイテムはありません");
			}else if(m_infoMode == INFO_MODE.HISTORY){
				this.ChangeLabel("NoItemInfoLabel", "受け取ったアイテムはありません");
			}
			this.SetActiveObject<UILabel>("NoItemInfoLabel", true);
		}else{
			this.SetActiveObject<UILabel>("NoItemInfoLabel", false);
		}
		return true;
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// スクロールビルダー画面更新後、リスト要素をフェードでアニメーション.
	/// </summary>
	/// <returns><c>true</c>, if scroll list to fade in was termed, <c>false</c> otherwise.</returns>
	/// <param name="cellList_">Cell list_.</param>
	public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
	{
		// Starts a 0.5 second guard fade-in each time the list has been rebuilt.
		this.BeginGuardFadeIn(0.5f);
		return false;
	}

	/*============================================================*/
	//Start
	/*============================================================*/
	void Start()
	{
		// Tabs flip with Switch, so this single call marks the present tab as the starting one.
		// OnClickTab then flips both tabs together to keep them opposite.
		this.m_presentTab.Switch();

		//受け取り履歴バッジを更新しない
		if(Singleton<UserStatus>.GetInstance() != null && Singleton<UserStatus>.GetInstance().badgeInfo != null){
			// Clears the PRESENT badge flag through saveSet, skipped when UserStatus or its
			// badgeInfo is missing.
			Singleton<UserStatus>.GetInstance().badgeInfo.saveSet(PlayerData.BadgeInfo.ID.PRESENT, false);//外部ファイル保存
		}
	}

	/*============================================================*/
	//Click関数
	/*============================================================*/

	/// <summary>
	/// プレゼントと履歴ボタンクリック時.
	/// </summary>
	public void OnClickTab()
	{
		// Taps are ignored until the scroll view is initialised.
		if(this.m_scrollView.IsInit == false){return;}

		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// The tapped button is identified by its object name. Tapping the tab that is already
		// active does nothing beyond the sound.
		string name = UIButton.current.name;
		if(name == "PresentTab"){
			if(m_infoMode == INFO_MODE.PRESENT){return;}
			
			// Both tabs flip so their shown states swap, then the list rebuilds with the new
			// mode's count.
			this.m_presentTab.Switch();
			this.m_historyTab.Switch();
			this.m_infoMode = INFO_MODE.PRESENT;
			this.m_scrollView.Build(this.m_presentInfoList.Count);
		}else if(name == "HistoryTab"){
			if(this.m_infoMode == INFO_MODE.HISTORY){return;}
			
			this.m_presentTab.Switch();
			this.m_historyTab.Switch();
			this.m_infoMode = INFO_MODE.HISTORY;
			this.m_scrollView.Build(this.m_historyInfoList.Count);
		}
	}

	/// <summary>
	/// 1-200/200-400/400-600/600-800/800-1000ボタンクリック時.
	/// </summary>
	public void OnClickReceiveAreaBtn(){
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// Cycles through pages. m_pageMax is 1 as set in Awake, so (0 + 1) % 1 gives 0 and
		// RequestDispRenew reloads page 0.
		this.m_pageNo = (m_pageNo+1) % m_pageMax;
		this.m_receiveAreaLabel.text = this.ReceiveAreaNameTable[this.m_pageNo];
		this.Request(RequestDispRenew, OnFinishedRequestDispRenew);
	}


	/// <summary>
	/// プレゼント受け取りボタンクリック時.
	/// </summary>
	/// <param name="obj">Object.</param>
	public void OnClickReceive(ScrollListBuilderObject obj)
	{
		// The cell's ContentsNo indexes m_presentInfoList; this handler is only wired on present
		// cells.
		int cellNo = obj.ContentsNo;
		PresentBoxData info = this.m_presentInfoList[cellNo];

		//実際にカードを配る
        List<PresentBoxData> presentBoxList = new List<PresentBoxData>(){info};
        this.ReceiveItem(presentBoxList);
	}

	/*============================================================*/
	/// <summary>
	/// チェックボックスクリック時.
	/// </summary>
	private void OnClickCheckBox()
	{
		// The check button sits three levels below its ScrollListBuilderObject, so changing the
		// depth of the cell prefab breaks this lookup.
		ScrollListBuilderObject scrollObj = UIButton.current.transform.parent.parent.parent.GetSafeComponent<ScrollListBuilderObject>();
		PRESENT_INFO val = (PRESENT_INFO)scrollObj.Contents.GetValue();
		
		Singleton<ValreTo>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		val.isCheck = !val.isCheck;
		scrollObj.Contents.SetActiveObject<UISprite>("CheckSpr", val.isCheck);
	}

    /*============================================================*/
    //GAME SCENE
    /*============================================================*/

	/*============================================================*/
	/// <summary>
	/// 受け取り.
	/// </summary>
	private void RequestReceive()
	{
		// Sends the ids gathered by the latest ReceiveItem call.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderPresentBoxAccept( this.m_receiveItemList );
	}
	/*============================================================*/
	/// <summary>
	/// カードニュービー受け取り時.
	/// </summary>
	private void OnFinishedRequestReceiveToCardNewbie()
	{
		// Shows the newbie panel, which hides the list panel, before the first scene is built.
		this.OrderActiveNode("CardNewbiePanel", true);
        this.SettingCardNewbie();
	}
    /// <summary>
    /// Clones the prefab under the prefab's own parent and starts it for the first queued card.
    /// That card is then removed, so each OnStorySceneFinish call moves on to the next one.
    /// </summary>
    private void SettingCardNewbie()
    {
        //カードニュービーシーンを読む.
        GameObject obj = (GameObject)GameObject.Instantiate(cardNewbieScenePrefab.gameObject);
        m_cardNewbieScene = obj.GetSafeComponent<CardNewbieScene>();
        m_cardNewbieScene.transform.parent = cardNewbieScenePrefab.transform.parent;
        m_cardNewbieScene.transform.localPosition = Vector3.zero;
        m_cardNewbieScene.transform.localScale = Vector3.one;
        m_cardNewbieScene.name = "CardNewbieScene";
        m_cardNewbieScene.Init(this.m_cardNewbieList[0]);
        m_cardNewbieScene.SetCardNewbieSceneInterface(this);
        m_cardNewbieScene.CallStartScene();
        m_cardNewbieScene.gameObject.SetActive(true);
        m_cardNewbieList.RemoveAt(0);
    }
    /*============================================================*/
    public void OnStorySceneStart()
    {
    }
    /// <summary>
    /// Destroys the finished clone, then runs the next queued newbie card. Once the queue is empty
    /// it makes the same choice ReceiveItem makes: the card list panel for two or more copies,
    /// otherwise back to the list panel with the completion dialog.
    /// </summary>
    public void OnStorySceneFinish()
    {
        UnityEngine.Object.Destroy(m_cardNewbieScene.gameObject);

        if (m_cardNewbieList.Count > 0)
        {
            //まだ比較するカードがあるよ.
            SettingCardNewbie();
        }
        else if (this.m_receiveCardList.Count >= 2)
        {
            //カード付与ポップを表示.
            this.OnFinishedRequestReceiveToCardList();
        }
        else
        {
            //受領完了を表示.
            this.OrderActiveNode("PresentBoxListPanel", true);
            this.OnFinishedRequestReceive();
        }
    }
	private void OnClickErrorDialogDecide(){
		this.DialogBuilder().Close();
	}

	/*============================================================*/
	/// <summary>
	/// カード一覧表示完了後
	/// </summary>
	private void OnFinishedRequestReceiveToCardList(){
		this.OrderActiveNode("CardListPanel", true);
	}
	/// <summary>
	/// カード付与ポップ完了後
	/// </summary>
	public void OnFinishedReceiveCardList(){
		// Sends RequestReceive with the current m_receiveItemList through Request and opens the
		// completion dialog when it finishes.
		this.Request(this.RequestReceive, this.OnFinishedRequestReceive);
	}
	/*============================================================*/
	/// <summary>
	/// 受け取り完了時.
	/// </summary>
	private void OnFinishedRequestReceive()
	{
		string msg = Utility.ColorDefaultTextStr;
		Vector2 spriteSize = new Vector2(680f, 280f);
		Vector3 buttonModifi = Vector3.zero;

		// Up to five assets are listed one per line, and the dialog grows 30 units per extra line.
		// For example, three assets give a height of 280 + 2 * 30 = 340 and move the buttons by
		// -60 in y. More than five shows only the count, at the base size.
		if(this.m_receiveItemInfoList.Count <= 5){
			foreach(AssetData.Asset assetVal in this.m_receiveItemInfoList){
				string assetInfo;
				if(assetVal.AssetType == AssetData.TYPE.AGREE){
					//アイテムが同意書の場合
					assetInfo = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(assetVal.AssetType, assetVal.assetId) + " x1";
				}else{
					assetInfo = Singleton<ValreTo>.GetInstance().GetNameFromLocalMaster(assetVal.AssetType, assetVal.assetId) + " x" + assetVal.assetNum.ToString();									
				}
				msg += assetInfo + "\n";
			}
			msg += "\nを獲得しました。";
			spriteSize.y += (this.m_receiveItemInfoList.Count - 1) * 30f;
			buttonModifi.y -= (this.m_receiveItemInfoList.Count - 1) * 30f;
		}else{
			msg = Utility.ColorDefaultTextStr + "\nアイテムを" + this.m_receiveItemInfoList.Count.ToString() + "件獲得しました。";
		}

		// A skipped card adds two lines and another 30 units of height, and swaps the OK button
		// for the lesson and expand buttons.
		if(this.m_isCardError == true){
			msg += "\n最大所持数を超えるキャストは受け取れませんでした。";
			msg += "\n" + PresentBoxListMain.CARD_RECEIVING_ERROR;
			spriteSize.y += 30f;
			buttonModifi.y -= 30f;
		}

		// DIALOG設定
		this.DialogBuilder()
            .PartsAllActive(false)
            .PartsActive<UISprite>("DialogBaseSpr", true)
            .ChangeSpriteSize("DialogBaseSpr", spriteSize)
            .PartsActive<UILabel>("TitleBaseLabel", true)
            .ChangeLabel("TitleBaseLabel", "受け取り完了")
            .PartsActive<UILabel>("MessageBaseLabel", true)
            .ChangeLabel("MessageBaseLabel", msg)
            .PartsActive<UIButtonCustom>("BtnBase", !this.m_isCardError)
            .ChangePos<UIButtonCustom>("BtnBase", buttonModifi + BtnBasePos)
            .PartsActive<UIButtonCustom>("BtnLesson", this.m_isCardError)
            .ChangePos<UIButtonCustom>("BtnLesson", buttonModifi + BtnLessonPos)
            .PartsActive<UIButtonCustom>("BtnExpand", this.m_isCardError)
            .ChangePos<UIButtonCustom>("BtnExpand", buttonModifi + BtnExpandPos)
            .PartsActive<UIButtonCustom>("CloseBtnBase", true)
            .Open()
        ;
		// Handlers are set after Open. BtnBase and CloseBtnBase both close the dialog and refresh
		// the list.
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickReceiveDialogDecide);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnLesson").onClick, OnClickLesson);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnExpand").onClick, OnClickExpand);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickReceiveDialogDecide);
	}

	private void OnClickReceiveDialogDecide(){
		this.DialogBuilder().Close();
		this.Request(this.RequestDispRenew, this.OnFinishedRequestDispRenew);
	}

	private void RequestDispRenew()
	{
		// The present list starts at m_pageNo * DISP_RIMIT, offset 0 for page 0, while the log
		// always starts at 0. Cards, pictorial, decks, avatar and player state are reloaded
		// alongside the gift data.
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList( this.m_pageNo*PresentBoxListMain.DISP_RIMIT, PresentBoxListMain.DISP_RIMIT );
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum();
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog( 0, PresentBoxListMain.DISP_RIMIT );
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial();
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
	}

	/// <summary>
	/// Rebuilds the lists from the refreshed UserStatus and redraws whichever tab is currently
	/// shown.
	/// </summary>
	private void OnFinishedRequestDispRenew()
	{
		this.CreateDataList();
		if(this.m_infoMode == INFO_MODE.PRESENT){
			this.m_scrollView.Build(this.m_presentInfoList.Count);
		}else{
			this.m_scrollView.Build(this.m_historyInfoList.Count);
		}
	}

	public void OnClickAllItemReceive()
	{
		//カードは受け取らず、アイテムのみ受け取る
		List<PresentBoxData> receiveItemList = this.m_presentInfoList.Where(a => a.asset.AssetType != AssetData.TYPE.CARD).ToList();

		//実際にカードを配る
		this.ReceiveItem(receiveItemList);
	}

	public void OnClickAllReceive()
	{
		//すべて受け取る
		List<PresentBoxData> receiveItemList = this.m_presentInfoList;

		//実際にカードを配る
		this.ReceiveItem(receiveItemList);
	}

	/// <summary>
	/// Pairs each present entry with the scroll cell at the same index and keeps those whose
	/// PRESENT_INFO is checked.
	/// </summary>
	public void OnClickAllCheckReceive()
	{
		//チェックを入れたアイテムだけを受け取る
		List<PresentBoxData> receiveItemList = this.m_presentInfoList.Where((data, i) => ((PRESENT_INFO)this.m_scrollView.CellList[i].Contents.GetValue()).isCheck == true).ToList();

		//実際にカードを配る
		this.ReceiveItem(receiveItemList);
	}

	/// <summary>
	/// プレゼント受け取り関数.
	/// </summary>
	/// <param name="receiveItemList">Receive item list.</param>
	private void ReceiveItem(IList<PresentBoxData> receiveItemList)
	{
        // Resets all receive state, so only the latest call's results reach the request and the
        // follow-up screens.
        m_receiveItemList = new List<ulong>(); //受け取りアイテム
        m_receiveItemInfoList = new List<AssetData.Asset>(); //受け取りアイテム一覧
        m_receiveCardList = new List<CardData>(); //受け取りカード一覧
        m_cardNewbieList = new List<CardData>();    //カードニュービー一覧
        m_isCardError = false;

		//カードを受け取れる上限の処理
		UserStatus userStatus = Singleton<UserStatus>.GetInstance();
		MasterStatus masterStatus = Singleton<MasterStatus>.GetInstance();
		var receiveItemCountDict = new Dictionary<int, int>(); // <カードマスタID, 受領個数> 最大ストック数オーバーチェック用

		var cardStockList = userStatus.cardStock;
		// Free card slots left. Each accepted card gift subtracts its assetNum, so later gifts in
		// the same call see less room.
		int vacantCardStockCount = userStatus.GetVacantCardStock();
		int stockLimitCount = userStatus.playerBasic.stockLimitCount;

        // 受領アイテムループ.
        foreach (PresentBoxData presentBoxData in receiveItemList)
        {
			if(presentBoxData.asset.AssetType == AssetData.TYPE.CARD){
				//受け取りアイテムがカードの場合

				var cardData = (CardData)userStatus.cardPictorialTable[presentBoxData.asset.assetId];
				// Default rule: the gift fits only if all its copies fit in the free slots. For
				// example, 2 free slots and a gift of 3 means the gift is refused.
				bool isReceiveable = ((vacantCardStockCount - presentBoxData.asset.assetNum) >= 0);

				//ストック可能なカードの場合
				if (masterStatus.GetCardMst(cardData.mstId).stock_flg == true)
				{
					// A card that is already owned, or already accepted earlier in this loop, is
					// judged by its per-card stock instead.
					bool hasCard = cardStockList.Any((card) => card.mstId == cardData.mstId) || this.m_receiveCardList.Any((a) => a.mstId == cardData.mstId);

					// <カードマスタID, 受領個数>
					int outputCount;
					// The first gift of a master id seeds a running count from the user's stock,
					// and each gift adds its assetNum. For example, with stock 3 and limit 5, a
					// gift of 2 gives 5 and is accepted, and a further gift of 1 gives 6 and is
					// refused.
					if (receiveItemCountDict.TryGetValue(cardData.mstId, out outputCount) == false) {
						outputCount = userStatus.GetStockCountById(cardData.mstId);
						receiveItemCountDict.Add(cardData.mstId, outputCount);
					}
					outputCount += presentBoxData.asset.assetNum;
					receiveItemCountDict[cardData.mstId] = outputCount;

					if (hasCard == true)
					{
						// ストック可能、かつストック済みカードを获得した場合、領域がいっぱいになる場合のみ受領不可能にする.
						isReceiveable = (stockLimitCount >= outputCount);
					}
				}

				if(isReceiveable == true){
					vacantCardStockCount -= presentBoxData.asset.assetNum;
                    for (int i = 0; i < presentBoxData.asset.assetNum; i++)
                    {
                        this.m_receiveCardList.Add(cardData);
                    }
				}else{
					// Refused card gifts skip the rest of the loop, so their ids and assets are
					// not added to the receive lists.
					this.m_isCardError = true;
					continue;
				}

                // Cards with no copies yet and a non-zero story newbie id are queued once per
                // master id for the newbie scene.
                if (cardData.totalNum == 0 && cardData.storyNewbieMstId != 0)
                {
                    bool alreadyHave = m_cardNewbieList.Any(a => a.mstId == cardData.mstId);
                    if (alreadyHave == false)
                    {
                        m_cardNewbieList.Add(cardData);
                    }
                }
			}

			// Every non-card gift and every accepted card gift reaches this point and is sent.
			this.m_receiveItemList.Add(presentBoxData.id);
			this.m_receiveItemInfoList.Add(presentBoxData.asset);
		}

		// The follow-up is picked by priority: newbie scenes first, then the card list for two or
		// more copies, otherwise the completion dialog.
		if(this.m_receiveItemList.Count > 0){

            if (this.m_cardNewbieList.Count > 0)
            {
                //初めてのカードを獲得した.
                this.Request(this.RequestReceive, this.OnFinishedRequestReceiveToCardNewbie);
            }
            else if (this.m_receiveCardList.Count >= 2)
            {
                //カード付与ポップを表示.
                this.Request(this.RequestReceive, this.OnFinishedRequestReceiveToCardList);
            }
            else
            {
                //受領完了を表示.
                this.Request(this.RequestReceive, this.OnFinishedRequestReceive);
            }
        }else{
			// When nothing was accepted, an error dialog opens and no request is made. With a card
			// error, the message is the stock-limit text alone and the title changes.
			string msg = Utility.ColorDefaultTextStr + "\n\n" + "受け取れるアイテムがありません。";
			if(m_isCardError == true){
				msg = "\n\n" + PresentBoxListMain.CARD_RECEIVING_ERROR;
			}
			// DIALOG設定
			this.DialogBuilder()
                .PartsAllActive(false)
                .PartsActive<UISprite>("DialogBaseSpr", true)
                .ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 280f))
                .PartsActive<UILabel>("TitleBaseLabel", true)
                .ChangeLabel("TitleBaseLabel", m_isCardError ? "カード所持数が最大です。" : "受け取りエラー")
                .PartsActive<UILabel>("MessageBaseLabel", true)
                .ChangeLabel("MessageBaseLabel", msg)
                .PartsActive<UIButtonCustom>("BtnBase", !this.m_isCardError)
                .ChangePos<UIButtonCustom>("BtnBase", PresentBoxListMain.BtnBasePos)
                .PartsActive<UIButtonCustom>("BtnLesson", this.m_isCardError)
                .ChangePos<UIButtonCustom>("BtnLesson", PresentBoxListMain.BtnLessonPos)
                .PartsActive<UIButtonCustom>("BtnExpand", this.m_isCardError)
                .ChangePos<UIButtonCustom>("BtnExpand", PresentBoxListMain.BtnExpandPos)
                .PartsActive<UIButtonCustom>("CloseBtnBase", true)
                .Open()
            ;
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickErrorDialogDecide);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnLesson").onClick, OnClickLesson);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("BtnExpand").onClick, OnClickExpand);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickErrorDialogDecide);
			return;
		}
	}

	/// <summary>
	/// Closes the dialog and moves to the deck menu in the close callback.
	/// </summary>
	private void OnClickLesson()
	{
		this.DialogBuilder()
			.SetCloseCallback(TransitionToCastMenu)
			.Close();
	}

	private void TransitionToCastMenu()
	{
		// The static mode is set before the fade-to-load to DECK_MENU starts.
		CardMainController.InitDisposeMode = CardMainController.DISPOSE_MODE.MERG_BASE;
		this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
	}

	/// <summary>
	/// Opens the expand dialog only after the current dialog has finished closing.
	/// </summary>
	private void OnClickExpand()
	{
		this.DialogBuilder()
			.SetCloseCallback(()=> OpenExpandDialog())
			.Close();
	}

	private void OpenExpandDialog()
	{
		// Without an assigned expand dialog, the button only closes the current dialog.
		if (_expandCardBoxDialog == null)
		{
			return;
		}

		_expandCardBoxDialog
			.OnDisplayDialogAsObservable()
			.Subscribe((isActive) =>
			{
				DispGuardMaskLayer(isActiveAndEnabled);
			}
		)
		.AddTo(this);

		// AddTo(this) ties each subscription to this component's lifetime.
		_expandCardBoxDialog
			.OnConnectingAsObservable()
			.Subscribe(DispConnectingLayer)
			.AddTo(this);

		// When the expand dialog closes, the guard mask is removed and the gift, card and player
		// data are reloaded.
		_expandCardBoxDialog
			.OnCloseAsObservable()
			.Subscribe((_)=>
			{
				DispGuardMaskLayer(false);

				Request(this.RequestDispRenew, this.OnFinishedRequestDispRenew);
			}
		)
		.AddTo(this);
		_expandCardBoxDialog.Open();
	}

}
