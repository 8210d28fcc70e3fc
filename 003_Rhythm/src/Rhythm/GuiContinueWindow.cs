/*
 * Shows the continue prompt when the performance can no longer go on, and records whether the
 * player chose to continue. The dialog variant is picked from the continue cost and the player's
 * current jewel count, then each button callback either settles the outcome or swaps to another
 * variant. The shop dialog can be shown on top, and OnFinishShopDialog then re-picks the variant
 * against the updated balance. Callers poll GetResult and IsOpen rather than receiving a callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
	public class GuiContinueWindow
	{
		private enum WindowType
		{
			CONTINUE = 0,
			BUY_JEWEL = 1,
			WARNING = 2,
			NOT_CONTINUE = 3
		}

		/// <summary>
		/// Last variant shown; IsOpenWarning reads it together with m_isOpen.
		/// </summary>
		private GuiContinueWindow.WindowType m_type;
		private SimpleDialogCtrl m_dialog;
		private ShopDialogCtrl m_shopDialog;
		private bool m_isEventInfo;
		private bool m_isOpen;
		private bool m_isDecide;
		private bool m_isContinue;
		/// <summary>
		/// Jewels needed to continue; zero or less means this performance cannot be continued at
		/// all.
		/// </summary>
		private int m_continueJewelNum = 5;

		/// <summary>
		/// If "DialogPanelSimple" is not in the scene, both dialog references stay null and every
		/// later Open or shop toggle is skipped by the null checks.
		/// </summary>
		public GuiContinueWindow (int continueJewelNum)
		{
			this.m_continueJewelNum = continueJewelNum;
			GameObject dialogPanel = GameObject.Find ("DialogPanelSimple");
			if (dialogPanel != null) {
				this.m_dialog = dialogPanel.transform.FindChild ("Dialog").GetComponent<SimpleDialogCtrl> ();
				// The shop dialog is located relative to the simple dialog, two levels up and then
				// down the "MenuCommonDisp/ShopDialog" path.
				this.m_shopDialog = this.m_dialog.transform.parent.parent.FindChild ("MenuCommonDisp/ShopDialog").GetComponent<ShopDialogCtrl> ();
			}
		}

		/// <summary>
		/// Re-runs the same variant choice as OpenWindow but keeps the decision flags, so after a
		/// purchase that reaches the cost the prompt comes back as CONTINUE instead of BUY_JEWEL.
		/// </summary>
		public void OnFinishShopDialog ()
		{
			GuiContinueWindow.WindowType type = GuiContinueWindow.WindowType.CONTINUE;
			// Example: cost 5 with 3 jewels gives BUY_JEWEL, with 5 or more gives CONTINUE, and
			// cost 0 gives NOT_CONTINUE whatever the balance.
			if (this.m_continueJewelNum <= 0) {
				type = GuiContinueWindow.WindowType.NOT_CONTINUE;
			} else {
				if (Singleton<UserStatus>.GetInstance ().playerState.jewel >= this.m_continueJewelNum) {
					type = GuiContinueWindow.WindowType.CONTINUE;
				} else {
					type = GuiContinueWindow.WindowType.BUY_JEWEL;
				}
			}
			this.OpenWindowInternal (type);
		}

		/// <summary>
		/// Resets the outcome flags before showing, so a GetResult from an earlier round is not
		/// seen as decided. isEventInfo only affects the height of the NOT_CONTINUE dialog.
		/// </summary>
		public void OpenWindow (bool isEventInfo)
		{
			this.m_isDecide = false;
			this.m_isContinue = false;
			this.m_isOpen = true;
			this.m_isEventInfo = isEventInfo;
			GuiContinueWindow.WindowType type = GuiContinueWindow.WindowType.CONTINUE;
			if (this.m_continueJewelNum <= 0) {
				type = GuiContinueWindow.WindowType.NOT_CONTINUE;
			} else {
				if (Singleton<UserStatus>.GetInstance ().playerState.jewel >= this.m_continueJewelNum) {
					type = GuiContinueWindow.WindowType.CONTINUE;
				} else {
					type = GuiContinueWindow.WindowType.BUY_JEWEL;
				}
			}
			this.OpenWindowInternal (type);
		}

		/// <summary>
		/// Only updates m_type and the visible dialog; the open and decided flags are left to
		/// OpenWindow and the click handlers.
		/// </summary>
		private void OpenWindowInternal (GuiContinueWindow.WindowType type)
		{
			this.m_type = type;
			switch (type) {
			case GuiContinueWindow.WindowType.CONTINUE:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使う"));
					if (this.m_dialog != null) {
						this.m_dialog.Open ("コンティニュー", string.Concat (new object[] {
							Utility.ColorDefaultTextStr,
							"メンバーのタフネスがなくなりました。\n夢石を",
							Utility.ColorStoneTextStr,
							this.m_continueJewelNum,
							"個",
							Utility.ColorDefaultTextStr,
							" 使うと\nタフネスを全回復して\n上演を続けることができます。",
							Utility.ColorDefaultTextStr,
							"\n\n所持夢石：",
							Utility.ColorStoneTextStr,
							Singleton<UserStatus>.GetInstance ().playerState.jewel,
							"個"
						}), buttons, false, new SimpleDialogCtrl.Callback (this.OnClickButton0), new Color32?(Color.white), new Vector2?(new Vector2 (670f, 400f)));
					}
				}
				break;
			case GuiContinueWindow.WindowType.BUY_JEWEL:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "キャンセル"));
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購入する"));
					if (this.m_dialog != null) {
						this.m_dialog.Open ("コンティニュー", string.Concat (new object[] {
							Utility.ColorDefaultTextStr,
							"メンバーのタフネスがなくなりました。\n夢石を",
							Utility.ColorStoneTextStr,
							this.m_continueJewelNum,
							"個",
							Utility.ColorDefaultTextStr,
							" 使うと\nタフネスを全回復して\n上演を続けることができます。",
							Utility.ColorDefaultTextStr,
							"\n\n夢石を購入しますか？\n所持夢石：",
							Utility.ColorStoneTextStr,
							Singleton<UserStatus>.GetInstance ().playerState.jewel,
							"個"
						}), buttons, false, new SimpleDialogCtrl.Callback (this.OnClickButton1), new Color32?(Color.white), new Vector2?(new Vector2 (670f, 400f)));
					}
				}
				break;
			case GuiContinueWindow.WindowType.WARNING:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演終了"));
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する"));
					if (this.m_dialog != null) {
						this.m_dialog.Open ("注意", Utility.ColorDefaultTextStr + "ここで上演を終了すると\nこの演目で得た報酬は入手できません。", buttons, true, new SimpleDialogCtrl.Callback (this.OnClickButton2), new Color32?(Color.white), new Vector2?(new Vector2 (670f, 350f)));
					}
				}
				break;
			case GuiContinueWindow.WindowType.NOT_CONTINUE:
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> buttons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> ();
					buttons.Add (new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string> (SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "OK"));
					if (this.m_dialog != null) {
						// The event-info case gets a taller dialog, 470 rather than 400.
						int dialogHeight = this.m_isEventInfo ? 470 : 400;
						this.m_dialog.Open ("上演終了", Utility.ColorDefaultTextStr + "この演目はコンティニューできません。\n上演終了します。", buttons, false, new SimpleDialogCtrl.Callback (this.OnClickButton3), new Color32?(Color.white), new Vector2?(new Vector2 (670f, (float)dialogHeight)));
					}
				}
				break;
			}
		}

		/// <summary>
		/// Index 1 accepts and marks the round as decided with continue. No jewels are deducted in
		/// this class. Any other index does not end the round but moves to the WARNING variant.
		/// </summary>
		private void OnClickButton0 (int idx)
		{
			if (idx != 1) {
				this.OpenWindowInternal (GuiContinueWindow.WindowType.WARNING);
			} else {
				this.m_isOpen = false;
				this.m_isDecide = true;
				this.m_isContinue = true;
				if (this.m_shopDialog != null) {
					this.m_shopDialog.transform.parent.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// Index 1 shows the shop dialog and its parent while m_isOpen stays true; the prompt is
		/// reopened through OnFinishShopDialog. Other indexes go to WARNING.
		/// </summary>
		private void OnClickButton1 (int idx)
		{
			if (idx != 1) {
				this.OpenWindowInternal (GuiContinueWindow.WindowType.WARNING);
			} else {
				if (this.m_shopDialog != null) {
					this.m_shopDialog.transform.parent.gameObject.SetActive (true);
					this.m_shopDialog.gameObject.SetActive (true);
				}
			}
		}

		/// <summary>
		/// Index 0 ends the performance without continuing. Any other index returns to the prompt,
		/// choosing the variant again from the current jewel balance.
		/// </summary>
		private void OnClickButton2 (int idx)
		{
			if (idx != 0) {
				GuiContinueWindow.WindowType type = GuiContinueWindow.WindowType.CONTINUE;
				if (this.m_continueJewelNum <= 0) {
					type = GuiContinueWindow.WindowType.NOT_CONTINUE;
				} else {
					if (Singleton<UserStatus>.GetInstance ().playerState.jewel >= this.m_continueJewelNum) {
						type = GuiContinueWindow.WindowType.CONTINUE;
					} else {
						type = GuiContinueWindow.WindowType.BUY_JEWEL;
					}
				}
				this.OpenWindowInternal (type);
			} else {
				this.m_isOpen = false;
				this.m_isDecide = true;
				this.m_isContinue = false;
				if (this.m_shopDialog != null) {
					this.m_shopDialog.transform.parent.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// The only outcome here is not continuing, so the index is ignored.
		/// </summary>
		private void OnClickButton3 (int idx)
		{
			this.m_isOpen = false;
			this.m_isDecide = true;
			this.m_isContinue = false;
			if (this.m_shopDialog != null) {
				this.m_shopDialog.transform.parent.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Returns whether a choice has been made; isContinue only means something once this
		/// returns true.
		/// </summary>
		public bool GetResult (ref bool isContinue)
		{
			isContinue = this.m_isContinue;
			return this.m_isDecide;
		}

		public bool IsOpen ()
		{
			return this.m_isOpen;
		}

		public bool IsOpenWarning ()
		{
			return this.m_isOpen && this.m_type == GuiContinueWindow.WindowType.WARNING;
		}
	}
}
