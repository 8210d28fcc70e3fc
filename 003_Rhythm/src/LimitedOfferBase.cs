/*
 * Shows a limited-offer banner and opens a dialog that can jump to gacha or the item shop.
 * Initialize stores the parent and offer data and starts loading the banner texture only when an
 * offer exists; the banner appears when loading finishes, and the dialog opens once if the data
 * asks for it. Update refreshes the remaining-time text each frame. The dialog's result goes to
 * PressBannerButton, which sends a message to the parent object.
 */
using UnityEngine;
using System.Collections.Generic;

public class LimitedOfferBase : MonoBehaviour {
	public SimpleDialogCtrl		dialogCtrl;

	public GameObject			limitedBannerRoot;
	public UITexture			bannerTex;
	public UILabel				remainText;

	GameObject					parentObject;
	LimitedOfferData			limitedOfferData;

	/// <summary>
	/// Records which jump the first button means: 0 for gacha, 1 for shop, -1 for none (for example
	/// the expired-offer OK).
	/// </summary>
	int							buttonKind = -1;

	// 初期化処理
	public void Initialize(GameObject _parent, LimitedOfferData _limitedOfferData){
		// 親オブジェクトの指定
		parentObject = _parent;
		// データの取得
		limitedOfferData = _limitedOfferData;

		// The banner stays hidden until the texture has loaded.
		limitedBannerRoot.SetActive(false);
		buttonKind = -1;

		// データが有るとき
		if(limitedOfferData != null && limitedOfferData.IsExistLimitedOffer()){
			// テクスチャの読み込み
			TextureAssetCallBack tacall = 
				new TextureAssetCallBack(ref bannerTex, limitedOfferData.bannerName, OnFinishedTextureLoad);
		}
	}

	// 常時更新
	public void Update () {
		// 残り時間のテキストを更新
		if(limitedOfferData != null){
			// Updated whenever data is set, even if the banner is still hidden.
			remainText.text = limitedOfferData.GetEndTimeText();
		}
	}

	// ボタン押下通知
	public void OnPressBannerButton(){
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btn = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

		buttonKind = -1;

		// 期間外の時はダイアログを出して閉じる
		if(!limitedOfferData.IsExistLimitedOffer()) {
			btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
			dialogCtrl.Open("警告", "セール期間が終了しました", btn, true, PressBannerButton);
			return;
		}
		// 通知設定を読み込んでボタンを作る
		if(limitedOfferData.IsExistGachaButton()){
			btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "ガチャへ"));
			buttonKind = 0;
		}
		if(limitedOfferData.IsExistShopButton()){
			btn.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ショップへ"));
			// The shop sets buttonKind only when there is no gacha button, so with both buttons
			// buttonKind stays 0.
			if(buttonKind == -1 ){
				buttonKind = 1;
			}
		}
		// ダイアログを出す
		dialogCtrl.Open(limitedOfferData.dialogTitle, limitedOfferData.DialogMessage, btn, true, PressBannerButton);
	}

	// バナーボタン押下
	public void PressBannerButton(int idx){
		// idx 1 always goes to the shop; idx 0 follows buttonKind, so when only one jump button
		// exists it goes to that target. With buttonKind -1, idx 0 does nothing.
		switch(idx){
		// ショップへジャンプ
		case 1:
			OnPressGotoItemShop();
			break;
		case 0:
			switch(buttonKind){
			case 0:
				OnPressGotoGacha();
				break;
			case 1:
				OnPressGotoItemShop();
				break;
			}
			break;
		}
	}

	// ガチャへのジャンプ
	public void OnPressGotoGacha(){
		// With no parent object, both jumps do nothing.
		if(parentObject != null){
			// SendMessage は親のコンポーネント経由で各種コンポーネントに伝播する
			parentObject.SendMessage("OnClickGacha");
		}
	}
	// ショップへのジャンプ
	public void OnPressGotoItemShop(){
		if(parentObject != null){
			// SendMessage は親のコンポーネント経由で各種コンポーネントに伝播する
			parentObject.SendMessage("OnClickItemShop");
		}
	}

	private void OnFinishedTextureLoad(UITexture _tex)
	{
		// ダイアログを表示する処理
		limitedBannerRoot.SetActive(true);		// トップのテクスチャ読み込みが完了した場合だけ表示する
		
		// The flag is set to 0 before the dialog opens, so the dialog appears on its own only once
		// for this data.
		if(limitedOfferData.isOpenDialog != 0) {
			// ダイアログを出すフラグを折る
			limitedOfferData.isOpenDialog = 0;
			// ダイアログを表示する
			OnPressBannerButton();
		}
	}
}
