/*
 * Controls the backstage menu screen: the comment bubble, the heal and profile buttons, the open
 * or closed TP bar, the dark filter and the gift count digits. Setting finds and caches every
 * child widget, so it must run before any other public method. It also registers a task that
 * redraws the gift count. SettingOpen and SettingClose switch between the normal and closed
 * layouts. RenewPresentNum and DispDecPresentNum draw the count as one or two digit sprites placed
 * around a center taken from the ones digit. ChangeText shows the bubble and replays its fade and
 * slide tweens.
 */
using UnityEngine;


/**
 *	@brief Submit:メインクラス
 */
public class BackstageMenuBaseMain : SystemCtrlBase {

	// コメント文
	private UISprite commentDisp;
	/// <summary>
	/// Both tweens sit on the Comment object. ChangeText resets and replays them each time the text
	/// changes.
	/// </summary>
	private TweenAlpha commentAlpha;
	private TweenPosition commentPos;
	private UILabel commentNameLabel;
	private UILabel commentTextLabel;

	// 回復ボタン
	private UIButtonCustom healBtn;
	// キャラクタープロフィール
	private UIButtonCustom characterprofileBtn;

	// TPバー(正常)
	private UISprite infoBar;
	// TPバー(楽屋休み)
	private UISprite closedBar;

	// フィルター
	private TweenAlphaDisp blackFillter;
	// TPバー(楽屋休み)メッセージ
	private UILabel closedMessage;

	// プレゼント数スプライト(0:1の位/1:10の位)
	private UISprite[] numSpr;
	// TweenPositionStartポジション計算用
	private UnityEngine.Transform gageTr;

	// 中央座標
	private UnityEngine.Vector3 centerPos;

	/**
	 *	@brief UnityEngine.Sprite切り替え関数.
	 */
	private void ChangeSprite(UISprite spr_, string name_) {
		// After the name change, the widget is resized to the atlas sprite's own width and height,
		// so digits of different widths are drawn at their native size.
		spr_.spriteName = name_;
		UISpriteData data = spr_.GetAtlasSprite();
		spr_.width = data.width;
		spr_.height = data.height;
	} // ChangeSprite()

	// 設定
	public void Setting() {

		// ==================================================
		// コメント部
		this.commentDisp = this.transform.SafeFind("Comment").GetSafeComponent<UISprite>();
		this.commentAlpha = this.commentDisp.transform.GetSafeComponent<TweenAlpha>();
		this.commentPos = this.commentDisp.transform.GetSafeComponent<TweenPosition>();
		this.commentNameLabel = this.commentDisp.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>();
		// TextLabel is looked up under NameLabel, not directly under Comment.
		this.commentTextLabel = this.commentNameLabel.transform.SafeFind("TextLabel").GetSafeComponent<UILabel>();
		// ===============================================

		// プレゼント数スプライト
		var rightAnchor = this.transform.SafeFind("RightAnchor");
		// Slot 0 holds the ones digit and slot 1 the tens digit, as both count methods expect.
		this.numSpr = new UISprite[2];
		this.numSpr[0] = rightAnchor.SafeFind("PresentNumBase/Num01").GetSafeComponent<UISprite>();
		this.numSpr[1] = rightAnchor.SafeFind("PresentNumBase/Num10").GetSafeComponent<UISprite>();
		// The center is read once from the ones digit's scene position, and every later digit
		// offset is added to it. Calling Setting again after the digits have moved would take the
		// moved position as the center.
		this.centerPos = this.numSpr[0].transform.localPosition;

		// ボタン
		this.healBtn = rightAnchor.SafeFind("HealButton").GetSafeComponent<UIButtonCustom>();
		this.characterprofileBtn = rightAnchor.SafeFind("CharacterProfileButton").GetSafeComponent<UIButtonCustom>();

		// TPバー
		this.infoBar = this.transform.SafeFind("InfoBar").GetSafeComponent<UISprite>();
		this.closedBar = this.transform.SafeFind("ClosedBar").GetSafeComponent<UISprite>();
		this.closedMessage = this.transform.SafeFind("ClosedMessage").GetSafeComponent<UILabel>();

		// フィルター.
		this.blackFillter = this.transform.SafeFind("BlackFillter").GetSafeComponent<TweenAlphaDisp>();

		// プレゼント表示 更新
		this.AddTask(UpdateRenewPresentNum, null, null);
	} // Setting()

	// プレゼント数表示更新タスク
	private bool UpdateRenewPresentNum(object value_) {
		// This is the task registered in Setting. Each run redraws the count from the current
		// player state.
		this.RenewPresentNum();
		return true;
	} // UpdateRenewPresentNum()

	// 通常時の設定
	public void SettingOpen() {
		// ボタン類表示ON
		this.healBtn.gameObject.SetActive(true);
		this.characterprofileBtn.gameObject.SetActive(true);

		// tpバー類表示設定
		this.infoBar.gameObject.SetActive(true);
		// In the open layout the info bar is shown, the closed bar and its message are hidden, and
		// the filter is hidden through its tween component.
		this.closedBar.gameObject.SetActive(false);
		this.closedMessage.gameObject.SetActive(false);
		// フィルター非表示.
		this.blackFillter.Hide();
	}

	// 楽屋休憩時の設定
	public void SettingClose() {
		// ボタン類表示ON
		this.healBtn.gameObject.SetActive(true);
		this.characterprofileBtn.gameObject.SetActive(true);

		// tpバー類表示設定
		this.infoBar.gameObject.SetActive(false);
		// The closed layout reverses the bars. The filter is switched on by activating its
		// GameObject, not by the tween used in SettingOpen.
		this.closedBar.gameObject.SetActive(true);
		this.closedMessage.gameObject.SetActive(true);

		// 楽屋休憩中表示
		this.blackFillter.gameObject.SetActive(true);
	}

	// プレゼントの数更新
	public void RenewPresentNum() {
		// The count is read from UserStatus on every call, so a redraw always reflects the latest
		// player state.
		int presentNum = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;

		// BackstageTopTpバー更新
		this.Controller<BackstageController>().MenuCommonDisp.RenewPresentNum(0);

		// 9以下
		if(presentNum < 10) {
			// For example, 7 selects "theatre_num1_7". Both digits return to the center, and the
			// tens digit is hidden.
			ChangeSprite(this.numSpr[0], "theatre_num1_" + presentNum);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(0, 0, 0);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(0, 0, 0);
			this.numSpr[1].gameObject.SetActive(false);
		}
		else {
			// 1の位
			ChangeSprite(this.numSpr[0], "theatre_num1_" + (presentNum % 10));
			// 10の位
			ChangeSprite(this.numSpr[1], "theatre_num1_" + (presentNum / 10));
			// 位置変更
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(36, 0, 0);
			// For example, 42 puts "theatre_num1_2" at +36 and "theatre_num1_4" at −21 from the
			// center.
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(-21, 0, 0);
			this.numSpr[1].gameObject.SetActive(true);
		}
	} // RenewPresentNum()

	/// <summary>
	/// Shows the stored gift count minus one without changing the stored value, and passes 1
	/// instead of 0 to the header's RenewPresentNum. The two-digit offsets here are a symmetric
	/// ±23, unlike the 36 and −21 in RenewPresentNum.
	/// </summary>
	public void DispDecPresentNum() {
		// 現在のプレゼント数取得
		int presentNum = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		// 表示は1減らした数を表示する
		presentNum--;

		// BackstageTopTpバー更新
		this.Controller<BackstageController>().MenuCommonDisp.RenewPresentNum(1);

		if(presentNum < 10) {
			ChangeSprite(this.numSpr[0], "theatre_num1_" + presentNum);
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(0, 0, 0);
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(0, 0, 0);
			this.numSpr[1].gameObject.SetActive(false);
		}
		else {
			// 1の位
			ChangeSprite(this.numSpr[0], "theatre_num1_" + (presentNum % 10));
			// 10の位
			ChangeSprite(this.numSpr[1], "theatre_num1_" + (presentNum / 10));
			// 位置変更
			this.numSpr[0].transform.localPosition = this.centerPos + new Vector3(23, 0, 0);
			// For example, a stored 25 displays 24: "theatre_num1_4" at +23 and "theatre_num1_2"
			// at −23. A stored 10 displays 9 as a single centered digit.
			this.numSpr[1].transform.localPosition = this.centerPos + new Vector3(-23, 0, 0);
			this.numSpr[1].gameObject.SetActive(true);
		}
	} // DispDecPresentNum()

	// コメントテキスト更新
	public void ChangeText(int no_, string name_, string text_) {

		// [Memo] no_ の変更は一時的
		this.commentDisp.gameObject.SetActive(true);

		// テキスト変更
		this.commentNameLabel.text = name_;
		this.commentTextLabel.text = text_;

		// 移動開始
		this.commentAlpha.ResetToBeginning();
		// Resetting before PlayForward restarts the fade from its first frame even if the previous
		// fade is still running.
		this.commentAlpha.PlayForward();

		// 移動
		this.commentPos.ResetToBeginning();
		var startPos = this.transform.localPosition;
		// The bubble slot comes from no_: 0 gives x −266, 1 gives 0 and 2 gives 266. Y is fixed at
		// −140, and z keeps this object's local z. The tween slides from 16 units right of that
		// point to the point itself.
		startPos.x = (-266 + 266 * no_);
		startPos.y = -140;
		this.commentPos.from = startPos + new Vector3(16, 0, 0);
		this.commentPos.to = startPos;
		this.commentPos.PlayForward();
	} // ChangeText()

	/// <summary> コメント部非表示. </summary>
	public void HideText() {
		// Only the bubble is deactivated. The next ChangeText reactivates it and replays both
		// tweens.
		this.commentDisp.gameObject.SetActive(false);
	}
} // BackstageMenuBaseMain
