/*
 * Manages one company's cast pages in the cast detail tutorial. Init builds a CastDataDetail for
 * each cast, which fills that page's profile labels and picks the card texture and icon sprite
 * names for the character. Activate starts every card texture load and shows the views.
 * LoadCallBack counts the finished loads and runs the caller's action after the last one. Page and
 * card changes are passed straight to ScrollViewLoopCtrl and CardFlipCtrl.
 */
using System;
using UnityEngine;

public class TutorialCastDetailCompanyComponent : MonoBehaviour
{
	/// <summary>
	/// Per-character page data. The three static tables below are indexed directly by characterId:
	/// entry 0 is empty and entries 1 to 12 line up with the ID, so all three tables must be
	/// extended in the same order.
	/// </summary>
	public class CastDataDetail
	{
		private static string[] CardTextureNameList = new string[13]
		{
			string.Empty,
			"card_l_20001",
			"card_l_20019",
			"card_l_20037",
			"card_l_20055",
			"card_l_20073",
			"card_l_20091",
			"card_l_20109",
			"card_l_20195",
			"card_l_20197",
			"card_l_20199",
			"card_l_20201",
			"card_l_20203"
		};

		private static string[] ScrollBtnCharaIconName = new string[13]
		{
			string.Empty,
			"charaprof_next_kyo",
			"charaprof_next_iori",
			"charaprof_next_sousei",
			"charaprof_next_hinata",
			"charaprof_next_takuto",
			"charaprof_next_amane",
			"charaprof_next_subaru",
			"charaprof_next_ryosuke",
			"charaprof_next_takuma",
			"charaprof_next_yutaro",
			"charaprof_next_rei",
			"charaprof_next_gaku"
		};

		private static string[] PagePositionCharaIconName = new string[13]
		{
			string.Empty,
			"charaprof_marker_kyo",
			"charaprof_marker_iori",
			"charaprof_marker_sousei",
			"charaprof_marker_hinata",
			"charaprof_marker_takuto",
			"charaprof_marker_amane",
			"charaprof_marker_subaru",
			"charaprof_marker_ryosuke",
			"charaprof_marker_takuma",
			"charaprof_marker_yutaro",
			"charaprof_marker_rei",
			"charaprof_marker_gaku"
		};

		private int m_id;

		private UITexture m_cardTex;

		private string m_cardTextureName;

		private string m_scrollBtnCharaIconName;

		private string m_pagePositionCharaIconName;

		public string ScrollBtnCharaSpriteName => m_scrollBtnCharaIconName;

		public CastDataDetail(CharacterData data_, CharacterDataProfileTable.CharacterDataMainProfile prof_, UITexture tex_, Transform profFlame_)
		{
			// Only main-cast IDs may index the tables. For any other ID the error is logged and
			// the object keeps its default fields, so its names stay null.
			if (!CharacterData.IsMaincast(data_.characterId))
			{
				Debug.LogError("メインキャラでないCharacterIDでのCastDataDetailは作成できません。");
				return;
			}
			m_id = data_.characterId;
			m_cardTex = tex_;
			m_cardTextureName = CardTextureNameList[m_id];
			m_scrollBtnCharaIconName = ScrollBtnCharaIconName[m_id];
			m_pagePositionCharaIconName = PagePositionCharaIconName[m_id];
			// profFlame_ is this character's page in the scroll view. Every label sits under
			// ProfileInfoBase at <Field>Base/TitleSpr/TextLabel, and the first line joins name,
			// furigana and prof_.cv.
			Transform transform = profFlame_.SafeFind("ProfileInfoBase");
			transform.SafeFind("NameBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = data_.name + "（" + prof_.furigana + "）／CV." + prof_.cv;
			transform.SafeFind("BirthBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.birthday;
			transform.SafeFind("ConstellationBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.constellation;
			transform.SafeFind("BloodGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.BloodTypeString;
			transform.SafeFind("HomeGroupBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.hometown;
			transform.SafeFind("HeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.HeightString;
			transform.SafeFind("WeightBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.WeightString;
			transform.SafeFind("FavoriteBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.favorite;
			transform.SafeFind("HateBase/TitleSpr/TextLabel").GetSafeComponent<UILabel>().text = prof_.hate;
		}

		public void LoadTexture(TextureAssetCallBack.CallBack callback_)
		{
			// The card texture field is passed by ref with the name chosen in the constructor, and
			// callback_ is handed on so the owner can count finished loads.
			new TextureAssetCallBack(ref m_cardTex, m_cardTextureName, callback_);
		}
	}

	/// <summary>
	/// One entry per page, in the order given to Init.
	/// </summary>
	private CastDataDetail[] m_castDataList;

	public ScrollViewLoopCtrl m_scrollPanel;

	public Transform m_cardBaseList;

	private CardFlipCtrl m_cardFlipCtrl;

	public PagePositionFrameCtrl m_pagePositionCtrl;

	private int m_loadCount;

	private Action m_loadedAction;

	public void Init(TutorialCastDetailMain.CastDataProf[] profDataList_)
	{
		// Element i becomes page i: it is bound to Card_i under m_cardBaseList and to
		// ContaintsBase i/Containts i in the scroll view, so those children must exist for every
		// index.
		int num = profDataList_.Length;
		m_castDataList = new CastDataDetail[num];
		for (int i = 0; i < num; i++)
		{
			UITexture tex_ = m_cardBaseList.SafeFind("Card_" + i).GetSafeComponent<UITexture>();
			m_castDataList[i] = new CastDataDetail(profDataList_[i].m_data, profDataList_[i].m_prof, tex_, m_scrollPanel.transform.SafeFind("ContaintsBase" + i + "/Containts" + i));
		}
		m_loadCount = 0;
		m_cardFlipCtrl = m_cardBaseList.GetSafeComponent<CardFlipCtrl>();
		// The number of page markers follows the cast count, and the scroll view starts on page 0.
		m_pagePositionCtrl.Setting(num);
		m_scrollPanel.Init(0);
	}

	public void Activate(Action callback_)
	{
		// The counter is reset so that a repeated Activate counts its loads from zero.
		m_loadCount = 0;
		m_loadedAction = callback_;
		for (int i = 0; i < m_castDataList.Length; i++)
		{
			m_castDataList[i].LoadTexture(LoadCallBack);
		}
		// The views are shown at once while textures are still loading; only m_loadedAction waits
		// for the loads.
		m_scrollPanel.gameObject.SetActive(value: true);
		m_pagePositionCtrl.gameObject.SetActive(value: true);
		m_cardBaseList.gameObject.SetActive(value: true);
	}

	private void LoadCallBack(UITexture tex_)
	{
		m_loadCount++;
		// Fires on the callback that reaches the cast count, for example the sixth of six. With an
		// empty list no load starts and the action never runs.
		if (m_loadCount >= m_castDataList.Length)
		{
			m_loadCount = 0;
			m_loadedAction();
		}
	}

	public void Deactivate()
	{
		m_scrollPanel.gameObject.SetActive(value: false);
		m_pagePositionCtrl.gameObject.SetActive(value: false);
		m_cardBaseList.gameObject.SetActive(value: false);
	}

	public void CardChange(int page_)
	{
		m_cardFlipCtrl.Change(page_);
	}

	public void CardChangeNoEffect(int page_)
	{
		m_cardFlipCtrl.ChangeNoEffect(page_);
	}

	public int GetCastMax()
	{
		return m_castDataList.Length;
	}

	public string GetScrollIconName(int index_)
	{
		return m_castDataList[index_].ScrollBtnCharaSpriteName;
	}

	public void SetPageNo(int page_)
	{
		m_scrollPanel.SetPageNo(page_);
	}

	public int GetPageNo()
	{
		return m_scrollPanel.GetPageNo();
	}

	public void PageScrollNext()
	{
		m_scrollPanel.OnClickPageScrollNext();
	}

	public void PageScrollBack()
	{
		m_scrollPanel.OnClickPageScrollBack();
	}

	/// <summary>
	/// True while the scroll view is moving. The owner reads the page number only when this is
	/// false.
	/// </summary>
	public bool IsWorking()
	{
		return m_scrollPanel.IsWorking();
	}

	public UISprite[] GetPagePositionSpriteList()
	{
		return m_pagePositionCtrl.GetSpriteList();
	}
}
