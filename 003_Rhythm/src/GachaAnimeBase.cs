/*
 * Drives the gacha result presentation. Init preloads background textures, profile images and each
 * drawn card's asset bundles. It then picks a flip-effect pattern from the draw type and the
 * highest rarity, and gives every card a sheet grade. When the object is enabled, StartAnimation
 * waits for that data and for the loads, then hands the effect data to the animation controller,
 * whose finish callback leads into OnStorySceneFinish. That method shows newly obtained cards one
 * scene at a time, and once none remain, OnFinishedAnimate puts the controller in result mode and
 * runs the stored finish callback.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// This class implements animation classes commonly.
/// </summary>
public class GachaAnimeBase : GachaBase, CardNewbieSceneInterface
{
	public GachaMainController controller;
	public GachaAnimeController m_animeCtrl;
	public TweenAlpha whiteFillter;
	public GameObject CardNewbieScenePrefab;
	public GameObject TweenWatchGuardMask;
	public TweenAlpha mFadeTweenAlpha;

	public GameObject m_whiteOut;
	public GameObject m_snsButton;

	/// <summary>
	/// Cleared and refilled by every Init, then handed to the animation controller; StartAnimation
	/// also waits on its IsLoading before playing.
	/// </summary>
	private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();

	/// <summary>
	/// 初回購買であるかどうか.
	/// </summary>
	private bool m_isFirstSet = false;
	/// <summary>
	/// 終了時に叩きたいコールバックメソッド.
	/// </summary>
	private EventDelegate m_finishCallback;
	/// <summary>
	/// Taken from this GameObject in Init and turned off once the new-card sequence is reached, so
	/// Init has to run before that point.
	/// </summary>
	private BoxCollider mMainCollider;
	/// <summary>
	/// 新カード表示シーン.
	/// </summary>
	private CardNewbieScene m_CardNewbieScene;
	/// <summary>
	/// 新カード表示リスト.
	/// </summary>
	private List< OrderData.GachaResultData.GetBox > mNewCardList;
	/// <summary>
	/// 新カードであるかテーブル.
	/// </summary>
	private System.Collections.Hashtable mNewCardTable;

	/// <summary>
	/// Stays null until Init builds it, and StartAnimation waits on that, so enabling the object
	/// early only delays the animation.
	/// </summary>
	private GachaEffectData m_gachaEffectData = null;

	/// <summary>
	/// Number of pending asset bundle loads: raised per request, lowered per load callback, reset
	/// to zero by Init.
	/// </summary>
	private uint assetCount = 0;


	//--------------------------------
	//ランダムの間での確率計算用
	/// <summary>
	/// 演出決定処理
	/// </summary>
	/// <returns>The rand index.</returns>
	/// <param name="tbl">Tbl.</param>
	private int GetRandIndex(int[] tbl)
	{
		// Picks an index by comparing a roll of 1 to 100 (Range's int upper bound is exclusive)
		// against a running sum of weights: for {55,45,0} a roll of 70 passes 55, reaches 100 at
		// index 1 and returns 1. A zero weight is never picked, and if the weights total less than
		// the roll the result falls back to 0.
		int r = Random.Range(1, 101);
		int ra = 0;
		for (int n = 0; n < tbl.Length; n++)
		{
			ra += tbl[n];
			if (r <= ra)
			{
				return n;
			}
		}
		return 0;
	}



	/// <summary>
	/// つまみ演出決定処理
	/// </summary>
	/// <param name="type">ガチャタイプ.</param>
	/// <param name="_maxRarity">今回の結果で一番レアリティの高かったカードのレア.</param>
	/// <param name="isMulti">If set to <c>true</c> 複数かどか.</param>
	/// <param name="gachaEffectData">Gacha effect data.</param>
	private int[] JudgeMekuriEffect (GachaData.V2Type type, CardData.RARITY _maxRarity, bool isMulti, ref GachaEffectData gachaEffectData)
	{
		int[] tbl = { 100, 0, 0, 0 };
		// This roll runs 1 to 99 and decides the high-color board: UR results get it at r up to
		// 60, SR results at r up to 30. The returned table holds four percentages indexed by sheet
		// grade, which Init spends only on the top-rarity cards.
		int r = Random.Range (1, 100);
		//レジェンド+プラチナガチャ
		if (type == GachaData.V2Type.Recommended ||
		    type == GachaData.V2Type.Selection ||
		    type == GachaData.V2Type.Ticket )
		{
			if(_maxRarity == CardData.RARITY.UR)
			{
				//レジェンドguあり
				if(r<=60)
				{
					gachaEffectData.isBoardHighColor = true;
					int effect = GetRandIndex(new int[]{55 ,45, 0});
					switch(effect)
					{
					case 0:
						//guのみ
						gachaEffectData.mekuriEffectType = 3;
						tbl = new int[]{0 ,0,0, 100};
						break;
					case 1:
						//sr->gu
						gachaEffectData.mekuriEffectType = 2;
						tbl = new int[]{0,0,40,60};
						break;
					case 2:
						//r->gu
						gachaEffectData.mekuriEffectType = 1;
						tbl = new int[]{0,0,20,80};
						break;
					}
				}
				else
				{
					gachaEffectData.isBoardHighColor = false;
					int effect = GetRandIndex(new int[]{60 ,30, 0 , 10});
					switch(effect)
					{
					case 0:
						//guのみ
						gachaEffectData.mekuriEffectType = 3;
						tbl = new int[]{0,0,0,100};
						break;
					case 1:
						//r->gu
						gachaEffectData.mekuriEffectType = 2; //にょろろん
						tbl = new int[]{0,0,50,50};
						break;
					case 2:
						//sr->gu
						gachaEffectData.mekuriEffectType = 1;  //にょん
						tbl = new int[]{0,0,70,30};
						break;
					case 3:
						//R->SR->UR
						gachaEffectData.mekuriEffectType = 0; //にょろろん
						tbl = new int[]{0,60,30,10};
						break;
					}
				}
			}
			else if(_maxRarity == CardData.RARITY.SR)
			{
				//プラチナボードでかつプラチナの場合
				if(r<=30)
				{
					gachaEffectData.isBoardHighColor = true;
					int effect = GetRandIndex(new int[]{100 ,0, 0});
					switch(effect)
					{
					case 0:
						//sr->gu
						gachaEffectData.mekuriEffectType = 2; //にょろろん
						tbl = new int[]{0,0,100,0};
						break;
					case 1:
						//sr->gu
						gachaEffectData.mekuriEffectType = 1;   //にょん
						tbl = new int[]{0,0,100,0};
						break;
					case 2:
						//R->SR->UR
						gachaEffectData.mekuriEffectType = 0; //にょろろん
						tbl = new int[]{0,0,100,0};
						break;
					}
				}
				else
				{
					gachaEffectData.isBoardHighColor = false;
					// Multi-card draws can also take the case 2 pattern, with weights 60/0/40;
					// single draws always land on case 0.
					int effect = isMulti?GetRandIndex(new int[]{60 ,0, 40}):GetRandIndex(new int[]{100 ,0, 0});
					switch(effect)
					{
					case 0:
						//sr->gu
						gachaEffectData.mekuriEffectType = 2; //にょろろん
						tbl = new int[]{0,0,100,0};
						break;
					case 1:
						//sr->gu
						gachaEffectData.mekuriEffectType = 1;   //にょん
						tbl = new int[]{0,0,100,0};
						break;
					case 2:
						//R->SR->UR
						gachaEffectData.mekuriEffectType = 0; //にょろろん
						tbl = new int[]{0,80,20,0};
						break;
					}
				}

			}
			else if(_maxRarity == CardData.RARITY.R)
			{
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				//r->gu
				tbl = new int[]{0,100,0,0};
			}
			else if(_maxRarity == CardData.RARITY.N)
			{
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				//r->gu
				tbl = new int[]{100,0,0,0};
			}
		}
		else if(type ==GachaData.V2Type.Friend)
		{
			// Friend draws never get the high-color board or a random pattern; the table simply
			// puts the whole share on the grade slot for the top rarity, and an N top keeps the
			// first slot.
			if(_maxRarity != CardData.RARITY.N)
			{
				gachaEffectData.isBoardHighColor = false;
				//R->SR->UR
				gachaEffectData.mekuriEffectType = 0;
				switch(_maxRarity)
				{
				case CardData.RARITY.UR:
					tbl = new int[]{0,0,0,100};
					break;
				case CardData.RARITY.SR:
					tbl = new int[]{0,0,100,0};
					break;
				case CardData.RARITY.R:
					tbl = new int[]{0,100,0,0};
					break;
				}
			}
			else
			{
				gachaEffectData.isBoardHighColor = false;
				gachaEffectData.mekuriEffectType = 0;
				//そのまま表示
				tbl = new int[]{100,0,0,0};
			}
		}
		else if(type ==GachaData.V2Type.Tutorial)
		{
			gachaEffectData.isBoardHighColor = false;
			gachaEffectData.mekuriEffectType = 0;
			//r->gu
			tbl = new int[]{0,100,0,0};
		}
		// Types not matched above leave the effect data untouched and return {100,0,0,0}.
		return tbl;
	}

	public void LoadAssetBundle (string _string)
	{
		// Counted up before the request, so StartAnimation treats the load as pending until
		// FinishLoadAssetBundleCallBack counts it back down.
		assetCount++;
		AssetbundleLoader.getInstance(false).Load (_string , FinishLoadAssetBundleCallBack);
	}
	public void FinishLoadAssetBundleCallBack (UnityEngine.Object _object)
	{
		assetCount--;
	}


	/// <summary>
	/// 必要なものをロードにかける.
	/// </summary>
	/// <param name="_resultData">Result data.</param>
	public void Init(OrderData.GachaResultData _resultData )
	{
        // Clears what an earlier result left behind, so the same component can run the next draw.
        isAllSkip = false;

        assetCount = 0;

        m_textureLoderWrapper.Clear();
		m_textureLoderWrapper.RequestLoad("gacha_bg_blue");
		m_textureLoderWrapper.RequestLoad("gacha_bg_gray");
		m_textureLoderWrapper.RequestLoad("gacha_bg_red");
		m_textureLoderWrapper.RequestLoad("gacha_bg_yellow");
		// Each profile option needs six numbered images, requested as img_1 through img_6.
		foreach (GachaCardEffectData.ProfileOpt opt in GachaCardEffectData.PROFILE_SETTING_LIST)
		{
			for (int i = 1; i <= 6; i++)
			{
			  m_textureLoderWrapper.RequestLoad(opt.img + "_" + i.ToString());        
			}
		}
	    

		m_gachaEffectData = new GachaEffectData();
		mNewCardList = new List<OrderData.GachaResultData.GetBox>();
        GachaEffectData.EffectType _type = GachaEffectData.EffectType.None;
		switch((GachaData.V2Type)_resultData.type_v2)
		{
		case GachaData.V2Type.Recommended://レジェンドガチャ
        case GachaData.V2Type.Selection://カードセレクト
		case GachaData.V2Type.Ticket:
			_type = GachaEffectData.EffectType.Solo;
			break;
		case GachaData.V2Type.Friend://フレンドガチャ
			_type = GachaEffectData.EffectType.All;
			break;
		default:
			break;
		}
        //上で仕分けたタイプを渡す
		m_gachaEffectData.effectType = _type;
		//カードデータリストを取得
		CardData.RARITY max_rarity = CardData.RARITY.N;
		foreach(OrderData.GachaResultData.GetBox _cardBox in  _resultData.getBox)
		{
			CardData card = _cardBox.card;
			LoadAssetBundle(card.fileIconM);
			LoadAssetBundle(card.fileIconL);
			LoadAssetBundle(card.fileCutin);
						
			// A new card is queued for the new-card scenes only once per master id, so duplicates
			// in one draw show a single scene and only the first copy is flagged new in its effect
			// data.
			bool flag = _cardBox.isNew && mNewCardList.Find( item => item.card.mstId == _cardBox.card.mstId) == null;
			if(flag)
			{
				mNewCardList.Add(_cardBox);
			}

			// Relies on the rarity enum's numeric order, starting from N.
			if(card.rarity > max_rarity)
			{
				max_rarity = card.rarity;
			}
			// Grade D is a starting value; the loop below sets each card's grade.
			GachaCardEffectData data = new GachaCardEffectData(_cardBox.index, card, GachaCardEffectData.SheetGrade.D, false, flag);
			m_gachaEffectData.cardEffectData.Add(data);
		}
		Debug.Log("MaxRare:" + max_rarity.ToString());
		//それぞれの箇所で変更した判定部を元に出し分ける。
		int[] tbl = JudgeMekuriEffect((GachaData.V2Type)_resultData.type_v2,max_rarity,(_resultData.getBox.Count > 1),ref m_gachaEffectData);

		foreach (GachaCardEffectData data2 in m_gachaEffectData.cardEffectData)
		{
			if (data2.card.rarity == max_rarity)
			{
				// Only cards at the top rarity roll 1 to 99 against the table, subtracting each
				// slot's share until one covers what is left: with {0,0,40,60} and r = 55, slots 0
				// and 1 take nothing, 55 exceeds 40 so r becomes 15, and slot 3 wins. isSpot then
				// marks a grade that differs from the card's own rarity grade.
				int r = Random.Range(1, 100);
				for (int i = 0; i < tbl.Length; i++)
				{
					//マジックナンバーとしての比率データと天し数値を比べて分けているようだ。
					//この値を連ながるよう整理し直して乱数値と比べている様子。
					if (r <= tbl[i])
					{
						data2.sheetGrade = (GachaCardEffectData.SheetGrade)i;
						data2.isSpot = GachaCardEffectData.Rare2Grade(data2.card.rarity) != data2.sheetGrade;
						break;
					}
					r -= tbl[i];
				}
			}
			else
			{
				// Lower cards show their own rarity grade with no spot effect.
				data2.isSpot = false;
				data2.sheetGrade = GachaCardEffectData.Rare2Grade(data2.card.rarity);	//カードレアから値を取ってきている。
			}
		}

		// Removes a new-card scene left over from a previous run.
		if(m_CardNewbieScene != null)
		{ 
			Destroy(m_CardNewbieScene.gameObject);
		}

		mMainCollider = gameObject.GetComponent<BoxCollider>();

		// Only this exact type value sets the first-purchase flag, which sends OnStorySceneFinish
		// straight to OnFinishedAnimate with no new-card scenes.
		if (_resultData.type_v2 == 999999999)
		{
			m_isFirstSet = true;
		}
	}

    /// <summary>
    /// Set by SetAllSkip or by a scene's skip-all button, and cleared by Init; while set, the
    /// remaining new-card scenes are cut down to UR cards.
    /// </summary>
    bool isAllSkip = false;


	/// <summary>
	/// 終了時コールバックを設定.
	/// </summary>
	/// <param name="cb_">コールバックメソッド名.</param>
	public void SetFinishedCallback(EventDelegate.Callback cb_)
	{
		m_finishCallback = new EventDelegate();
		// The callback is kept as its target, cast to MonoBehaviour, plus the method name rather
		// than as the delegate itself.
		m_finishCallback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
	}
	public void OnEnable()
	{
		// Each enable starts a fresh run of the entry animation.
		StartCoroutine(StartAnimation());
	}

	/// <summary>
	/// 登場演出.
	/// </summary>
	private IEnumerator StartAnimation()
	{
		// Shown before Init (a scene's panel found while shown): the animation waits for Init's data.
		while (m_gachaEffectData == null) yield return 0;
		if (m_whiteOut)
		{
			m_whiteOut.SetActive(true);
		}
		// Waits at most 100 frames for textures and bundles, then plays regardless; the white-out
		// object covers the wait.
		int _timeoutCount = 100;
		while ((m_textureLoderWrapper.IsLoading || assetCount != 0) && _timeoutCount > 0 )
		{
			_timeoutCount--;
			yield return 0;
		}
		if (m_whiteOut)
		{
			m_whiteOut.SetActive(false);
		}
		whiteFillter.gameObject.SetActive(false);

		if (controller != null && controller.GetMenuCommonDisp() != null)
		{
            //MenuCommonDispControllerからgameObjectはpublicじゃない事が分かったので仕方なくtransformで取得
            controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(false);
		}
		StartCoroutine(m_animeCtrl.PlayGacha(m_gachaEffectData, OnGachaAnimeFinish, m_textureLoderWrapper));
	}

	/// <summary>
	/// アニメーション終了時.
	/// </summary>
	public void OnGachaAnimeFinish()
	{
		if (controller != null && controller.GetMenuCommonDisp() != null)
		{
            //MenuCommonDispControllerからgameObjectはpublicじゃない事が分かったので仕方なくtransformで取得
            controller.GetMenuCommonDisp().transform.FindChild("Bg").gameObject.SetActive(true);
		}
		// Restores the menu background hidden in StartAnimation, then starts the new-card chain.
		OnStorySceneFinish();
	}

	public void OnStorySceneStart()
	{
		// Hides the share button and turns off the skip-all button on the current scene; both
		// steps run only when a share button is assigned.
		if (m_snsButton != null)
		{
			m_snsButton.SetActive(false);
			m_CardNewbieScene.SetUseSkipAllButton(false);
		}
	}

	public void SetAllSkip()
	{
		isAllSkip = true;
	}

	/// <summary>
	/// 新カードの報告が終了時に呼ばれる.
	/// </summary>
	public void OnStorySceneFinish()
	{
		if (m_snsButton != null)
		{
			m_snsButton.SetActive(true);
		}
		mMainCollider.enabled = false;
		if(m_CardNewbieScene != null)
		{ 
			Destroy(m_CardNewbieScene.gameObject);
		}

		//初回購買の場合
		if (this.m_isFirstSet)
		{
			OnFinishedAnimate();
		}
		else
		{
			//全スキップボタンを押されていればURだけに絞る。
			if ( isAllSkip || m_animeCtrl.IsAllSkip() )
				mNewCardList = mNewCardList.Where( a => a.card.rarity == CardData.RARITY.UR ).ToList();
			
			//新カードをリストから1枚ずつ表示する
			if (mNewCardList.Count > 0)
			{
				// Shows one card per call and removes it from the queue, so calling again after
				// each scene walks the whole queue; the UR filter above is reapplied on every
				// call.
				CardData card = mNewCardList[0].card;
				mNewCardList.RemoveAt(0);
				GameObject obj = (GameObject) Instantiate(CardNewbieScenePrefab);
				obj.transform.parent = this.transform;
				obj.transform.localScale = new Vector3(1, 1, 1);
				m_CardNewbieScene = obj.GetComponent<CardNewbieScene>();
				m_CardNewbieScene.IsBadgeUpdate = false;
				m_CardNewbieScene.SetCardNewbieSceneInterface(this);
				m_CardNewbieScene.Init(card);
				m_CardNewbieScene.CallStartScene();

				//複数枚引く時にすべてスキップボタンを押せるようにする
                bool _flag = m_gachaEffectData.cardEffectData.Count > 1;
                m_CardNewbieScene.SetUseSkipAllButton(_flag);
                // Pressing skip-all on any scene sets the flag, so the next call drops non-UR
                // cards; the subscription is tied to this component's lifetime.
                m_CardNewbieScene.OnClickAllSkip
                    .Subscribe(unit =>
                    {
                        isAllSkip = true;
                    })
                    .AddTo(this);

				obj.SetActive(true);
			}
			//新カードがなければ、終了時のコールバック。
			else
			{
                // Reached when no new cards remain, including when the UR filter empties the
                // queue.
                OnFinishedAnimate();
			}
		}
	}

	public void OnFinishedAnimate()
	{
		// Same as OnFinishedFadeToResult, except that the white filter is shown again first.
		this.whiteFillter.gameObject.SetActive(true);
		
		//ガチャ抽選段階に
		if (controller != null)
		{
            controller.Mode = GachaMainController.MODE.RESULT;
		}
		
		//コールバックが設定されていたら、その処理を行う
		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

	public void OnFinishedFadeToResult()
	{
		//ガチャ抽選段階に
		if (controller != null)
		{
			controller.Mode = GachaMainController.MODE.RESULT;
		}
		
		//コールバックが設定されていたら、その処理を行う
		if (m_finishCallback != null)
		{
			m_finishCallback.Execute();
		}
	}

    // ----------------------------------------------------------------

    public static void SetTweenAlphaFadeStart(TweenAlpha ta, float duration= 0.3f)
    {
        // Fades alpha from 0 to 1 over duration seconds, starting from the beginning and
        // activating the object; a null tween is ignored.
        if (null == ta) { return; }
        ta.from = 0.0f;
        ta.to = 1.0f;
        ta.duration = duration;
 
        ta.ResetToBeginning();
        ta.gameObject.SetActive(true);
        ta.PlayForward();
    }
    public static void SetTweenAlphaFadeEnd(TweenAlpha ta, float duration = 0.3f)
    {
        // Mirror of the fade-in, from 1 to 0; this call activates the object and never deactivates
        // it.
        if (null == ta) { return; }
        ta.from = 1.0f;
        ta.to = 0.0f;
        ta.duration = duration;
 
        ta.ResetToBeginning();
        ta.gameObject.SetActive(true);
        ta.PlayForward();
    }
}
