/*
 * Caches references to the child widgets of one friend-row prefab, so the controller can change
 * them without searching the hierarchy each time. The constructor resolves every widget once by a
 * fixed path under the given transform. It keeps labels and sprites as components and keeps badge
 * and limit-break containers as GameObjects, so they can be shown or hidden as a whole.
 */
using UnityEngine;

internal class SelFriendPanel
{
	public UISprite m_SpriteBasePanel;

	public UILabel m_LabelFriendName;

	public UILabel m_LabelFriendRank;

	public UILabel m_LabelGetPoint;

	public UILabel m_LabelLeaderSkillFlavor;

	public UILabel m_LabelLeaderSkillName;

	public UISprite m_SpriteFriendIcon;

	public UISprite m_SpriteMainCharaPanel;

	public UILabel m_LabelMainCharaLevel;

	public UITexture m_SpriteMainCharaIcon;

	public UILabel m_LabelMainCharaParaText;

	public UISprite m_LabelMainCharaParaSprite;

	public GameObject m_SpriteEffect;

	public GameObject m_SpriteEffect2;

	public GameObject m_SpriteEffect3;

	public GameObject m_SpriteEffect4;

	public UIButtonCustom m_ButtonFriend;

	public UISprite m_SpriteGachaBase;

	public UILabel m_SpriteGachaLabelPlus;

	public UILabel m_SpriteGachaLabelNum;

	public GameObject m_LimitBreakBase;

	/// <summary>
	/// Needs every listed path under tr. If one is missing, FindChild returns null and the next
	/// GetComponent or gameObject access throws, so renaming a child in the prefab breaks
	/// construction.
	/// </summary>
	public SelFriendPanel(Transform tr)
	{
		this.m_SpriteBasePanel = tr.FindChild("ButtonFriend/SpriteBasePanel").GetComponent<UISprite>();
		this.m_LabelFriendName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendName").GetComponent<UILabel>();
		this.m_LabelFriendRank = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelFriendRank").GetComponent<UILabel>();
		this.m_LabelGetPoint = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelGetPoint").GetComponent<UILabel>();
		this.m_LabelLeaderSkillFlavor = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillFlavor").GetComponent<UILabel>();
		this.m_LabelLeaderSkillName = tr.FindChild("ButtonFriend/SpriteBasePanel/LabelLeaderSkillName").GetComponent<UILabel>();
		this.m_SpriteFriendIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteFriendIcon").GetComponent<UISprite>();
		this.m_SpriteMainCharaPanel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel").GetComponent<UISprite>();
		this.m_LabelMainCharaLevel = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaLevel").GetComponent<UILabel>();
		this.m_LabelMainCharaParaText = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaText").GetComponent<UILabel>();
		this.m_LabelMainCharaParaSprite = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LabelMainCharaParaSprite").GetComponent<UISprite>();
		// A UITexture rather than a UISprite, because the card icon is a loaded texture and not an
		// atlas sprite.
		this.m_SpriteMainCharaIcon = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteMainCharaIcon").GetComponent<UITexture>();
		// The four effect badges are stored as GameObjects because the controller only toggles
		// them and looks up their named children.
		this.m_SpriteEffect = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect").gameObject;
		this.m_SpriteEffect2 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect02").gameObject;
		this.m_SpriteEffect3 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect03").gameObject;
		this.m_SpriteEffect4 = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/SpriteEffect04").gameObject;
		// The button is the ButtonFriend root itself, under which every other path in this
		// constructor lies.
		this.m_ButtonFriend = tr.FindChild("ButtonFriend").GetComponent<UIButtonCustom>();
		// The gacha point display sits in its own ContainerGacha branch, apart from the main card
		// panel.
		this.m_SpriteGachaBase = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase").GetComponent<UISprite>();
		this.m_SpriteGachaLabelPlus = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelPlus").GetComponent<UILabel>();
		this.m_SpriteGachaLabelNum = tr.FindChild("ButtonFriend/SpriteBasePanel/ContainerGacha/SpriteBase/LabelNum").GetComponent<UILabel>();
		// The container into which CardMainCalcUtil.ShowLimitBreakStatus draws the card's
		// limit-break state.
		this.m_LimitBreakBase = tr.FindChild("ButtonFriend/SpriteBasePanel/SpriteMainCharaPanel/LimitBreakBase").gameObject;
	}
}
