/*
 * Plays a login bonus screen for each entry of the user's loginBonus.bonusInfoList, one after
 * another. SettingLoginBonus picks the panel, background, icon count and rewards for an entry.
 * IconSetting fills the icons and places a stamp clone, and the background load's callback calls
 * Begin to fade in. The end of the fade-in shows the stamps; the end of the stamp plays sounds and
 * a wait tween, whose end opens the reward dialog. Closing the dialog shows the message and
 * enables taps, and a tap on finished text fades out. The end of the fade-out moves m_idx on or
 * calls Term, which runs the SetCallback delegate.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ログインボーナス管理クラス.
/// </summary>
public class LoginBonusBase2Main : SystemCtrlBase
{
	private const string PREFS_KEY_LOGIN_TIME = "dorvelio_is_login_bonus_disp";  		///< 最終ログイン時間を保存するキー.

	/// <summary>
	/// Must match the column count of voiceAssetNameList, since Random.Range picks a column from 0
	/// to VOICE_PTN - 1.
	/// </summary>
	private const int VOICE_PTN = 3;																	///< ログボボイスの種類数.

	private ContinuousBonusBaseMain m_continuousBonusBase;
	private EventBonusBaseMain m_eventBonusBase;
	private BirthdayBonusBaseMain m_birthdayBonusBase;

	/// <summary>
	/// Screen fade: the end of its forward play shows the stamps, and the end of its reverse play
	/// moves on to the next bonus.
	/// </summary>
	private TweenAlpha m_tweenAlpha;
	/// <summary>
	/// Used only as a timed wait between the stamp and the reward dialog.
	/// </summary>
	private TweenParam m_tweenParam;

	private GameObject m_stampBase;
	private MarkEffectCtrl m_stampClone;
	/// <summary>
	/// Filled only for birthday bonuses; OnFinishedTween checks it for null before use.
	/// </summary>
	private MarkEffectCtrl m_stampClone2;

  private CommonDialogCtrl m_commonDialog;
	private BonusGetDialogCtrl m_bonusGetCtrl;

	private MsgWindowCtrl m_mesWindow;
	private MsgWindowCtrl m_mesWindowMono;

	/// <summary>
	/// Set true only once the message is shown in OnFinishedCommonDialog; OnClickText ignores taps
	/// while it is false.
	/// </summary>
	private bool m_tapEnable;
	/// <summary>
	/// Position in bonusInfoList of the bonus on screen; Awake resets it to 0 and OnFinishedTween
	/// raises it after each fade-out.
	/// </summary>
	private int m_idx;

	private UITexture m_bgTex;

	/// <summary>
	/// The current entry, refreshed by SettingLoginBonus and read by the icon, stamp, voice and
	/// message steps.
	/// </summary>
	private PlayerData.LoginBonusInfo m_info;
	private EventDelegate.Callback m_callback;

  /// <summary>
  /// 連続ログインボイス用素材
  /// 順に 狗神 伊織 想星 日向 拓斗 天音 昴 亮介 宙 悠太 黎 学
  /// 数値はログインボーナスのテーブル idと同等
  /// </summary>
	private string[,] voiceAssetNameList =
	{
		{ "sv_01006", "sv_01007", "sv_01008" },
		{ "sv_02006", "sv_02007", "sv_02008" },
		{ "sv_03006", "sv_03007", "sv_03008" },
		{ "sv_04006", "sv_04007", "sv_04008" },
		{ "sv_05006", "sv_05007", "sv_05008" },
		{ "sv_06006", "sv_06007", "sv_06008" },
		{ "sv_07006", "sv_07007", "sv_07008" },
		{ "sv_08006", "sv_08007", "sv_08008" },
		{ "sv_09006", "sv_09007", "sv_09008" },
		{ "sv_10006", "sv_10007", "sv_10008" },
		{ "sv_11006", "sv_11007", "sv_11008" },
		{ "sv_12006", "sv_12007", "sv_12008" },
	};

	/// <summary>
	/// 連続ログイン背景素材
	/// 順に 狗神 伊織 想星 日向 拓斗 天音 昴 亮介 宙 悠太 黎 学
	/// 数値はログインボーナスのテーブル idと同等
	/// </summary>
	private string[] continuousBgName =
	{
		string.Empty,

		"loginbonus_normal_kyo",
		"loginbonus_normal_iori",
		"loginbonus_normal_sousei",
		"loginbonus_normal_hinata",
		"loginbonus_normal_takuto",
		"loginbonus_normal_amane",
		"loginbonus_normal_subaru",
		"loginbonus_normal_ryosuke",
		"loginbonus_normal_takuma",
		"loginbonus_normal_yutaro",
		"loginbonus_normal_rei",
		"loginbonus_normal_gaku",
	};

	/// <summary>
	/// 誕生日ログイン背景ファイル
	/// 順に 狗神 伊織 想星 日向 拓斗 天音 昴 亮介 宙 悠太 黎 学
	/// 数値はログインボーナスのテーブル idと同等
	/// </summary>
	private string[] birthdayBgName =
	{
		string.Empty,

		"loginbonus_birthday_kyo",
		"loginbonus_birthday_iori",
		"loginbonus_birthday_sousei",
		"loginbonus_birthday_hinata",
		"loginbonus_birthday_takuto",
		"loginbonus_birthday_amane",
		"loginbonus_birthday_subaru",
		"loginbonus_birthday_ryosuke",
		"loginbonus_birthday_takuma",
		"loginbonus_birthday_yutaro",
		"loginbonus_birthday_rei",
		"loginbonus_birthday_gaku",
	};

	//--------------- 各処理 ---------------
	new void Awake()
	{
		// Lookups and tween callback registration run only while m_continuousBonusBase is null, so
		// the delegates are added once.
		if( this.m_continuousBonusBase == null )
		{
			// ゲームオブジェクト取得.
			this.m_continuousBonusBase = this.transform.SafeFind( "ContinuousBonusBase" ).GetSafeComponent<ContinuousBonusBaseMain>();
			this.m_eventBonusBase = this.transform.SafeFind( "EventBonusBase" ).GetSafeComponent<EventBonusBaseMain>();
			this.m_birthdayBonusBase = this.transform.SafeFind( "BirthdayBonusBase" ).GetSafeComponent<BirthdayBonusBaseMain>();

			// TweenAlpha.
			this.m_tweenAlpha = this.transform.GetSafeComponent<TweenAlpha>();
			this.m_tweenParam = this.transform.GetSafeComponent<TweenParam>();
			// The fade's and the wait's ends run their callbacks (as OnFinishedTween and OnFinishedTweenStamp describe).
			EventDelegate.Add(this.m_tweenAlpha.onFinished, this.OnFinishedTween);
			EventDelegate.Add(this.m_tweenParam.onFinished, this.OnFinishedTweenWait);

			// stamp.
			this.m_stampBase = this.transform.SafeFind( "MarkEffectBase" ).gameObject;

      this.m_commonDialog = this.transform.SafeFind("CommonDialogBase").GetSafeComponent<CommonDialogCtrl>();
			// The reward dialog's BonusGetDialogCtrl sits on the same object as its
			// CommonDialogCtrl; SettingLoginBonus fills it and OnFinishedTweenWait opens it.
			this.m_bonusGetCtrl = this.m_commonDialog.transform.GetSafeComponent<BonusGetDialogCtrl>();

			// Text表示メッセージウインドウ.
			this.m_mesWindow = this.transform.SafeFind( "MesWindow" ).GetSafeComponent<MsgWindowCtrl>();
			this.m_mesWindowMono = this.transform.SafeFind( "MesWindowMono" ).GetSafeComponent<MsgWindowCtrl>();
			
			// タップ.
			m_tapEnable = false;

			//背景設定
			this.m_bgTex = this.transform.SafeFind( "Bg" ).GetSafeComponent<UITexture>();
		}

		// 各表示設定.
		this.m_idx = 0;
		// Every Awake starts again from the first bonus in the list.
		this.SettingLoginBonus();
  }

	//! コールバック設定.
	public void SetCallback( EventDelegate.Callback cb_ )
	{
		// Term calls this delegate directly, so it must be set before the last bonus finishes.
		this.m_callback = cb_;
	}
  
	//! ログインボーナス開始処理
	public void Begin()
	{
		// Its end arrives in OnFinishedTween with value 1.
		this.m_tweenAlpha.PlayForward();
	}

	//! ユーザーごとの保存キー作成.
	private string MakeUserPrefsKey()
	{
		// Example: player id 123 gives "123_dorvelio_is_login_bonus_disp".
		return Singleton<UserStatus>.GetInstance().playerBasic.id.ToString() + "_" + PREFS_KEY_LOGIN_TIME;
	}

	//! ログインボーナスが表示できるかチェック.
	public bool IsDispCheck()
	{
		// 取得チェック.
		var loginBonus = Singleton<UserStatus>.GetInstance().loginBonus;
		// Only a null loginBonus blocks display here; IsDisp adds no further condition.
		if( loginBonus == null )
		{
			return false;
		}

		return true;
	}

	//! ログインボーナスが表示できるか.
	public bool IsDisp()
	{
		// 表示チェック.
		if( this.IsDispCheck() == false )
		{
			return false;
		}

		return true;
  }

	/// <summary>
	/// アイコン表示設定.
	/// </summary>
	private void IconSetting( Transform parent_, int icon_max )
	{
		// ３ついらないので空にしておく.
		if( icon_max == 5 )
		{
			// In the five-icon layout, slots 3 and 6 stay unused and their labels are blanked;
			// slot 5 is blanked here and then refilled by icon 4.
			parent_.Find( "IconBase_5" ).SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>().text = string.Empty;
			parent_.Find( "IconBase_6" ).SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>().text = string.Empty;
		}
		for( int i = 0; i < icon_max; ++i)
		{
			// ５桁対応.
			Transform trans = parent_.Find( "IconBase_" + i );
			// The five-icon layout skips slot 3, so i = 0, 1, 2, 3, 4 map to IconBase_0, 1, 2, 4,
			// 5.
			if (icon_max == 5)
			{
				if (i == 3)
				{
					parent_.Find("IconBase_3").SafeFind("InfoLabel").GetSafeComponent<UILabel>().text = string.Empty;
					trans = parent_.Find("IconBase_" + (i + 1));
				}
				else if (i > 3)
				{
					trans = parent_.Find("IconBase_" + (i + 1));
				}
			}

			// デフォルトを設定しておく.
			if( trans == null )
			{
				// The loop stops at the first missing slot and leaves the later icons untouched.
				break;
			}
			trans.SafeFind( "IconTex" ).GetSafeComponent<UITexture>().mainTexture = (UnityEngine.Texture)UnityEngine.Resources.Load("DORVELIO/Common/Effect/dot_clear");
			trans.SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>().text = string.Empty;
			trans.SafeFind( "GetMark" ).gameObject.SetActive( false );

			// Slots past the length of itemList take the else branch and are shown blank.
			if (i < this.m_info.itemList.Count)
			{
				AssetData.Asset asset = null;
				// Seven icons read itemList[i]; five icons read itemList[i + 7], so icon 0 shows
				// entry 7; other counts, such as the birthday's 2, read itemList[i].
				if (icon_max == 7)
				{
					asset = this.m_info.itemList[i];
				}
				else if (icon_max == 5)
				{
					asset = this.m_info.itemList[i + 8 - 1];
				}
				else
				{
					asset = this.m_info.itemList[i];
				}

				UITexture texture = trans.SafeFind("IconTex").GetSafeComponent<UITexture>();
				new TextureAssetCallBack(ref texture, asset.fileIconS, null);

				UILabel label = trans.SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>();
				label.text = string.Empty;

				// Only ITEM ids 1001 and 1002 get an "x N" count, and the point types get "Npt",
				// e.g. 50 EXP shows "50pt"; every other type leaves the label blank.
				switch( (AssetData.TYPE)asset.assetType )
				{
				case AssetData.TYPE.ITEM:

					switch( asset.assetId )
					{
					case 1001:
					case 1002:
						label.text = "x " + asset.assetNum;
						break;
					}
					break;

				case AssetData.TYPE.GACHA:
				case AssetData.TYPE.EMOTIONAL:
				case AssetData.TYPE.EXP:
				case AssetData.TYPE.FRIENDLY:
				case AssetData.TYPE.LOVELY:
					label.text = asset.assetNum + "pt";
					break;

				case AssetData.TYPE.CARD:

					break;

				case AssetData.TYPE.MONEY:
					break;

				case AssetData.TYPE.BACKSTAGE:
					break;

				case AssetData.TYPE.EVENT:
					break;

				case AssetData.TYPE.STAMINA:

					break;

				case AssetData.TYPE.TICKET:

					break;

				case AssetData.TYPE.PACKAGE:

					break;

				case AssetData.TYPE.AVATAR:
					break;

				case AssetData.TYPE.FIRST_SELECT:
					break;

				case AssetData.TYPE.AGREE:
					break;
				case AssetData.TYPE.EVENT_TICKET:
					break;
				}
        
				if( m_info.bonusType != PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY )
				{
          // チェック.
          int getNum = m_info.getIdx;
					// A getIdx above 6 wraps into the seven-icon row, e.g. getIdx 9 gives 2;
					// earlier icons get the GetMark and the icon at getNum gets the stamp.
					if( m_info.getIdx > 6 )
						getNum -= 7;
	
					if( i < getNum )
					{
						trans.SafeFind( "GetMark" ).gameObject.SetActive( true );
					}
					else if( i == getNum  )
					{
						// スタンプ.
						GameObject obj = (GameObject)GameObject.Instantiate( this.m_stampBase );
						this.m_stampClone = obj.GetSafeComponent<MarkEffectCtrl>();
						this.m_stampClone.gameObject.transform.parent = trans;
						this.m_stampClone.gameObject.transform.localScale = Vector3.one;
						this.m_stampClone.gameObject.transform.localPosition = Vector3.zero;
						// The end of this stamp drives OnFinishedTweenStamp and so continues the
						// chain; the stamp exists only when getNum falls on a drawn icon.
						this.m_stampClone.Begin( this.OnFinishedTweenStamp );
					}
				}
				else
        {
					// スタンプ(７描画がズレるため，特別に処理).
					if( i == 0 )
					{
						// For a birthday, icon 0 gets a stamp with no callback and later icons go
						// into m_stampClone2 with the callback and a 0.2f argument, so with two
						// icons the second one continues the chain.
						GameObject obj = (GameObject)GameObject.Instantiate( this.m_stampBase );
						this.m_stampClone = obj.GetSafeComponent<MarkEffectCtrl>();
						this.m_stampClone.gameObject.transform.parent = trans;
						this.m_stampClone.gameObject.transform.localScale = Vector3.one;
						this.m_stampClone.gameObject.transform.localPosition = Vector3.zero;
						this.m_stampClone.Begin();
					}
          else
          {
						GameObject obj = (GameObject)GameObject.Instantiate( this.m_stampBase );
						this.m_stampClone2 = obj.GetSafeComponent<MarkEffectCtrl>();
						this.m_stampClone2.gameObject.transform.parent = trans;
						this.m_stampClone2.gameObject.transform.localScale = Vector3.one;
						this.m_stampClone2.gameObject.transform.localPosition = Vector3.zero;
						this.m_stampClone2.Begin( this.OnFinishedTweenStamp, 0.2f );
          }
        }
			}
			else
			{
				trans.SafeFind( "IconTex" ).GetSafeComponent<UITexture>().mainTexture = (UnityEngine.Texture)UnityEngine.Resources.Load("DORVELIO/Common/Effect/dot_clear");
				trans.SafeFind( "InfoLabel" ).GetSafeComponent<UILabel>().text = string.Empty;
				trans.SafeFind( "GetMark" ).GetSafeComponent<UISprite>().gameObject.SetActive( false );
			}
		}
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	private void Term()
  {
		// Hides all three panels and this object, then hands control back through the delegate.
		this.m_continuousBonusBase.gameObject.SetActive( false );
		this.m_eventBonusBase.gameObject.SetActive( false );
		this.m_birthdayBonusBase.gameObject.SetActive( false );

		this.gameObject.SetActive( false );

		// コールバック.
		this.m_callback();
  }

	/// <summary>
	/// ログインボーナス表示.
	/// </summary>
	private void SettingLoginBonus()
  {
		// ボーナス設定.
		this.m_continuousBonusBase.gameObject.SetActive( false );
		this.m_eventBonusBase.gameObject.SetActive( false );
    this.m_birthdayBonusBase.gameObject.SetActive( false );

		// m_idx must lie within the list; Awake uses 0, and OnFinishedTween checks the count
		// before it calls again.
		m_info = Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList[m_idx];

		List< AssetData.Asset > dataList = new List<AssetData.Asset>();

		string bgName = string.Empty;;
		// A bgName from the server takes priority; each case below fills in a default only when it
		// is empty.
		if( !string.IsNullOrEmpty( m_info.bgName ) )
    {
			bgName = string.Copy( m_info.bgName );
    }

		// ※ 返却されたitemListは先頭にわかりやすいように空のアイテムをいれているため、プラス１しなくてよい.
		int getIdx = m_info.getIdx;
		// Wraps once past the end, e.g. with 8 items a getIdx of 9 becomes 1.
		if( getIdx >= m_info.itemList.Count )
		{
			getIdx -= m_info.itemList.Count;
		}

		// ログインチェックのアイコンの設置数.
		int icon_max = 0;
		// Genesis characters use the five-icon layout; all others, rivals included, use seven.
		if (CardData.IsDreamCompanyCharacterID(m_info.charaId) == true)
		{
			icon_max = 7;
		}
		else if(CardData.IsGenesisCharacterID(m_info.charaId) == true)
		{
			icon_max = 5;
		}
		else
		{
			// ライバルは特殊パターン.
			icon_max = 7;
		}

		// A bonusType that matches no case loads no background, so Begin is not reached from here.
		switch( m_info.bonusType )
		{
		case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:

			// 背景.
			if( string.IsNullOrEmpty( bgName ) )
			{
				// Entry 0 of the background arrays is empty, so charaId values 1 to 12 index them
				// directly.
				bgName = this.continuousBgName[m_info.charaId];
			}
			// OnFinishedLoadBg, handed to the loader, calls Begin to start the fade-in.
			new TextureAssetCallBack( ref this.m_bgTex, bgName, OnFinishedLoadBg );

			// アイコン.
			this.IconSetting( this.m_continuousBonusBase.transform, icon_max );
			this.m_continuousBonusBase.gameObject.SetActive( true );

			// ログインガシャ報酬取得.
			dataList.Add( this.m_info.itemList[getIdx] );
			this.m_bonusGetCtrl.Setting( dataList );
			break;

		case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
			// 背景.
			if( string.IsNullOrEmpty( bgName ) )
			{
				bgName = "loginbonus_event_beginner";
			}
			new TextureAssetCallBack( ref this.m_bgTex, bgName, OnFinishedLoadBg );

			// アイコン.
			this.IconSetting( this.m_eventBonusBase.transform, icon_max );
			this.m_eventBonusBase.gameObject.SetActive( true );

			dataList.Add( this.m_info.itemList[getIdx] );
			this.m_bonusGetCtrl.Setting( dataList );
			break;

		case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
			// 背景.
			if( string.IsNullOrEmpty( bgName ) )
			{
				bgName = this.birthdayBgName[m_info.charaId];
			}
			new TextureAssetCallBack( ref this.m_bgTex, bgName, OnFinishedLoadBg );

			// アイコン.
			this.IconSetting( this.m_birthdayBonusBase.transform, 2  );
			this.m_birthdayBonusBase.gameObject.SetActive( true );

			// A birthday puts every item of the list in the reward dialog.
			this.m_bonusGetCtrl.Setting( this.m_info.itemList );
			break;

		case PlayerData.LOGIN_BONUS_TYPE.COMMON:
			// 背景.
			if( string.IsNullOrEmpty( bgName ) )
			{
				// Example: charaId 4 gives "loginbonus_common_4".
				bgName = "loginbonus_common_" + m_info.charaId;
			}
			new TextureAssetCallBack( ref this.m_bgTex, bgName, OnFinishedLoadBg );

			// アイコン.
			this.IconSetting( this.m_eventBonusBase.transform, icon_max );
			this.m_eventBonusBase.gameObject.SetActive( true );

			dataList.Add( this.m_info.itemList[getIdx] );
			this.m_bonusGetCtrl.Setting( dataList );
			break;

		case PlayerData.LOGIN_BONUS_TYPE.COMEBACK:
			// 背景.
			if( string.IsNullOrEmpty( bgName ) )
			{
				bgName = "loginbonus_common_comebacktest";
			}
			new TextureAssetCallBack( ref this.m_bgTex, bgName, OnFinishedLoadBg );

			// アイコン.
			this.IconSetting( this.m_eventBonusBase.transform, icon_max );
			this.m_eventBonusBase.gameObject.SetActive( true );

			dataList.Add( this.m_info.itemList[getIdx] );
			this.m_bonusGetCtrl.Setting( dataList );
			break;
		}
	}

	//! 画像取得時のコーコールバック.
	public void OnFinishedLoadBg( UITexture _tex )
	{
		this.Begin();
	}

	
	//! 表示アニメ終了コールバック.
	public void OnFinishedTween()
	{
		// 次のログインボーナスへ更新.
		if( this.m_tweenAlpha.value == 1.0f )
		{
			// A value of 1 means the fade-in has just finished, so the stamps made in IconSetting
			// are shown; any other value is taken as the end of the fade-out started from
			// OnClickText.
			this.m_stampClone.gameObject.SetActive( true );
			if( this.m_stampClone2 != null )
			{
				this.m_stampClone2.gameObject.SetActive( true );
			}
		}
		else
		{
			// Moves to the next entry; the old stamps are destroyed so that each screen builds its
			// own.
			m_idx ++;

			GameObject.Destroy( this.m_stampClone.gameObject );
			if( this.m_stampClone2 != null )
			{
				GameObject.Destroy( this.m_stampClone2.gameObject );
				// Cleared so a later non-birthday screen does not try to show or destroy it.
				this.m_stampClone2 = null;
			}

			if( m_idx < Singleton<UserStatus>.GetInstance().loginBonus.bonusInfoList.Count )
			{
				// 次のログインボーナスを表示.
				this.SettingLoginBonus();
			}
			else
			{
				this.Term();
			}
		}
	}


	//! ハンコ演出終了コールバック.
	public void OnFinishedTweenStamp()
	{
    // 連続ログインの場合ボーナスに合わせたボイス再生.
    if( this.m_info.bonusType == PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS )
    {
      // charaId 1 to 12 maps to rows 0 to 11, and integer Random.Range excludes its upper bound,
      // so the pattern is 0, 1 or 2; e.g. charaId 3 with pattern 1 plays row 2, column 1.
      int charaIndex = m_info.charaId -1;
      int playVoicePtn = Random.Range( 0, LoginBonusBase2Main.VOICE_PTN );
        
      ValreTo.GetInstance().PlaySE( this.voiceAssetNameList[charaIndex,playVoicePtn], AdxSoundManager.CueSheetType.VOICE );
    }

    // ＳＥ再生.
		ValreTo.GetInstance().PlaySE( "yt_36", AdxSoundManager.CueSheetType.COMMON_SE );

		// トゥゥイーンの待機演出開始.
		this.m_tweenParam.ResetToBeginning();
		// The wait tween restarts from the beginning each time; its end reaches
		// OnFinishedTweenWait through the delegate added in Awake.
		this.m_tweenParam.PlayForward();
		this.m_tweenParam.enabled = true;
	}

	//! トゥゥイーン表示終了コールバック.
	public void OnFinishedTweenWait()
	{
    // Closing the dialog returns control to OnFinishedCommonDialog.
    m_commonDialog.Open( OnFinishedCommonDialog );
	}

  //! ダイアログ表示終了コールバック
  public void OnFinishedCommonDialog()
  {
    Debug.Log( "dialog closed" );
    // メッセージをセット
    switch( this.m_info.bonusType )
    {
    case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
      // Every listed type shows m_info.text in the mono window; m_mesWindow is not used here.
      this.m_mesWindowMono.SetShow( this.m_info.text );
      break;

    case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
    case PlayerData.LOGIN_BONUS_TYPE.COMMON:
    case PlayerData.LOGIN_BONUS_TYPE.COMEBACK:
      this.m_mesWindowMono.SetShow( this.m_info.text );
      break;

    case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
      this.m_mesWindowMono.SetShow( this.m_info.text );
      break;
    }

    // Taps are enabled for any type, including values the switch does not list.
    m_tapEnable = true;
  }

	//! クリックテキスト アイコン.
	public void OnClickText()
	{
    Debug.Log( "IsOnClickText?" );
		if( this.m_tapEnable == false )
		{
			return;
		}
    Debug.Log( "OnClickText" );

		// Cleared at once so repeated taps are ignored; it is set again only when the text was
		// still scrolling.
		this.m_tapEnable = false;

    switch( this.m_info.bonusType )
    {
    case PlayerData.LOGIN_BONUS_TYPE.CONTINUOUS:
	    // テキストがおわっているかチェック.
	    string text = this.m_mesWindowMono.transform.SafeFind( "MessageStr" ).GetSafeComponent<UILabel>().text;
      // A first tap on scrolling text completes it and keeps taps on; a tap on finished text hides
      // the window and starts the fade-out that ends in OnFinishedTween.
      if( this.m_mesWindowMono.IsTextFinish() == false )
      {
        // 残りの文字をすべて表示.
        this.m_mesWindowMono.SetDispAllMes();
        this.m_tapEnable = true;
      }
      else
      {
		    // 非表示へ変更.
		    this.m_mesWindowMono.SetHide();
		    this.m_tweenAlpha.PlayReverse();
      }
      break;

    case PlayerData.LOGIN_BONUS_TYPE.BEGINER:
    case PlayerData.LOGIN_BONUS_TYPE.BIRTHDAY:
    case PlayerData.LOGIN_BONUS_TYPE.COMMON:
    case PlayerData.LOGIN_BONUS_TYPE.COMEBACK:
	    // テキストがおわっているかチェック.
	    text = this.m_mesWindowMono.transform.SafeFind( "MessageStr" ).GetSafeComponent<UILabel>().text;
      // The other listed types follow the same two-step tap rule.
      if( this.m_mesWindowMono.IsTextFinish() == false )
      {
        // 残りの文字をすべて表示.
        this.m_mesWindowMono.SetDispAllMes();
        this.m_tapEnable = true;
      }
      else
      {
		    // 非表示へ変更.
		    this.m_mesWindowMono.SetHide();
		    this.m_tweenAlpha.PlayReverse();
      }
      break;
    }
	}
}
