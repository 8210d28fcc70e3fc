/*
 * Switches which panel of the gift box scene is visible. Each known key shows its own panel and
 * hides the other two, while unknown keys go to the base class. The card newbie panel also hides
 * the background and common menu. The card list panel keeps the background but hides the menu, and
 * the list panel shows both. Awake builds the tree and starts on the list panel.
 */
using UnityEngine;

public class PresentBoxMain : SystemTreeCtrlBase
{
	void Awake()
	{
		this.SettingTree();
		this.ActiveNode("PresentBoxListPanel", true);
	}

	public override SystemTreeCtrlBase ActiveNode(string key_, bool isActive_, object value_ = null)
	{
		switch(key_){
			case "PresentBoxListPanel":
				this.ActiveNodeObject("BgPanel");
				this.ActiveNodeObject("MenuCommonDispPanel");
				this.ActiveNodeObject("PresentBoxListPanel");
				this.ActiveNodeObject("CardNewbiePanel", false);
				this.ActiveNodeObject("CardListPanel", false);
			
				return this.AccessNode("PresentBoxListPanel");
            case "CardNewbiePanel":
				this.ActiveNodeObject("BgPanel", false);
				this.ActiveNodeObject("MenuCommonDispPanel", false);
				this.ActiveNodeObject("PresentBoxListPanel", false);
				this.ActiveNodeObject("CardNewbiePanel");
				this.ActiveNodeObject("CardListPanel", false);
			
				return this.AccessNode("CardNewbiePanel");
            case "CardListPanel":
				this.ActiveNodeObject("BgPanel");
				this.ActiveNodeObject("MenuCommonDispPanel", false);
				this.ActiveNodeObject("PresentBoxListPanel", false);
				this.ActiveNodeObject("CardNewbiePanel", false);
				this.ActiveNodeObject("CardListPanel");
			
				return this.AccessNode("CardListPanel");
			default:
				base.ActiveNode(key_, isActive_);
				break;
		}
		// Unknown keys return this component rather than a node.
		return this;
	}
}
