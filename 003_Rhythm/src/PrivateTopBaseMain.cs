/*
 * Runs the private top screen. On Awake it builds the list of eligible cast cards, reads the
 * currently set card id, prepares the front and list panels, and then either opens the front panel
 * or plays the evolution effect. The static EvolInfo carries an effect request across screen
 * loads: SetupEvolutionInfo records the base card, ReserveEvolutionEffect flags it, the next Awake
 * sees the flag and plays the effect, and FinishEvolutionEffect clears it. The effect reserves six
 * textures, waits for all to load, shows the panel, polls the animation until it stops, then waits
 * for a tap that fades out and opens the front panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrivateTopBaseMain : SystemCtrlBase
{
	public enum PANEL_ID
	{
		FRONT,				//! おもて.
		LIST,				//! キャストリスト.
		EVOLUTION,			//! 進化演出.
	};

	/// <summary>
	/// One entry of the cast list: the card plus its gauge scale and maximum, computed once in
	/// CreateControllDataList.
	/// </summary>
	public class PRIVATE_CAST_DATA
	{
		public CardData cardData;
		public float progress;
		public int kizunaMax;
	};

	public class EVOLUTION_INFO
	{
		public bool isEvol;
		public CardData baseCardData;
		public CardData evolCardData;
	};
	
	//メンバ
	private ulong m_privateSetDataId;
	public ulong PrivateSetDataId { get { return m_privateSetDataId; } set { m_privateSetDataId = value; } }

	PANEL_ID		m_currentPanelId;				//パネルID
	private PrivateTopController	m_controller;	//コントローラー

	private PrivateTopFrontMain		m_frontMain;	//フロントメイン
	private PrivateTopListMain		m_listMain;		//リストメイン

	private List<PRIVATE_CAST_DATA>	m_cardList;
	public List<PRIVATE_CAST_DATA> CardList{ get{ return m_cardList; } }

	/// <summary>
	/// Static so it outlives this screen instance; null or isEvol false means a normal start.
	/// </summary>
	public static	EVOLUTION_INFO	EvolInfo = null;								//進化情報
	
	//進化演出
	private Transform				m_evolEfctTr;
	private Animation				m_evolEfctAnim;
	private Transform				m_tapCollider;
	
	public static bool IsEvolEffect
	{
		get
		{
			return ( EvolInfo != null && EvolInfo.isEvol );
		}
	}

	private void Awake()
	{
		//親のコントーローラク起動
		m_controller = this.Controller<PrivateTopController>();

		//プレイヤーのキャストステータスICONを表示
		CreateControllDataList();

		// Only the first entry of revolCardIdList is read; when the list is null the id stays at
		// its default of 0.
		if ( Singleton<UserStatus>.GetInstance().playerState.revolCardIdList != null )
		{	//	Privateをセットしているデータの取得
			m_privateSetDataId = Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0];
		}
		Debug.Log("now private set dataId = " + m_privateSetDataId);

		m_frontMain = this.transform.SafeFind("FrontPanel").GetSafeComponent<PrivateTopFrontMain>();
		m_frontMain.Setting();

		m_listMain = this.transform.SafeFind("ListPanel").GetSafeComponent<PrivateTopListMain>();
		m_listMain.Setting();
		
		m_evolEfctTr = transform.SafeFind("CastEvolutionAnimationPanel");
		m_evolEfctAnim = m_evolEfctTr.GetComponent<Animation>();
		m_tapCollider = transform.SafeFind("CastEvolutionAnimationPanel/TapColliderPanel");

		// Either branch ends with the front panel open: directly here, or through
		// FinishEvolutionEffect after the effect.
		if ( EvolInfo == null || EvolInfo.isEvol == false )
		{
			//	通常開始
			m_currentPanelId = PANEL_ID.FRONT;
			m_frontMain.Open( 0.1f );
		}
		else
		{
			//	進化演出開始
			m_currentPanelId = PANEL_ID.EVOLUTION;
			StartEvolutionEffect();
		}
	}

	/// <summary>
	/// Keeps a card only if its characterId is non-zero and below MAINCAST_MAX, its rarity is at
	/// least UR, and it is at awake 2 or MasterStatus.IsCardRevol returns true for its
	/// awakeOriginalId. Example: a UR card at awake 1 whose original id is not accepted by
	/// IsCardRevol is skipped.
	/// </summary>
	private void CreateControllDataList()
	{
		m_cardList = new List<PRIVATE_CAST_DATA>();
		int tmpCount = 0;
		foreach( CardData tmp in Singleton<UserStatus>.GetInstance().cardStock )
		{
			if( tmp.characterId == 0 )
				continue;

            if (tmp.characterId >= (int)CharacterData.ID.MAINCAST_MAX)
			{	//	一部キャストのみPrivateにはめられる
				continue;
			}

			if( tmp.rarity < CardData.RARITY.UR )
				continue;

			Debug.Log("Private Top List Card ID : " + tmp.mstId );
			
			if( tmp.awake != 2 )
			{	//	画面下部のキャスト一覧は二次覚醒OR期間限定カードだけ
				
				Debug.Log( "AwakeOriginalId = " + tmp.awakeOriginalId );
				//	m_cardStockに定義されたカード内容ではPrivate可能化が取得できないので判断用情報から直接Privateかどうかを判定
				if (!Singleton<MasterStatus>.GetInstance().IsCardRevol(tmp.awakeOriginalId))
				{	//	非二次覚醒不可カードは除外対象
					continue;
				}
			}

			PRIVATE_CAST_DATA	data = new PRIVATE_CAST_DATA();
			data.cardData = tmp;
			data.progress = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(tmp);						//カード絶ゲージ量降って出しておく
			data.kizunaMax = Singleton<ValreTo>.GetInstance().GetKizunaMax(tmp);							//カード絶値の格納
			tmpCount++;
			m_cardList.Add(data);
			Debug.Log("Add.");
		}
	}

	/// <summary>
	/// The return button does nothing while the evolution effect is showing.
	/// </summary>
	private void OnClickReturn()
	{
		switch( m_currentPanelId )
		{
		case PANEL_ID.FRONT:
			m_controller.ReturnScene();
			break;

		case PANEL_ID.LIST:
			ChangePanel( PANEL_ID.FRONT );
			break;
		}
	}

	private void OpenFrontPanel()
	{
		m_listMain.Close( 0.3f );
		m_frontMain.Open( 0.3f );

		m_controller.DispHeader( true );
		m_controller.DispFooter( true );
		m_currentPanelId = PANEL_ID.FRONT;
	}

	private void OpenListPanel()
	{
		m_frontMain.Close( 0.3f );
		m_listMain.Open( 0.3f );

		// The header and footer are shown only with the front panel; the list panel hides them.
		m_controller.DispHeader( false );
		m_controller.DispFooter( false );
		m_currentPanelId = PANEL_ID.LIST;
	}

	public void ChangePanel( PANEL_ID panelId_ )
	{
		switch( panelId_ )
		{
		case PANEL_ID.FRONT:
			OpenFrontPanel();
			break;
		case PANEL_ID.LIST:
			OpenListPanel();
			break;
		}
	}

	public void					InitEvolutionParam()
	{	//	進化演出の初期化
		SetupEvolutionInfo();
	}
	
	public static void			SetupEvolutionInfo()
	{	//	進化演出情報の履歴対象をしていする
		EvolInfo = new EVOLUTION_INFO();
		// Records the card currently at revolCardIdList[0] as the base card; isEvol stays false
		// until ReserveEvolutionEffect is called.
		EvolInfo.baseCardData = Singleton<UserStatus>.GetInstance().cardStock.Find(content => content.dataId == Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0]);
	}

	/// <summary>
	/// Requires SetupEvolutionInfo to have run first, since it sets a field on EvolInfo.
	/// </summary>
	public static void			ReserveEvolutionEffect()
	{	//	進化演出予約
		EvolInfo.isEvol = true;
	}

	private void				StartEvolutionEffect()
	{	//	進化演出開始
		//	 CardDataの取得
		EvolInfo.evolCardData = Singleton<UserStatus>.GetInstance().cardStock.Find(content => content.dataId == Singleton<UserStatus>.GetInstance().playerState.revolCardIdList[0]);
		// With no matching card the effect is skipped and the screen opens as in a normal start.
		if( EvolInfo.evolCardData == null )
		{
			Debug.LogError( "Evolution Card Data Not Found." );
			FinishEvolutionEffect();
			return;
		}
		//	アセットバンドルロードを開始する
		SetReserveLoadAsseBundleCallbackAllFinished(OnFinishedLoadAssetBundleAllFinishedEvolutionEffect);
		UITexture	tex;													// 読込対象テクスチャ
		//	身体部位テクスチャ
		tex = m_evolEfctTr.SafeFind("Result/CharaC_ResultBase").GetSafeComponent<UITexture>();
		// Three body layers share fileCutin and three face layers share fileIconL; each path must
		// match a child of CastEvolutionAnimationPanel.
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileCutin );
		tex = m_evolEfctTr.SafeFind("Result/CharaC_ResultBaseShadow").GetSafeComponent<UITexture>();
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileCutin );
		tex = m_evolEfctTr.SafeFind("Result/CharaC_ResultBase/CharaC_ResultBaseShadow2").GetSafeComponent<UITexture>();
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileCutin );
		//	顔テクスチャ
		tex = m_evolEfctTr.SafeFind("Result/CharaL_ResultBase").GetSafeComponent<UITexture>();
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileIconL );
		tex = m_evolEfctTr.SafeFind("Result/CharaL_ResultBaseShadow").GetSafeComponent<UITexture>();
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileIconL );
		tex = m_evolEfctTr.SafeFind("Result/CharaL_ResultBase/CharaL_ResultBaseShadow2").GetSafeComponent<UITexture>();
		ReserveLoadTex( ref tex, EvolInfo.evolCardData.fileIconL );
		
		//	アセットバンドルロードを開始する
		StartReserveLoadAssetBundle();
	}

	private void OnFinishedLoadAssetBundleAllFinishedEvolutionEffect()
	{
		//	演出開始
		m_evolEfctTr.gameObject.SetActive( true );
		AddTask( UpdateCheckFinishAnimation );

		//	フェードインを開始する
		BeginGuardFadeIn(0.3f, Color.white);
	}

	/// <summary>
	/// Returns false while the animation is still playing and true once it has stopped, enabling
	/// the tap collider only then so a tap cannot end the effect early.
	/// </summary>
	private bool UpdateCheckFinishAnimation(object value_)
	{
		if( m_evolEfctAnim.isPlaying == true )
		{	//	再生中
			return false;
		}

		//	タップ可能にする
		m_tapCollider.gameObject.SetActive( true );
		
		return true;
	}

	public void OnClickTapCollider()
	{
		// Fades to white over 0.5 seconds; the panel is torn down only in the fade's completion
		// callback, so the swap happens behind the white screen.
		BeginGuardFadeOut(0.5f, Color.white, OnFinishedEffectWhiteOut);
	}

	private void OnFinishedEffectWhiteOut()
	{
		m_evolEfctTr.gameObject.SetActive( false );
		// Rewinding the CastEvol clip to time 0 leaves the animation at its start for the next
		// time the panel is activated.
		m_evolEfctAnim["CastEvol"].time = 0.0f;
		m_tapCollider.gameObject.SetActive( false );
		
		FinishEvolutionEffect();
		
		//	フェードインを開始する
		BeginGuardFadeIn(0.5f, Color.white);
	}

	private void FinishEvolutionEffect()
	{
		// Clearing EvolInfo stops the next Awake from replaying the effect.
		EvolInfo = null;
		m_currentPanelId = PANEL_ID.FRONT;
		m_frontMain.Open( 0.1f );
	}
}
