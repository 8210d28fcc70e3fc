/*
 * Sets up one gacha draw button. Initialize chooses the background sprite and the icon (atlas
 * sprite or loaded texture) by ButtonType, then ChangeText writes the labels, colors and enabled
 * state from the GachaButtonData. The balloon is hidden at setup, and its visibility is applied by
 * Update 10 frames after Initialize, using the isballoonDisp value that ChangeText recorded. A
 * press is forwarded to the parent object by SendMessage, together with the button data.
 */
using UnityEngine;


/// <summary>
/// ガチャボタンタイプ
/// </summary>
public class GachaButton : MonoBehaviour {

    public enum ButtonType {
        None,   // 非表示
        Jewel,  // 宝石スタイル
        TollJewel,  // 通行料宝石スタイル
        Ticket,     // チケットスタイル
        Friend,     // 友達ガチャスタイル
        Max
    }
    public ButtonType buttonType;

    public UIButtonCustom buttonCustom;

    private GameObject parentObject;

    private GachaData.GachaButtonData gachaButtonData = null;

    public VariableBalloon balloon;  // 風船.

    // 表示するボタンのアイテムの内容
    public UILabel drawCount;   // 回数
    public UISprite bg; // 背景用
    public UITexture itemIconTex;   // 商品画像
    public UISprite itemIconSpr;
    public UILabel itemName;    // 名前
    public UILabel itemNum;     // この回数分のアイテム

    private static readonly Color FreeTextColor = new Color(1.0f, 1.0f, 0.0f, 1.0f); //黄色

    /// <summary>
    /// The Initialize countdown state. isInitialized stays false during setup, so Update does not
    /// count until setup is complete.
    /// </summary>
    private bool isInitialized = false;
    private int initializedCounter = 0;
    private bool isballoonDisp = false;

    public void Update()
    {
        // Counts down once per frame after Initialize. When the counter reaches 0, the balloon
        // visibility recorded by ChangeText is applied. Calling Initialize again restarts the
        // 10-frame count.
        if(isInitialized && initializedCounter>0)
        {
            initializedCounter--;
            if(initializedCounter==0)
            {
                isInitialized = false;                
                if (balloon != null) {balloon.gameObject.SetActive(isballoonDisp);}
            }
        }
    }

    /// <summary>
    /// ガチャボタン初期化処理
    /// </summary>
    /// <param name="_buttonType">ボタン</param>
    /// <param name="_gachaButtonData">data</param>
    /// <param name="_parent">親</param>
    public void Initialize(ButtonType _buttonType, GachaData.GachaButtonData _gachaButtonData, GameObject _parent)
    {
        // buttonType must be set before ChangeText, which reads it for the Ticket check and color
        // rules.
        this.buttonType = _buttonType;
        
        // Re-enabled here. ChangeText may disable it again for a Ticket button that lacks enough
        // tickets.
        buttonCustom.isEnabled = true;
        isInitialized = false;
        initializedCounter = 10;
        isballoonDisp = false;

        //ボタン背景の設定
        SetSpriteBG( _buttonType, _gachaButtonData.cost );

        ChangeText(_gachaButtonData);

        parentObject = _parent;

        // アイコン表示の変更
        switch( this.buttonType )
        {
            case ButtonType.Jewel:
            case ButtonType.TollJewel:
            case ButtonType.Friend:
                this.itemIconSpr.enabled = true;
                this.itemIconTex.enabled = false;
                this.SetSpriteItemIcon(this.buttonType);
                break ;
            // Ticket buttons load their icon as a texture from the asset master. Other visible
            // types use a fixed atlas sprite.
            case ButtonType.Ticket:
                this.itemIconSpr.enabled = false;
                this.itemIconTex.enabled = true;
                this.LoadIconTexture();
                break ;
        }

        isInitialized = true;
    }

    /// <summary>
    /// ボタンで呼ばれると止まるのでリセットさせる
    /// </summary>
    public void ResetButtonCustom()
    {
        buttonCustom.isEnabled = true;
    }

    /// <summary>
    /// 表示を変更する
    /// </summary>
    /// <param name="_gachaButtonData">gacha button data</param>
    public void ChangeText( GachaData.GachaButtonData _gachaButtonData)
    {
        this.gachaButtonData = _gachaButtonData;
        if (this.gachaButtonData == null)
        {
            return;
        }

        string name = string.Empty ;

        // name goes by ref through both calls, so the label shows whatever GetGachaButtonItemName
        // leaves in it.
        int itemNumNow = this.gachaButtonData.GetGachaItemCount( ref name );
        this.gachaButtonData.GetGachaButtonItemName( ref name );

        this.itemName.text = name;

        if(this.buttonType == ButtonType.Ticket)
        {
            // Example: holding 3 tickets with a cost of 5 gives false, so the button is disabled
            // and grayed.
            bool flag = itemNumNow >= this.gachaButtonData.cost;
            buttonCustom.isEnabled = flag;
            if(flag)
            {
                bg.color = Color.white;
            }
            else
            {
                bg.color = Color.gray;
            }
        }
        else
        {
            bg.color = Color.white;
        }

        // 友情ポイント無料ガチャは回数がマイナスの表示になるから特殊対応
		if( gachaButtonData.IsFriendFreeGacha() )
        {
            this.drawCount.text = "毎日１回無料";
            this.itemNum.text = "無料";

			itemNum.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        }
        else {

            // For example, drawCounts 10 with cost 0 gives "10回無料", and cost 0 also turns itemNum
            // yellow.
            string drawText = this.gachaButtonData.drawCounts.ToString() + "回";
            if(this.gachaButtonData.cost == 0)
            {
                drawText = drawText + "無料";
            }
            this.drawCount.text = drawText;
            this.itemNum.text = this.gachaButtonData.cost.ToString();

			if (this.gachaButtonData.cost == 0) {
				this.itemNum.color = FreeTextColor;
			}
			else if (this.gachaButtonData.cost < this.gachaButtonData.costDefault) {
				this.itemNum.color = new Color(1.0f, 0.925f, 0.1f, 1.0f);
			}
			else
			{
            	this.itemNum.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			}
        }

        // 風船
        if (balloon != null)
        { 
            // Hidden right away. Only the Update countdown shows it again, using isballoonDisp.
            balloon.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(this.gachaButtonData.balloonMessage))
            {
                balloon.m_label.text = this.gachaButtonData.balloonMessage;
                isballoonDisp = true;
            }
            else
            {
                balloon.m_label.text = string.Empty;
                isballoonDisp = false;
            }
        }
    }

    private void SetSpriteBG(ButtonType buttonType, int cost)
    {
        // None and Max leave the current background sprite unchanged. Jewel types switch to the
        // free variant when cost is 0 or less.
        switch (buttonType)
        {
		case ButtonType.Jewel:
		case ButtonType.TollJewel:
			bg.spriteName = cost > 0 ? "gacha_top_btn_rare_m" : "gacha_top_btn_rare_m_free";
            break;
        case ButtonType.Ticket:
            bg.spriteName = "gacha_top_btn_rare_m";
            break;
        case ButtonType.Friend:
            bg.spriteName = "gacha_top_btn_frie_m";
            break;
        default:
            break;
        }
    }

    private void SetSpriteItemIcon(ButtonType _buttonType)
    {
        switch(this.buttonType)
        {
            case ButtonType.Jewel:
            case ButtonType.TollJewel:
                this.itemIconSpr.spriteName = "gacha_top_txt_jewel";
                break ;
            case ButtonType.Friend:
                this.itemIconSpr.spriteName = "gacha_top_txt_gachapt";
                break ;
        }
        
    }

    private void LoadIconTexture()
    {
        // Cleared first so that an earlier icon does not stay visible. If AssetMstID is 0 or less,
        // the icon stays empty.
        itemIconTex.mainTexture = null;

        if( this.gachaButtonData.AssetMstID > 0)
        {
            MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst(this.gachaButtonData.AssetMstID);
            // Takes the third underscore-separated part of the master image name. For example,
            // "a_b_c" gives "item_i_c". The name must have at least three parts.
            string imgName = "item_i_" + assetMst.image.Split('_')[2];

            new TextureAssetCallBack (ref itemIconTex, imgName, null);
        }
    }

    public void OnPressButton()
    {
        if (parentObject != null)
        {
            // Uses Unity's SendMessage, which needs an OnPressButton receiver on the parent.
            // Nothing is sent when the parent is null.
            parentObject.SendMessage("OnPressButton", this.gachaButtonData);
        }
    }
}
