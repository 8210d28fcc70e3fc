/*
 * Shows a two-part card panel whose top and bottom textures slide in and out, tinted by character,
 * carrying the card's main and sub names and a voice controller. SetCardData must be called first:
 * it stores the user's pictorial entry for the card, and Open and Close do nothing unless that
 * entry exists with a totalNum above zero. Open activates the object and calls Setting, which on
 * its first run finds the child widgets and starts texture loads whose callbacks tint the panels,
 * and on later runs tints them directly. Both directions drive the two TweenPosition components,
 * but only the top tween gets a finish handler, and Close's handler deactivates the object.
 */
using UnityEngine;

public class CardDispExtraBaseMain : MonoBehaviour
{
	private UITexture m_topTex;

	private UITexture m_btmTex;

	private UILabel m_subNameLabel;

	private UILabel m_subShadowLabel;

	private UILabel m_nameLabel;

	private UILabel m_shadowLabel;

	/// <summary>
	/// Tween on the top texture. Its onFinished list carries the open and close handlers, and the
	/// bottom tween gets no handler in this class.
	/// </summary>
	private TweenPosition m_topTw;

	private TweenPosition m_btmTw;

	/// <summary>
	/// Set only by SetCardData and read by every tint and label step, so Setting must not run
	/// before SetCardData has stored a card.
	/// </summary>
	private CardData m_tgtCardData;

	private CardDispExtraVoiceCtrl m_voiceCtrl;

	/// <summary>
	/// Thirteen tints indexed by characterId for main-cast cards, with entry 0 used for every other
	/// card. The panels take their own color from this array, and the five arrays below color named
	/// child textures using the same index.
	/// </summary>
	private Color32[] _baseColor = new Color32[13]
	{
		new Color32(195, 195, 195, byte.MaxValue),
		new Color32(243, 77, 128, byte.MaxValue),
		new Color32(66, 168, byte.MaxValue, byte.MaxValue),
		new Color32(50, 204, 214, byte.MaxValue),
		new Color32(239, 200, 19, byte.MaxValue),
		new Color32(244, 161, 15, byte.MaxValue),
		new Color32(183, 86, 194, byte.MaxValue),
		new Color32(110, 196, 35, byte.MaxValue),
		new Color32(231, 28, 28, byte.MaxValue),
		new Color32(98, 119, 248, byte.MaxValue),
		new Color32(21, 103, 200, byte.MaxValue),
		new Color32(204, 220, 25, byte.MaxValue),
		new Color32(235, 99, 25, byte.MaxValue)
	};

	private Color32[] _kira1Color = new Color32[13]
	{
		new Color32(234, 234, 234, 100),
		new Color32(byte.MaxValue, 103, 150, 100),
		new Color32(103, 182, byte.MaxValue, 100),
		new Color32(103, 232, byte.MaxValue, 100),
		new Color32(byte.MaxValue, 217, 103, 100),
		new Color32(byte.MaxValue, 171, 103, 100),
		new Color32(242, 103, byte.MaxValue, 100),
		new Color32(142, byte.MaxValue, 103, 100),
		new Color32(byte.MaxValue, 116, 116, 100),
		new Color32(118, 138, byte.MaxValue, 100),
		new Color32(26, 123, 238, 100),
		new Color32(231, 248, 47, 100),
		new Color32(byte.MaxValue, 141, 79, 100)
	};

	private Color32[] _kira2Color = new Color32[13]
	{
		new Color32(237, 237, 237, 80),
		new Color32(byte.MaxValue, 158, 189, 80),
		new Color32(158, 208, byte.MaxValue, 80),
		new Color32(158, 252, byte.MaxValue, 80),
		new Color32(byte.MaxValue, 236, 158, 80),
		new Color32(byte.MaxValue, 217, 158, 80),
		new Color32(217, 158, byte.MaxValue, 80),
		new Color32(188, byte.MaxValue, 158, 80),
		new Color32(byte.MaxValue, 156, 156, 80),
		new Color32(146, 163, byte.MaxValue, 80),
		new Color32(81, 161, byte.MaxValue, 80),
		new Color32(242, byte.MaxValue, 99, 80),
		new Color32(byte.MaxValue, 164, 114, 80)
	};

	private Color32[] _kiraLightColor = new Color32[13]
	{
		new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, 120),
		new Color32(byte.MaxValue, 172, 198, 120),
		new Color32(186, 205, byte.MaxValue, 120),
		new Color32(212, 251, byte.MaxValue, 120),
		new Color32(byte.MaxValue, 249, 212, 120),
		new Color32(byte.MaxValue, 230, 212, 120),
		new Color32(239, 163, byte.MaxValue, 120),
		new Color32(190, byte.MaxValue, 150, 120),
		new Color32(byte.MaxValue, 191, 191, 120),
		new Color32(193, 204, byte.MaxValue, 120),
		new Color32(149, 198, byte.MaxValue, 120),
		new Color32(252, byte.MaxValue, 218, 120),
		new Color32(byte.MaxValue, 200, 171, 120)
	};

	/// <summary>
	/// shadow1 and shadow2 have the same RGB values and differ only in alpha (255 here, 160 in the
	/// next array).
	/// </summary>
	private Color32[] _shadow1Color = new Color32[13]
	{
		new Color32(77, 77, 77, byte.MaxValue),
		new Color32(86, 8, 36, byte.MaxValue),
		new Color32(8, 39, 86, byte.MaxValue),
		new Color32(8, 80, 86, byte.MaxValue),
		new Color32(86, 65, 8, byte.MaxValue),
		new Color32(86, 56, 8, byte.MaxValue),
		new Color32(78, 8, 86, byte.MaxValue),
		new Color32(50, 86, 8, byte.MaxValue),
		new Color32(81, 0, 0, byte.MaxValue),
		new Color32(18, 34, 131, byte.MaxValue),
		new Color32(0, 25, 66, byte.MaxValue),
		new Color32(86, 94, 0, byte.MaxValue),
		new Color32(90, 28, 0, byte.MaxValue)
	};

	private Color32[] _shadow2Color = new Color32[13]
	{
		new Color32(77, 77, 77, 160),
		new Color32(86, 8, 36, 160),
		new Color32(8, 39, 86, 160),
		new Color32(8, 80, 86, 160),
		new Color32(86, 65, 8, 160),
		new Color32(86, 56, 8, 160),
		new Color32(78, 8, 86, 160),
		new Color32(50, 86, 8, 160),
		new Color32(81, 0, 0, 160),
		new Color32(18, 34, 131, 160),
		new Color32(0, 25, 66, 160),
		new Color32(86, 94, 0, 160),
		new Color32(90, 28, 0, 160)
	};

	private string[] _nameList = new string[8]
	{
		"shadow1",
		"shadow2",
		"kira_light_1",
		"kira_light_2",
		"kira_light_3",
		"kira_light_4",
		"kira1",
		"kira2"
	};

	/// <summary>
	/// Binds the child widgets once and tints the panels, then refreshes the name labels and voice
	/// setup on every call. A null m_topTex marks the first run. On later runs the stored
	/// references are reused and the load callbacks are called directly, so a newly set card's
	/// colors still apply.
	/// </summary>
	private void Setting()
	{
		if (m_topTex == null)
		{
			m_topTex = Extensions.GetSafeComponent<UITexture>(base.transform.SafeFind("TopTex"));
			m_topTw = Extensions.GetSafeComponent<TweenPosition>(m_topTex.transform);
			m_subNameLabel = Extensions.GetSafeComponent<UILabel>(m_topTex.transform.SafeFind("FrontPanel/SubNameLabel"));
			m_subShadowLabel = Extensions.GetSafeComponent<UILabel>(m_topTex.transform.SafeFind("FrontPanel/SubShadowLabel"));
			m_btmTex = Extensions.GetSafeComponent<UITexture>(base.transform.SafeFind("BtmTex"));
			m_btmTw = Extensions.GetSafeComponent<TweenPosition>(m_btmTex.transform);
			m_nameLabel = Extensions.GetSafeComponent<UILabel>(m_btmTex.transform.SafeFind("FrontPanel/NameLabel"));
			m_shadowLabel = Extensions.GetSafeComponent<UILabel>(m_btmTex.transform.SafeFind("FrontPanel/ShadowLabel"));
			m_voiceCtrl = Extensions.GetSafeComponent<CardDispExtraVoiceCtrl>(base.transform);
			// Each decorative child texture under both panels is handed an asset name. kira1
			// children get info_kira_01_extra, while kira2 and kira_light children get
			// info_kira_02_extra.
			UITexture tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_a/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_a/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_b/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_b/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_c/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_c/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_d/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_d/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_e/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_e/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_1"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_3"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_topTex.transform.SafeFind("rhythm_base_info_top_extra/rhythm_base/kira_light/kira_light_4"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_a/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_a/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_b/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_b/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_c/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_c/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_d/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_d/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_e/kira1"));
			new TextureAssetCallBack(ref tex_, "info_kira_01_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_e/kira2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_1"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_2"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_3"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			tex_ = Extensions.GetSafeComponent<UITexture>(m_btmTex.transform.SafeFind("rhythm_base_info_bottom_extra/rhythm_base/kira_light/kira_light_4"));
			new TextureAssetCallBack(ref tex_, "info_kira_02_extra");
			// Only these two loads pass a callback, and the tint for each panel and all its named
			// children is applied from that callback.
			new TextureAssetCallBack(ref m_topTex, "chara_base_top_s", OnFinishedLoadTopTex);
			new TextureAssetCallBack(ref m_btmTex, "chara_base_top_s", OnFinishedLoadBtmTex);
		}
		else
		{
			OnFinishedLoadTopTex(m_topTex);
			OnFinishedLoadBtmTex(m_btmTex);
		}
		// The [i]...[/i] wrapping is NGUI italic markup. Each name goes into both a label and its
		// shadow label so the pair always shows the same text.
		m_nameLabel.text = "[i]" + m_tgtCardData.nameMain + "[/i]";
		m_shadowLabel.text = "[i]" + m_tgtCardData.nameMain + "[/i]";
		m_subNameLabel.text = "[i]" + m_tgtCardData.nameSub + "[/i]";
		m_subShadowLabel.text = "[i]" + m_tgtCardData.nameSub + "[/i]";
		// Passes the card's master id so the voice controller rebuilds its playable voices for
		// this card.
		m_voiceCtrl.Setup(m_tgtCardData.mstId);
	}

	/// <summary>
	/// Tints every UITexture under base_ according to its object name, and textures with other
	/// names keep their color. For a main-cast characterId of 3, each kira1 child takes
	/// _kira1Color[3], while any non-main-cast card uses index 0.
	/// </summary>
	private void SetRhythmBaseInfoColor(Transform base_)
	{
		int key = 0;
		if (CharacterData.IsMaincast(m_tgtCardData.characterId))
		{
			key = m_tgtCardData.characterId;
		}
		UITexture[] componentsInChildren = base_.GetComponentsInChildren<UITexture>();
		foreach (UITexture uITexture in componentsInChildren)
		{
			switch (uITexture.transform.name)
			{
			case "shadow1":
				uITexture.color = _shadow1Color[key];
				break;
			case "shadow2":
				uITexture.color = _shadow2Color[key];
				break;
			case "kira_light_1":
			case "kira_light_2":
			case "kira_light_3":
			case "kira_light_4":
				uITexture.color = _kiraLightColor[key];
				break;
			case "kira1":
				uITexture.color = _kira1Color[key];
				break;
			case "kira2":
				uITexture.color = _kira2Color[key];
				break;
			}
		}
	}

	/// <summary>
	/// Sets the panel's own color from _baseColor using the same main-cast rule as
	/// SetRhythmBaseInfoColor, then tints the top decoration subtree.
	/// </summary>
	private void OnFinishedLoadTopTex(UITexture tex_)
	{
		if (CharacterData.IsMaincast(m_tgtCardData.characterId))
		{
			tex_.color = _baseColor[m_tgtCardData.characterId];
		}
		else
		{
			tex_.color = _baseColor[0];
		}
		SetRhythmBaseInfoColor(tex_.transform.SafeFind("rhythm_base_info_top_extra"));
	}

	/// <summary>
	/// Same as the top handler, but it tints the bottom decoration subtree.
	/// </summary>
	private void OnFinishedLoadBtmTex(UITexture tex_)
	{
		if (CharacterData.IsMaincast(m_tgtCardData.characterId))
		{
			tex_.color = _baseColor[m_tgtCardData.characterId];
		}
		else
		{
			tex_.color = _baseColor[0];
		}
		SetRhythmBaseInfoColor(tex_.transform.SafeFind("rhythm_base_info_bottom_extra"));
	}

	/// <summary>
	/// Uses only the mstId of the passed object and keeps the entry for that id from the user's
	/// pictorial table, so totalNum and the names come from that table. If the stored value is
	/// null, Open and Close do nothing.
	/// </summary>
	public void SetCardData(CardData data_)
	{
		m_tgtCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[data_.mstId];
	}

	/// <summary>
	/// Runs only when a card is stored and its totalNum is above zero. It activates the object
	/// before calling Setting.
	/// </summary>
	public void Open()
	{
		CardData cardData = m_tgtCardData;
		if (cardData != null && cardData.totalNum > 0)
		{
			base.gameObject.SetActive(true);
			Setting();
			// Set replaces any handler left by a Close that is still running, so a half-finished
			// close will not later deactivate the panel.
			EventDelegate.Set(m_topTw.onFinished, OnFinishedOpen);
			// Each tween is reset, retargeted and then played. Along x, the top slides right by
			// 186 units (-754 to -568) and the bottom slides left by 180 units (570 to 390).
			m_topTw.ResetToBeginning();
			m_topTw.from = new Vector3(-754f, 0f, 0f);
			m_topTw.to = new Vector3(-568f, 0f, 0f);
			m_topTw.PlayForward();
			m_btmTw.ResetToBeginning();
			m_btmTw.from = new Vector3(570f, 0f, 0f);
			m_btmTw.to = new Vector3(390f, 0f, 0f);
			m_btmTw.PlayForward();
		}
	}

	/// <summary>
	/// Clears the top tween's handler so the next tween starts without a leftover callback.
	/// </summary>
	private void OnFinishedOpen()
	{
		m_topTw.onFinished.Clear();
	}

	/// <summary>
	/// Mirrors Open with the same gate and the positions reversed. Setting runs again so the labels
	/// and tints match the stored card.
	/// </summary>
	public void Close()
	{
		if (m_tgtCardData != null && m_tgtCardData.totalNum > 0)
		{
			Setting();
			EventDelegate.Set(m_topTw.onFinished, OnFinishedClose);
			m_topTw.ResetToBeginning();
			m_topTw.from = new Vector3(-568f, 0f, 0f);
			m_topTw.to = new Vector3(-754f, 0f, 0f);
			m_topTw.PlayForward();
			m_btmTw.ResetToBeginning();
			m_btmTw.from = new Vector3(390f, 0f, 0f);
			m_btmTw.to = new Vector3(570f, 0f, 0f);
			m_btmTw.PlayForward();
		}
	}

	/// <summary>
	/// Deactivates the object once the top slide ends. The bottom tween runs for its own duration
	/// and is not waited on.
	/// </summary>
	private void OnFinishedClose()
	{
		m_topTw.onFinished.Clear();
		base.gameObject.SetActive(false);
	}
}
