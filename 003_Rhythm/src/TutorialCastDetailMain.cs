/*
 * Drives the cast detail screen for two companies. The first Init groups character IDs 1 to 12 by
 * company and builds each company component; later calls only switch company. ChangeCompany shows
 * one component and hides the others, with a guard mask up until its textures load and the fade-in
 * ends. m_nowPage is kept in sync two ways: ChangePage pushes a page into the scroll view, and
 * Update adopts the scroll view's page once it is idle.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialCastDetailMain : MonoBehaviour
{
	public class CastDataProf
	{
		public CharacterData m_data;

		public CharacterDataProfileTable.CharacterDataMainProfile m_prof;
	}

	[SerializeField]
	private GameObject[] m_StorySelected;

	[SerializeField]
	private TutorialCastDetailCompanyComponent[] m_CompanyCompnent;

	public TutorialCastSelectController m_controller;

	public GameObject m_guardMask;

	/// <summary>
	/// Icons on the left and right scroll buttons, showing the previous and next cast.
	/// </summary>
	private UISprite[] m_scrollBtnCharaIcon;

	private bool m_prevSpotLightActive;

	private int m_nowPage;

	private CharacterData.COMPANY_TYPE m_nowCompany;

	private TutorialCastDetailCompanyComponent m_nowCompanyCompnent;

	/// <summary>
	/// Set when a page change is adopted, so that the next scroll plays the sound effect once.
	/// </summary>
	private bool m_isSePlay;

	private bool m_isInit;

	public void Init(CharacterData.COMPANY_TYPE type_, int page_)
	{
		// Later calls skip setup and only switch company and page.
		if (m_isInit)
		{
			ChangeCompany(type_, page_);
			return;
		}
		List<CharacterData> characterList = Singleton<UserStatus>.GetInstance().characterList;
		// One list per company. The component array must have the same length, otherwise nothing
		// is built.
		List<CastDataProf>[] array = new List<CastDataProf>[2];
		if (array.Length == m_CompanyCompnent.Length)
		{
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = new List<CastDataProf>();
			}
			// characterList is read at j - 1, so it must hold at least twelve entries ordered by
			// ID.
			for (int j = 1; j < 13; j++)
			{
				CastDataProf castDataProf = new CastDataProf();
				if (Singleton<UserStatus>.GetInstance().characterList != null)
				{
					castDataProf.m_data = characterList[j - 1];
					castDataProf.m_prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)j);
				}
				else
				{
					// Without user data, placeholder character and profile data are built so the
					// pages can still be filled; every counter is set to the ID.
					CharacterData characterData = new CharacterData();
					characterData.characterId = j;
					characterData.eventPoint = j;
					characterData.eventRank = j;
					characterData.lovelyExp = j;
					characterData.lovelyExpMax = j;
					characterData.lovelyExpTotal = j;
					characterData.lovelyLvMax = j;
					characterData.lovelyLvNum = j;
					characterData.presentNum = j;
					castDataProf.m_data = characterData;
					CharacterDataProfileTable.CharacterDataMainProfile characterDataMainProfile = new CharacterDataProfileTable.CharacterDataMainProfile();
					characterDataMainProfile.furigana = "ローカルテスト";
					characterDataMainProfile.cv = "ローカルテスト";
					characterDataMainProfile.birthday = "ローカルテスト";
					characterDataMainProfile.constellation = "ローカルテスト";
					characterDataMainProfile.bloodtype = CharacterDataProfileTable.BLOOD_TYPE.NONE;
					characterDataMainProfile.hometown = "ローカルテスト";
					characterDataMainProfile.height = 0;
					characterDataMainProfile.weight = 0;
					characterDataMainProfile.favorite = "ローカルテスト";
					characterDataMainProfile.hate = "ローカルテスト";
					castDataProf.m_prof = characterDataMainProfile;
				}
				// The company type minus one picks the list, so the casts within a company keep
				// ascending ID order.
				array[(int)CharacterData.GetCompanyType(j) - 1].Add(castDataProf);
			}
			for (int k = 0; k < array.Length; k++)
			{
				m_CompanyCompnent[k].Init(array[k].ToArray());
			}
		}
		else
		{
			Debug.LogError("カンパニーの数とCompanyComponentの数が一致しません");
			return;
		}
		m_scrollBtnCharaIcon = new UISprite[2];
		m_scrollBtnCharaIcon[0] = base.transform.SafeFind("GUIPanel/AllowBtnCharaL/Image/CharaIcon").GetSafeComponent<UISprite>();
		m_scrollBtnCharaIcon[1] = base.transform.SafeFind("GUIPanel/AllowBtnCharaR/Image/CharaIcon").GetSafeComponent<UISprite>();
		m_nowPage = 0;
		ChangeCompany(type_, page_);
		// These flags are set after ChangeCompany; m_isInit sends later Init calls down the short
		// path.
		m_prevSpotLightActive = false;
		m_isSePlay = true;
		m_isInit = true;
	}

	public int GetNowPage()
	{
		return m_nowPage;
	}

	public CharacterData.COMPANY_TYPE GetNowCompany()
	{
		return m_nowCompany;
	}

	public void ChangePage(int page_)
	{
		// A request for the current page is ignored. ChangeCompany sets m_nowPage to -1 so that
		// this check does not block it.
		if (page_ == m_nowPage)
		{
			return;
		}
		m_nowPage = page_;
		m_nowCompanyCompnent.SetPageNo(page_);
		SetActivePagePoint(m_nowPage);
		m_nowCompanyCompnent.CardChangeNoEffect(page_);
		// Neighbours wrap around. With six casts, page 0 gives left 5 and right 1, and page 5
		// gives left 4 and right 0.
		int num = ((m_nowPage - 1 >= 0) ? (m_nowPage - 1) : (m_nowCompanyCompnent.GetCastMax() - 1));
		int num2 = ((m_nowPage + 1 < m_nowCompanyCompnent.GetCastMax()) ? (m_nowPage + 1) : 0);
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[0], m_nowCompanyCompnent.GetScrollIconName(num));
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[1], m_nowCompanyCompnent.GetScrollIconName(num2));
	}

	private void CheckPageChange()
	{
		// Runs only while the scroll view is idle, so it picks up the page the view settled on
		// after a swipe or button scroll.
		if (m_nowCompanyCompnent.GetPageNo() == m_nowPage)
		{
			return;
		}
		m_isSePlay = true;
		m_nowPage = m_nowCompanyCompnent.GetPageNo();
		SetActivePagePoint(m_nowPage);
		// Unlike ChangePage, this uses the card flip effect and does not set the scroll view's
		// page, since the scroll view is the source.
		m_nowCompanyCompnent.CardChange(m_nowPage);
		int num = ((m_nowPage - 1 >= 0) ? (m_nowPage - 1) : (m_nowCompanyCompnent.GetCastMax() - 1));
		int num2 = ((m_nowPage + 1 < m_nowCompanyCompnent.GetCastMax()) ? (m_nowPage + 1) : 0);
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[0], m_nowCompanyCompnent.GetScrollIconName(num));
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUI(m_scrollBtnCharaIcon[1], m_nowCompanyCompnent.GetScrollIconName(num2));
	}

	private void SetActivePagePoint(int index_)
	{
		UISprite[] pagePositionSpriteList = m_nowCompanyCompnent.GetPagePositionSpriteList();
		for (int i = 0; i < pagePositionSpriteList.Length; i++)
		{
			if (i == index_)
			{
				// The current marker is shown at full size and all others at 0.7.
				pagePositionSpriteList[i].transform.localScale = new Vector3(1f, 1f, 1f);
			}
			else
			{
				pagePositionSpriteList[i].transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			}
		}
	}

	public void ChangeCompany(CharacterData.COMPANY_TYPE company_, int page_ = 0)
	{
		// The mask blocks input until the fade-in started by activatedAction finishes.
		m_guardMask.SetActive(value: true);
		if (company_ <= CharacterData.COMPANY_TYPE.NONE || company_ >= CharacterData.COMPANY_TYPE.MAX)
		{
			Debug.LogError("存在しないグループ" + company_ + "に変更しようとしました");
			return;
		}
		// Valid companies lie strictly between NONE and MAX, and subtracting one gives the index
		// into both arrays.
		int num = (int)(company_ - 1);
		m_nowCompany = company_;
		m_nowCompanyCompnent = m_CompanyCompnent[num];
		// activatedAction runs once all of this company's card textures have loaded.
		m_nowCompanyCompnent.Activate(activatedAction);
		m_StorySelected[num].SetActive(value: true);
		for (int i = 0; i < m_CompanyCompnent.Length; i++)
		{
			if (i != num)
			{
				m_CompanyCompnent[i].Deactivate();
				m_StorySelected[i].SetActive(value: false);
			}
		}
		// Forces ChangePage to refresh even when page_ equals the old page.
		m_nowPage = -1;
		ChangePage(page_);
	}

	public void activatedAction()
	{
		m_controller.GetFadeCtrl().In(OnFinishedFadeIn, 0f);
	}

	private void OnFinishedFadeIn()
	{
		m_guardMask.SetActive(value: false);
	}

	public void PageScrollNext()
	{
		m_nowCompanyCompnent.PageScrollNext();
	}

	public void PageScrollBack()
	{
		m_nowCompanyCompnent.PageScrollBack();
	}

	private void Update()
	{
		// While the scroll view moves, the sound plays once per scroll. When it stops, the page is
		// checked, and a change sets m_isSePlay again.
		if (!m_nowCompanyCompnent.IsWorking())
		{
			CheckPageChange();
		}
		else if (m_isSePlay)
		{
			Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE, false);
			m_isSePlay = false;
		}
	}
}
