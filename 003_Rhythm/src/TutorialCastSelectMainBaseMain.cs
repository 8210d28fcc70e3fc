/*
 * Switches one tutorial cast screen between its select view and its detail view. Each switch reads
 * the current company and page from the view being left and hands them to the other, so both views
 * stay on the same character. It also maps company and page to one character number.
 */
using UnityEngine;

public class TutorialCastSelectMainBaseMain : MonoBehaviour 
{
    //====================================
    // public function
    //====================================
    void Awake()
    {
        m_selectMain = transform.SafeFind("SelectMain").GetSafeComponent<TutorialCastSelectMain>();
        m_detailMain = transform.SafeFind("DetailMain").GetSafeComponent<TutorialCastDetailMain>();
    }

    public void ChangeDispDetail()
    {
        // The select view's character is destroyed before the view is hidden. Page and group are
        // read afterwards, from the now inactive select view.
        m_selectMain.DestroyChara();
        m_selectMain.transform.gameObject.SetActive(false);
        m_detailMain.transform.gameObject.SetActive(true);
        int next_no = m_selectMain.GetNowPage();
        CharacterData.COMPANY_TYPE type = m_selectMain.GetNowGroup();

        m_detailMain.Init(type, next_no);
    }

    public void ChangeDispSelect()
    {
        m_detailMain.transform.gameObject.SetActive(false);
        m_selectMain.transform.gameObject.SetActive(true);
        int next_no = m_detailMain.GetNowPage();
        CharacterData.COMPANY_TYPE type = m_detailMain.GetNowCompany();
        // Carries the detail view's company and page back, so the select view opens on the same
        // character.
        m_selectMain.ChangeCompany(type, next_no);
    }

    public void DispGroupSelect()
    {
        m_detailMain.transform.gameObject.SetActive(false);
        m_selectMain.transform.gameObject.SetActive(true);
        m_selectMain.DispSelectCompany();
    }

    public void ChangeDetailGroup(CharacterData.COMPANY_TYPE type_)
    {
        // Switching company from either view always starts at page 0.
        m_detailMain.ChangeCompany(type_, 0);
    }

    public void ChangeSelectGroup(CharacterData.COMPANY_TYPE type_)
    {
        m_selectMain.ChangeCompany(type_, 0);
    }

    /// <summary>
    /// Maps company and page to one character number: DORVANIX pages count from 0, GENESIS pages
    /// are offset by 7, so GENESIS page 2 gives 9. Any other company gives -1.
    /// </summary>
    public int GetDetailCharNumNow()
    {
        switch (m_detailMain.GetNowCompany())
        {
            case CharacterData.COMPANY_TYPE.DORVANIX:
                return m_detailMain.GetNowPage();
            case CharacterData.COMPANY_TYPE.GENESIS:
                return m_detailMain.GetNowPage() + 7;
            default:
                return -1;
        }
    }
    
    /// <summary>
    /// Same company-to-number mapping as GetDetailCharNumNow, but read from the select view.
    /// </summary>
    public int GetSelectCharNumNow()
    {
        switch (m_selectMain.GetNowGroup())
        {
            case CharacterData.COMPANY_TYPE.DORVANIX:
                return m_selectMain.GetNowPage();
            case CharacterData.COMPANY_TYPE.GENESIS:
                return m_selectMain.GetNowPage() + 7;
            default:
                return -1;
        }
    }

    public void DestroyModel()
    {
        m_selectMain.DestroyModel();
    }

    public CharacterData.COMPANY_TYPE GetSelectGroup()
    {
        return m_selectMain.GetNowGroup();
    }

    public CharacterData.COMPANY_TYPE GetDetailGroup()
    {
        return m_detailMain.GetNowCompany();
    }


    //====================================
    // private variable
    //====================================
    private TutorialCastSelectMain m_selectMain;             
    private TutorialCastDetailMain m_detailMain;             
}
