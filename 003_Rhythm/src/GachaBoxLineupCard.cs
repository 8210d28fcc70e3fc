/*
 * Fills one card slot in a gacha lineup. Box entries show a remaining count (now/max), and step-up
 * selection entries hide it. Both Init overloads then pass the card master id to
 * InitCardThumbnail, which fetches the card data, optionally raises it to max level, and sets up
 * the thumbnail.
 */
using UnityEngine;


/// <summary>
/// ガチャボックスラインナップ中のカード
/// </summary>
public class GachaBoxLineupCard : MonoBehaviour {

    public CardThumbnail cardThumbnail;

    public UILabel remainText;
    public UISprite remainBG;

    private GachaData.BoxLineupData boxLineupData;
    private GachaData.StepupCardData stepCharaSelectData;


    // idx:Init時の引数index  _boxLineupData:引数gachaBoxData  _interface:callBack用
    public void Init(int _index, GachaData.BoxLineupData _boxLineupData , CardThumbnailInterface _interface)
    {
        this.boxLineupData = _boxLineupData;
        // With null data nothing is changed, and the slot keeps its previous text and background
        // state.
        if (this.boxLineupData != null)
        {
            if( this.boxLineupData.now > 0 )
            {
                this.remainText.text = string.Format("残り {0}/{1}" , this.boxLineupData.now, this.boxLineupData.max);
            }
            else
            {
                // When nothing remains, the NGUI color tag turns the text red. For example, now 0
                // and max 3 gives "[ff0000]残り 0/3".
                this.remainText.text = string.Format("[ff0000]残り {0}/{1}" , this.boxLineupData.now, this.boxLineupData.max);
            }
            this.remainBG.enabled = true;
            InitCardThumbnail(_index, this.boxLineupData.id, _interface, this.boxLineupData.IsLevelMax);
        }
    }

    public void Init( int _index, GachaData.StepupCardData _stepCharaSelectData, CardThumbnailInterface _interface )
    {
        this.stepCharaSelectData = _stepCharaSelectData;
        if (this.stepCharaSelectData != null )
        {
            this.remainText.text = string.Empty ;
            this.remainBG.enabled = false ;
            InitCardThumbnail(_index, this.stepCharaSelectData.id, _interface, this.stepCharaSelectData.IsLevelMax );
        }
    }

    // _cardMstId:カードのMSTID  _isLevelMax:レベルを最高にする
    private void InitCardThumbnail(int _index, int _cardMstId, CardThumbnailInterface _interface, bool _isLevelMax)
    {
        // Init still runs when the card lookup returns null. Naming, the callback interface and
        // the icon are set only when data exists.
        if( this.cardThumbnail != null )
        {
            CardData cardData = Singleton<UserStatus>.GetInstance().GetCloneCardPictorial(_cardMstId);
            if (_isLevelMax && cardData != null)
            {
                // cardData may be null when the card has no pictorial entry; the check below
                // also guards the icon setup.
                cardData.SetLevelMaxCast();
            }
            var initializeParam = new CardThumbnail.CardThumbnailInitParam(_index, cardData);
            // The level is displayed only for max-level entries, matching SetLevelMaxCast above.
            initializeParam.isDispLevel = _isLevelMax;


            this.cardThumbnail.Init(initializeParam);
            if( cardData != null )
            {
                // The object name carries the index, e.g. "4" for index 4.
                this.cardThumbnail.gameObject.name = _index.ToString();
                this.cardThumbnail.SetInterface(_interface);
                this.cardThumbnail.SettingIcon(false, _index, false);
            }

        }
    }

}
