/*
 * Runs the profile screen for the 12 main characters, one per page of a looping scroll panel.
 * Awake caches the UI references and fills every character's profile and record labels from user
 * status and master data. The tabs switch between the profile and record panels by playing alpha
 * tweens in opposite directions. Each frame, Update follows the scroll panel's page: it updates
 * the page dots and side icons, slides the character art and name plate out, loads the new model
 * once scrolling stops, and slides them back in. m_isChangePageWork links the tween-finish
 * handlers to this cycle. The screen also sets the theatre mini cast through a server request and
 * hands off to the cast view after a fade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharaProfileMainBaseMain : MonoBehaviour {
	// キャラ総数
	private const int MAIN_CHARA_MAX = 12;

	// 遷移モード
	private enum INFO_MODE {
		PROFILE,
		RECORD
	};

	// パブリック変数
	public CharaProfileController	controller;
	/// <summary>
	/// Holds the character model. It is swapped in CheckCharaTexIn when the page settles.
	/// </summary>
	public LAppModelTheatreBase		l2dBase;
	/// <summary>
	/// Activated in place of this screen after the fade-out started by OnClickCastView.
	/// </summary>
	public GameObject				CastViewBase;	// cast立ち絵見るシーン
	
	// プライベート変数
	// タブ
	private TabSwitchAction			m_profileTab = null;
	/// <summary>
	/// Toggled together with m_profileTab on each tab change, so exactly one of the two is in the
	/// switched state.
	/// </summary>
	private TabSwitchAction			m_recordTab;

	// スクロールビュー
	private UIScrollView[]			m_dispProfileScrollView;
	/// <summary>
	/// These arrays are indexed by character position 0..MAIN_CHARA_MAX-1, the same as the scroll
	/// pages.
	/// </summary>
	private TweenAlpha[]			m_dispProfileInfo;
	private TweenAlpha[]			m_dispProfileScrollBar;
	private TweenAlpha[]			m_dispRecordInfo;
	
	// ページング用
	private PagePositionFrameCtrl	m_pagePositionCtrl;
	/// <summary>
	/// Zero-based page index. The matching character ID is m_nowPage + 1.
	/// </summary>
	private int						m_nowPage;
	private ScrollViewLoopCtrl		m_scrollPanel;
	private UISprite[]				m_scrollBtnCharaIcon;
	
	// Tween用
	private TweenPosition[]			m_charaTexTween;
	/// <summary>
	/// Slot 0 holds the tween with tweenGroup 0, used to slide out. Slot 1 holds the tween with
	/// tweenGroup 1, used to slide in. The same split applies to m_charaTexTween.
	/// </summary>
	private TweenPosition[]			m_namePlateTween;

	// Tween用対象コンポーネント
	private UITexture				m_charaTex;
	private UISprite				m_namePlate;
	private UISprite				m_charaName;
	
	// 制御フラグ
	private bool					m_isChangePageWork;
	
	// 制御用
	private Transform				m_guardMask;
	private RequestCtrl				m_requestCtrl;
	private CommonDialogCtrl		m_dialogCtrl;
	private UISprite				m_miniCastBtnBackSpr;
	private UISprite				m_miniCastBtnSpr;

	// 遷移情報制御
	private INFO_MODE				m_infoMode;
	
	// キャラID
	private int						m_charaID;
	/// <summary>
	/// Indexed by character position, so it must keep MAIN_CHARA_MAX entries in page order. The
	/// other per-character lists below follow the same rule.
	/// </summary>
	private string[] charaTexAssetNameList = {
		"card_c_20001",
		"card_c_20019",
		"card_c_20037",
		"card_c_20055",
		"card_c_20073",
		"card_c_20091",
		"card_c_20109",
		"card_c_20195",
		"card_c_20197",
		"card_c_20199",
		"card_c_20201",
		"card_c_20203"
	};

	// 左右ボタンのキャラアイコン
	private string[] scrollBtnCharaSpriteNameList = {
		"charaprof_next_kyo",		// 1 狩生猛
		"charaprof_next_iori",		// 2 如月伊織
		"charaprof_next_sousei",	// 3 春日部創生
		"charaprof_next_hinata",	// 4 美又陽太
		"charaprof_next_takuto",	// 5 村雨拓人
		"charaprof_next_amane",		// 6 宮内天音
		"charaprof_next_subaru",	// 7 赤山昴
		"charaprof_next_ryosuke",	// 8 桧室亮輔
		"charaprof_next_takuma",	// 9 秋野卓磨
		"charaprof_next_yutaro",	// 10 天童勇太郎
		"charaprof_next_rei",		// 11 雨白黎
		"charaprof_next_gaku"		// 12 紺野一岳
	};
	
	// 名前プレートカラー
	private Color[] namePlateColorList = {
		Singleton<DorviTra>.GetInstance().Color(229, 40, 75, 255),	// 1 狩生猛
		Singleton<DorviTra>.GetInstance().Color(50, 127, 232, 255),	// 2 如月伊織
		Singleton<DorviTra>.GetInstance().Color(63, 219, 225, 255),	// 3 春日部創生
		Singleton<DorviTra>.GetInstance().Color(235, 224, 48, 255),	// 4 美又陽太
		Singleton<DorviTra>.GetInstance().Color(250, 170, 30, 255),	// 5 村雨拓人
		Singleton<DorviTra>.GetInstance().Color(198, 80, 227, 255),	// 6 宮内天音
		Singleton<DorviTra>.GetInstance().Color(79, 197, 42, 255),	// 7 赤山昴
		Singleton<DorviTra>.GetInstance().Color(229, 12, 12, 255),	// 8 桧室亮輔
		Singleton<DorviTra>.GetInstance().Color(98, 66, 249, 255),	// 9 秋野卓磨
		Singleton<DorviTra>.GetInstance().Color(17, 53, 170, 255),	// 10 天童勇太郎
		Singleton<DorviTra>.GetInstance().Color(200, 237, 0, 255),	// 11 雨白黎
		Singleton<DorviTra>.GetInstance().Color(234, 89, 25, 255)	// 12 紺野一岳
	};
	
	// キャラの名前スプライト
	private string[] nameSpriteNameList = {
		"charaprof_name_kyo",		// 1 狩生猛
		"charaprof_name_iori",		// 2 如月伊織
		"charaprof_name_sousei", 	// 3 春日部創生
		"charaprof_name_hinata",	// 4 美又陽太
		"charaprof_name_takuto",	// 5 村雨拓人
		"charaprof_name_amane",		// 6 宮内天音
		"charaprof_name_subaru",	// 7 赤山昴
		"charaprof_name_ryosuke",	// 8 桧室亮輔
		"charaprof_name_takuma",	// 9 秋野卓磨
		"charaprof_name_yutaro",	// 10 天童勇太郎
		"charaprof_name_rei",		// 11 雨白黎
		"charaprof_name_gaku"		// 12 紺野一岳
	};
	
	// メソッド
	// Awake関数
	void Awake () {
		// The caching and label-filling block runs only while m_profileTab is still unset. The
		// display-state reset after the block runs on every Awake.
		if (m_profileTab == null) {
			// 制御用
			m_guardMask		  = base.transform.SafeFind( "GuardMaskPanel" );
			m_requestCtrl	  = base.transform.SafeFind( "RequestCtrl" ).GetSafeComponent<RequestCtrl>();
			m_dialogCtrl	  = base.transform.SafeFind( "CommonDialogBase" ).GetSafeComponent<CommonDialogCtrl>();
			m_miniCastBtnBackSpr = base.transform.SafeFind( "CharaFrame/NamePlate/MiniCastBtn/BackPlate" ).GetSafeComponent<UISprite>();
			m_miniCastBtnSpr	 = m_miniCastBtnBackSpr.transform.SafeFind( "ButtonImage" ).GetSafeComponent<UISprite>();
			// The screen opens on page 0, so the button starts in its "_b" state only if character
			// 1 is the leader. This matches the rule CheckCharaTexIn applies on later pages.
			if( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == 1 ) {
				Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_0_b" );
			}
			m_miniCastBtnBackSpr.color = namePlateColorList[ 0 ];

			// Transform退避
			Transform tr = base.transform.SafeFind("ProfileInfoFrame");
			// タブ管理用オブジェクト取得
			m_profileTab = tr.SafeFind( "TabFrame/ProfileTab" ).GetSafeComponent<TabSwitchAction>();
			m_recordTab = tr.SafeFind( "TabFrame/RecordTab" ).GetSafeComponent<TabSwitchAction>();

			// スクロールビュー管理用オブジェクト取得
			m_dispProfileScrollView	= new UIScrollView[ MAIN_CHARA_MAX ];
			m_dispProfileInfo	 	= new TweenAlpha[ MAIN_CHARA_MAX ];
			m_dispProfileScrollBar	= new TweenAlpha[ MAIN_CHARA_MAX ];
			m_dispRecordInfo		= new TweenAlpha[ MAIN_CHARA_MAX ];
			for( int charaIdx = 0; charaIdx < MAIN_CHARA_MAX; charaIdx++ ) {

				m_dispProfileScrollView[ charaIdx ] = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/ScrollInfoPanel" ).GetSafeComponent<UIScrollView>();
				m_dispProfileInfo[ charaIdx ] = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/ScrollInfoPanel/DragScrollFrame/ProfileInfoBase" ).GetSafeComponent<TweenAlpha>();
				m_dispProfileScrollBar[ charaIdx ] = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/ScrollBarPanel" ).GetSafeComponent<TweenAlpha>();
				m_dispRecordInfo[ charaIdx ] = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/RecordInfoBase" ).GetSafeComponent<TweenAlpha>();

				// Scroll bars are made active and played in reverse, the same direction OnClickTab
				// uses when showing the profile tab.
				m_dispProfileScrollBar[ charaIdx ].gameObject.SetActive( true );
				m_dispProfileScrollBar[ charaIdx ].PlayReverse();
			}
			
			// ページング用オブジェクト取得
			m_pagePositionCtrl		= tr.SafeFind( "PagePositionFrame" ).GetSafeComponent<PagePositionFrameCtrl>();
			m_scrollPanel			= tr.SafeFind( "ScrollPanel" ).GetSafeComponent<ScrollViewLoopCtrl>();

			m_scrollBtnCharaIcon	= new UISprite[2];
			m_scrollBtnCharaIcon[0]	= tr.SafeFind( "AllowBtnL/Image/CharaIcon" ).GetSafeComponent<UISprite>();
			m_scrollBtnCharaIcon[1]	= tr.SafeFind( "AllowBtnR/Image/CharaIcon" ).GetSafeComponent<UISprite>();

			// Tween用オブジェクト取得
			m_charaTex			= base.transform.SafeFind( "CharaFrame/CharaTex" ).GetSafeComponent<UITexture>();
			m_charaTexTween		= new TweenPosition[2];
			// Only the tweens with tweenGroup 0 or 1 are kept, and any others are ignored. If a
			// group is missing, its slot stays null and later calls on that slot will fail.
			TweenPosition[] tweenList = m_charaTex.gameObject.transform.GetComponents<TweenPosition>();
			for( int i = 0; i < tweenList.Length; i++ ) {
				
				if( tweenList[ i ].tweenGroup == 0 ) {
					
					m_charaTexTween[ 0 ] = tweenList[ i ];

				} else if( tweenList[ i ].tweenGroup == 1 ) {
					
					m_charaTexTween[ 1 ] = tweenList[ i ];
				}
			}
			m_namePlate			  = base.transform.SafeFind( "CharaFrame/NamePlate" ).GetSafeComponent<UISprite>();
			m_charaName			  = m_namePlate.gameObject.transform.SafeFind( "NameSpr" ).GetSafeComponent<UISprite>();
			m_namePlateTween	  = new TweenPosition[2];
			tweenList			  = m_namePlate.gameObject.transform.GetComponents<TweenPosition>();
			for( int i = 0; i < tweenList.Length; i++ ) {
				
				if( tweenList[ i ].tweenGroup == 0 ) {
					
					m_namePlateTween[ 0 ] = tweenList[ i ];

				} else if( tweenList[ i ].tweenGroup == 1 ) {
					
					m_namePlateTween[ 1 ] = tweenList[ i ];
				}
			}

			DramaData dramaData = Singleton<UserStatus>.GetInstance().dramaList;
			List<CardData> cardList = Singleton<UserStatus>.GetInstance().cardPictorialList;


			// ラベル化
			for( int charaIdx = 0; charaIdx < MAIN_CHARA_MAX; charaIdx++ ) {

				// プレイヤーデータから該当キャラクタのデータとプロフィールデータをロードする
				CharacterData charaData;
				CharacterDataProfileTable.CharacterDataMainProfile prof;
				// If characterList has fewer entries than the page count, this page shows the
				// first character's data and the MAIN_0 profile, and the missing index is logged.
				if( charaIdx >= Singleton<UserStatus>.GetInstance().characterList.Count ) {
					Debug.LogWarning( charaIdx );
					charaData = Singleton<UserStatus>.GetInstance().characterList[ 0 ];
					prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile( CharacterData.ID.MAIN_0 );
				} else {
					charaData = Singleton<UserStatus>.GetInstance().characterList[ charaIdx ];
					// IDs are one-based, so position 0 maps to ID 1.
					prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)(charaIdx + 1));
				}

				// プロフィールタブのラベル化
				Transform profileTr = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/ScrollInfoPanel/DragScrollFrame/ProfileInfoBase" );
				UILabel typefaceNameLabel = profileTr.SafeFind( "NameBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel birthLabel = profileTr.SafeFind( "BirthBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel constellationLabel = profileTr.SafeFind( "ConstellationBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel bloodGroupLabel = profileTr.SafeFind( "BloodGroupBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel homeGroundLabel = profileTr.SafeFind( "HomeGroupBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel heightLabel = profileTr.SafeFind( "HeightBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel weightLabel = profileTr.SafeFind( "WeightBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel familyLabel = profileTr.SafeFind( "FamilyBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel imgFlowerLabel = profileTr.SafeFind( "ImgFlowerBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel favoriteLabel = profileTr.SafeFind( "FavoriteBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel hateLabel = profileTr.SafeFind( "HateBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel favLequorLabel = profileTr.SafeFind( "FavLequorBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel mottoLabel = profileTr.SafeFind( "MottoBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel historyLabel = profileTr.SafeFind( "HistoryBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();

				// プロフィールデータの代入
				typefaceNameLabel.text		= charaData.name + "（" + prof.furigana + "）／CV." + prof.cv;
				birthLabel.text 			= prof.birthday;
				constellationLabel.text 	= prof.constellation;
				bloodGroupLabel.text 		= prof.BloodTypeString;
				homeGroundLabel.text 		= prof.hometown;
				heightLabel.text 			= prof.HeightString;
				weightLabel.text 			= prof.WeightString;
				familyLabel.text 			= prof.family;
				imgFlowerLabel.text 		= prof.image_flower;
				favoriteLabel.text 			= prof.favorite;
				hateLabel.text 				= prof.hate;
				favLequorLabel.text 		= prof.fav_lequor;
				mottoLabel.text 			= prof.motto;
				historyLabel.text 			= prof.history;

				// 背景画像読み込みと代入
				Transform recordTr = tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/RecordInfoBase/BgBase" );
				UITexture charaTex = recordTr.SafeFind( "CharaMaskPanel/CharaTex" ).GetSafeComponent<UITexture>();
				// Loads the named card texture into this page's record-tab background.
				new TextureAssetCallBack( ref charaTex, charaTexAssetNameList[ charaIdx ], null );
				
				// 記録タブのラベル化
				Transform recordInfoTr	= tr.SafeFind( "ScrollPanel/ContainsBase_" + charaIdx + "/CharaProfileStatusFrame_" + charaIdx + "/RecordInfoBase/InfoBase" );
				UILabel loveLvLabel 	= recordInfoTr.SafeFind( "LoveLvBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel lovePtLabel 	= recordInfoTr.SafeFind( "LovePtBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel dramaPlayLabel 	= recordInfoTr.SafeFind( "DramaPlayBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel dramaGetLabel 	= recordInfoTr.SafeFind( "DramaGetBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel presentLabel 	= recordInfoTr.SafeFind( "PresentBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel castGetLabel 	= recordInfoTr.SafeFind( "CastGetBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				UILabel castStatLabel 	= recordInfoTr.SafeFind( "CastStatBase/TitleSpr/TextLabel" ).GetSafeComponent<UILabel>();
				
				// ラブレベル
				loveLvLabel.text = charaData.lovelyLvNum + "／" + charaData.lovelyLvMax;
				// ラブポイント
				int lovePt = charaData.lovelyExp;
				int lovePtMax = charaData.lovelyExpMax;				
				lovePtLabel.text = lovePt + "／" + lovePtMax;

				// If there is no drama list, both drama labels keep their prefab text.
				if( dramaData != null ) {
					// MainCharaDrama is indexed by position, while the master lookups below take
					// the one-based ID.
					DramaData.CharaList charaDramaData = dramaData.MainCharaDrama[ charaIdx ];

					// Caravanラブストーリー開放数 / 全体ラブストーリー数
					int totalLvCaravanCnt = Singleton<MasterStatus>.GetInstance().GetStoryLovelyCharacterList(( charaIdx + 1 )).Count;
					int unlockLvCaravanCnt = 0;
					foreach( DramaData.EpisodeData ep in charaDramaData.MainEpisode ) {
						if( ep.IsUnlock ) {
							unlockLvCaravanCnt++;
						}
					}
					dramaPlayLabel.text = unlockLvCaravanCnt + "／" + totalLvCaravanCnt;


					// Caravan取得数 / 全体Caravan数
					int totalMemberCaravanCnt = Singleton<MasterStatus>.GetInstance().GetStoryMemberCharacterList(( charaIdx + 1 )).Count;
					int unlockMemberCaravanCnt = 0;
					foreach( DramaData.EpisodeData ep in charaDramaData.SubEpisode ) {
						if( ep.IsUnlock ) {
							unlockMemberCaravanCnt++;
						}
					}
					dramaGetLabel.text = unlockMemberCaravanCnt + "／" + totalMemberCaravanCnt;
				}

				// プレゼント数
				presentLabel.text = charaData.presentNum + "回";

				// If the card list is null, the cast labels keep their prefab text.
				if( cardList != null ) {

					// キャスト獲得数 / 全体キャスト数
					int	castExistCnt = 0;
					int castOwnCnt = 0;
					int castLvMaxOwnCnt = 0;
					MasterStatus md = Singleton<MasterStatus>.GetInstance();
					// For each card of this character, it counts the entry, counts it as owned
					// when totalNum > 0, and counts it as max-level when levelMaxNum > 0 as well.
					// Cards whose master hides them from the album are skipped. Cards with no
					// master entry are still counted. For example, 5 entries with 3 owned, 1 of
					// them maxed, gives "3／5" and "1人".
					foreach( CardData card in cardList ) {

						// マスタ取得
						MasterData.CardMst cmd = md.GetCardMst( card.mstId );

						// アルバム非表示のマスタは除外
						if( cmd != null && cmd.album_disp_flg == false ) {
							continue;
						}
						
						if( card.characterId == ( charaIdx + 1 ) ) {

							castExistCnt++;

							if( card.totalNum > 0 ) {

								castOwnCnt++;

								if( card.levelMaxNum > 0 ) {

									castLvMaxOwnCnt++;
								}
							}
						}
					}
					castGetLabel.text = castOwnCnt + "／" + castExistCnt;


					// レベル最大のキャスト数
					castStatLabel.text = (castLvMaxOwnCnt + "人");
				}
			}
		}
		
		// 初期表示モード指定
		m_infoMode = INFO_MODE.PROFILE;

		// 初期表示タブ指定
		m_profileTab.Switch();

		// ポジションとスケールの設定
		m_nowPage = 0;
		// Creates one page dot per character, then enlarges the dot for page 0.
		m_pagePositionCtrl.Setting( MAIN_CHARA_MAX );
		SetActivePagePoint( m_nowPage );
		
		// フラグの状態を決定
		m_isChangePageWork = true;
		// Setting the flag and rewinding the disabled slide-in tweens lets CheckCharaTexIn play
		// the slide-in for page 0 once the model has initialized.
		m_charaTexTween[ 1 ].ResetToBeginning();
		m_namePlateTween[ 1 ].ResetToBeginning();
		m_charaTexTween[ 1 ].enabled = false;
		m_namePlateTween[ 1 ].enabled = false;
	}
	
	// プロフィールタブと記録タブタブが切り替わる
	public void OnClickTab() {

		// A tab click always plays the sound effect, even when it then does nothing.
		Singleton<ValreTo>.GetInstance().PlaySE( "yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false );

		string name = UIButton.current.name;
		// The clicked button's name picks the tab. Any other name leaves the state unchanged.
		switch(name) {
			
			// プロフィールタブ
			case "ProfileTab":
				// Clicking the already active tab returns early, so the two Switch() toggles below
				// cannot get out of step.
				if( m_infoMode == INFO_MODE.PROFILE ) {
					return;
				}
				m_profileTab.Switch();
				m_recordTab.Switch();
				
				// 遷移状態をセット
				m_infoMode = INFO_MODE.PROFILE;
				
			    for( int charaIdx = 0; charaIdx < MAIN_CHARA_MAX; charaIdx++ ) {
					// Re-enables dragging that the record tab turned off, then plays the profile
					// panels back in and the record panel out.
					m_dispProfileScrollView[ charaIdx ].enabled = true;
			   	
					m_dispProfileInfo[ charaIdx ].gameObject.SetActive(true);
					m_dispProfileInfo[ charaIdx ].PlayReverse();
					m_dispProfileScrollBar[ charaIdx ].gameObject.SetActive(true);
					m_dispProfileScrollBar[ charaIdx ].PlayReverse();
					m_dispRecordInfo[ charaIdx ].PlayReverse();

			    }
				break;
				
			// 記録タブ
			case "RecordTab":
				if( m_infoMode == INFO_MODE.RECORD ) {
					return;
				}
				m_profileTab.Switch();
				m_recordTab.Switch();
				
				// 遷移状態をセット
				m_infoMode = INFO_MODE.RECORD;
				
			    for( int charaIdx = 0; charaIdx < MAIN_CHARA_MAX; charaIdx++ ) {
					// Dragging is turned off so the hidden profile scroll cannot move under the
					// record panel.
					m_dispProfileScrollView[ charaIdx ].enabled = false;

					m_dispProfileInfo[ charaIdx ].PlayForward();
					m_dispProfileScrollBar[ charaIdx ].PlayForward();
					m_dispRecordInfo[ charaIdx ].gameObject.SetActive(true);
					m_dispRecordInfo[ charaIdx ].PlayForward();
			    }
				break;
		}
	}
	
	// アクティブなページを切り替える
	private void SetActivePagePoint( int idx_ ) {

		// The dot for idx_ is shown at full scale and every other dot at 0.7.
		UISprite[] spriteList = m_pagePositionCtrl.GetSpriteList();

		for( int i = 0; i < spriteList.Length; i++ ) {
			
			if( i == idx_ ) {
				
				spriteList[ i ].transform.localScale = new Vector3( 1.0f, 1.0f, 1.0f );
				
			} else {
				
				spriteList[ i ].transform.localScale = new Vector3( 0.7f, 0.7f, 0.7f );
			}
		}
	}
	
	// 左右ボタンにより、現在のページ、名前プレート色、ページングポイントを変更する
	private void CheckPageChange() {

		// ページの変更がなければ、ここで終了
		if( m_nowPage == m_scrollPanel.GetPageNo() ) {
			return;
		}

		// ページの変更がある場合は、その情報を更新し、ページングポイントを再設定
		m_nowPage = m_scrollPanel.GetPageNo();
		SetActivePagePoint( m_nowPage );

		// 左右キャラアイコンを変更
		int iconIdx_L = ( m_nowPage - 1 >= 0 ) ? m_nowPage - 1 : 11;
		int iconIdx_R = ( m_nowPage + 1 < MAIN_CHARA_MAX ) ? m_nowPage + 1 : 0;
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[ 0 ], scrollBtnCharaSpriteNameList[ iconIdx_L ]);
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_scrollBtnCharaIcon[ 1 ], scrollBtnCharaSpriteNameList[ iconIdx_R ]);
		
		// ページが変わったらスクロールビューのポジションを揃える
		for( int charaIdx = 0; charaIdx < MAIN_CHARA_MAX; charaIdx++ ) {
			// Scroll views disabled by the record tab are re-enabled, and every profile scroll
			// returns to its start position.
			if( !m_dispProfileScrollView[ charaIdx ].enabled ) {
				m_dispProfileScrollView[ charaIdx ].enabled = true;
			}
			m_dispProfileScrollView[ charaIdx ].ResetPosition();
		}
		
		// キャラ画像とプレート名が所定の位置にあればトゥイーンでスライドアウトさせる
		if( m_charaTex.transform.localPosition.x == m_charaTexTween[ 0 ].from.x ) {
			m_charaTexTween[ 1 ].enabled = false;
			m_namePlateTween[ 1 ].enabled = false;
			m_charaTexTween[ 0 ].ResetToBeginning();
			m_charaTexTween[ 0 ].PlayForward();
			m_namePlateTween[ 0 ].ResetToBeginning();
			m_namePlateTween[ 0 ].PlayForward();
		}
	}

	// スライドアウト完了
	public void OnFinishedTweenOut() {

		// Marks the slide-out as done, which allows CheckCharaTexIn to start the slide-in.
		m_isChangePageWork = true;
	}

	// スライドイン完了
	public void OnFinishedTweenIn() {

		// Clearing the flag stops the slide-in from replaying until the next page change. Unused
		// assets, such as the previous model, are released here.
		m_isChangePageWork = false;
		AssetbundleLoader.UnloadUnusedAssets();
	}


	// キャラのモデルとテクスチャ、ネームプレートのトゥイーンを再生する
	private void CheckCharaTexIn() {
		
		// The model is replaced only when the page's character differs from the loaded one and the
		// scroll is idle. m_charaID starts at 0, so page 0 loads on the first idle frame.
		if(
			m_charaID 		!= (m_nowPage + 1) &&
			!m_scrollPanel.IsWorking() && !m_scrollPanel.IsMomentum()
		) {
			// キャラのモデルをロードする
			l2dBase.SetModel(StorySceneView.GetCharaNameID(m_nowPage + 1));

			m_charaID = (m_nowPage + 1);
		}

		// The slide-in needs all four conditions: the slide-out has finished, the model is ready,
		// no slide-in is running, and the scroll is idle.
		if(
			m_isChangePageWork 			 &&
			l2dBase.isInitialized() 		 &&
			!m_charaTexTween[ 1 ].enabled &&
			!m_scrollPanel.IsWorking() && !m_scrollPanel.IsMomentum()
		) {
			m_namePlate.color = namePlateColorList[m_nowPage];
			Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_charaName, nameSpriteNameList[ m_nowPage ] );

			if( Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter == (m_nowPage + 1) ) {
				// Sprite names follow the page index. For example, page 2 uses "chibicast_btn_2_b"
				// when character 3 is the leader, and "chibicast_btn_2_a" otherwise.
				Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_" + (m_nowPage) + "_b");
			} else {
				Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_" + (m_nowPage) + "_a");
			}
			m_miniCastBtnBackSpr.color = namePlateColorList[m_nowPage];

									
			// キャラ画像とプレート名を所定の位置に配置してトゥイーンでスライドさせる
			m_charaTexTween[ 0 ].enabled = false;
			m_namePlateTween[ 0 ].enabled = false;
			m_charaTexTween[ 1 ].ResetToBeginning();
			m_charaTexTween[ 1 ].PlayForward();
			m_namePlateTween[ 1 ].ResetToBeginning();
			m_namePlateTween[ 1 ].PlayForward();
		}
	}
	
	// ちびキャス設定ボタンが押される
	public void OnClickDecideMiniCast() {
		int charaId = m_nowPage + 1;
		// If this character is already the leader, an info dialog is shown and no request is sent.
		if( charaId == Singleton<UserStatus>.GetInstance().playerState.leaderCharacter ) {
			m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/TitleLabel" ).GetSafeComponent<UILabel>().text = "劇場ちびキャス設定不可";
			m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" ).GetSafeComponent<UILabel>().text = "現在このキャストが劇場のちびキャスです";
			m_dialogCtrl.Open( null );
			return;
		}
		// Sends the request through RequestCtrl, which calls OnRequestOrderSetLeaderChar to send
		// it and OnFinishedRequestOrderSetLeaderChar when it finishes.
		m_requestCtrl.OrderRequest( OnRequestOrderSetLeaderChar, OnFinishedRequestOrderSetLeaderChar, true );
	}

    private void OnRequestOrderSetLeaderChar() {
		// The ID is read from m_nowPage when the request is sent, not when the button was pressed.
		int charaId = m_nowPage + 1;
		MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar( charaId, false, true, true );
    }

	private void OnFinishedRequestOrderSetLeaderChar() {
		// The current page's button switches to its "_b" leader sprite to show the new leader.
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI( m_miniCastBtnSpr, "chibicast_btn_" + (m_nowPage) + "_b");
		
		m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/TitleLabel" ).GetSafeComponent<UILabel>().text = "劇場ちびキャスに設定";
		m_dialogCtrl.transform.SafeFind( "DialogPanel/InfoDialogBase/MsgLabel" ).GetSafeComponent<UILabel>().text = "このキャストを劇場のちびキャスに設定しました";
		m_dialogCtrl.Open( null );
	}
	

	// キャストのモデルを見るボタンが押される
	public void OnClickCastView() {
		// The cast view is swapped in from the fade-out callback, not right away.
		controller.GetFadeCtrl().Out( OnFinishedFadeOutCastView, 0.0f );
	}
	
	// フェードアウト完了後にキャスト表示へ切り替える
	private void OnFinishedFadeOutCastView() {

		base.gameObject.SetActive(false);
		
		CharaProfileCastView castViewCtrl = CastViewBase.GetSafeComponent<CharaProfileCastView>();
		// ViewCast is set before the object is activated, so the cast view has it when it is
		// enabled.
		castViewCtrl.ViewCast = StorySceneView.GetCharaNameID(m_nowPage + 1);
		
		CastViewBase.SetActive(true);
	}

	// プロフィール画面に戻る時の処理
	public void OnFinishedFadeInCastView() {

		// フラグの状態をリセットする
		m_isChangePageWork = true;
		m_charaTexTween[ 1 ].ResetToBeginning();
		m_namePlateTween[ 1 ].ResetToBeginning();
		m_charaTexTween[ 1 ].enabled = false;
		m_namePlateTween[ 1 ].enabled = false;
	}

	// 更新処理
	void Update () {
		
		// スクロールのフィット中は入力をガードする
		if( m_scrollPanel.IsFitting() ) {
			m_guardMask.gameObject.SetActive( true );
		} else {
			m_guardMask.gameObject.SetActive( false );
		}
		
		// 移動中は変更処理を行わない
		if( !m_scrollPanel.IsWorking()	) {
			CheckPageChange();
		}
	    
		CheckCharaTexIn();
	}
}
