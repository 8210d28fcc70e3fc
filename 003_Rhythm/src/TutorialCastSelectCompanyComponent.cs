/*
 * Manages the tutorial's scrolling pages of main casts, one CastDataSelect per id, each bound to
 * the BackTex of its page in the scroll panel. Init builds that list and sizes the page indicator;
 * Activate then loads every page's background texture, counts the load callbacks and runs the
 * caller's action once all have arrived. Page backgrounds switch between a bright and a dim color
 * table, and the remaining methods pass paging and scrolling through to the scroll panel or read
 * per-page data by index.
 */
using UnityEngine;

public class TutorialCastSelectCompanyComponent : MonoBehaviour {
	//Array配列を差し変えるための配列
	private CastDataSelect[] m_castDataList;
	public ScrollViewLoopCtrl m_scrollPanel;
	public PagePositionFrameCtrl m_pagePositionCtrl;

	private int m_loadCount;
	private System.Action m_loadedAction;

	/// <summary>
	/// Per-page data for one main cast; its id indexes the static color and sprite tables directly,
	/// so only ids inside those 13-entry tables are usable.
	/// </summary>
	public class CastDataSelect
	{
		private static string stillAssetComment = "sel_chara_mes_chara";
		private static Color[] backColorList = new Color[]{	//kyo,id,hina,taku,ama,sub,ryo,taku,yuta,rei,gaku
			Singleton<DorviTra>.GetInstance().Color(0,0,0,255),
			Singleton<DorviTra>.GetInstance().Color(243,77,128,255),
			Singleton<DorviTra>.GetInstance().Color(66,168,255,255),
			Singleton<DorviTra>.GetInstance().Color(50,204,214,255),
			Singleton<DorviTra>.GetInstance().Color(239,200,19,255),
			Singleton<DorviTra>.GetInstance().Color(244,161,15,255),
			Singleton<DorviTra>.GetInstance().Color(183,86,194,255),
			Singleton<DorviTra>.GetInstance().Color(110,196,35,255),
			Singleton<DorviTra>.GetInstance().Color(255,0,0,255),
			Singleton<DorviTra>.GetInstance().Color(98,119,248,255),
			Singleton<DorviTra>.GetInstance().Color(4,85,181,255),
			Singleton<DorviTra>.GetInstance().Color(223,237,0,255),
			Singleton<DorviTra>.GetInstance().Color(255,90,0,255)
		};
		/// <summary>
		/// Each entry is about half of the matching backColorList entry, giving a darker background
		/// for pages not in focus.
		/// </summary>
		private static Color[] backOffColorList = new Color[]{	//kyo,id,hina,taku,ama,sub,ryo,taku,yuta,rei,gaku
			Singleton<DorviTra>.GetInstance().Color(0,0,0,255),
			Singleton<DorviTra>.GetInstance().Color(121,38,64,255),
			Singleton<DorviTra>.GetInstance().Color(33,84,127,255),
			Singleton<DorviTra>.GetInstance().Color(25,102,107,255),
			Singleton<DorviTra>.GetInstance().Color(119,100,9,255),
			Singleton<DorviTra>.GetInstance().Color(122,80,7,255),
			Singleton<DorviTra>.GetInstance().Color(91,43,97,255),
			Singleton<DorviTra>.GetInstance().Color(55,98,17,255),
			Singleton<DorviTra>.GetInstance().Color(127,0,0,255),
			Singleton<DorviTra>.GetInstance().Color(49,60,124,255),
			Singleton<DorviTra>.GetInstance().Color(2,48,90,255),
			Singleton<DorviTra>.GetInstance().Color(111,119,0,255),
			Singleton<DorviTra>.GetInstance().Color(127,45,0,255)
		};
		
		/// <summary>
		/// Indexed by character id; entry 0 is empty, so id 1 maps to the first sprite name.
		/// </summary>
		private static string[] scrollBtnCharaSpriteNameList = new string[] {
			string.Empty,
			"charaprof_next_kyo",
			"charaprof_next_iori",
			"charaprof_next_sousei",
			"charaprof_next_hinata",
			"charaprof_next_takuto",
			"charaprof_next_amane",
			"charaprof_next_subaru",
			"charaprof_next_ryosuke",
			"charaprof_next_takuma",
			"charaprof_next_yutaro",
			"charaprof_next_rei",
			"charaprof_next_gaku"};
		
		
		private int m_id;							//PlayerData.idol_idに代入されるキャラクターのID
		private string m_comment;					//キャラクター選択用コメント
		private UITexture m_backTex;
		private string m_scrollBtnCharaSpriteName;	//Scrollボタン用のキャラのアイコンネーム

		public int Id{get{return m_id;}}							//id取得用
		public string Comment{get{return m_comment;}}				//キャラのコメント取得用
		public string ScrollBtnCharaSpriteName{get{return m_scrollBtnCharaSpriteName;}}

		public CastDataSelect (int id_, UITexture tex_)
		{
			// For a non-main-cast id an error is logged and every field keeps its default: id 0,
			// null comment and null texture.
			if (!CharacterData.IsMaincast (id_)){
				Debug.LogError("メインキャラでないCharacterIDでのCastDataSelectは作成できません。");
				return;
			}
			//Data読み込み
			m_id = id_;
			// Prefix plus the zero-based id, so id 3 gives sel_chara_mes_chara2.
			m_comment = stillAssetComment + (m_id - 1).ToString ();
			m_scrollBtnCharaSpriteName = scrollBtnCharaSpriteNameList [id_];
			m_backTex = tex_;
		}

		//-- 背景色変更
		public void SetBackColor()
		{
			m_backTex.color = backColorList [m_id];
		}

		public void SetBackOffColor()
		{
			m_backTex.color = backOffColorList [m_id];
		}

		public void LoadTexture (TextureAssetCallBack.CallBack callback_)
		{
			//※切り出し方が少し違うためAPIは使えません。
			new TextureAssetCallBack (ref m_backTex, "sel_chara_base_img", callback_);
		}
	}

	//===== 初期化 =====
	public void Init(int[] idList_)
	{
		int listCount = idList_.Length;
		m_castDataList = new CastDataSelect[listCount];
		for( int i=0; i<listCount; i++){
			// The path is built from the page index, e.g. index 2 reads
			// ContaintsBase2/Containts2/BackTex.
			UITexture tex = m_scrollPanel.transform.SafeFind("ContaintsBase"+i.ToString()+"/Containts"+i.ToString()+"/BackTex").GetSafeComponent<UITexture>();
			m_castDataList[i] = new CastDataSelect(idList_[i], tex);
		}

		m_loadCount = 0;
		m_pagePositionCtrl.Setting (listCount);
		m_scrollPanel.Init( 0 );
	}

	//===== 有効化 =====
	public void Activate(System.Action callback_)
	{
		// Counter and action are set before any load starts, so callbacks from this round count
		// from zero.
		m_loadCount = 0;
		m_loadedAction = callback_;
		for( int i=0; i<m_castDataList.Length; i++){
			m_castDataList[i].LoadTexture(new TextureAssetCallBack.CallBack(LoadCallBack));
		}

		// Called with no page, so every page starts in its dim color.
		SetBackColor ();
		m_scrollPanel.gameObject.SetActive(true);
		m_pagePositionCtrl.gameObject.SetActive(true);
	}

	//===== 無効化 =====
	public void Deactivate()
	{
		m_scrollPanel.gameObject.SetActive(false);
		m_pagePositionCtrl.gameObject.SetActive(false);
	}

	//===== コールバック =====
	private void LoadCallBack(UITexture tex_)
	{
		m_loadCount++;
		// The action fires once the count reaches the list length, and the counter resets first;
		// with an empty list no loads start, so it never fires.
		if(m_loadCount >= m_castDataList.Length){
			m_loadCount = 0;
			m_loadedAction();
		}
	}

	/// <summary>
	/// Only the page equal to nowPage_ gets the bright color; the default -1 matches none, dimming
	/// all.
	/// </summary>
	public void SetBackColor(int nowPage_ = -1){
		for(int i = 0;i < m_castDataList.Length;i++){
			if( i == nowPage_ ){
				m_castDataList[i].SetBackColor();
			}else{
				m_castDataList[i].SetBackOffColor();
			}
		}
	}

	//===== idList_から対象のキャストアイコン名を返す =====
	public string GetCastIconName( int index_ )
	{
		// index_ must lie between 0 and GetCastMax() - 1; the getters here do no bounds check.
		return m_castDataList[index_].ScrollBtnCharaSpriteName;
	}

	//===== idList_から対象のCastIDを取得する =====
	public int GetCastId( int index_ )
	{
		return m_castDataList[index_].Id;
	}

	//===== コメント名を取得する =====
	public string GetCommentName( int index_ )
	{
		return m_castDataList[index_].Comment;
	}

	//===== 最大値取得 =====
	public int GetCastMax()
	{
		return m_castDataList.Length;
	}

	//===== PageNo.を操作する =====
	public void SetPageNo( int page_ )
	{
		m_scrollPanel.SetPageNo( page_ );
	}

	//===== PageNo.を取得する =====
	public int GetPageNo()
	{
		return m_scrollPanel.GetPageNo();
	}

	//===== pageScrollする =====
	public void PageScrollNext()
	{
		m_scrollPanel.OnClickPageScrollNext();
	}
	public void PageScrollBack()
	{
		m_scrollPanel.OnClickPageScrollBack();
	}
	public bool IsWorking()
	{
		return m_scrollPanel.IsWorking();
	}
	//===== フレームを渡す =====
	public UISprite[] GetPagePositionSpriteList()
	{
		return m_pagePositionCtrl.GetSpriteList();
	}
}
