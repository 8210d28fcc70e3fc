using System;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x0200021C RID: 540
public class PlayerData
{
	// Token: 0x0600062A RID: 1578 RVA: 0x000219FF File Offset: 0x0001FBFF
	public PlayerData()
	{
	}

	// Token: 0x02000220 RID: 544
	public enum LOGIN_BONUS_TYPE
	{
		// Token: 0x04000D3E RID: 3390
		NODATA,
		// Token: 0x04000D3F RID: 3391
		CONTINUOUS,
		// Token: 0x04000D40 RID: 3392
		BEGINER,
		// Token: 0x04000D41 RID: 3393
		BIRTHDAY,
		// Token: 0x04000D42 RID: 3394
		COMMON,
		// Token: 0x04000D43 RID: 3395
		COMEBACK
	}

	// Token: 0x02000221 RID: 545
	public enum PRIVATE_CHAT_TYPE
	{
		// Token: 0x04000D45 RID: 3397
		NONE,
		// Token: 0x04000D46 RID: 3398
		CARD,
		// Token: 0x04000D47 RID: 3399
		TERMS,
		// Token: 0x04000D48 RID: 3400
		ITEM
	}

	// Token: 0x02000222 RID: 546
	public enum TutorialMainID
	{
		// Token: 0x04000D4A RID: 3402
		NONE = 0,
		// Token: 0x04000D4B RID: 3403
		MAIN001,
		// Token: 0x04000D4C RID: 3404
		MAIN002,
		// Token: 0x04000D4D RID: 3405
		MAIN003,
		// Token: 0x04000D4E RID: 3406
		MAIN004,
		// Token: 0x04000D4F RID: 3407
		MAIN005,
		// Token: 0x04000D50 RID: 3408
		MAIN006,
		// Token: 0x04000D51 RID: 3409
		MAIN007,
		// Token: 0x04000D52 RID: 3410
		MAIN008,
		// Token: 0x04000D53 RID: 3411
		MAIN009,
		// Token: 0x04000D54 RID: 3412
		MAIN_END = 9
	}

	// Token: 0x02000223 RID: 547
	public enum TutorialMiniID
	{
		// Token: 0x04000D56 RID: 3414
		NONE = 0,
		// Token: 0x04000D57 RID: 3415
		MINI001,
		// Token: 0x04000D58 RID: 3416
		MINI002,
		// Token: 0x04000D59 RID: 3417
		MINI003,
		// Token: 0x04000D5A RID: 3418
		MINI004,
		// Token: 0x04000D5B RID: 3419
		MINI005,
		// Token: 0x04000D5C RID: 3420
		MINI006,
		// Token: 0x04000D5D RID: 3421
		MINI007,
		// Token: 0x04000D5E RID: 3422
		MINI008,
		// Token: 0x04000D5F RID: 3423
		MINI009,
		// Token: 0x04000D60 RID: 3424
		MINI010,
		// Token: 0x04000D61 RID: 3425
		MINI011,
		// Token: 0x04000D62 RID: 3426
		MINI012,
		// Token: 0x04000D63 RID: 3427
		MINI013,
		// Token: 0x04000D64 RID: 3428
		MINI014,
		// Token: 0x04000D65 RID: 3429
		MINI015,
		// Token: 0x04000D66 RID: 3430
		MINI016,
		// Token: 0x04000D67 RID: 3431
		MINI017,
		// Token: 0x04000D68 RID: 3432
		MINI018,
		// Token: 0x04000D69 RID: 3433
		MINI019,
		// Token: 0x04000D6A RID: 3434
		MINI020,
		// Token: 0x04000D6B RID: 3435
		MINI021,
		// Token: 0x04000D6C RID: 3436
		MINI022,
		// Token: 0x04000D6D RID: 3437
		MINI023,
		// Token: 0x04000D6E RID: 3438
		MINI024,
		// Token: 0x04000D6F RID: 3439
		MINI025,
		// Token: 0x04000D70 RID: 3440
		MINI026,
		// Token: 0x04000D71 RID: 3441
		MINI027,
		// Token: 0x04000D72 RID: 3442
		MINI028
	}

	// Token: 0x02000224 RID: 548
	public enum TutorialNewMainID
	{
		// Token: 0x04000D74 RID: 3444
		NONE = 0,
		// Token: 0x04000D75 RID: 3445
		NEW001 = 100,
		// Token: 0x04000D76 RID: 3446
		NEW001_01 = 110,
		// Token: 0x04000D77 RID: 3447
		NEW001_02 = 120,
		// Token: 0x04000D78 RID: 3448
		NEW002 = 200,
		// Token: 0x04000D79 RID: 3449
		NEW003 = 300,
		// Token: 0x04000D7A RID: 3450
		NEW004 = 400,
		// Token: 0x04000D7B RID: 3451
		NEW005 = 500,
		// Token: 0x04000D7C RID: 3452
		NEW006 = 600,
		// Token: 0x04000D7D RID: 3453
		NEW007 = 700,
		// Token: 0x04000D7E RID: 3454
		NEW008 = 800,
		// Token: 0x04000D7F RID: 3455
		NEW009 = 900,
		// Token: 0x04000D80 RID: 3456
		NEW_END = 900
	}

	// Token: 0x02000225 RID: 549
	public enum FRIEND_REQ_STAT
	{
		// Token: 0x04000D82 RID: 3458
		NONE,
		// Token: 0x04000D83 RID: 3459
		SEARCH,
		// Token: 0x04000D84 RID: 3460
		MUSICAL,
		// Token: 0x04000D85 RID: 3461
		CODE
	}

	// Token: 0x02000226 RID: 550
	public enum FRIEND_STAT
	{
		// Token: 0x04000D87 RID: 3463
		NO,
		// Token: 0x04000D88 RID: 3464
		REQUEST,
		// Token: 0x04000D89 RID: 3465
		ACCEPT,
		// Token: 0x04000D8A RID: 3466
		FRIEND,
		// Token: 0x04000D8B RID: 3467
		DELETE,
		// Token: 0x04000D8C RID: 3468
		MAX
	}

	// Token: 0x02000227 RID: 551
	public enum REVOL_TALK_POINT_STATUS
	{
		// Token: 0x04000D8E RID: 3470
		NONE,
		// Token: 0x04000D8F RID: 3471
		GET_PONINT,
		// Token: 0x04000D90 RID: 3472
		BEFORE_MAX,
		// Token: 0x04000D91 RID: 3473
		POINT_MAX,
		// Token: 0x04000D92 RID: 3474
		COMPLETION
	}

	// Token: 0x02000228 RID: 552
	public class Basic
	{
		// Token: 0x04000D93 RID: 3475
		public long id;

		// Token: 0x04000D94 RID: 3476
		public string name;

		// Token: 0x04000D95 RID: 3477
		public string nameReal;

		// Token: 0x04000D96 RID: 3478
		public bool canChangeName;

		// Token: 0x04000D97 RID: 3479
		public int serverTimeNow;

		// Token: 0x04000D98 RID: 3480
		public int serverTimeDiff;

		// Token: 0x04000D99 RID: 3481
		public int localTime;

		// Token: 0x04000D9A RID: 3482
		public string myselfComment;

		// Token: 0x04000D9B RID: 3483
		public string thxComment;

		// Token: 0x04000D9C RID: 3484
		public string comment;

		// Token: 0x04000D9D RID: 3485
		public int tutorialMainCounter;

		// Token: 0x04000D9E RID: 3486
		public int tutorialMiniFlag;

		// Token: 0x04000D9F RID: 3487
		public string publicId;

		// Token: 0x04000DA0 RID: 3488
		public bool inviteFlg;

		// Token: 0x04000DA1 RID: 3489
		public int assetVersion;

		// Token: 0x04000DA2 RID: 3490
		public int cardSlotLimit;

		// Token: 0x04000DA3 RID: 3491
		public int delayTime;

		// Token: 0x04000DA4 RID: 3492
		public bool usedSumCheckFlg;

		// Token: 0x04000DA5 RID: 3493
		public bool usedWidgetFlg;

		// Token: 0x04000DA6 RID: 3494
		public int agreeNewServiceFlg;

		// Token: 0x04000DA7 RID: 3495
		public bool abortCode;

		// Token: 0x04000DA8 RID: 3496
		public int stockLimitCount;

		// Token: 0x04000DA9 RID: 3497
		public PlayerData.InformWarning warnData;

		// Token: 0x04000DAA RID: 3498
		public bool purchaseStatusFlg = true;

		// Token: 0x060007B8 RID: 1976 RVA: 0x000220AD File Offset: 0x000202AD
		public int now()
		{
			// Server time in seconds, advanced by the time elapsed since the sync. localTime holds
			// the realtimeSinceStartup value taken when serverTimeNow was received. Example:
			// serverTimeNow 1000000, localTime 50 and realtimeSinceStartup 170.9 give 1000120. The
			// fraction is truncated by the int cast.
			return this.serverTimeNow + (int)Time.realtimeSinceStartup - this.localTime;
		}

		// Token: 0x17000214 RID: 532
		// (get) Token: 0x060007B9 RID: 1977 RVA: 0x000220C3 File Offset: 0x000202C3
		public DateTime Now
		{
			get
			{
				// Re-reads the clock on every access, so two reads in a row can differ by a
				// second.
				return Utility.UnixTime2LocalDateTime(this.now());
			}
		}

		// Token: 0x060007BA RID: 1978 RVA: 0x000220CF File Offset: 0x000202CF
		public int localNow()
		{
			// Whole seconds elapsed since the server time snapshot. It uses the same truncation as
			// now().
			return (int)Time.realtimeSinceStartup - this.localTime;
		}
	}

	// Token: 0x02000229 RID: 553
	public class State
	{
		// Token: 0x17000215 RID: 533
		// (get) Token: 0x060007BB RID: 1979 RVA: 0x000220DC File Offset: 0x000202DC
		public int tensionLimit
		{
			get
			{
				// The master record is chosen by current server time, so the limit can change at a
				// master switch-over without any local update.
				int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
				// If the player has no systemMst, this falls back to id 1, the same default
				// SystemMst uses.
				int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
				MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
				return userDataSystem.tension_limit;
			}
		}

		// Token: 0x17000216 RID: 534
		// (get) Token: 0x060007BC RID: 1980 RVA: 0x00022120 File Offset: 0x00020320
		public int LeaderCharacter
		{
			get
			{
				// A stored leader is used only if it is a main cast member. Any other value falls
				// through to the shared library lookups.
				if (CharacterData.IsMaincast(this.leaderCharacter))
				{
					return this.leaderCharacter;
				}
				string empty = string.Empty;
				// The string passed by ref is not read afterwards; only the returned id matters
				// here.
				int num = Singleton<ValreTo>.GetInstance().GetLeaderCharacterId(ref empty);
				if (!CharacterData.IsMaincast(num))
				{
					// This last fallback is random, so repeated reads of LeaderCharacter can
					// return different ids while the stored value is not a main cast member.
					num = Singleton<ValreTo>.GetInstance().GetRandomReaderCharacterId();
				}
				return num;
			}
		}

		// Token: 0x17000217 RID: 535
		// (get) Token: 0x060007BD RID: 1981 RVA: 0x00022175 File Offset: 0x00020375
		public int CardMax
		{
			get
			{
				// Same sum as getCardMax(); both must change together.
				return this.cardMax + this.cardAdd;
			}
		}

		// Token: 0x060007BE RID: 1982 RVA: 0x00022184 File Offset: 0x00020384
		public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
		{
			// A missing systemMst maps every master type to id 1.
			return (this.systemMst != null) ? this.systemMst.GetSystemMstId(_type) : 1;
		}

		// Token: 0x060007BF RID: 1983 RVA: 0x000221AE File Offset: 0x000203AE
		public int getCardMax()
		{
			return this.cardMax + this.cardAdd;
		}

		// Token: 0x060007C0 RID: 1984 RVA: 0x000221BD File Offset: 0x000203BD
		public int getSpectatorMax()
		{
			return this.spectatorMax + this.spectatorAdd;
		}

		// Token: 0x060007C1 RID: 1985 RVA: 0x000221CC File Offset: 0x000203CC
		public int getEmotionalMax()
		{
			return this.emotionalMax + this.emotionalAdd;
		}

		// Token: 0x060007C2 RID: 1986 RVA: 0x000221DB File Offset: 0x000203DB
		public int getTensionStockNum()
		{
			// Guards the division: a zero cost means no stock rather than an exception.
			if (this.tensionUsed == 0)
			{
				return 0;
			}
			// Integer division floors. Example: tension 250 with tensionUsed 100 gives 2 stocks.
			return this.tension / this.tensionUsed;
		}

		// Token: 0x04000DAB RID: 3499
		public int level;

		// Token: 0x04000DAC RID: 3500
		public int exp;

		// Token: 0x04000DAD RID: 3501
		public int expMax;

		// Token: 0x04000DAE RID: 3502
		public int Sp;

		// Token: 0x04000DAF RID: 3503
		public int SpMax;

		// Token: 0x04000DB0 RID: 3504
		public int SpTime;

		// Token: 0x04000DB1 RID: 3505
		public int SpHealSec;

		// Token: 0x04000DB2 RID: 3506
		public int jewel;

		// Token: 0x04000DB3 RID: 3507
		public int jewelFree;

		// Token: 0x04000DB4 RID: 3508
		public int jewelBuy;

		// Token: 0x04000DB5 RID: 3509
		public int money;

		// Token: 0x04000DB6 RID: 3510
		public int gacha;

		// Token: 0x04000DB7 RID: 3511
		public int emotional;

		// Token: 0x04000DB8 RID: 3512
		public int tension;

		// Token: 0x04000DB9 RID: 3513
		public int tensionUsed;

		// Token: 0x04000DBA RID: 3514
		public int ticket;

		// Token: 0x04000DBB RID: 3515
		public ulong leaderCardDataId;

		// Token: 0x04000DBC RID: 3516
		public int leaderCharacter;

		// Token: 0x04000DBD RID: 3517
		public int friendNum;

		// Token: 0x04000DBE RID: 3518
		public int friendMax;

		// Token: 0x04000DBF RID: 3519
		public int cardMax;

		// Token: 0x04000DC0 RID: 3520
		public int cardAdd;

		// Token: 0x04000DC1 RID: 3521
		public int giftSendNum;

		// Token: 0x04000DC2 RID: 3522
		public int giftMaxSendNum;

		// Token: 0x04000DC3 RID: 3523
		public int spectatorMax;

		// Token: 0x04000DC4 RID: 3524
		public int spectatorAdd;

		// Token: 0x04000DC5 RID: 3525
		public int emotionalMax;

		// Token: 0x04000DC6 RID: 3526
		public int emotionalAdd;

		// Token: 0x04000DC7 RID: 3527
		public int harvestEPNormal;

		// Token: 0x04000DC8 RID: 3528
		public int harvestEPRare;

		// Token: 0x04000DC9 RID: 3529
		public List<CharacterData> lovelyRanking;

		// Token: 0x04000DCA RID: 3530
		public string info_mt_html;

		// Token: 0x04000DCB RID: 3531
		public int eventMangerMstId;

		// Token: 0x04000DCC RID: 3532
		public bool eventEnableFlag;

		// Token: 0x04000DCD RID: 3533
		public int eventPoint;

		// Token: 0x04000DCE RID: 3534
		public int eventTicketNum;

		// Token: 0x04000DCF RID: 3535
		public int eventTicketTotal;

		// Token: 0x04000DD0 RID: 3536
		public int eventRankingRank;

		// Token: 0x04000DD1 RID: 3537
		public int eventRankingPrevRank;

		// Token: 0x04000DD2 RID: 3538
		public List<CharacterData> eventCharacterList;

		// Token: 0x04000DD3 RID: 3539
		public int eventRankingShowIndex;

		// Token: 0x04000DD4 RID: 3540
		public int eventPointBoostId;

		// Token: 0x04000DD5 RID: 3541
		public ulong eventPointBoostSec;

		// Token: 0x04000DD6 RID: 3542
		public int eventCoopRaidMstId;

		// Token: 0x04000DD7 RID: 3543
		public ulong eventTotalCoopPoint;

		// Token: 0x04000DD8 RID: 3544
		public int eventCoopRewardIndex;

		// Token: 0x04000DD9 RID: 3545
		public List<MenuSdInfoCtrl.MenuSdInfo> menuInfoList;

		// Token: 0x04000DDA RID: 3546
		public int agreeId;

		// Token: 0x04000DDB RID: 3547
		public List<ulong> revolCardIdList;

		// Token: 0x04000DDC RID: 3548
		public bool chatNewFlg;

		// Token: 0x04000DDD RID: 3549
		public PlayerData.PRIVATE_CHAT_TYPE chatType;

		// Token: 0x04000DDE RID: 3550
		public int chatIndex;

		// Token: 0x04000DDF RID: 3551
		public PremiumData premiumData;

		// Token: 0x04000DE0 RID: 3552
		public bool premiumEnable;

		// Token: 0x04000DE1 RID: 3553
		public PlayerData.SystemMst systemMst;

		// Token: 0x04000DE2 RID: 3554
		public int localSp;

		// Token: 0x04000DE3 RID: 3555
		public int remainSec;
	}

	// Token: 0x0200022A RID: 554
	public class Avatar
	{
		// Token: 0x060007C5 RID: 1989 RVA: 0x00002825 File Offset: 0x00000A25
		public Avatar()
		{
		}

		// Token: 0x04000DE4 RID: 3556
		public int hairStyle;

		// Token: 0x04000DE5 RID: 3557
		public int hairColor;

		// Token: 0x04000DE6 RID: 3558
		public int faceStyle;

		// Token: 0x04000DE7 RID: 3559
		public int skinColor;

		// Token: 0x04000DE8 RID: 3560
		public int UpperBodyStyle;

		// Token: 0x04000DE9 RID: 3561
		public int LowerBodyStyle;

		// Token: 0x04000DEA RID: 3562
		public int headStyle;

		// Token: 0x04000DEB RID: 3563
		public int handStyle;
	}

	// Token: 0x0200022B RID: 555
	public class MainQuestInfo
	{
		// Token: 0x060007C6 RID: 1990 RVA: 0x00002825 File Offset: 0x00000A25
		public MainQuestInfo()
		{
		}

		// Token: 0x02000477 RID: 1143
		public enum RewardType
		{
			// Token: 0x04002265 RID: 8805
			NONE,
			// Token: 0x04002266 RID: 8806
			UNLOCK_PERFORM_PUBLICLY,
			// Token: 0x04002267 RID: 8807
			UNLOCK_DORAMA,
			// Token: 0x04002268 RID: 8808
			PRESENT_ASSET_ITEM
		}

		// Token: 0x04000DEC RID: 3564
		public string termsText;

		// Token: 0x04000DED RID: 3565
		public string rewardText;

		// Token: 0x04000DEE RID: 3566
		public PlayerData.MainQuestInfo.RewardType rewardType;

		// Token: 0x04000DEF RID: 3567
		public int rewardItemID;

		// Token: 0x04000DF0 RID: 3568
		public AssetData.Asset asset;
	}

	// Token: 0x0200022D RID: 557
	public class Friend
	{
		// Token: 0x060007C7 RID: 1991 RVA: 0x00002825 File Offset: 0x00000A25
		public Friend()
		{
		}

		// Token: 0x17000218 RID: 536
		// (get) Token: 0x060007C8 RID: 1992 RVA: 0x000221F9 File Offset: 0x000203F9
		public string iconS
		{
			get
			{
				// Without a leader card the fixed default small icon name is returned, so callers
				// never get null from here.
				if (this.leaderCardData != null)
				{
					return this.leaderCardData.fileIconS;
				}
				return "card_s_10001";
			}
		}

		// Token: 0x17000219 RID: 537
		// (get) Token: 0x060007C9 RID: 1993 RVA: 0x00022214 File Offset: 0x00020414
		public int LeaderCharacter
		{
			get
			{
				if (CharacterData.IsMaincast(this.leaderCharacter))
				{
					return this.leaderCharacter;
				}
				// Unlike State.LeaderCharacter, this falls back to the fixed character id 1 with
				// no library lookup, so the result is stable.
				return 1;
			}
		}

		// Token: 0x1700021A RID: 538
		// (get) Token: 0x060007CA RID: 1994 RVA: 0x0002222D File Offset: 0x0002042D
		public CardData leaderCardDataForDebug
		{
			get
			{
				if (this.leaderCardData != null)
				{
					return this.leaderCardData;
				}
				// Substitutes test card data when no leader card is set.
				return CardData.getTestData(0);
			}
		}

		// Token: 0x04000DF1 RID: 3569
		public ulong id;

		// Token: 0x04000DF2 RID: 3570
		public string name;

		// Token: 0x04000DF3 RID: 3571
		public int level;

		// Token: 0x04000DF4 RID: 3572
		public string comment;

		// Token: 0x04000DF5 RID: 3573
		public string message;

		// Token: 0x04000DF6 RID: 3574
		public string thxComment;

		// Token: 0x04000DF7 RID: 3575
		public PlayerData.FRIEND_STAT stat;

		// Token: 0x04000DF8 RID: 3576
		public int time;

		// Token: 0x04000DF9 RID: 3577
		public int statUpdateTime;

		// Token: 0x04000DFA RID: 3578
		public CardData leaderCardData;

		// Token: 0x04000DFB RID: 3579
		public int leaderCharacter;

		// Token: 0x04000DFC RID: 3580
		public List<CharacterData> lovelyRanking;

		// Token: 0x04000DFD RID: 3581
		public int agreeId;

		// Token: 0x04000DFE RID: 3582
		public bool visit;

		// Token: 0x04000DFF RID: 3583
		public bool cheer;

		// Token: 0x04000E00 RID: 3584
		public bool friend;

		// Token: 0x04000E01 RID: 3585
		public int gachaPoint;

		// Token: 0x04000E02 RID: 3586
		public bool isNew;
	}

	// Token: 0x0200022E RID: 558
	public class Detail
	{
		// Token: 0x1700021B RID: 539
		// (get) Token: 0x060007CB RID: 1995 RVA: 0x00022245 File Offset: 0x00020445
		public string actorIconL
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.L, this.iconStdId);
			}
		}

		// Token: 0x1700021C RID: 540
		// (get) Token: 0x060007CC RID: 1996 RVA: 0x0002224E File Offset: 0x0002044E
		public string actorIconM
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.M, this.iconStdId);
			}
		}

		// Token: 0x1700021D RID: 541
		// (get) Token: 0x060007CD RID: 1997 RVA: 0x00022257 File Offset: 0x00020457
		public string actorIconS
		{
			get
			{
				return CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.S, this.iconStdId);
			}
		}

		// Token: 0x04000E03 RID: 3587
		public long id;

		// Token: 0x04000E04 RID: 3588
		public string name;

		// Token: 0x04000E05 RID: 3589
		public int level;

		// Token: 0x04000E06 RID: 3590
		public string message;

		// Token: 0x04000E07 RID: 3591
		public string idStr;

		// Token: 0x04000E08 RID: 3592
		public int lastLoginTime;

		// Token: 0x04000E09 RID: 3593
		public PlayerData.FRIEND_STAT stat;

		// Token: 0x04000E0A RID: 3594
		private int iconStdId;
	}

	// Token: 0x0200022F RID: 559
	public class RevolTalkPointUpParam
	{
		// Token: 0x1700021E RID: 542
		// (get) Token: 0x060007CE RID: 1998 RVA: 0x00022260 File Offset: 0x00020460
		public PlayerData.REVOL_TALK_POINT_STATUS RevolStatus
		{
			get
			{
				// Casts the raw server int without a range check. Values outside the enum pass
				// through unchanged.
				return (PlayerData.REVOL_TALK_POINT_STATUS)this.revolStatus;
			}
		}

		// Token: 0x060007CF RID: 1999 RVA: 0x00022258 File Offset: 0x00020458
		public bool CheckCardList()
		{
			bool result = false;
			List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
			// A dataId of 0 counts as "no card", as does a missing card stock.
			if (this.dataId > 0UL && cardStock != null && cardStock.Find((CardData item) => item.dataId == this.dataId) != null)
			{
				result = true;
			}
			return result;
		}

		// Token: 0x060007D0 RID: 2000 RVA: 0x000222C4 File Offset: 0x000204C4
		public bool UpdateRevolParam()
		{
			bool result = false;
			List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
			if (this.dataId > 0UL && cardStock != null)
			{
				int j = 0;
				int count = cardStock.Count;
				while (j < count)
				{
					CardData cardData = cardStock[j];
					if (cardData.dataId == this.dataId)
					{
						// The gauge is measured twice on the same card. kizunaNum is set to the
						// before value, then to the after value. The card is left holding
						// afterNum, so the order of these four lines matters.
						cardData.kizunaNum = this.beforeNum;
						this.beforeGaugeRate = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(cardData);
						cardData.kizunaNum = this.afterNum;
						this.afterGaugeRate = Singleton<ValreTo>.GetInstance().GetKizunaGageScale(cardData);
						cardStock[j] = cardData;
						// Keeps an independent string instance for the icon name.
						this.cardTexName = string.Copy(cardData.fileIconS);
						// Locked means the card has not awakened at all.
						this.isLocked = (cardData.AwakeState == CardData.AWAKE_STATE.NONE);
						// Stops at the first card with a matching dataId; later duplicates are
						// never touched.
						return true;
					}
					j++;
				}
			}
			// False when dataId is 0, the stock is null, or no card matches. In that case none of
			// the display fields are filled in.
			return result;
		}

		// Token: 0x04000E0B RID: 3595
		public ulong dataId;

		// Token: 0x04000E0C RID: 3596
		public int revolStatus;

		// Token: 0x04000E0D RID: 3597
		public int beforeNum;

		// Token: 0x04000E0E RID: 3598
		public int afterNum;

		// Token: 0x04000E0F RID: 3599
		public string cardTexName;

		// Token: 0x04000E10 RID: 3600
		public float beforeGaugeRate;

		// Token: 0x04000E11 RID: 3601
		public float afterGaugeRate;

		// Token: 0x04000E12 RID: 3602
		public bool isLocked;
	}

	// Token: 0x02000231 RID: 561
	public class LoginBonusInfo
	{
		// Token: 0x060007D1 RID: 2001 RVA: 0x00002825 File Offset: 0x00000A25
		public LoginBonusInfo()
		{
		}

		// Token: 0x04000E1D RID: 3613
		public PlayerData.LOGIN_BONUS_TYPE bonusType;

		// Token: 0x04000E1E RID: 3614
		public int charaId;

		// Token: 0x04000E1F RID: 3615
		public string text;

		// Token: 0x04000E20 RID: 3616
		public string bgName;

		// Token: 0x04000E21 RID: 3617
		public int getIdx;

		// Token: 0x04000E22 RID: 3618
		public List<AssetData.Asset> itemList;

		// Token: 0x04000E23 RID: 3619
		public AssetData.Asset completeBonus;
	}

	// Token: 0x02000232 RID: 562
	public class LoginBonusData
	{
		// Token: 0x1700021F RID: 543
		// (get) Token: 0x060007D4 RID: 2004 RVA: 0x00022488 File Offset: 0x00020688
		public PlayerData.REVOL_TALK_POINT_STATUS LoginRevolStatus
		{
			get
			{
				PlayerData.REVOL_TALK_POINT_STATUS result = PlayerData.REVOL_TALK_POINT_STATUS.NONE;
				// Reports NONE when the login carried no card data.
				if (this.cardRevolData != null)
				{
					result = this.cardRevolData.RevolStatus;
				}
				return result;
			}
		}

		// Token: 0x060007D5 RID: 2005 RVA: 0x00002825 File Offset: 0x00000A25
		public LoginBonusData()
		{
		}

		// Token: 0x04000E24 RID: 3620
		public List<PlayerData.LoginBonusInfo> bonusInfoList;

		// Token: 0x04000E25 RID: 3621
		public int musicalHelpNum;

		// Token: 0x04000E26 RID: 3622
		public int musicalHelpPoint;

		// Token: 0x04000E27 RID: 3623
		public int loginRevolCampaignFlag;

		// Token: 0x04000E28 RID: 3624
		public PlayerData.RevolTalkPointUpParam cardRevolData;
	}

	// Token: 0x02000237 RID: 567
	public class CampaignBoostData
	{
		// Token: 0x060007D6 RID: 2006 RVA: 0x00002825 File Offset: 0x00000A25
		public CampaignBoostData()
		{
		}

		// Token: 0x04000E34 RID: 3636
		public int type;

		// Token: 0x04000E35 RID: 3637
		public int url_info;

		// Token: 0x04000E36 RID: 3638
		public string info_mt_html;
	}

	// Token: 0x02000243 RID: 579
	public class BadgeInfo
	{
		// Token: 0x060007D7 RID: 2007 RVA: 0x00002825 File Offset: 0x00000A25
		public BadgeInfo()
		{
		}

		// Token: 0x060007D8 RID: 2008 RVA: 0x00022494 File Offset: 0x00020694
		public void update(PlayerData.BadgeInfo _badge)
		{
			// Menu info is pushed from this object's current flags, before any merge. A friend or
			// present flag that arrives only through _badge does not trigger it in this call.
			if (this.friend)
			{
				UserStatus instance = Singleton<UserStatus>.GetInstance();
				if (instance != null)
				{
					instance.SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateFriendInfo(CharacterData.ID.GENESIS_MAX, null));
				}
			}
			if (this.present)
			{
				UserStatus instance2 = Singleton<UserStatus>.GetInstance();
				if (instance2 != null)
				{
					instance2.SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreatePresentInfo(CharacterData.ID.GENESIS_MAX, null));
				}
			}
			// With no incoming badge the flags are only logged. Nothing is merged or saved.
			if (_badge == null)
			{
				Debug.Log("badge stay result : " + string.Concat(new object[]
				{
					this.backstage,
					" : ",
					this.musical,
					" : ",
					this.story,
					" : ",
					this.friend,
					" : ",
					this.avatar,
					" : ",
					this.collection_tree,
					" : ",
					this.present,
					" : ",
					this.awake,
					" : ",
					this.force_news,
					" : ",
					this.mission_quest,
					" : ",
					this.mission_quest_new,
					" : ",
					this.mission_quest_beginner
				}));
				return;
			}
			Debug.Log("hold order badge state : " + string.Concat(new object[]
			{
				_badge.backstage,
				" : ",
				_badge.musical,
				" : ",
				_badge.story,
				" : ",
				_badge.friend,
				" : ",
				_badge.avatar,
				" : ",
				_badge.collection_tree,
				" : ",
				_badge.present,
				" : ",
				_badge.awake,
				" : ",
				_badge.force_news,
				" : ",
				_badge.mission_quest,
				" : ",
				_badge.mission_quest_new,
				" : ",
				_badge.mission_quest_beginner
			}));
			// The merge is a logical OR per flag: an incoming badge can raise a flag but never
			// clear one. Clearing goes through saveSet().
			if (!this.backstage)
			{
				this.backstage = _badge.backstage;
			}
			if (!this.musical)
			{
				this.musical = _badge.musical;
			}
			if (!this.story)
			{
				this.story = _badge.story;
			}
			if (!this.friend)
			{
				this.friend = _badge.friend;
			}
			if (!this.avatar)
			{
				this.avatar = _badge.avatar;
			}
			if (!this.collection_tree)
			{
				this.collection_tree = _badge.collection_tree;
			}
			if (!this.present)
			{
				this.present = _badge.present;
			}
			if (!this.awake)
			{
				this.awake = _badge.awake;
			}
			if (!this.force_news)
			{
				this.force_news = _badge.force_news;
			}
			if (!this.mission_quest)
			{
				this.mission_quest = _badge.mission_quest;
			}
			if (!this.mission_quest_new)
			{
				this.mission_quest_new = _badge.mission_quest_new;
			}
			if (!this.mission_quest_beginner)
			{
				this.mission_quest_beginner = _badge.mission_quest_beginner;
			}
			// Persists all twelve flags after the merge, so the stored state matches memory.
			this.save();
			Debug.Log("badge update result : " + string.Concat(new object[]
			{
				this.backstage,
				" : ",
				this.musical,
				" : ",
				this.story,
				" : ",
				this.friend,
				" : ",
				this.avatar,
				" : ",
				this.collection_tree,
				" : ",
				this.present,
				" : ",
				this.awake,
				" : ",
				this.force_news,
				" : ",
				this.mission_quest,
				" : ",
				this.mission_quest_new,
				" : ",
				this.mission_quest_beginner
			}));
		}

		// Token: 0x060007D9 RID: 2009 RVA: 0x00022908 File Offset: 0x00020B08
		private string MakePrefsKey(PlayerData.BadgeInfo.ID id_)
		{
			string text = string.Empty;
			// Keys are prefixed with the player id so that several accounts on one device keep
			// separate badges. Example: id 12345 gives "12345_badge_key_story". Without
			// playerBasic the key has no prefix, and that state is shared rather than per player.
			if (Singleton<UserStatus>.GetInstance().playerBasic != null)
			{
				text = Singleton<UserStatus>.GetInstance().playerBasic.id.ToString() + "_";
			}
			switch (id_)
			{
			case PlayerData.BadgeInfo.ID.BACKSTAGE:
				return text + "badge_key_backstage";
			case PlayerData.BadgeInfo.ID.MUSICAL:
				return text + "badge_key_musical";
			case PlayerData.BadgeInfo.ID.STORY:
				return text + "badge_key_story";
			case PlayerData.BadgeInfo.ID.FRIEND:
				return text + "badge_key_friend";
			case PlayerData.BadgeInfo.ID.AVATAR:
				return text + "badge_key_avatar";
			case PlayerData.BadgeInfo.ID.COLLECTION_TREE:
				return text + "badge_key_collection_tree";
			case PlayerData.BadgeInfo.ID.PRESENT:
				return text + "badge_key_present";
			case PlayerData.BadgeInfo.ID.AWAKE:
				return text + "badge_key_awake";
			case PlayerData.BadgeInfo.ID.FORCE_NEWS:
				return text + "badge_key_force_news";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST:
				return text + "badge_key_mission_quest";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW:
				return text + "badge_key_mission_quest_new";
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER:
				return text + "badge_key_mission_quest_beginner";
			// MAX or any value outside the enum yields a null key.
			default:
				return null;
			}
		}

		// Token: 0x060007DA RID: 2010 RVA: 0x00022A38 File Offset: 0x00020C38
		public void saveSet(PlayerData.BadgeInfo.ID id_, bool flag_ = false)
		{
			// Updates the field and its stored key together. An id outside the listed cases
			// changes nothing.
			switch (id_)
			{
			case PlayerData.BadgeInfo.ID.BACKSTAGE:
				this.backstage = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MUSICAL:
				this.musical = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.STORY:
				this.story = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.FRIEND:
				this.friend = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.AVATAR:
				this.avatar = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.COLLECTION_TREE:
				this.collection_tree = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.PRESENT:
				this.present = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.AWAKE:
				this.awake = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.FORCE_NEWS:
				this.force_news = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST:
				this.mission_quest = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW:
				this.mission_quest_new = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW), flag_ ? 1 : 0);
				break;
			case PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER:
				this.mission_quest_beginner = flag_;
				PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER), flag_ ? 1 : 0);
				break;
			}
		}

		// Token: 0x060007DB RID: 2011 RVA: 0x00022C90 File Offset: 0x00020E90
		public void save()
		{
			// Writes every flag as 1 or 0 under this player's keys.
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE), this.backstage ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL), this.musical ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY), this.story ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND), this.friend ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR), this.avatar ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE), this.collection_tree ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT), this.present ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE), this.awake ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS), this.force_news ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST), this.mission_quest ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW), this.mission_quest_new ? 1 : 0);
			PlayerPrefs.SetInt(this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER), this.mission_quest_beginner ? 1 : 0);
		}

		// Token: 0x060007DC RID: 2012 RVA: 0x00022DC0 File Offset: 0x00020FC0
		public void load()
		{
			string key = string.Empty;
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.BACKSTAGE);
			if (PlayerPrefs.HasKey(key))
			{
				// Loading can only set a flag. A stored 0 or a missing key keeps the value already
				// in memory, so load() never clears a flag raised earlier.
				this.backstage = ((PlayerPrefs.GetInt(key) != 0) ? true : this.backstage);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MUSICAL);
			if (PlayerPrefs.HasKey(key))
			{
				this.musical = ((PlayerPrefs.GetInt(key) != 0) ? true : this.musical);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.STORY);
			if (PlayerPrefs.HasKey(key))
			{
				this.story = ((PlayerPrefs.GetInt(key) != 0) ? true : this.story);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.FRIEND);
			if (PlayerPrefs.HasKey(key))
			{
				this.friend = ((PlayerPrefs.GetInt(key) != 0) ? true : this.friend);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.AVATAR);
			if (PlayerPrefs.HasKey(key))
			{
				this.avatar = ((PlayerPrefs.GetInt(key) != 0) ? true : this.avatar);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.COLLECTION_TREE);
			if (PlayerPrefs.HasKey(key))
			{
				this.collection_tree = ((PlayerPrefs.GetInt(key) != 0) ? true : this.collection_tree);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.PRESENT);
			if (PlayerPrefs.HasKey(key))
			{
				this.present = ((PlayerPrefs.GetInt(key) != 0) ? true : this.present);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.AWAKE);
			if (PlayerPrefs.HasKey(key))
			{
				this.awake = ((PlayerPrefs.GetInt(key) != 0) ? true : this.awake);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.FORCE_NEWS);
			if (PlayerPrefs.HasKey(key))
			{
				this.force_news = ((PlayerPrefs.GetInt(key) != 0) ? true : this.force_news);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_NEW);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest_new = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest_new);
			}
			key = this.MakePrefsKey(PlayerData.BadgeInfo.ID.MISSION_QUEST_BEGINNER);
			if (PlayerPrefs.HasKey(key))
			{
				this.mission_quest_beginner = ((PlayerPrefs.GetInt(key) != 0) ? true : this.mission_quest_beginner);
			}
			// Logs the merged result of prefs and memory, not just the stored values.
			Debug.Log("badge prefs load : " + string.Concat(new object[]
			{
				this.backstage,
				" : ",
				this.musical,
				" : ",
				this.story,
				" : ",
				this.friend,
				" : ",
				this.avatar,
				" : ",
				this.collection_tree,
				" : ",
				this.present,
				" : ",
				this.awake,
				" : ",
				this.force_news,
				" : ",
				this.mission_quest,
				" : ",
				this.mission_quest_new,
				" : ",
				this.mission_quest_beginner
			}));
		}

		// Token: 0x02000478 RID: 1144
		public enum ID
		{
			// Token: 0x0400226A RID: 8810
			BACKSTAGE,
			// Token: 0x0400226B RID: 8811
			MUSICAL,
			// Token: 0x0400226C RID: 8812
			STORY,
			// Token: 0x0400226D RID: 8813
			FRIEND,
			// Token: 0x0400226E RID: 8814
			AVATAR,
			// Token: 0x0400226F RID: 8815
			COLLECTION_TREE,
			// Token: 0x04002270 RID: 8816
			PRESENT,
			// Token: 0x04002271 RID: 8817
			AWAKE,
			// Token: 0x04002272 RID: 8818
			FORCE_NEWS,
			// Token: 0x04002273 RID: 8819
			MISSION_QUEST,
			// Token: 0x04002274 RID: 8820
			MISSION_QUEST_NEW,
			// Token: 0x04002275 RID: 8821
			MISSION_QUEST_BEGINNER,
			// Token: 0x04002276 RID: 8822
			MAX
		}

		// Token: 0x04000E3E RID: 3646
		private const string saveKeyBackstage = "badge_key_backstage";

		// Token: 0x04000E3F RID: 3647
		private const string saveKeyMusical = "badge_key_musical";

		// Token: 0x04000E40 RID: 3648
		private const string saveKeyStory = "badge_key_story";

		// Token: 0x04000E41 RID: 3649
		private const string saveKeyFriend = "badge_key_friend";

		// Token: 0x04000E42 RID: 3650
		private const string saveKeyAvatar = "badge_key_avatar";

		// Token: 0x04000E43 RID: 3651
		private const string saveKeyCollectionTree = "badge_key_collection_tree";

		// Token: 0x04000E44 RID: 3652
		private const string saveKeyPresent = "badge_key_present";

		// Token: 0x04000E45 RID: 3653
		private const string saveKeyAwake = "badge_key_awake";

		// Token: 0x04000E46 RID: 3654
		private const string saveKeyForceNews = "badge_key_force_news";

		// Token: 0x04000E47 RID: 3655
		private const string saveKeyMissionQuest = "badge_key_mission_quest";

		// Token: 0x04000E48 RID: 3656
		private const string saveKeyMissionQuestNew = "badge_key_mission_quest_new";

		// Token: 0x04000E49 RID: 3657
		private const string saveKeyMissionQuestBeginner = "badge_key_mission_quest_beginner";

		// Token: 0x04000E4A RID: 3658
		public bool backstage;

		// Token: 0x04000E4B RID: 3659
		public bool musical;

		// Token: 0x04000E4C RID: 3660
		public bool story;

		// Token: 0x04000E4D RID: 3661
		public bool friend;

		// Token: 0x04000E4E RID: 3662
		public bool avatar;

		// Token: 0x04000E4F RID: 3663
		public bool collection_tree;

		// Token: 0x04000E50 RID: 3664
		public bool present;

		// Token: 0x04000E51 RID: 3665
		public bool awake;

		// Token: 0x04000E52 RID: 3666
		public bool force_news;

		// Token: 0x04000E53 RID: 3667
		public bool mission_quest;

		// Token: 0x04000E54 RID: 3668
		public bool mission_quest_new;

		// Token: 0x04000E55 RID: 3669
		public bool mission_quest_beginner;
	}

	// Token: 0x02000244 RID: 580
	public class BannerInfo
	{
		// Token: 0x060007DD RID: 2013 RVA: 0x000237E7 File Offset: 0x000219E7
		public BannerInfo()
		{
		}

		// Token: 0x060007DE RID: 2014 RVA: 0x000237EF File Offset: 0x000219EF
		public BannerInfo(string assetName_, int scene_id_)
		{
			// weburl keeps its empty-string default; only the asset name and scene are set here.
			this.assetName = assetName_;
			this.scene_id = scene_id_;
		}

		// Token: 0x0200047C RID: 1148
		public enum SCENE_ID
		{
			// Token: 0x0400227C RID: 8828
			NONE,
			// Token: 0x0400227D RID: 8829
			REWARD_QUEST,
			// Token: 0x0400227E RID: 8830
			EVENT_TOP,
			// Token: 0x0400227F RID: 8831
			GACHA,
			// Token: 0x04002280 RID: 8832
			NEWS,
			// Token: 0x04002281 RID: 8833
			EVENT_NOTIFICATION,
			// Token: 0x04002282 RID: 8834
			BROWSER,
			// Token: 0x04002283 RID: 8835
			TRESURE,
			// Token: 0x04002284 RID: 8836
			EVENT_BEFORE,
			// Token: 0x04002285 RID: 8837
			EVENT_AFTER,
			// Token: 0x04002286 RID: 8838
			CAMPAIGN_BOOST_ALL,
			// Token: 0x04002287 RID: 8839
			CAMPAIGN_BOOST_EXP,
			// Token: 0x04002288 RID: 8840
			CAMPAIGN_BOOST_LOVELY,
			// Token: 0x04002289 RID: 8841
			CAMPAIGN_BOOST_REVOL,
			// Token: 0x0400228A RID: 8842
			DRAMA,
			// Token: 0x0400228B RID: 8843
			BACKSTAGE,
			// Token: 0x0400228C RID: 8844
			SHOP_ALL_TOP,
			// Token: 0x0400228D RID: 8845
			NOAH_WALL,
			// Token: 0x0400228E RID: 8846
			NOAH_WIDGET,
			// Token: 0x0400228F RID: 8847
			MT,
			// Token: 0x04002290 RID: 8848
			JEWEL_SHOP,
			// Token: 0x04002291 RID: 8849
			ITEM_SHOP,
			// Token: 0x04002292 RID: 8850
			QUESTIONNARIE,
			// Token: 0x04002293 RID: 8851
			RHYTHM_SELECT,
			// Token: 0x04002294 RID: 8852
			DREAM_BADGE,
			// Token: 0x04002295 RID: 8853
			MAX
		}

		// Token: 0x04000E56 RID: 3670
		public string assetName;

		// Token: 0x04000E57 RID: 3671
		public string weburl = string.Empty;

		// Token: 0x04000E58 RID: 3672
		public int scene_id;

		// Token: 0x04000E59 RID: 3673
		public int info_mst_id;

		// Token: 0x04000E5A RID: 3674
		public string info_mt_html;
	}

	// Token: 0x02000247 RID: 583
	public class SystemMst
	{
		// Token: 0x060007DF RID: 2015 RVA: 0x00022E4A File Offset: 0x0002104A
		public int GetSystemMstId(MasterManager.MASTER_TYPE _type)
		{
			switch (_type)
			{
			// Only these five master types have a mapped id. Every other type returns 1, whatever
			// the matching field holds.
			case MasterManager.MASTER_TYPE.USER_DATA_SYSTEM:
				return this.UserDataSystemMst;
			case MasterManager.MASTER_TYPE.PERFORM_SYSTEM:
				return this.PerformPubliclySystemMst;
			case MasterManager.MASTER_TYPE.STORY_SYSTEM:
				return this.StorySystemMst;
			case MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM:
				return this.CardFusionSystemMst;
			case MasterManager.MASTER_TYPE.THEATRE_HARVEST_SYSTEM:
				return this.TheatreHarvestSystemMst;
			}
			return 1;
		}

		// Token: 0x060007E0 RID: 2016 RVA: 0x00002825 File Offset: 0x00000A25
		public SystemMst()
		{
		}

		// Token: 0x0400229B RID: 8859
		public int UserDataSystemMst = 1;

		// Token: 0x0400229C RID: 8860
		public int TheatreHarvestSystemMst = 1;

		// Token: 0x0400229D RID: 8861
		public int StorySystemMst = 1;

		// Token: 0x0400229E RID: 8862
		public int PerformPubliclySystemMst = 1;

		// Token: 0x0400229F RID: 8863
		public int GachaSystemMst = 1;

		// Token: 0x040022A0 RID: 8864
		public int EventSystemMst = 1;

		// Token: 0x040022A1 RID: 8865
		public int CharacterSystemMst = 1;

		// Token: 0x040022A2 RID: 8866
		public int CardFusionSystemMst = 1;
	}

	// Token: 0x0200024A RID: 586
	public class InformWarning
	{
		// Token: 0x060007E1 RID: 2017 RVA: 0x00002825 File Offset: 0x00000A25
		public InformWarning()
		{
		}

		// Token: 0x040022B2 RID: 8882
		public long id;

		// Token: 0x040022B3 RID: 8883
		public string titleh;

		// Token: 0x040022B4 RID: 8884
		public string message;
	}
}
