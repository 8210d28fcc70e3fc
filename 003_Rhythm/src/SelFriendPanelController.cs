/*
 * Drives one friend row in the friend-selection list. Awake wraps the row's widgets in a
 * SelFriendPanel, and the list controller then calls SetParameter with a FriendData and the
 * current stage's attribute, series, group and sort label. UpdateParameter redraws everything from
 * those stored values: card icon, leader skill, bonus badges, the value for the active sort,
 * elapsed time and gacha points. Start also calls UpdateParameter, so the row draws itself even if
 * only SetParameter was called.
 */
using System.Xml.Serialization;
using UnityEngine;

public class SelFriendPanelController : MonoBehaviour
{
	public Material RevolMaterial;
	public Shader DefaultShader;

	private SelFriendPanel m_guiData;

	/// <summary>
	/// Shared by all rows: a white level label with no effect style, used as the color setting for
	/// every level label this class draws.
	/// </summary>
	private static readonly CardMainCalcUtil.LevelLabelColorSetting LevelLabelColorSetting;

	private CardData.ATTRIBUTE m_currentAttribute;
	private int m_currentSeriesID;
	private int m_currentMusicalGroupID;
	/// <summary>
	/// A default instance with m_id 0, so friendId reads 0 until SetParameter replaces it.
	/// </summary>
	private FriendData m_friendData = new FriendData();
	private string m_currentParam = "キャストLv";

	public ulong friendId
	{
		get
		{
			return m_friendData.m_id;
		}
	}

	static SelFriendPanelController()
	{
		LevelLabelColorSetting = new CardMainCalcUtil.LevelLabelColorSetting();
		LevelLabelColorSetting.defaultColor = Color.white;
		LevelLabelColorSetting.defaultEffectStyle = UILabel.Effect.None;
		LevelLabelColorSetting.overLimitEffectStyle = UILabel.Effect.None;
	}

	private void Awake()
	{
		// Runs when the prefab is instantiated, so m_guiData and the m_button getter are only
		// usable after Awake.
		m_guiData = new SelFriendPanel( transform );
	}

	/// <summary>
	/// Only stores values. Nothing on screen changes until UpdateParameter or Start runs.
	/// </summary>
	public void SetParameter( FriendData fdata, CardData.ATTRIBUTE currentAttribute, int currentSeriesID, string currentParam, int currentMusicalGroupID )
	{
		m_friendData = fdata;
		m_currentParam = currentParam;
		m_currentAttribute = currentAttribute;
		m_currentSeriesID = currentSeriesID;
		m_currentMusicalGroupID = currentMusicalGroupID;
	}

	/// <summary>
	/// Passed to TextureAssetCallBack as the completion callback. It hides the optional LoadingIcon
	/// child and shows the icon again after UpdateParameter hid it.
	/// </summary>
	public void OnFinishedLoadTex( UITexture tex_ )
	{
		Transform loadingIcon = tex_.transform.FindChild( "LoadingIcon" );
		if( loadingIcon != null )
		{
			loadingIcon.gameObject.SetActive( false );
		}
		m_guiData.m_SpriteMainCharaIcon.enabled = true;
	}

	public void UpdateParameter()
	{
		// Hidden so the icon stays invisible until OnFinishedLoadTex re-enables it.
		m_guiData.m_SpriteMainCharaIcon.enabled = false;

		// A card in the REVOL awake state uses RevolMaterial. Any other state clears the material
		// and falls back to DefaultShader, so a reused row does not keep the previous card's
		// material.
		if( m_friendData.m_mainCard.AwakeState == CardData.AWAKE_STATE.REVOL )
		{
			m_guiData.m_SpriteMainCharaIcon.material = RevolMaterial;
		}
		else
		{
			m_guiData.m_SpriteMainCharaIcon.material = null;
			m_guiData.m_SpriteMainCharaIcon.shader = DefaultShader;
		}
		TextureAssetCallBack text = new TextureAssetCallBack( ref m_guiData.m_SpriteMainCharaIcon, m_friendData.m_mainCard.fileIconS, OnFinishedLoadTex );

		string rsn;
		string rst;
		// Only the first leader skill entry is shown. Cards without an active leader skill get
		// fixed placeholder texts.
		if( m_friendData.m_mainCard.isLeaderSkillEnable )
		{
			rsn = m_friendData.m_mainCard.leaderSkill[0].name;
			rst = m_friendData.m_mainCard.leaderSkill[0].text;
		}
		else
		{
			rsn = "なし";
			rst = "---";
		}

		m_guiData.m_LabelFriendName.text = m_friendData.m_name;
		m_guiData.m_LabelFriendRank.text = m_friendData.m_rank.ToString();

		m_guiData.m_LabelLeaderSkillName.text = rsn;
		m_guiData.m_LabelLeaderSkillFlavor.text = rst;

		m_guiData.m_SpriteMainCharaPanel.spriteName = MusicalGameUtill.ElementType2FriendSprName( m_friendData.m_mainCard.attribute );

		// The attribute badge uses the same test as the performance bonus below, so ALL lights it
		// for every card.
		m_guiData.m_SpriteEffect.SetActive( m_currentAttribute == m_friendData.m_mainCard.attribute || m_currentAttribute == CardData.ATTRIBUTE.ALL );
		// Inside the series badge, awake > 0 shows the Fitcostume2 variant and otherwise
		// Fitcostume1. The badge as a whole is only visible when the series matches.
		if( m_friendData.m_mainCard.awake > 0 )
		{
			m_guiData.m_SpriteEffect2.transform.FindChild( "Fitcostume1" ).gameObject.SetActive( false );
			m_guiData.m_SpriteEffect2.transform.FindChild( "Fitcostume2" ).gameObject.SetActive( true );
		}
		else
		{
			m_guiData.m_SpriteEffect2.transform.FindChild( "Fitcostume1" ).gameObject.SetActive( true );
			m_guiData.m_SpriteEffect2.transform.FindChild( "Fitcostume2" ).gameObject.SetActive( false );
		}
		m_guiData.m_SpriteEffect2.SetActive( m_currentSeriesID != 0 && m_currentSeriesID == m_friendData.m_mainCard.seriesMstId );

		if( EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.GetEventSpecialEffectCard( m_friendData.m_mainCard.mstId ) != null )
		{
			m_guiData.m_SpriteEffect3.SetActive( true );
			// The ticket badge applies only in SCORE events on a musical group that
			// CheckEventMusicalByMusicalGroupId rejects. Every other case shows the point badge.
			// If the chosen multiplier is 0 or less, both children stay hidden while the parent
			// badge is still active.
			if( EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && !EventDataAccessor.Common.CheckEventMusicalByMusicalGroupId( m_currentMusicalGroupID ) )
			{
				float magni = EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni( m_friendData.m_mainCard.mstId );
				if( magni > 0 )
				{
					m_guiData.m_SpriteEffect3.transform.FindChild( "EventpointUP" ).gameObject.SetActive( false );
					m_guiData.m_SpriteEffect3.transform.FindChild( "EveticketUP" ).gameObject.SetActive( true );
				}
				else
				{
					m_guiData.m_SpriteEffect3.transform.FindChild( "EventpointUP" ).gameObject.SetActive( false );
					m_guiData.m_SpriteEffect3.transform.FindChild( "EveticketUP" ).gameObject.SetActive( false );
				}
			}
			else
			{
				float magni = EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni( m_friendData.m_mainCard.mstId );
				if( magni > 0 )
				{
					m_guiData.m_SpriteEffect3.transform.FindChild( "EventpointUP" ).gameObject.SetActive( true );
					m_guiData.m_SpriteEffect3.transform.FindChild( "EveticketUP" ).gameObject.SetActive( false );
				}
				else
				{
					m_guiData.m_SpriteEffect3.transform.FindChild( "EventpointUP" ).gameObject.SetActive( false );
					m_guiData.m_SpriteEffect3.transform.FindChild( "EveticketUP" ).gameObject.SetActive( false );
				}
			}
		}
		else
		{
			m_guiData.m_SpriteEffect3.SetActive( false );
		}

		if(m_friendData.m_mainCard.IsEnableComboRewardBoost( m_currentMusicalGroupID ))
		{
			m_guiData.m_SpriteEffect4.gameObject.SetActive( true );
		}
		else
		{
			m_guiData.m_SpriteEffect4.gameObject.SetActive( false );
		}

		// The friend mark follows m_isFriend, which is also the first key of the list's sort.
		m_guiData.m_SpriteFriendIcon.gameObject.SetActive( m_friendData.m_isFriend );

		CardMainCalcUtil.ShowLimitBreakStatus( m_friendData.m_mainCard, m_guiData.m_LimitBreakBase.transform, true );

		// Mirrors the list's performance sort key, so the shown value matches the order. For
		// example, 801 with a matching attribute gives pAdd 400 by integer division, and a series
		// match with dressBonus 150 makes the label 1351.
		int pAdd = 0;
		if( m_currentAttribute == m_friendData.m_mainCard.attribute || m_currentAttribute == CardData.ATTRIBUTE.ALL )
		{
			pAdd = m_friendData.m_mainCard.performance * 50 / 100;
		}

		int dAdd = 0;
		if( m_currentSeriesID != 0 && m_currentSeriesID == m_friendData.m_mainCard.seriesMstId )
		{
			dAdd = m_friendData.m_mainCard.dressBonus;
		}

		string elap;
		// The elapsed text comes from m_time and gets the "前" suffix.
		Utility.GetElapTime( m_friendData.m_time, out elap );
		m_guiData.m_LabelGetPoint.text = elap + "前";

		// The level color is reset first, so sorts that show a value other than level do not keep
		// a limit-over color left by an earlier redraw.
		CardMainCalcUtil.SetLevelLabelColor( m_guiData.m_LabelMainCharaLevel, false, LevelLabelColorSetting );
		// Picks the number shown beside the card from the active sort label, matched by text. An
		// unknown label leaves the widgets as they were.
		switch( m_currentParam )
		{
			case "レアリティ":
				{
					m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive( false );
					m_guiData.m_LabelMainCharaParaText.gameObject.SetActive( true );
					m_guiData.m_LabelMainCharaParaText.text = "Lv.";
					m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.levelNum.ToString();
					CardMainCalcUtil.SetLevelLabelColor( m_guiData.m_LabelMainCharaLevel, m_friendData.m_mainCard.IsLvLimitOver(), LevelLabelColorSetting );
				}
				break;
			case "パフォーマンス":
				{
					m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive( true );
					m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_sense";
					m_guiData.m_LabelMainCharaParaText.gameObject.SetActive( false );
					m_guiData.m_LabelMainCharaLevel.text = ( m_friendData.m_mainCard.performance + pAdd + dAdd ).ToString();
				}
				break;
			case "タフネス":
				{
					m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive( true );
					m_guiData.m_LabelMainCharaParaSprite.spriteName = "icon_toughness";
					m_guiData.m_LabelMainCharaParaText.gameObject.SetActive( false );
					m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.toughness.ToString();
				}
				break;
			case "属性":
				{
					m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive( false );
					m_guiData.m_LabelMainCharaParaText.gameObject.SetActive( true );
					m_guiData.m_LabelMainCharaParaText.text = "Lv.";
					m_guiData.m_LabelMainCharaLevel.text = m_friendData.m_mainCard.levelNum.ToString();
					CardMainCalcUtil.SetLevelLabelColor( m_guiData.m_LabelMainCharaLevel, m_friendData.m_mainCard.IsLvLimitOver(), LevelLabelColorSetting );
				}
				break;
			case "イベントボーナス":
				{
					m_guiData.m_LabelMainCharaParaSprite.gameObject.SetActive( false );
					m_guiData.m_LabelMainCharaParaText.gameObject.SetActive( false );

					float magni = 0;
					// Unlike the badge above, this choice looks only at configType: non-SCORE
					// events use the point multiplier and SCORE events use the ticket multiplier,
					// as the list's sort does.
					if( EventDataAccessor.Common.configType != EventDataAccessor.ConfigType.SCORE )
					{
						magni = EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni( m_friendData.m_mainCard.mstId );
					}
					else
					{
						magni = EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni( m_friendData.m_mainCard.mstId );
					}

					if( magni > 0 )
					{
						// Shows the gain above 1x with two decimals: a multiplier of 1.5 shows
						// "+0.50". A multiplier of 0 or less shows "-".
						m_guiData.m_LabelMainCharaLevel.text = "+" + ( magni - 1.0f ).ToString( "f2" );
					}
					else
					{
						m_guiData.m_LabelMainCharaLevel.text = "-";
					}
				}
				break;
			default:
				break;
		}

		m_guiData.m_SpriteGachaLabelNum.text = m_friendData.m_getPoint.ToString();


		Color32 sprGachaColor = new Color();
		// Zero gacha points give the gray base sprite and gray text (142,142,142). Any other
		// value, negatives included, gives the blue variant (0,172,245).
		if( m_friendData.m_getPoint == 0 )
		{
			m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_0";
			sprGachaColor = new Color32( 142, 142, 142, 255 );
		}
		else
		{
			m_guiData.m_SpriteGachaBase.spriteName = "musical_gachap_1";
			sprGachaColor = new Color32( 0, 172, 245, 255 );
		}
		m_guiData.m_SpriteGachaLabelNum.color = sprGachaColor;
		m_guiData.m_SpriteGachaLabelPlus.color = sprGachaColor;
	}

	private void Start()
	{
		UpdateParameter();
	}

	private void Update()
	{
	}

	public UIButtonCustom m_button
	{
		get
		{
			return m_guiData.m_ButtonFriend;
		}
	}

	/// <summary>
	/// Display data for one row, built from the server's PlayerData.Friend. m_rank comes from the
	/// friend's level, and m_mainCard is the friend's leader card, which drives every card value
	/// the row shows.
	/// </summary>
	public class FriendData
	{
		public ulong m_id;
		public string m_name;
		public int m_rank;
		public CardData m_mainCard = new CardData();
		public bool m_isFriend = false;
		public int m_getPoint;
		public int m_time;

		public FriendData( PlayerData.Friend serverData, TextureLoderWrapper textureList )
		{
			this.m_id = serverData.id;
			this.m_name = serverData.name;
			this.m_rank = serverData.level;
			this.m_isFriend = serverData.friend;
			this.m_getPoint = serverData.gachaPoint;
			this.m_time = serverData.time;

			this.m_mainCard = serverData.leaderCardData;
		}

		/// <summary>
		/// Gives m_id 0 and keeps the field defaults, including a new CardData, for a row that has
		/// not been assigned a friend yet.
		/// </summary>
		public FriendData()
		{
			m_id = 0;
		}
	}

	public class CardDataTmp
	{
		public string m_name;
		public int m_level;
		public CardData.ATTRIBUTE m_attribute;
		public string m_leaderSkillName;
		public string m_leaderSkillFlavor;
		public int m_basePower;
		public int m_dispPower;
		public int m_life;
		public CardData.RARITY m_rare;
		public int m_seriesMstId;
	}
}
