/*
 * Shows or hides a bingo button and its badge and new icon from UserStatus.bingoCardInfoList. The
 * type ALL matches every card, and any new card overrides the badge.
 */
using UnityEngine;

public class BingoButtonCtrl : MonoBehaviour {

	public BingoCardInfo.BINGO_CARD_TYPE type;
	private Transform m_badge;
	private Transform m_newIcon;

	public void CheckShow(){
		m_badge = this.transform.SafeFind ("Badge");
		m_newIcon = this.transform.SafeFind ("NewIcon");

		bool is_show = false;
		bool is_badge = false;
		bool is_new = false;

		// With a null list all three flags stay false, so the button itself is hidden.
		if (UserStatus.GetInstance ().bingoCardInfoList != null) {
			foreach (BingoCardInfo _info in UserStatus.GetInstance ().bingoCardInfoList) {
				if (type != BingoCardInfo.BINGO_CARD_TYPE.ALL) {
					if (type == ((BingoCardInfo.BINGO_CARD_TYPE)_info.type)) {
						is_show = true;
						if (_info.badge_num > 0) {
							is_badge = true;
							// The search stops at the first matching card with a badge. is_show
							// has already been set by then.
							break;
                        }
					}
				} else {
					is_show = true;
					if (_info.badge_num > 0) {
						is_badge = true;
						break;
					}
				}
			}

			//新しいビンゴカードがあれば
			foreach (BingoCardInfo _info in UserStatus.GetInstance().bingoCardInfoList){
				//riは新規表示優先のためバッヂ表示はされない。
				if (_info.is_new != 0) {
					// The new check ignores the button's type, so a new card of any type shows the
					// icon and clears the badge.
					is_new = true;
					is_badge = false;
					break;
				}
			}
		}

		this.gameObject.SetActive(is_show);
		m_badge.gameObject.SetActive (is_badge);
		m_newIcon.gameObject.SetActive (is_new);
	}
}
