/// <summary>
/// Describes a reward or drop entry by numeric type, id and count, and maps the type to an icon
/// file name and a display unit. Items, avatars and home frames look up their icons in master data
/// through MasterStatus, cards go through CardData, and the other types use fixed names.
/// </summary>
public class AssetData
{
	public enum TYPE
	{
		NONE = 0,
		ITEM = 1,
		CARD = 2,
		GACHA = 3,
		EXP = 4,
		MONEY = 5,
		EMOTIONAL = 6,
		FRIENDLY = 7,
		LOVELY = 8,
		BACKSTAGE = 9,
		EVENT = 10,
		STAMINA = 11,
		TICKET = 12,
		PACKAGE = 13,
		AVATAR = 14,
		FIRST_SELECT = 15,
		AGREE = 16,
		EVENT_TICKET = 17,
		TENSION = 18,
		ADD_CARD_RIMIT = 19,
		ALL_WAKEUP = 20,
		LV_MAX = 21,
		HOME_FRAME = 22,
		MAX = 23
	}

	public class Asset
	{
		public int dropRarity;

		/// <summary>
		/// Kept as an int rather than TYPE, so the switches below match raw numbers, including
		/// 9999, which TYPE does not name.
		/// </summary>
		public int assetType;

		public int assetId;

		public int assetNum;

		public string assetName;

		public TYPE AssetType => (TYPE)assetType;

		public string fileIconS
		{
			get
			{
				// Types with no case here, such as 0, 13, 15 and 18 to 21, yield an empty name.
				switch (assetType)
				{
				case 1:
				{
					MasterData.AssetMst assetMst2 = Singleton<MasterStatus>.GetInstance().GetAssetMst(assetId);
					return assetMst2.image;
				}
				case 2:
					return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, assetId);
				case 3:
					return "item_gachapt";
				case 4:
					return "item_exp";
				case 5:
					return "item_money";
				case 6:
					return "item_ep";
				case 7:
					return "item_partner";
				case 8:
					return "item_love";
				case 9:
					// Backstage icons embed the id: assetId 7 gives "p_7".
					return "p_" + assetId;
				case 10:
					return "item_eventpt";
				case 11:
					return "item_dummy";
				case 12:
					return "item_coupon";
				case 14:
				{
					MasterData.TheatreAvatarMst theatreAvatarMst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(assetId);
					return "icon_" + theatreAvatarMst.unityasset;
				}
				case 16:
					return "pchara_s_00";
				case 17:
					return "item_event_" + EventDataAccessor.Utill.ManagerMstID2TicketIconNamePrefix(assetId);
				case 22:
				{
					MasterData.HomeFrameMst homeFrame = Singleton<MasterStatus>.GetInstance().GetHomeFrame(assetId);
					return "icon_" + homeFrame.unityasset;
				}
				case 9999:
					return "event_item";
				default:
					return string.Empty;
				}
			}
		}

		public string fileIconI
		{
			get
			{
				int num = assetType;
				if (num == 1)
				{
					MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst(assetId);
					// Splits the item image name at '_' and keeps the third piece, so "a_b_c"
					// gives "item_i_c". A name with fewer than two underscores throws
					// IndexOutOfRangeException.
					return "item_i_" + assetMst.image.Split("_"[0])[2];
				}
				return string.Empty;
			}
		}

		/// <summary>
		/// Counter suffix shown after assetNum. Types without a case, as well as money, stamina and
		/// event tickets, get an empty suffix.
		/// </summary>
		public string unitString
		{
			get
			{
				switch (assetType)
				{
				case 1:
					return "個";
				case 2:
					return "枚";
				case 3:
					return "pt";
				case 4:
					return "exp";
				case 5:
					return string.Empty;
				case 6:
					return "pt";
				case 7:
					return "pt";
				case 8:
					return "pt";
				case 9:
					return "個";
				case 10:
					return "pt";
				case 11:
					return string.Empty;
				case 14:
					return "個";
				case 12:
					return "枚";
				case 17:
					return string.Empty;
				default:
					return string.Empty;
				}
			}
		}

		public Asset()
		{
		}

		public Asset(int dropRarity_, TYPE assetType_, int assetId_, int assetNum_, string assetName_)
		{
			dropRarity = dropRarity_;
			assetType = (int)assetType_;
			assetId = assetId_;
			assetNum = assetNum_;
			assetName = assetName_;
		}

		public Asset(int assetType_, int assetId_, int assetNum_)
		{
			dropRarity = 0;
			assetType = assetType_;
			assetId = assetId_;
			assetNum = assetNum_;
			assetName = string.Empty;
		}

		/// <summary>
		/// Builds an AGREE (16) asset whose assetNum holds the character master id, not a count.
		/// </summary>
		public Asset(MasterData.UserAgree agree)
		{
			dropRarity = agree.rarity;
			assetType = 16;
			assetId = agree.id;
			assetNum = agree.character_mst_id;
			assetName = agree.name;
		}

		/// <summary>
		/// Fixed sample of 100 points of type 3.
		/// </summary>
		public static Asset getTestData()
		{
			return new Asset
			{
				assetType = 3,
				assetId = 2,
				assetNum = 100,
				assetName = "ポイント"
			};
		}
	}
}
