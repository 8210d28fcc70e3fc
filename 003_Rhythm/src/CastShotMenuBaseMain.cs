/*
 * Builds the cast-shot menu's card list from the user's owned cards, keeps its sort state, and
 * drives the fade used when leaving the AR view. Awake finds the list panel, the sort labels and
 * the AR panel, fills and sorts the data without a rebuild, then sets up and opens the list. The
 * two sort buttons cycle the key and the direction, re-sort the shared list in place and rebuild
 * the pages, but only after the list reports that loading has finished. ARClose fades out, closes
 * the AR unit and fades back in after a short wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CastShotMenuBaseMain : SystemCtrlBase
{
    private CastShotMenuListMain	m_listMain                     = null;     //!< リスト
	private List< CardData >		m_dataList	                   = null;     //!< カードデータ
    private CardDispARBaseMain      m_ARbase                       = null;    //!< AR再生ユニット
    private UILabel                 m_sortNameLabel                = null;     //!< ※要管理：ソート名ラベル
    private int                     m_sortNo                       = 0;       //!< ソートナンバー
    private UILabel                 m_sortDirectionLabel           = null;     //!< ※要管理：ソート向きラベル
    private int                     m_sortDirection                = 0;       //!< ソートの向き

	/// <summary>
	/// An entry's position is the m_sortNo value that SortThumbnailList switches on: 0 is cast
	/// order, 1 rarity, 2 series.
	/// </summary>
	private string[] sortNameList      = new string[]{"キャスト順", "レア順", "演目順"};
    private string[] sortDirectionList = new string[]{"昇順", "降順"};
   
    // ================================================================
    //
    // 公開メソッド
    //
    // ================================================================
    // ----------------------------------------------------------------
    /// <summary>
    /// リストデータの取得
    /// </summary>
    /// <value></value>
    public List< CardData > DataList
	{
		get { return this.m_dataList; }
	}

    // ----------------------------------------------------------------
    /// <summary>
    /// ＡＲの再生の取得
    /// </summary>
    /// <value></value>
    public CardDispARBaseMain ARbase
    {
        get { return this.m_ARbase; }
    }


    // ================================================================
    //
    // MonoBehaviour
    //
    // ================================================================
    // ----------------------------------------------------------------
    /// <summary>
    /// 生成時
    /// </summary>
    private void Awake()
    {
        // Both labels are found under the list panel; they must exist before the sort names are
        // written below.
        m_listMain = Extensions.SafeFind(transform, "ListPanel").GetSafeComponent< CastShotMenuListMain >();
        m_sortDirectionLabel = Extensions.SafeFind(m_listMain.transform, "SortDirectionBtn/Container/_Label").GetSafeComponent< UILabel >();
        m_sortNameLabel = Extensions.SafeFind(m_listMain.transform, "SortModeBtn/Container/_Label").GetSafeComponent< UILabel >();
        CreateDataList();
	    m_sortDirection = 0;
        m_sortNameLabel.text = sortNameList[m_sortNo];        
        m_sortNo = 0;
        m_sortDirectionLabel.text = sortDirectionList[m_sortDirection];
        // Passing false skips CreatePageList here, since Setting and Open are called right after.
        SortThumbnailList(false);
	    m_listMain.Setting();
        m_listMain.Open(0.1f);

        m_ARbase = Extensions.SafeFind(transform, "ARCardDispPanel").GetSafeComponent< CardDispARBaseMain >();
    }


    // ================================================================
    //
    // CastShotMenuBaseMain
    //
    // ================================================================
    // ----------------------------------------------------------------
    /// <summary>
    /// リストデータの作成
    /// </summary>
    private void CreateDataList()
    {
        m_dataList = new List<CardData>();

        foreach(var card in Singleton<UserStatus>.GetInstance().cardPictorialList)
        {
            if((card.GetMasterCopyrightGroupMstId() == 0) || (card.totalNum == 0)){continue;}

			var data = new CardData();
			data = card;
            this.m_dataList.Add(data);
        }
    }

    // ================================================================
    //
    // Event
    //
    // ================================================================
    // ----------------------------------------------------------------
    /// <summary>
    /// ＳＯＲＴボタンを押す
    /// </summary>
    public void OnValueChangeSortButton()
    {
		// Clicks during loading are ignored, so the sort state and label never change mid-load.
		if(m_listMain.CheckFinishLoaded() == false){return;}

		// Cycles 0, 1, 2, 0 over the three sort names.
		m_sortNo = ++m_sortNo % this.sortNameList.Length;

		this.m_sortNameLabel.text = this.sortNameList[m_sortNo];
        SortThumbnailList();
    }

    // ----------------------------------------------------------------
    /// <summary>
    /// ＳＯＲＴの向きのボタンを押す
    /// </summary>
    public void OnClickSortDirectionButton()
    {
        if(m_listMain.CheckFinishLoaded() == false){return;}

        // Cycles 0 and 1, ascending and descending.
        m_sortDirection = ++m_sortDirection % this.sortDirectionList.Length;
        this.m_sortDirectionLabel.text = this.sortDirectionList[m_sortDirection];
        SortThumbnailList();
    }

    // ----------------------------------------------------------------
    /// <summary>
    /// サムネイル一覧のソートを行い、必要に応じて一覧リセットも行います。
    /// </summary>
    private void SortThumbnailList(bool is_resetList = true)
    {        
        // Direction 0 maps to 1 (ascending) and 1 to -1, which flips every comparison result.
        // Example: rarities 3 and 5 give -2 ascending, so the first card goes first; descending
        // gives 2, so it goes after.
        int sortDirection = (m_sortDirection == 0) ? 1 : -1;
        switch(m_sortNo)
        {
            //キャスト順
            case 0:
            {
                // Compares cardType first, then characterId, then mstId, moving to each step only
                // when the previous one is equal.
                m_dataList.Sort((CardData CardA, CardData CardB) => 
                {
                    if(CardA.cardType == CardB.cardType)
                    {
                        if(CardA.characterId == CardB.characterId)
                        {
                            return (CardA.mstId - CardB.mstId) * sortDirection;
                        }
                        return (CardA.characterId - CardB.characterId) * sortDirection;
                    }
                    return ((int)CardA.cardType - (int)CardB.cardType) * sortDirection;
                });

            }
            break;

            //レア順
            case 1:
            {
                m_dataList.Sort((CardData CardA, CardData CardB) => 
                {
                    int result = ((int)CardA.rarity - (int)CardB.rarity) * sortDirection;
                    if(result == 0)
                    {
                        // The mstId tie-break fixes the order among equal rarities, since
                        // List.Sort does not keep equal items in their original order.
                        return (CardA.mstId - CardB.mstId) * sortDirection;
                    }
                    return result;
                });
            }
            break;

            //演目順
            case 2:
            {
                m_dataList.Sort((CardData CardA, CardData CardB) => 
                {
                    int result = (CardA.seriesMstId - CardB.seriesMstId) * sortDirection;
                    if(result == 0)
                    {
                        return (CardA.mstId - CardB.mstId) * sortDirection;
                    }
                    return result;
                });
            }
            break;
        }

        // Rebuilds the pages from the newly sorted list.
        if(is_resetList)
        {
            m_listMain.CreatePageList(false, CastShotMenuCardListCtrl.MOVE_DIRECTION.LEFT);
        }

    }

    // ----------------------------------------------------------------
    /// <summary>
    /// ＡＲ（キャストショット）を終了する
    /// </summary>
    public void ARClose()
    {
        // Once the fade-out finishes, closes the AR unit and starts FadeIn by its name, so the
        // coroutine must keep that name.
        BeginGuardFadeOut(0.5f, Color.white, delegate{
            ARbase.Close();
            StartCoroutine("FadeIn");
        });
    }

    private IEnumerator FadeIn()
    {
        //フェードインを開始する
        yield return new WaitForSeconds(0.16f);
        // Calls the base fade-in directly, so this class's override and its SetGuardFadeOut call
        // are skipped here.
        base.BeginGuardFadeIn(0.5f, Color.white, null);
	}

    // ----------------------------------------------------------------
    public new void BeginGuardFadeOut(float duration_, Color color_, EventDelegate.Callback callback_ = null)
    {
        // Passes the arguments straight to the base fade-out.
        base.BeginGuardFadeOut(duration_, color_, callback_);
    }

    // ----------------------------------------------------------------
    public new void BeginGuardFadeIn(float duration_, Color color_, EventDelegate.Callback callback_ = null)
    {
        // Calls SetGuardFadeOut with the same colour before starting the base fade-in; callers of
        // this method get that step, while FadeIn does not.
        SetGuardFadeOut(color_);
        base.BeginGuardFadeIn(duration_, color_, callback_);
    }
}
