/*
 * Shows the notice panel for one gacha. It loads the banner texture, fills the box gacha's
 * remaining counts and reset button state, and sets the terms and promotion text. It then turns on
 * one of three GachaTabInfo panels by V2Type, giving it the tab root as parent. Setting stores the
 * interface and index that the Press methods pass back. Init with null data hides the step-up, box
 * and rate sections.
 */
using UnityEngine;

/// <summary>
/// 告知の表示するやつ
/// </summary>
public class GachaThumbnailV2 : MonoBehaviour {
	public UITexture TexThumbnail;

	// 詳細ボタンのrootObject
	//NOTE: SetActiveの切り替えで使用
	public GameObject detailButtonRoot;
	public GameObject stepupInfoRoot;
	public GameObject boxInfoRoot;
	public GameObject boxRemainRootUR;
	public GameObject boxRemainRootSR;
	public Transform boxRemainGaugeUR;
	public Transform boxRemainGaugeSR;
	public GameObject boxRemainGaugeBaseUR_GO;
	public GameObject boxRemainGaugeBaseSR_GO;
	public GameObject boxRemainGaugeUR_GO;
	public GameObject boxRemainGaugeSR_GO;
	public UILabel boxRemainUR;
	public UILabel boxRemainSR;
	public UILabel boxRemainAll;
	public UIButtonCustom boxResetButton;
	public UISprite bgResetButton;

	public GameObject rateButtonRoot;

	// 期間・注釈
	public UILabel	termsLabel;
	public UILabel	promotionLabel;
	
	// 告知のテクスチャを読み込んだときの横幅
	public int bannerTextureWidth;

	public GachaTabInfo tabInfoRare;
	public GachaTabInfo tabInfoTicket;
	public GachaTabInfo tabInfoFriend;

	#region メソッド
	// Use this for initialization
	void Awake () {
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	GachaData gachaData = null;

	// ============================================================================ //
	// public methods
	// ============================================================================ //
	public void Init( GachaData _gachaData, GachaTabRoot _tabRoot )
	{
		gachaData = _gachaData;

		bool showStepupInfo = false;
		bool showBoxInfo = false;
		bool showRateButton = false;

		if( _gachaData != null )
		{
			string assetName = gachaData.bannerImage;
			if( assetName != null ) {
				// The banner is loaded through a callback object, and OnFinishedLoadTex then fixes
				// the widget width.
				new TextureAssetCallBack( ref TexThumbnail, assetName, OnFinishedLoadTex );
			}
			
			// ステップアップ？
			showStepupInfo = (_gachaData.GachaKind == GachaData.Kind.StepUp);
			
			// ボックス
			showBoxInfo = (_gachaData.GachaKind == GachaData.Kind.Box);

			string urText = _gachaData.GetRemainText( CardData.RARITY.UR );
			string srText = _gachaData.GetRemainText( CardData.RARITY.SR );

			// Both texts empty hides both rows. If only one is empty, only the SR row shows,
			// carrying whichever text is present, and the UR label is cleared. Example: UR "" and
			// SR "5" shows "5" in the SR row. If both are present, both rows and gauges are set.
			if( string.IsNullOrEmpty( urText ) && string.IsNullOrEmpty( srText ) ) {
				boxRemainRootUR.SetActive( false );
				boxRemainRootSR.SetActive( false );
			} else if( string.IsNullOrEmpty( urText ) || string.IsNullOrEmpty( srText ) ) {
				boxRemainRootUR.SetActive( false );
				boxRemainRootSR.SetActive( true );
				boxRemainUR.text = string.Empty;

				float rate = _gachaData.GetRemainGaugeRate(CardData.RARITY.UR);
				boxRemainGaugeUR.localScale = new Vector3(rate, 1f, 1f);

				if( string.IsNullOrEmpty( srText ) ) {
					boxRemainSR.text = urText;
				} else {
					boxRemainSR.text = srText;
				}
			} else {
				boxRemainRootUR.SetActive( true );
				boxRemainRootSR.SetActive( true );

				float rateUR = _gachaData.GetRemainGaugeRate(CardData.RARITY.UR);
				boxRemainGaugeUR.localScale = new Vector3(rateUR, 1f, 1f);

				float rateSR = _gachaData.GetRemainGaugeRate(CardData.RARITY.SR);
				boxRemainGaugeSR.localScale = new Vector3(rateSR, 1f, 1f);

				boxRemainUR.text = urText;
				boxRemainSR.text = srText;
			}
			
			boxRemainAll.text = _gachaData.GetRemainText( CardData.RARITY.NO );


			// All four gauge objects are deactivated regardless of the scales set above.
			boxRemainGaugeBaseUR_GO.SetActive( false );
			boxRemainGaugeBaseSR_GO.SetActive( false );
			boxRemainGaugeUR_GO.SetActive( false );
			boxRemainGaugeSR_GO.SetActive( false );

			// When a reset is not allowed, the reset button is disabled and its background greyed.
			bool resetOK = _gachaData.IsBoxResetOK();
			boxResetButton.isEnabled = resetOK;
			if( resetOK ) {
				bgResetButton.color = Color.white;
			} else {
				bgResetButton.color = Color.gray;
			}


			// 期間・注釈
			termsLabel.text = _gachaData.GetTermsText();
			// 注釈
			promotionLabel.text = _gachaData.GetPromotionText();



			// All three holdings panels are hidden first so that at most one, chosen by V2Type,
			// ends up visible. Any other type leaves all of them and the rate button hidden.
			tabInfoRare.gameObject.SetActive( false );
			tabInfoTicket.gameObject.SetActive( false );
			tabInfoFriend.gameObject.SetActive( false );

			switch( _gachaData.GachaV2Type ) {
			case GachaData.V2Type.Recommended:
			case GachaData.V2Type.Selection:
				tabInfoRare.gameObject.SetActive( true );
				tabInfoRare.Initialize( _gachaData, _tabRoot.gameObject );

				showRateButton = true;
				break;

			case GachaData.V2Type.Ticket:
				tabInfoTicket.gameObject.SetActive( true );
				tabInfoTicket.Initialize( _gachaData, _tabRoot.gameObject );

				showRateButton = true;
				break;

			// Friend gachas show the points panel but no rate button.
			case GachaData.V2Type.Friend:
				tabInfoFriend.gameObject.SetActive( true );
				tabInfoFriend.Initialize( _gachaData, _tabRoot.gameObject );

				// 確率表示がない
				showRateButton = false;
				break;

			default:
				showRateButton = false;
				break;
			}
		
		}




		// 詳細、確認ボタンは倉庫画面では表示しない。それは親オブジェクトを操作して制御
		DispStepupInfo( showStepupInfo );
		DispBoxInfo( showBoxInfo );
		DispRateButton( showRateButton );
	}


	/// <summary>
	/// Position given by Setting and passed back on detail and box presses.
	/// </summary>
	private int kIndex = 0;
	private GachaThumbnailInterfaceV2 mInterface = null;
	/// <summary>
	/// Must be called for the Press methods to reach anything; until then mInterface is null and
	/// presses do nothing.
	/// </summary>
	public void Setting( GachaThumbnailInterfaceV2 _interface, int _index )
	{
		mInterface = _interface;
		kIndex = _index;
	}

	/// <summary>
	/// 詳細ボタンの表示制御
	/// </summary>
	/// <param name="_active">Active.</param>
	public void DispDetailButton( bool _active )
	{
		if( detailButtonRoot != null ) {
			detailButtonRoot.SetActive( _active );
		}
	}

	/// <summary>
	/// レートボタンの表示制御
	/// </summary>
	/// <param name="_active">表示/非表示</param>
	public void DispRateButton( bool _active )
	{
		if( rateButtonRoot != null ) {
			rateButtonRoot.SetActive( _active );
		}
	}


	/// <summary>
	/// ステップアップガチャの残りクリア条件表示
	/// </summary>
	/// <param name="_active">表示/非表示</param>
	public void DispStepupInfo( bool _active )
	{
		if( stepupInfoRoot != null ) {
			stepupInfoRoot.SetActive( _active );
		}
	}
	
	/// <summary>
	/// ボックスガチャの残り○○数を表示するやつ
	/// </summary>
	/// <param name="_active">表示/非表示</param>
	public void DispBoxInfo( bool _active )
	{
		if( boxInfoRoot != null ) {
			boxInfoRoot.SetActive( _active );
		}
	}



	#region 本家用

	public void PressDetail() {
		if( mInterface != null ) {
			mInterface.OnPressGachaThumbnailDetail( kIndex );
		}
	}

	public void PressRate() {
		if( mInterface != null ) {
			mInterface.OnPressGachaThumbnailRate( gachaData );
		}
	}

	public void PressStepupInfoWeb()
	{
		if( mInterface != null ) {
			mInterface.OnPressGachaThumbnailStepupInfoWeb( gachaData );
		}
	}

	public void PressBoxCheck()
	{
		if( mInterface != null ) {
			mInterface.OnPressGachaThumbnailBoxCheck( kIndex );
		}
	}
	public void PressBoxReset()
	{
		if( mInterface != null ) {
			mInterface.OnPressGachaThumbnailBoxReset( kIndex );
		}
	}

	#endregion

	/// <summary>
	/// Called after the banner loads; it sets only the width from bannerTextureWidth.
	/// </summary>
	public void OnFinishedLoadTex( UITexture tex )
	{
		if( tex != null ) {
			tex.width = bannerTextureWidth;
		}
	}


	#endregion
}
