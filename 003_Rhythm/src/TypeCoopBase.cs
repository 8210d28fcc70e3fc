/*
 * Builds the coop event panel once in Awake. CreateData copies totals, remaining points and the
 * next reward from the event accessors into an EVENT_COOP_TOP_INFO. Awake then sizes the gauge,
 * writes the labels, shows the reward or an all-achieved message, and hides or shows buttons
 * depending on whether the event is still enabled. Nothing is set up when the controller's start
 * mode is DRAMA_TEST.
 */
using UnityEngine;

public class TypeCoopBase : SystemCtrlBase
{
	private enum MODE
	{
		TOP =0,
		MAX,
	}

	public class EVENT_COOP_TOP_INFO
	{
		public ulong						m_totalAllEvPt;
		public ulong						m_targetTotalAllEvPt;
		public int							m_totalEvPt;
		public int							m_targetEvPt;
		public ulong						m_targetNextEvPt;
		public AssetData.Asset				m_rewardAsset;
		public int							m_rewardLength;

		public void SetDummyData()
		{
			//ダミーデータ
			m_totalAllEvPt		= 0;
			m_targetTotalAllEvPt= 99999999999999;
			m_totalEvPt			= 0;
			m_targetEvPt		= 100;
			m_targetNextEvPt	= 10000000000000;
			m_rewardAsset		= new AssetData.Asset(1,1001,1);
		}

		public string TotalAllTargetMsg
		{
			// Formats with thousands separators; for example, 1234567 gives "目標スコア:1,234,567".
			get { return string.Format("目標スコア:{0:#,0}", m_targetTotalAllEvPt);}
		}
	}

	private EVENT_COOP_TOP_INFO				m_evCoopTopInfo;
	private TweenBase						m_tweenBase;

	private TweenPosition					m_titleTweenPosition;

	private UISprite						m_spriteTotalEvPointGauge;
	private MODE							m_dispMode;

	private int								m_clearNum;

	private static bool						m_bStartSelectMode = false;
	private void Awake()
	{
		SearchBasicComponent(false);
		this.AppendComponent<UIButtonCustom>();

		// Checks the inspector start mode, not the static topMode. Only the button component is
		// attached in this case.
		if(this.Controller<EventAllTopController>().startTopMode == EventAllTopController.EVENT_TOP_MODE.DRAMA_TEST)
		{
			return;
		}

		m_tweenBase						= this.transform.GetSafeComponent<TweenBase>();
		//タイトルを動かすマン
		m_titleTweenPosition			= this.transform.parent.SafeFind("Header/TitleBase").GetSafeComponent<TweenPosition>();
		m_spriteTotalEvPointGauge		= this.transform.SafeFind("TotalEvPtBaseSpr/TotalEvPtGaugeSpr").GetSafeComponent<UISprite>();//イベントポイントゲージの取得
		
		//データクリエイト
		CreateData();
		
		///ゲージが目標総得点以下の場合は白で表示し
		///目標総得点を超えた場合は青く表示する

		//グロバル
		m_spriteTotalEvPointGauge.width  = EventDataAccessor.Coop.GetTotalEventPointAmountWidth(m_spriteTotalEvPointGauge.width);//ゲージの伸ばす処理　ゲージ幅をデータから計算して長さを取得する処理をここで行う
		//ゲージをデフォで表示しなくてよい判定
		if(EventDataAccessor.Coop.GetTotalEventPoint()<=0)
		{
			m_spriteTotalEvPointGauge.gameObject.SetActive(false);
		}
		//クリアしてたらクリア表示に変える判定
		if(EventDataAccessor.Coop.GetTotalEventPoint()>= EventDataAccessor.Coop.GetTargetTotalEventPoint())
		{
			//青く表示する
			this.SetActiveObject<UISprite>("AllClearTxtSpr", true);
		}
		else
		{
			//目標総得点まで
			this.SetActiveObject<UISprite>("AllClearTxtSpr", false);
		}
		ChangeLabel("TargetTotalEvPtLabel"	, m_evCoopTopInfo.TotalAllTargetMsg					);//構築した目標総得点の文章データLocalから参照
		ChangeLabel("NumTotalAllEvPtLabel"	, string.Format("{0:#,0}",m_evCoopTopInfo.m_totalAllEvPt	));//現在の総得点2つ
		ChangeLabel("NumTotalEvPtLabel"		, string.Format("{0:#,0}",m_evCoopTopInfo.m_totalEvPt		));
		ChangeLabel("NumNextRewardLabel"	, string.Format("{0:#,0}",m_evCoopTopInfo.m_targetEvPt		));

		//次報酬ポイントを分かりやすく表示するために
		if(m_evCoopTopInfo.m_targetEvPt <= 0)
		{
			//0いかの場合は0ではなく文字ポイントにする
			this.SetActiveObject<UISprite>("ClearTxtSpr"			, true	);
			this.SetActiveObject<UILabel>("NumNextRewardLabel"	, false	);
		}
		else
		{
			this.SetActiveObject<UISprite>("ClearTxtSpr"			, false	);
			this.SetActiveObject<UILabel>("NumNextRewardLabel"	, true	);
		}


		//次の報酬があるかないかでの判定があるので
		if(m_evCoopTopInfo.m_rewardAsset != null)
		{
			ChangeTexture("RewardTex", m_evCoopTopInfo.m_rewardAsset.fileIconS);
			ChangeLabel("RewardNameLabel"	, ValreTo.GetInstance().GetNameFromLocalMaster(m_evCoopTopInfo.m_rewardAsset.AssetType, m_evCoopTopInfo.m_rewardAsset.assetId)	);
			string rewardStr = m_evCoopTopInfo.m_rewardAsset.assetNum.ToString()+m_evCoopTopInfo.m_rewardAsset.unitString;
			// When a tier holds more than one item, only the first is shown and " 他" is appended;
			// for example, 3 of the first item plus another item gives "3" + unit + " 他".
			if(m_evCoopTopInfo.m_rewardLength > 1)
			{
				rewardStr+=" 他";
			}
			ChangeLabel("RewardNumLabel"	, rewardStr);
			ChangeLabel("NumTargetEvPtLabel", string.Format("{0:#,0}",m_evCoopTopInfo.m_targetNextEvPt	));
			//コンプリートスプライトを非表示に
			this.SetActiveObject<UISprite>("CompleteBaseSpr"		, false	);
		}
		else
		{
			//無いかあるかでの表示もする
			ChangeLabel("RewardNameLabel"	, "全て達成しました！");
			ChangeLabel("RewardNumLabel"	, string.Empty);
			ChangeLabel("NumTargetEvPtLabel", "---");
		}

		//ランキング非表示処理
		if(!EventDataAccessor.Common.isEnableRanking)
		{
			this.SetActiveObject<UIButtonCustom>("RankingBtn", false);
		}

		// Hidden by default and shown only when the event has ended.
		this.SetActiveObject<UIButtonCustom>("MenuCheckRewardBtn", false);

		//終了時の表示非表示処理
		if(!EventDataAccessor.Common.isEventEnable)
		{
			this.SetActiveObject<SystemSearchObject>("TargetEvPtBase", false);
			this.SetActiveObject<UIButtonCustom>("MenuCheckRewardBtn", true);
			this.SetActiveObject<UITexture>("RewardInfoTex", false);
			this.SetActiveObject<UITexture>("EventCopyTex", false);
			this.SetActiveObject<UIButtonCustom>("StartMusicBtn", false);
		}
	}

	private void CreateData()
	{
		m_evCoopTopInfo						= new EVENT_COOP_TOP_INFO();
		m_evCoopTopInfo.m_targetTotalAllEvPt= EventDataAccessor.Coop.GetTargetTotalEventPoint();
		m_evCoopTopInfo.m_totalAllEvPt		= EventDataAccessor.Coop.GetTotalEventPoint();
		m_evCoopTopInfo.m_totalEvPt			= EventDataAccessor.Common.UserEventPoint;
		m_evCoopTopInfo.m_targetEvPt		= EventDataAccessor.Coop.GetRemainingTargetEventPoint();

		//Coop用で最新の報酬リストがあるかをチェック
		var coopReward						= EventDataAccessor.Coop.GetNextCoopReward();

		if(coopReward != null)
		{
			// Points still needed for the next tier; for example, point_range 15000 with total
			// 12000 gives 3000.
			m_evCoopTopInfo.m_targetNextEvPt= coopReward.point_range - EventDataAccessor.Coop.GetTotalEventPoint();
			m_evCoopTopInfo.m_rewardAsset	= (AssetData.Asset)coopReward.rewardList[0];
			m_evCoopTopInfo.m_rewardLength	= coopReward.rewardList.Count;
		}
		else
		{
			m_evCoopTopInfo.m_rewardAsset	= null;
		}
	}
}
