/*
 * Shows one mission tab and reports presses on it to the parent object that MissionQuestTabRoot
 * passes in. Initialize copies the tab type and name from the data and applies the initial look.
 * ChangeButtonSelected sets the enabled state, label color and background sprite. On a selection
 * change it also starts the select animation or plays the tween in reverse. OnPressButton forwards
 * a press as OnPressTabButton, unless the select animation is still counted as running.
 */
using UnityEngine;


/// <summary>
/// ミッションのタブ用のクラスとプレハブのタブ
/// </summary>
public class MissionQuestTabButton : MonoBehaviour{
	public MissionQuestData.TabType tabType;
	public UIButtonCustom buttonCustom;
	
	public UISprite tabTag;
	public UILabel tabName;

	/// <summary>
	/// Horizontal step per tab; MissionQuestTabRoot places tab n at n times this width.
	/// </summary>
	public int tabSizeX;

	private MissionQuestData missionQuestData;
	private GameObject parentObject;
	/// <summary>
	/// isSelected holds the last non-init selection. isTweenAnime is true from ChangeSelected until
	/// a press or a deselect. isTweenAnimeEnd becomes true on the first press and from then on
	/// stops ChangeSelected from starting.
	/// </summary>
	private bool isSelected = false;
	private bool isTweenAnime = false;
	private bool isTweenAnimeEnd = false;

	/// <summary>
	/// セレクトボタンのステータス
	/// </summary>
	private enum ButtonState{
		NotSelect = 0,
		Selected,
		Disable,
		Max
	};

	// ハッタンヘルパー
	private static readonly string[] bgSpriteName = { "cmn_tab_off",
		"cmn_tab_on",
		"cmn_tab_disenable"
	};

	// ゲッター
	public int GetWidth{
		get{
			return	tabSizeX;
		}
	}

	/// <summary>
	/// 生成と一緒に呼ばれる初期化
	/// </summary>
	public void Initialize( MissionQuestData _missionQuestData, GameObject _parent, bool _isSelected = false ){
		missionQuestData	= _missionQuestData;
		tabType				= missionQuestData.GetTabType;
		tabName.text		= missionQuestData.GetTabName;
		parentObject		= _parent;

		// _init is true, so a tab created as selected only gets the selected look here; its
		// animation starts on the first ChangeTab call.
		ChangeButtonSelected(_isSelected, false, true );
	}

	/// <summary>
	/// セレクトの表示
	/// </summary>
	/// <param name="isSelected">If set to <c>true</c> is selected.</param>
	/// <param name="isDIsable">If set to <c>true</c> is d isable.</param>
	public void ChangeButtonSelected(bool _isSelected, bool _isDisable, bool _init = false) {
		// A selected or disabled tab is not enabled as a button.
		buttonCustom.isEnabled	= !_isSelected && !_isDisable;

		if (_isDisable) {
			//!< ボタンを使えなくする
			tabName.color = new Color (210f / 255f,210f / 255f,210f / 255f, 255f / 255f);
			tabTag.spriteName = bgSpriteName [(int)ButtonState.Disable];
		}else{
			if (_isSelected) {
				//!< オレンジ色にタブのラベルの色を設定
				tabName.color = new Color (245f / 255f, 174f / 255f, 53f / 255f);
				tabTag.spriteName = bgSpriteName [(int)ButtonState.Selected];
			} else {
				//!< ピンク色
				tabName.color = new Color (255f / 255f, 167f / 255f, 208f / 255f);
				tabTag.spriteName = bgSpriteName [(int)ButtonState.NotSelect];
			}

			if (isSelected != _isSelected) {
				//!< ボタンの設定が違う場合折りたたんだり押し出す
				if (_isSelected) {
					if( !_init && !isTweenAnimeEnd ){
						ChangeSelected();
					}
				} else {
					ChangeNotSelect();
				}
			}
		}
		// Init always leaves isSelected false, so the next non-init call with true still counts as
		// a change.
		if (_init) {
			isSelected = false;
		} else {
			isSelected = _isSelected;
		}
	}

	/// <summary>
	///ボタン押下時に教えるための親関数.
	/// </summary>
	public void OnPressButton() {
		isTweenAnimeEnd = true;
		// A press during the select tween only ends it and is not sent on as a tab change.
		if (isTweenAnime == true) {
			isTweenAnime = false;

			TweenPosition tweenPos = buttonCustom.gameObject.GetComponent<TweenPosition>();
			if( tweenPos != null){
				// The tween component is removed only when the tag sits at or below local y 0.
				if( this.tabTag.gameObject.transform.localPosition.y <= 0.0f ){
					Destroy( tweenPos );
				}
			}
		} else {
			//!< 親オブジェクトのコンポーネントを取る
			if (parentObject != null) {
				// Received by MissionQuestTabRoot.OnPressTabButton on the parent object.
				parentObject.SendMessage ("OnPressTabButton", tabType );
			}
		}
	}

	/// <summary>
	/// 選択されたアニメーションの実装部分.
	/// </summary>
	public void ChangeSelected() {
		if (buttonCustom != null) {
			isTweenAnime = true;
			buttonCustom.InitAnimation ();
			Debug.Log( "ChangeSelectet = " + this.tabType );
		}
	}


	/// <summary>
	/// 未選択時のアニメーション
	/// </summary>
	private void ChangeNotSelect() {
		if (buttonCustom != null) {
			TweenPosition tweenPos = buttonCustom.gameObject.GetComponent<TweenPosition>();
			if( tweenPos != null){
				isTweenAnime = false;
				// Rewinds the tween to its start and then plays it backwards.
				tweenPos.ResetToBeginning();
				tweenPos.PlayReverse ();
				Debug.Log( "ChangeNotSelect = " + this.tabType );
			}

		}
	}
}
