/*
 * Shows one page of the album grid. On awake it creates twelve card-still slots, and each slot's
 * click is forwarded through OnClickCard as the clicked card. Binding assigns cards by position
 * but leaves every slot hidden. Slots with a card are shown only while a collider tagged GUI is
 * inside this page's trigger, and all slots are hidden again on exit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class CastAlbumPage : MonoBehaviour
{
    [SerializeField] private GameObject _castAlbumCardStillPrefab;
    private List<GameObject> _cardStillList = new List<GameObject>();

    /// <summary>
    /// Slots per page; BindCardDataList reads only this many cards from the start of its list.
    /// </summary>
    public static readonly int PAGE_PER_CONTENTS_COUNT = 12;
    private static readonly string COLLIDER_TAG = "GUI";

    public Subject<CardData> OnClickCard { get; private set; }
    public int PageIndex { get; private set; }

    void Awake()
    {
        this.OnClickCard = new Subject<CardData>();

        var uiGrid = GetComponent<UIGrid>();

        for (var i = 0; i < PAGE_PER_CONTENTS_COUNT; i++)
        {
            var cardStill =NGUITools.AddChild(uiGrid.gameObject, _castAlbumCardStillPrefab);
            cardStill.SetActive(true);
            cardStill.name = "card_" + i;
            var c = cardStill.GetComponent<CastAlbumCardStill>();
            // Each slot's click feeds the page-wide subject, which is disposed with this page.
            c.OnClick.Subscribe(this.OnClickCard.OnNext).AddTo(this);
            this._cardStillList.Add(cardStill);
        }

        uiGrid.Reposition();
    }

    /// <summary>
    /// Clears all slots, records pageIndex, then assigns cards by position. Example: a 5-card list
    /// fills slots 0 to 4 and leaves 5 to 11 empty. Every slot ends up hidden until OnTriggerEnter.
    /// </summary>
    public void BindCardDataList(int pageIndex, List<CardData> cardList)
    {
        this.ClearCardStill();

        this.PageIndex = pageIndex;

        for (var i = 0; i < PAGE_PER_CONTENTS_COUNT; i++)
        {
            var cardStill = this._cardStillList[i];
            var cardData = cardList.Count > i ? cardList[i] : null;
            cardStill.SetActive(false);
            if (cardData == null)
                continue;

            var c = cardStill.GetComponent<CastAlbumCardStill>();
            c.CardData = cardData;
        }
    }

    private void ClearCardStill()
    {
        foreach (var cardStill in this._cardStillList)
        {
            var castAlbumCardStill = cardStill.GetComponent<CastAlbumCardStill>();
            castAlbumCardStill.Clear();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag(COLLIDER_TAG))
            return;

        for (var i = 0; i < _cardStillList.Count; i++)
        {
            var cardStillObject = _cardStillList[i];
            var castAlbumCardStill = cardStillObject.GetComponent<CastAlbumCardStill>();
            
            // Empty slots stay hidden, so a partial page shows only its bound cards.
            if (castAlbumCardStill.CardData == null)
                continue;

            cardStillObject.SetActive(true);
            castAlbumCardStill.Show();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (!other.CompareTag(COLLIDER_TAG))
            return;

        for (int i = 0; i < this._cardStillList.Count; i++)
        {
            var cardStill = this._cardStillList[i];
            cardStill.SetActive(false);
        }
    }
}
