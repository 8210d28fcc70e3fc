using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Deck list of the cast menu and of the song's cast selection: one CardDeckFrame per deck of the
/// user, side by side, paged with the arrows. In the cast menu its buttons ask the controller for
/// the deck edits; DeckSelectIndex is the deck shown, RequestIndex the deck an edit is for and
/// CardSelectIndex the slot pressed in it. The song's cast selection has no controller and only
/// shows the decks.
/// </summary>
public class DeckMainListBase : MonoBehaviour, DeckMainListBaseInterface, CardThumbnailInterface
{
	private const float FRAME_WIDTH = 1136f;

	public CardMainController Controller;
	public GameObject DeckFramePrefab;
	public Transform DeckFrameParent;
	public GameObject CardDetailDispPrefab;
	public GameObject BtnArrowLeft;
	public GameObject BtnArrowRight;

	public List<GameObject> cardDeckFrameList = new List<GameObject>();

	/// <summary>
	/// Open card detail, or null (also once the detail has destroyed itself).
	/// </summary>
	public GameObject mCardDetailDisp;

	private int kIndex;
	private int kRequestIndex;
	private int kCardSelectIndex;
	private string mChangeDeckName;
	private DeckData.AUTO kDeckAutoType = DeckData.AUTO.MAXIMAM;

	/// <summary>
	/// Deck to open the list on; setting it also shows that deck.
	/// </summary>
	public int startKIndex
	{
		get { return kIndex; }
		set { kIndex = value; RenewPosition(); }
	}

	public int DeckSelectIndex { get { return kIndex; } }
	public int RequestIndex { get { return kRequestIndex; } }
	public int CardSelectIndex { get { return kCardSelectIndex; } }
	public string ChangeDeckName { get { return mChangeDeckName; } }
	public DeckData.AUTO SelectDeckAutoType { get { return kDeckAutoType; } }

	private void OnEnable()
	{
		if (Controller != null && cardDeckFrameList.Count == 0)
		{
			UpdateDeckFrameAll();
		}
	}

	/// <summary>
	/// Builds the frames for the song's cast selection.
	/// </summary>
	public void SetupByRhythm()
	{
		Controller = null;
		CreateDeckFrameAll();
	}

	/// <summary>
	/// Rebuilds every frame when the number of decks changed, else refills each.
	/// </summary>
	public void UpdateDeckFrameAll()
	{
		List<DeckData> decks = Singleton<UserStatus>.GetInstance().playerDecks;
		if (cardDeckFrameList.Count != decks.Count)
		{
			CreateDeckFrameAll();
			return;
		}
		for (int i = 0; i < decks.Count; i++)
		{
			UpdateDeckFrame(i);
		}
	}

	public void UpdateDeckFrame(int _index)
	{
		CardDeckFrame frame = cardDeckFrameList[_index].GetComponent<CardDeckFrame>();
		frame.Reset();
		frame.Init(Singleton<UserStatus>.GetInstance().playerDecks[_index], CardDeckFrame.TYPE.SELECT);
	}

	public void UpdateDeckStatus(int _index)
	{
		CardDeckFrame frame = cardDeckFrameList[_index].GetComponent<CardDeckFrame>();
		frame.UpdateDeckStatus(Singleton<UserStatus>.GetInstance().playerDecks[_index]);
	}

	private void CreateDeckFrameAll()
	{
		foreach (GameObject obj in cardDeckFrameList)
		{
			Destroy(obj);
		}
		cardDeckFrameList.Clear();
		List<DeckData> decks = Singleton<UserStatus>.GetInstance().playerDecks;
		for (int i = 0; i < decks.Count; i++)
		{
			GameObject obj = (GameObject)Instantiate(DeckFramePrefab);
			obj.name = i.ToString();
			obj.transform.parent = DeckFrameParent;
			obj.transform.localScale = Vector3.one;
			obj.SetActive(true);
			CardDeckFrame frame = obj.GetComponent<CardDeckFrame>();
			frame.SetCardMainController(Controller);
			frame.SetDeckMainListBase(this);
			if (Controller != null)
			{
				frame.SetDialogCtrl(Controller.dialogCtrl);
			}
			frame.SetCardThumbnailInterface(this);
			frame.Init(decks[i], CardDeckFrame.TYPE.SELECT);
			cardDeckFrameList.Add(obj);
		}
		kIndex = Mathf.Clamp(kIndex, 0, Mathf.Max(decks.Count - 1, 0));
		RenewPosition();
	}

	/// <summary>
	/// Deck i sits one frame width to the right of deck i - 1, with the shown deck in the middle.
	/// </summary>
	private void RenewPosition()
	{
		for (int i = 0; i < cardDeckFrameList.Count; i++)
		{
			cardDeckFrameList[i].transform.localPosition = new Vector3(FRAME_WIDTH * (i - kIndex), 0f, 0f);
		}
		if (BtnArrowLeft != null)
		{
			BtnArrowLeft.SetActive(cardDeckFrameList.Count > 1);
		}
		if (BtnArrowRight != null)
		{
			BtnArrowRight.SetActive(cardDeckFrameList.Count > 1);
		}
	}

	/// <summary>
	/// The arrows page through the decks and wrap at either end.
	/// </summary>
	public void OnClickArrowLeft()
	{
		ChangeIndex(kIndex - 1);
	}

	public void OnClickArrowRight()
	{
		ChangeIndex(kIndex + 1);
	}

	private void ChangeIndex(int _index)
	{
		int count = cardDeckFrameList.Count;
		if (count == 0)
		{
			return;
		}
		kIndex = (_index + count) % count;
		RenewPosition();
		cardDeckFrameList[kIndex].GetComponent<CardDeckFrame>().OnCurrentMine();
	}

	//---------------------------------------------------------------------
	// Buttons of the shown deck (cast menu only).

	public void OnClickCastingMultiple() { RequestMode(CardMainController.MODE.DECK_CASTING_MULTIPLE); }
	public void OnClickPosition() { RequestMode(CardMainController.MODE.DECK_POSITION_CHENGE); }
	public void OnClickAuto() { RequestMode(CardMainController.MODE.DECK_AUTO_SELECT); }
	public void OnClickMaster() { RequestMode(CardMainController.MODE.DECK_MASTER); }
	public void OnClickReset() { RequestMode(CardMainController.MODE.DECK_RESET); }

	public void OnClickDeckDispType()
	{
		cardDeckFrameList[kIndex].GetComponent<CardDeckFrame>().ChangeDeckDispType();
	}

	private void RequestMode(CardMainController.MODE _mode)
	{
		if (Controller == null)
		{
			return;
		}
		kRequestIndex = kIndex;
		Controller.Mode = _mode;
	}

	//---------------------------------------------------------------------
	// DeckMainListBaseInterface

	public void onPressOpenDeckRename(CardDeckFrame _frame, string _name)
	{
		kIndex = cardDeckFrameList.IndexOf(_frame.gameObject);
		mChangeDeckName = _name;
		RequestMode(CardMainController.MODE.DECK_NAME_CHENGE);
	}

	//---------------------------------------------------------------------
	// CardThumbnailInterface

	/// <summary>
	/// Pressing a slot of the shown deck opens the cast list to replace that slot.
	/// </summary>
	public bool onPressCardThumbnail(int _idx, CardData _data)
	{
		if (Controller == null)
		{
			return false;
		}
		kCardSelectIndex = _idx;
		RequestMode(CardMainController.MODE.DECK_CASTING_OTHER);
		return true;
	}

	public bool onHoldCardThumbnail(int _idx, CardData _data)
	{
		if (_data == null || mCardDetailDisp != null)
		{
			return false;
		}
		mCardDetailDisp = (GameObject)Instantiate(CardDetailDispPrefab);
		CardDetailDisp disp = mCardDetailDisp.GetComponent<CardDetailDisp>();
		disp.Init(CardDetailDisp.DetailType.DEFAULT);
		disp.Setting(_data, null);
		mCardDetailDisp.SetActive(true);
		return true;
	}
}
