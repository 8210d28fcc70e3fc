/*
 * Runs a dialog where the player picks which awakening state of a card is displayed. Awake wraps
 * each Transform in m_selectBtnObjs in a SelectButton, using its index as the AWAKE_STATE, and
 * wires its click to SetSelectShowType. OpenDialog must run after Awake: it stores the controller
 * and card, places the button row, marks the current choice and opens the SimpleDialogCtrl. Each
 * choice refreshes every button and stores a show type, read through SelectShowType. Confirming
 * only changes the controller's mode.
 */
using System;
using UnityEngine;

public class CardShowTypeDialogCtrl : MonoBehaviour
{
	/// <summary>
	/// Wraps one selectable slot. The slot must have CharaIcon, DummyIcon, SelectFrame and
	/// SelectBtn children, with ButtonImage under SelectBtn, and these are looked up once here.
	/// </summary>
	private class SelectButton
	{
		public Transform m_root;

		public UITexture m_charaIcon;

		public UISprite m_dummyIcon;

		public UISprite m_selectFrame;

		public UIButtonCustom m_button;

		public UISprite m_buttonImage;

		public CardData.AWAKE_STATE m_awakeState;

		public SelectButton(CardShowTypeDialogCtrl dialogCtrl, Transform root, CardData.AWAKE_STATE awakeState)
		{
			m_root = root;
			m_charaIcon = m_root.FindChild("CharaIcon").GetSafeComponent<UITexture>();
			m_dummyIcon = m_root.FindChild("DummyIcon").GetSafeComponent<UISprite>();
			m_selectFrame = m_root.FindChild("SelectFrame").GetSafeComponent<UISprite>();
			m_button = m_root.FindChild("SelectBtn").GetSafeComponent<UIButtonCustom>();
			m_buttonImage = m_button.transform.FindChild("ButtonImage").GetSafeComponent<UISprite>();
			m_awakeState = awakeState;
			// The delegate binds SetSelectShowType by name, and its first parameter is given a
			// fixed AwakeStateParameter so each click passes this slot's state. Renaming that
			// method or changing its parameter breaks the binding.
			EventDelegate eventDelegate = new EventDelegate(dialogCtrl, "SetSelectShowType");
			EventDelegate.Parameter parameter = eventDelegate.parameters[0];
			parameter.obj = new AwakeStateParameter(m_awakeState);
			m_button.onClick.Add(eventDelegate);
		}

		public void Set(CardData cardData, bool isSelect)
		{
			// States the card has reached show the pictorial icon when a master id resolves, and
			// otherwise the slot is hidden. An unreached state shows a grey, disabled placeholder
			// only for IsRevol cards, and in every other case the slot is hidden.
			if (m_awakeState <= cardData.AwakeState)
			{
				int cardMasterIdFromAwakeState = CardShowTypeDialogCtrl.GetCardMasterIdFromAwakeState(cardData, this.m_awakeState);
				if (cardMasterIdFromAwakeState > 0)
				{
					CardData cardPictorial = Singleton<UserStatus>.GetInstance().GetCardPictorial(cardMasterIdFromAwakeState);
					if (cardPictorial != null)
					{
						// The icon stays disabled while its texture loads, and OnFinishedLoadTex
						// turns it back on.
						this.m_charaIcon.enabled = false;
						new TextureAssetCallBack(ref this.m_charaIcon, cardPictorial.fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
					}
					else
					{
						Debug.LogError(string.Empty + "No CardPictorialData Exist. ID:" + cardMasterIdFromAwakeState);
					}
					this.m_charaIcon.gameObject.SetActive(true);
					this.m_dummyIcon.gameObject.SetActive(false);
					this.m_button.enabled = true;
					this.m_buttonImage.color = new Color32(byte.MaxValue, byte.MaxValue, byte.MaxValue, byte.MaxValue);
					this.m_selectFrame.gameObject.SetActive(isSelect);
					this.m_root.gameObject.SetActive(true);
				}
				else
				{
					this.m_root.gameObject.SetActive(false);
				}
			}
			else if (cardData.IsRevol)
			{
				this.m_charaIcon.gameObject.SetActive(false);
				this.m_dummyIcon.gameObject.SetActive(true);
				this.m_selectFrame.gameObject.SetActive(false);
				this.m_button.enabled = false;
				this.m_buttonImage.color = new Color32(197, 197, 197, byte.MaxValue);
				this.m_root.gameObject.SetActive(true);
			}
			else
			{
				this.m_root.gameObject.SetActive(false);
			}
		}

		public void OnFinishedLoadTex(UITexture tex_)
		{
			Transform transform = tex_.transform.FindChild("LoadingIcon");
			if (transform != null)
			{
				transform.gameObject.SetActive(false);
			}
			if (this.m_charaIcon != null)
			{
				this.m_charaIcon.enabled = true;
			}
		}
	}

	/// <summary>
	/// Derives from UnityEngine.Object so that it fits the obj field of an event delegate
	/// parameter.
	/// </summary>
	public class AwakeStateParameter : UnityEngine.Object
	{
		private readonly CardData.AWAKE_STATE m_state;

		public CardData.AWAKE_STATE AwakeState
		{
			get
			{
				return this.m_state;
			}
		}

		public AwakeStateParameter(CardData.AWAKE_STATE state)
		{
			this.m_state = state;
		}
	}

	public SimpleDialogCtrl m_dialog;

	public Transform m_selectBtnRoot;

	/// <summary>
	/// Slot i becomes AWAKE_STATE i in Awake, so the order assigned here must follow that enum.
	/// </summary>
	public Transform[] m_selectBtnObjs = new Transform[3];

	public CardData m_cardData;

	private CardMainController m_Controller;

	private int m_selectShowType;

	private CardShowTypeDialogCtrl.SelectButton[] m_selectBtns = new CardShowTypeDialogCtrl.SelectButton[3];

	public int SelectShowType
	{
		get
		{
			return this.m_selectShowType;
		}
	}

	private void Awake()
	{
		for (int i = 0; i < this.m_selectBtns.Length; i++)
		{
			this.m_selectBtns[i] = new CardShowTypeDialogCtrl.SelectButton(this, this.m_selectBtnObjs[i], (CardData.AWAKE_STATE)i);
		}
	}

	public void OpenDialog(CardMainController controller, CardData _data)
	{
		this.m_Controller = controller;
		this.m_cardData = _data;
		this.m_selectShowType = _data.showType;
		// Revol cards shift the row 80 units further left, from -100 to -180.
		if (this.m_cardData.IsRevol || this.m_cardData.AwakeState == CardData.AWAKE_STATE.REVOL)
		{
			this.m_selectBtnRoot.localPosition = new Vector3(-180f, 30f, 0f);
		}
		else
		{
			this.m_selectBtnRoot.localPosition = new Vector3(-100f, 30f, 0f);
		}
		// Selecting ShowAwakeState also recomputes m_selectShowType, which replaces the showType
		// value stored just above.
		this.SetSelectShowType(new CardShowTypeDialogCtrl.AwakeStateParameter(this.m_cardData.ShowAwakeState));
		this.m_dialog.Open("キャスト表示切替", "ミュージカル等で表示したい状態を選択してください。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), true, new SimpleDialogCtrl.Callback(this.DecideButtonCallback), null, new Vector2?(new Vector2(680f, 480f)));
	}

	private void DecideButtonCallback(int idx)
	{
		// Only button index 1 changes the controller mode, and any other index closes without
		// effect.
		if (idx == 1)
		{
			this.m_Controller.Mode = CardMainController.MODE.SPECIAL_SHOW_ON;
		}
	}

	private int GetShowType(CardData.AWAKE_STATE awakeState)
	{
		// For example a card with awake 2 gives 2 when state 0 is picked and 0 when state 2 is
		// picked.
		return this.m_cardData.awake - (int)awakeState;
	}

	public static int GetCardMasterIdFromAwakeState(CardData cardData, CardData.AWAKE_STATE awakeState)
	{
		// Returns 0 when a lookup fails or the state matches no case, and Set hides the slot on 0.
		// NONE uses awakeOriginalId directly, while AWAKE and REVOL look up rows keyed by
		// awakeOriginalId.
		int result = 0;
		switch (awakeState)
		{
		case CardData.AWAKE_STATE.NONE:
			result = cardData.awakeOriginalId;
			break;
		case CardData.AWAKE_STATE.AWAKE:
		{
			MasterData.CardMst cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst(cardData.awakeOriginalId);
			if (cardMst != null)
			{
				result = cardMst.awaking_id;
			}
			break;
		}
		case CardData.AWAKE_STATE.REVOL:
		{
			MasterData.CardRevolMst cardRevolMst = Singleton<MasterStatus>.GetInstance().GetCardRevolMst(cardData.awakeOriginalId);
			if (cardRevolMst != null)
			{
				result = cardRevolMst.revol_card_mst_id;
			}
			break;
		}
		}
		return result;
	}

	public void SetSelectShowType(CardShowTypeDialogCtrl.AwakeStateParameter param)
	{
		for (int i = 0; i < this.m_selectBtns.Length; i++)
		{
			// Every button is refreshed, and only the one whose state equals the parameter's state
			// gets its selection frame.
			this.m_selectBtns[i].Set(this.m_cardData, this.m_selectBtns[i].m_awakeState == param.AwakeState);
		}
		this.m_selectShowType = this.GetShowType(param.AwakeState);
	}
}
