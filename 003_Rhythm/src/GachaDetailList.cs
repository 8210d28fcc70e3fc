/*
 * Sets up the lineup panel for one gacha. Init records the gacha id, sets the probability note for
 * box gachas, changes the frame sprite by V2 type and hides the title. It also collects the
 * distinct card ids from the optional commercial list. As a CardThumbnailInterface, a press or
 * hold on a thumbnail opens a card detail popup for the lineup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ガチャ詳細の表示を管理するクラス
/// </summary>
public class GachaDetailList : MonoBehaviour ,CardThumbnailInterface
{
	// 定義.
	private const float PANEL_DEFAULT_SIZE_W = 1000.0f;		// パネルのデフォルトサイズ
	private const float PANEL_DEFAULT_SIZE_H = 80.0f;		// パネルのデフォルトサイズ
	private const float THUMBNAIL_START_X = 60.0f;			// サムネイルの開始X座標
	private const float THUMBNAIL_START_Y = -40.0f;			// サムネイルの開始Y座標
	private const float THUMBNAIL_BETWEEN_X = 140.0f;			// サムネイルの間隔X座標
	private const float THUMBNAIL_BETWEEN_Y = -150.0f;		// サムネイルの間隔Y座標
	private const int THUMBNAIL_LINE_LENGTH = 7;			// サムネイル1列に並ぶ数

	/// <summary>
	/// カードのスプライト.
	/// </summary>
	public CardThumbnail CardThumbnailPrefab;
	/// <summary>
	/// カード詳細表示プレハブ.
	/// </summary>
	public CardDetailDisp CardDetailDispPrefab;
	/// <summary>
	/// スプライト各パーツ.
	/// </summary>
	public UISprite SprBackground;
	public UISprite SprTitle;

	/// <summary>
	/// カードのリスト親.
	/// </summary>
	public Transform TransList;

	public UILabel infoLabel;
    public UILabel akawakuLabel;

	public GameObject marginObject;

	private List<UISprite> mSpriteList;


	/// <summary>
	/// Set by Init and read through GachaId.
	/// </summary>
	public int mGachaId = 0;

    public int GachaId {
        get { return this.mGachaId; }
    }
    
 

	void Awake ()
    {
	}
	
	void Start ()
    {
	}

	void Update()
	{
	}


	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_gachaData"></param>
    public void Init( GachaData _gachaData, List<GachaData.CommercialData> _gachaCMList = null )
    {
        // _gachaData must be non-null.
        this.mGachaId = _gachaData.gachaID;


		// 確立.
        if(_gachaData.GachaKind == GachaData.Kind.Box)
        {
            infoLabel.text = "※すべてのキャストが同じ確率です。";
        }
		akawakuLabel.text = string.Empty;

		// テクスチャを差し替える
		switch (_gachaData.GachaV2Type) {
		case GachaData.V2Type.Friend:
            ChangeSprite (this.SprBackground, "gacha_top_frame_blue1");
			break;
		case GachaData.V2Type.Recommended:
        case GachaData.V2Type.Selection:
		case GachaData.V2Type.Ticket:
            ChangeSprite (this.SprBackground, "gacha_lineup_frame_pink");
			break;
        default:
            break;
		}

		SprTitle.enabled = false;

        // Each card_mst_id is stored once. For example, ids 5, 5, 7 leave the keys 5 and 7.
        var existCard = new Hashtable();
        if( _gachaCMList != null )
        {
            foreach(var item in _gachaCMList)
            {
                int mstId = item.card_mst_id;
                if( existCard.ContainsKey( mstId ) )
                {
                    continue;
                }
                existCard.Add( mstId, true );
            }
        }

    }



	/// <summary>
	/// ドラックが開始された時など
	/// </summary>
	/// <param name="_scrollView"></param>
	public void SetDragScrollView(UIScrollView _scrollView)
	{
		// Expects a UIDragScrollView already on this object. Each call adds a new one to
		// marginObject.
		UIDragScrollView _comp = this.gameObject.GetComponent<UIDragScrollView>();
		_comp.scrollView = _scrollView;

		_comp = this.marginObject.AddComponent<UIDragScrollView> ();
		_comp.scrollView = _scrollView;
	}

    /// <summary>
    /// Resizes the widget to the atlas sprite's own size. For example, a 300×200 sprite gives width
    /// 300 and height 200.
    /// </summary>
    private void ChangeSprite( UISprite _spr,  string _name )
    {
        _spr.spriteName = _name;
        var spr = _spr.GetAtlasSprite();
        _spr.width = (int)spr.width;
        _spr.height = (int)spr.height;
    }
    // CardThumbnailInterface

    /// <summary>
    /// CardPanelSkillが押された時
    /// </summary>
    /// <param name="_idx"></param>
    /// <param name="_data"></param>
    /// <returns>コールバック登録したかどうか</returns>
    public bool onPressCardThumbnail(int _idx, CardData _data)
    {
        // A press is handled exactly like a long press.
        return this.onHoldCardThumbnail(_idx, _data);
    }

    /// <summary>
    /// CardPanelSkillが外部から長押しされた時
    /// </summary>
    /// <param name="_idx"></param>
    /// <param name="_data"></param>
    /// <returns>コールバック登録したかどうか</returns>
    public bool onHoldCardThumbnail(int _idx, CardData _data)
    {
        // カードを生成してセッティング
        var obj = GameObject.Instantiate(CardDetailDispPrefab.gameObject) as GameObject;
        CardDetailDisp cardDetail = obj.GetComponent<CardDetailDisp>();
        cardDetail.Init(CardDetailDisp.DetailType.GACHA_LINEUP);
        cardDetail.Setting(_data);
        // Clears both handlers so that taps on the popup's card frame do nothing. The method
        // reports the callback as handled in every case.
        cardDetail.GetCardFrameButton().onClick.Clear();
        cardDetail.GetCardFrameButton().onLongPress.Clear();

        return true;
    }
}
