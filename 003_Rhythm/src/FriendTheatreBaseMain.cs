/*
 * Builds the friend theatre's screen. It caches the friend-go dialog, lays out the visitor seats,
 * and collects the chair sprites and the stage, wall, floor and interior textures. It then
 * reserves asset loads for them from the theatre deck. SettingLoadFriendTheatre must run first,
 * because it fills the fields that LoadTheatreAssetAll passes by ref to the reserve calls. Its
 * callback is stored in m_layoutCallback and run at once. OpenFriendList sends a friends request
 * and opens the dialog when that request finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendTheatreBaseMain : SystemCtrlBase {
	public GameObject[] visitorLines;

	private UITexture m_stageTex;
	private UITexture m_wallTexL;
	private UITexture m_wallTexR;
	private UITexture m_floorTex;
	
	/// <summary>
	/// Chair sprites of the active visitor lines, ten per line in line order; the whole pool is
	/// handed by ref to ReserveLoadVisitorAtlas.
	/// </summary>
	private ArrayList			m_visitorPool;
	/// <summary>
	/// Twelve interior slots, Avator_0 to Avator_11; ChangeInteriorTexture indexes it by place id.
	/// </summary>
	private UITexture[]			m_interiorTex;

	/// <summary>
	/// Callbacks waiting for the seat layout to finish.
	/// </summary>
	private List<EventDelegate>		m_layoutCallback = new List<EventDelegate>();
	private FriendGoListCtrl		m_friendGoListDialog;


	private void Awake(){
		m_friendGoListDialog	= transform.SafeFind("MenuPanel/FriendGoListDialog").GetSafeComponent<FriendGoListCtrl>();
	}
	
	/// <summary>
	/// All lines are switched on first so the VisitarLine helper can collect every VisitorMain; it
	/// then hides them and only listed visitors whose type is not NONE (an empty seat) are shown again.
	/// </summary>
	private void SettingVisitor() {
		for (int i = 0; i < visitorLines.Length; i++) {
			visitorLines[i].SetActive(true);
		}
		TheaterMain.VisitarLine l = new TheaterMain.VisitarLine();
		l.SettingNoActive(visitorLines);
		l.AllVisitarDispOff();
		
		foreach (VisitorData v in Singleton<UserStatus>.GetInstance().visitorList) {
			if(v.visitorType != VisitorData.VISITOR_TYPE.NONE){
				Debug.Log("set user visitor : index = "+(v.index-1).ToString());
				VisitorMain user = l.Seat(transform.SafeFind("MenuPanel/TheaterMain"), v.index);
				user.gameObject.SetActive(true);
				user.Setting(v);
			}
		}
	}

	private void SettingTexture(){
		SettingVisitor();
		m_visitorPool	= new ArrayList();
		int col_index = 0;
		
		for (int i = 0; i < visitorLines.Length; i++) {
			// A line left hidden by SettingVisitor adds no chairs and does not advance col_index.
			if (!visitorLines[i].activeSelf) {
				continue;
			}
			for (int j = 0; j < 10; j++) {
				m_visitorPool.Add(visitorLines[i].transform.SafeFind("chair_"+(col_index+j)).GetSafeComponent<UISprite>());
			}
			col_index += 10;
		}
		Transform bg_thea	= transform.SafeFind("BackgroundPanel/Theater");
		m_stageTex			= bg_thea.SafeFind("Stage").GetSafeComponent<UITexture>();
		m_wallTexL			= bg_thea.SafeFind("WallL").GetSafeComponent<UITexture>();
		m_wallTexR			= bg_thea.SafeFind("WallR").GetSafeComponent<UITexture>();
		m_floorTex			= bg_thea.SafeFind("Floor").GetSafeComponent<UITexture>();
		
		m_interiorTex		= new UITexture[12]{null,null,null,null,null,null,null,null,null,null,null,null};
		Transform menu_cha	= transform.SafeFind("MenuPanel/TheaterMain/Avator");
		for(int i = 0; i < m_interiorTex.Length; i++){
			m_interiorTex[i] = menu_cha.SafeFind("Avator_"+i).GetSafeComponent<UITexture>();
		}
	}
	
	public void SettingLoadFriendTheatre(TheatreDeckData data_, EventDelegate.Callback cb_){
		SettingTexture();
		LayoutTheatreDeckData layout_data = new LayoutTheatreDeckData();
		layout_data.Setting(data_, true);
		SetTheaterAvatorDispAll(layout_data, cb_);
	}
	
	public void SetTheaterAvatorDispAll(LayoutTheatreDeckData data_, EventDelegate.Callback cb_) {
		// EventDelegate.Set replaces any earlier callback in the list. The callback then runs
		// right away through OnFinishedSetTheaterAvatorDispAll, so it fires before this method
		// returns.
		EventDelegate.Set(m_layoutCallback, cb_);
		this.OnFinishedSetTheaterAvatorDispAll(null);
	}
	
	public void ChangeInteriorTexture(int placeId_, int interiorId_){
		//インテリアのテクスチャ差し替え
		if (interiorId_ != -1){
			m_interiorTex[placeId_].enabled = true;
			string tex_name = Singleton<UserStatus>.GetInstance().friendInteriorList[interiorId_].assetName;
			// Place 0 takes the asset name plus _left, places 1 and 2 take _center, place 3 takes
			// _right, and any other place keeps the bare asset name.
			switch(placeId_){
				case 0:
					tex_name += "_left";
				break;
				case 1:
					tex_name += "_center";
				break;
				case 2:
					tex_name += "_center";
				break;
				case 3:
					tex_name += "_right";
				break;
				default:
					
				break;
			}
			new TextureAssetCallBack(ref m_interiorTex[placeId_], tex_name);
		}
		else{
			m_interiorTex[placeId_].mainTexture = Resources.Load("ARPG/Menu/card_blank_transparency") as Texture;
			m_interiorTex[placeId_].enabled = false;
		}
	}
	
	/// <summary>
	/// 座席アバター表示完了.
	/// </summary>
	/// <param name="_tex">_tex.</param>
	private void OnFinishedSetTheaterAvatorDispAll(UITexture _tex){
		for(int i = 0; i < m_layoutCallback.Count; i++){
			m_layoutCallback[i].Execute();
		}
		// The list is emptied after the run, so a later layout does not run these callbacks again.
		m_layoutCallback.Clear();
	}
	
	/// <summary>
	/// テクスチャ読込.
	/// </summary>
	/// <param name="cb_">Cb_.</param>
	public void LoadTheatreAssetAll(EventDelegate.Callback cb_){
		LayoutTheatreDeckData data = new LayoutTheatreDeckData();
		data.Setting(Singleton<UserStatus>.GetInstance().theatreDeck, true);
		
		// The finish callback is set before any load is reserved or started.
		SetReserveLoadAsseBundleCallbackAllFinished(cb_);
		
		//インテリアのテクスチャ差し替え
		for(int i = 0; i < data.interiorId.Length; i++){
			// interiorId[i] is the interior for place i, so its length must not exceed the twelve
			// texture slots.
			ChangeInteriorTexture(i, data.interiorId[i]);
		}

		// The wall uses one asset name for both sides, told apart by the _left and _right suffixes
		// below.
		ReserveLoadTex(ref m_stageTex, Singleton<UserStatus>.GetInstance().friendStageList[data.stageId].assetName);
		ReserveLoadTex(ref m_wallTexL, Singleton<UserStatus>.GetInstance().friendWallList[data.wallId].assetName+"_left");
		ReserveLoadTex(ref m_wallTexR, Singleton<UserStatus>.GetInstance().friendWallList[data.wallId].assetName+"_right");
		ReserveLoadTex(ref m_floorTex, Singleton<UserStatus>.GetInstance().friendFloorList[data.floorId].assetName);
		ReserveLoadVisitorAtlas(ref m_visitorPool, Singleton<UserStatus>.GetInstance().friendChairList[data.chairId].assetName);
		
		// Loading begins only after every texture and the chair asset have been reserved above.
		StartReserveLoadAssetBundle();
	}

	public void OpenFriendList() {
		Request(
			() => RequestOrderPlayerFriends(),
			OnFinishedRequestOrderPlayerFriends
		);
	}

	private void RequestOrderPlayerFriends() {
		RequestManager.GetInstance().RequestPlayerFriends(
			_isForce: false,
			_isUseCw: false,
			_isLogin: true
			);
	}
	
	private void OnFinishedRequestOrderPlayerFriends() {
		m_friendGoListDialog.OpenFriendGoList();
	}
}
