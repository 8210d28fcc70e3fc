/*
 * Looks up and caches the widgets, textures, buttons and GameObjects of one NGUI hierarchy so that
 * other code can drive them through public fields without repeated searches. All of the work
 * happens in the constructor, which walks fixed slash-separated child paths from the root
 * Transform it is given. It fills one set of parallel arrays per scrolling background slot, and
 * five-slot arrays for the top bar, the bottom bar and the part panels. It finishes by saving the
 * starting local positions of the bar slots. Some lookups start from a component found earlier, so
 * statement order matters.
 */
using UnityEngine;

namespace Rhythm
{
    /// <summary>
    /// Declared without an access modifier, so it is internal to its assembly. It has no base
    /// class, so it is created with new around an existing root Transform rather than attached as a
    /// component.
    /// </summary>
    class SelRhythmMusical
    {
        /// <summary>
        /// Transform of the scroll view's _Container node. The same node is cached as a UIWidget in
        /// m_ContainerBgGroup, and m_UICenterOnChild is read from it.
        /// </summary>
        public Transform m_ActiveBgContainer;
        /// <summary>
        /// Transform of the _SubContainer sibling of m_ActiveBgContainer under the same scroll
        /// view.
        /// </summary>
        public Transform m_InactiveBgContainer;
        /// <summary>
        /// Arrays m_ContainerBg, m_TextureJacket, m_TextureMusicLabel and m_LoadingIcon are
        /// parallel: index i in all four refers to node ContainerBg{i} and its children. Their
        /// length comes from MAX_DISP_DATA, and the constructor fills every entry.
        /// </summary>
        public UIWidget[] m_ContainerBg = new UIWidget[SelRhythmMusicalController.MAX_DISP_DATA];
        /// <summary>
        /// Jacket texture found directly under the background widget at the same index.
        /// </summary>
        public UITexture[] m_TextureJacket = new UITexture[SelRhythmMusicalController.MAX_DISP_DATA];
        public UITexture[] m_TextureMusicLabel = new UITexture[SelRhythmMusicalController.MAX_DISP_DATA];
        /// <summary>
        /// Each loading icon is a child of the jacket texture at the same index, not of the
        /// background itself.
        /// </summary>
        public GameObject[] m_LoadingIcon = new GameObject[SelRhythmMusicalController.MAX_DISP_DATA];

        public UISprite m_SpriteAwBase;
        public UIWidget m_ContainerSelector;
        public UIScrollView m_ContainerScrollView;
        public UIWidget m_ContainerBgGroup;
        /// <summary>
        /// Both dummy textures sit under ContainerSelector/TextureJacketDummy, outside the scroll
        /// view that holds the per-slot jackets.
        /// </summary>
        public UITexture m_TextureJacketDummy;
        public UITexture m_TextureMusicLabelDummy;
        public UIWidget m_ContainerMenuBar;
        public UIWidget m_ContainerBottomBar;
        /// <summary>
        /// Five bottom-bar slots ContainerB0 to ContainerB4. m_LabelSubBarTitleB and
        /// m_SpriteSubBarOptionB use the same index, and m_ContainerBPos holds each slot's starting
        /// position.
        /// </summary>
        public UIWidget[] m_ContainerB = new UIWidget[5];
        public TweenAlpha[] m_ContainerBTween = new TweenAlpha[5];
        public UILabel[] m_LabelSubBarTitleB = new UILabel[5];
        public UISprite[] m_SpriteSubBarOptionB = new UISprite[5];
        public UILabel m_LabelDifficultyRank;
        public TweenColor m_LevelTweenColor;
        /// <summary>
        /// Length is MAX_MUSICAL_LEVEL_NUM / 2 with integer division, and the constructor writes
        /// indices 0 to 11. The constant must therefore give at least 12: for example, 24 or 25
        /// both give 12, but 22 gives 11, and the write to index 11 would throw
        /// IndexOutOfRangeException.
        /// </summary>
        public UISprite[] m_SpriteLevelIcon = new UISprite[MusicalData.MAX_MUSICAL_LEVEL_NUM / 2];
        public UISprite m_SpriteDirricultyPanel;
        public UILabel m_LabelCurrentTitle;
        public UILabel m_LabelCurrentSubTitle;
        /// <summary>
        /// Five part panels. Index k here matches m_LabelAP[k], m_SpriteRank[k] and row k of
        /// m_SpritePartOption, all of which are found inside SpritePartPanel{k}.
        /// </summary>
        public UIWidget[] m_SpritePartPanel = new UIWidget[5];
        public UIWidget m_SpriteComingSoon;
        public UIButtonCustom m_ButtonDownLoad;
        public UIButtonCustom m_ButtonEventPlay;
        public UIButtonCustom m_ButtonEventPlay2;
        public UISprite m_ButtonEventPlayOption;
        public UISprite m_ButtonEventPlayOption2;
        public UILabel m_LabelEventPlayTicket;
        public UILabel m_LabelEventPlayTicket2;
        public UILabel m_LabelEventHaveTicket;
        /// <summary>
        /// Index 0 and 1 are the icons beside the two event play buttons' ticket counts. Index 2 is
        /// the icon in the PanelEventTicket panel.
        /// </summary>
        public UITexture[] m_TextureEventTicketIcon = new UITexture[3];
        public UILabel[] m_LabelAP = new UILabel[5];
        /// <summary>
        /// The first index is the part panel (0 to 4) and the second is the option sprite within it
        /// (0 to 3).
        /// </summary>
        public UISprite[,] m_SpritePartOption = new UISprite[5, 4];
        public UISprite[] m_SpriteRank = new UISprite[5];
        public UISprite m_SpriteAttribute;
        public UIWidget m_ContainerTopBar;
        /// <summary>
        /// Top-bar counterpart of m_ContainerB, with five slots ContainerT0 to ContainerT4 indexed
        /// the same way as m_LabelSubBarTitleT and m_SpriteSubBarOptionT.
        /// </summary>
        public UIWidget[] m_ContainerT = new UIWidget[5];
        public UILabel[] m_LabelSubBarTitleT = new UILabel[5];
        public UISprite[] m_SpriteSubBarOptionT = new UISprite[5];
        public UILabel m_LabelPlayNum;
        public UILabel m_LabelMode;
        public UISprite m_SpriteModeNew;

        public GameObject m_ButtonCursorU;

        /// <summary>
        /// The constructor sets this and m_ContainerBTopIndex to 0; nothing in this class changes
        /// them afterwards.
        /// </summary>
        public int m_ContainerTBottomIndex;
        public int m_ContainerBTopIndex;
        public GameObject m_ButtonCursorD;
        /// <summary>
        /// Starting localPosition of each bottom-bar slot, recorded once at the end of the
        /// constructor.
        /// </summary>
        public Vector3[] m_ContainerBPos = new Vector3[5];
        /// <summary>
        /// Starting localPosition of each top-bar slot, recorded in the same loop as
        /// m_ContainerBPos.
        /// </summary>
        public Vector3[] m_ContainerTPos = new Vector3[5];
        public UILabel m_LabelTimeLimit;

        public GameObject m_ContainerEvent;
        public GameObject m_PtBoostTime;
        public GameObject m_TicketBoostTime;
        public UILabel m_PtBoostTimeLabel;
        public UILabel m_TicketBoostTimeLabel;
        public GameObject m_EventPtUp;
        public GameObject m_ButtonDifficulty;
        public GameObject m_ButtonDifficultyColor;
        public GameObject m_IconSwipe;
        public UIWidget m_ContainerEffect;
        public GameObject m_GuardMask;
        public GameObject m_GuardMaskSub;
        public UISprite m_ButtonRewardSprite;

        /// <summary>
        /// Read with GetComponent, so it is null if the scroll view carries no SpringPanel when the
        /// constructor runs.
        /// </summary>
        public SpringPanel m_SpringPanel;
        /// <summary>
        /// Taken from the _Container node that holds the background slots.
        /// </summary>
        public UICenterOnChild m_UICenterOnChild;

        public GameObject m_panelTicket;

        public GameObject m_EventBanner;

        //AP引き下げ
        public GameObject m_ApRateRoot;
        public UILabel m_ApRateText;
        public UILabel m_ApRateText2;
        public UISprite m_ApRateButton;
        public UILabel m_ApRateTitleText;

        //プレイ回数制限
        public GameObject m_LimitCount;
        public UILabel m_LimitCountLabel;

        /// <summary>
        /// The root tr must contain every path used below. Each FindChild result is dereferenced at
        /// once through GetComponent, gameObject or transform, so a missing node ends construction
        /// with a NullReferenceException.
        /// </summary>
        public SelRhythmMusical(Transform tr)
        {
            // Paths are relative to tr, and each slash steps one level down the hierarchy.
            m_ActiveBgContainer = tr.FindChild("ContainerSelector/ContainerScrollView/_Container");
            m_InactiveBgContainer = tr.FindChild("ContainerSelector/ContainerScrollView/_SubContainer");

            // The two labels show ticket counts inside the ButtonEventPlay3 and ButtonEventPlay4
            // buttons.
            m_LabelEventPlayTicket = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay3/SpritePartPanel/Sprite/LabelNum").GetComponent<UILabel>();
            m_LabelEventPlayTicket2 = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay4/SpritePartPanel/Sprite/LabelNum").GetComponent<UILabel>();
            // Ticket count label in the separate PanelEventTicket panel, found from the root
            // rather than under ContainerSelector.
            m_LabelEventHaveTicket = tr.FindChild("PanelEventTicket/Sprite/LabelNum").GetComponent<UILabel>();
            // These three lookups start from the labels assigned just above, so they must stay
            // after them. Each one takes the Texture child of the label's parent.
            m_TextureEventTicketIcon[0] = m_LabelEventPlayTicket.parent.transform.FindChild("Texture").GetComponent<UITexture>();
            m_TextureEventTicketIcon[1] = m_LabelEventPlayTicket2.parent.transform.FindChild("Texture").GetComponent<UITexture>();
            m_TextureEventTicketIcon[2] = m_LabelEventHaveTicket.parent.transform.FindChild("Texture").GetComponent<UITexture>();

            m_ContainerSelector = tr.FindChild("ContainerSelector").GetComponent<UIWidget>();
            m_ContainerScrollView = tr.FindChild("ContainerSelector/ContainerScrollView").GetComponent<UIScrollView>();
            // Same _Container node as m_ActiveBgContainer, read here as a UIWidget.
            m_ContainerBgGroup = tr.FindChild("ContainerSelector/ContainerScrollView/_Container").GetComponent<UIWidget>();
            // Child names are built by appending the plain index, so i = 3 gives ContainerBg3 with
            // no zero padding, unlike the two-digit level icon names below.
            for (int i = 0; i < SelRhythmMusicalController.MAX_DISP_DATA; i++)
            {
                m_ContainerBg[i] = tr.FindChild("ContainerSelector/ContainerScrollView/_Container/ContainerBg" + i).GetComponent<UIWidget>();
                m_TextureJacket[i] = m_ContainerBg[i].transform.FindChild("TextureJacket").GetComponent<UITexture>();
                m_TextureMusicLabel[i] = m_ContainerBg[i].transform.FindChild("TextureMusicLabel").GetComponent<UITexture>();
                // Searched under the jacket texture found on the previous line, so the order
                // inside the loop matters.
                m_LoadingIcon[i] = m_TextureJacket[i].transform.FindChild("LoadingIcon").gameObject;
            }
            // Both dummies are found under the same TextureJacketDummy node, one for the jacket
            // and one for the music label.
            m_TextureJacketDummy = tr.FindChild("ContainerSelector/TextureJacketDummy/TextureJacket").GetComponent<UITexture>();
            m_TextureMusicLabelDummy = tr.FindChild("ContainerSelector/TextureJacketDummy/TextureMusicLabel").GetComponent<UITexture>();

            m_ContainerMenuBar = tr.FindChild("ContainerSelector/ContainerMenuBar").GetComponent<UIWidget>();
            m_ContainerBottomBar = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar").GetComponent<UIWidget>();
            // The five bottom-bar slots are looked up one by one; entry k is node ContainerB{k}.
            m_ContainerB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0").GetComponent<UIWidget>();
            m_ContainerB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1").GetComponent<UIWidget>();
            m_ContainerB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2").GetComponent<UIWidget>();
            m_ContainerB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3").GetComponent<UIWidget>();
            m_ContainerB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4").GetComponent<UIWidget>();
            // Title labels come from the same ContainerB{k} nodes, so entry k here belongs to
            // m_ContainerB[k].
            m_LabelSubBarTitleB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3/LabelSubBarTitleB").GetComponent<UILabel>();
            m_LabelSubBarTitleB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4/LabelSubBarTitleB").GetComponent<UILabel>();
            m_SpriteSubBarOptionB[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB0/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB1/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB2/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB3/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_SpriteSubBarOptionB[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerBottomBar/ContainerB4/SpriteSubBarOptionB").GetComponent<UISprite>();
            m_LabelDifficultyRank = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelDifficultyRank").GetComponent<UILabel>();
            // The TweenColor sits on the _ContainerLevelIcon node under the difficulty rank label,
            // which is also the parent of every level icon below.
            m_LevelTweenColor = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon").GetSafeComponent<TweenColor>();
            // Names use two digits, so SpriteLevelIcon00 to SpriteLevelIcon11 map to indices 0 to
            // 11; for example, index 9 is SpriteLevelIcon09.
            m_SpriteLevelIcon[0] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon00").GetComponent<UISprite>();
            m_SpriteLevelIcon[1] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon01").GetComponent<UISprite>();
            m_SpriteLevelIcon[2] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon02").GetComponent<UISprite>();
            m_SpriteLevelIcon[3] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon03").GetComponent<UISprite>();
            m_SpriteLevelIcon[4] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon04").GetComponent<UISprite>();
            m_SpriteLevelIcon[5] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon05").GetComponent<UISprite>();
            m_SpriteLevelIcon[6] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon06").GetComponent<UISprite>();
            m_SpriteLevelIcon[7] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon07").GetComponent<UISprite>();
            m_SpriteLevelIcon[8] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon08").GetComponent<UISprite>();
			m_SpriteLevelIcon[9] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon09").GetComponent<UISprite>();
			m_SpriteLevelIcon[10] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon10").GetComponent<UISprite>();
			m_SpriteLevelIcon[11] = m_LabelDifficultyRank.transform.FindChild("_ContainerLevelIcon/SpriteLevelIcon11").GetComponent<UISprite>();
            // The main difficulty panel sprite is the SpriteDirricultyPanelMain child of
            // ContainerMenuSub. It is a different node from the SpriteDirricultyPanel parent that
            // appears in the path.
            m_SpriteDirricultyPanel = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteDirricultyPanelMain").GetComponent<UISprite>();
            m_LabelCurrentTitle = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelCurrentTitle").GetComponent<UILabel>();
            // The subtitle label is nested under the title label rather than beside it.
            m_LabelCurrentSubTitle = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelCurrentTitle/LabelCurrentTitleSub").GetComponent<UILabel>();
            // Part panels SpritePartPanel0 to SpritePartPanel4 fill the five entries of
            // m_SpritePartPanel in order.
            m_SpritePartPanel[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0").GetComponent<UIWidget>();
            m_SpritePartPanel[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1").GetComponent<UIWidget>();
            m_SpritePartPanel[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2").GetComponent<UIWidget>();
            m_SpritePartPanel[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3").GetComponent<UIWidget>();
            m_SpritePartPanel[4] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4").GetComponent<UIWidget>();
            m_SpriteComingSoon = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelComingSoon").GetComponent<UIWidget>();
            m_ButtonDownLoad = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonDownLoad").GetComponent<UIButtonCustom>();
            // The two event play buttons are nodes ButtonEventPlay3 and ButtonEventPlay4, the same
            // nodes that hold the ticket labels found earlier.
            m_ButtonEventPlay = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay3").GetComponent<UIButtonCustom>();
            m_ButtonEventPlay2 = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonEventPlay4").GetComponent<UIButtonCustom>();
            // Option sprites are searched under each event button's own transform, so the button
            // lookups above must run first.
            m_ButtonEventPlayOption = m_ButtonEventPlay.transform.FindChild("SpritePartPanel/SpritePartOption").GetComponent<UISprite>();
            m_ButtonEventPlayOption2 = m_ButtonEventPlay2.transform.FindChild("SpritePartPanel/SpritePartOption").GetComponent<UISprite>();

            // Each AP label lives in the inner SpritePartPanel child of outer panel
            // SpritePartPanel{k}.
            m_LabelAP[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            m_LabelAP[4] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/LabelAP").GetComponent<UILabel>();
            // Filled one option column at a time for all five panels. For example, entry [3, 2] is
            // SpritePartPanel3/SpritePartPanel/SpritePartOption2.
            m_SpritePartOption[0, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[1, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[2, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[3, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[4, 0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/SpritePartOption0").GetComponent<UISprite>();
            m_SpritePartOption[0, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[1, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[2, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[3, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[4, 1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/SpritePartOption1").GetComponent<UISprite>();
            m_SpritePartOption[0, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[1, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[2, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[3, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[4, 2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/SpritePartOption2").GetComponent<UISprite>();
            m_SpritePartOption[0, 3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpritePartOption3").GetComponent<UISprite>();
            m_SpritePartOption[1, 3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpritePartOption3").GetComponent<UISprite>();
            m_SpritePartOption[2, 3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpritePartOption3").GetComponent<UISprite>();
            m_SpritePartOption[3, 3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpritePartOption3").GetComponent<UISprite>();
            m_SpritePartOption[4, 3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/SpritePartOption3").GetComponent<UISprite>();
            // Rank sprites follow the same inner-panel layout; entry k is under
            // SpritePartPanel{k}.
            m_SpriteRank[0] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel0/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[1] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel1/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[2] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel2/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[3] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel3/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteRank[4] = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpritePartPanel4/SpritePartPanel/SpriteRank").GetComponent<UISprite>();
            m_SpriteAttribute = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteAttribute").GetComponent<UISprite>();
            // Top bar container; its slots follow the same naming as the bottom bar, with T in
            // place of B.
            m_ContainerTopBar = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar").GetComponent<UIWidget>();
            m_ContainerT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0").GetComponent<UIWidget>();
            m_ContainerT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1").GetComponent<UIWidget>();
            m_ContainerT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2").GetComponent<UIWidget>();
            m_ContainerT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3").GetComponent<UIWidget>();
            m_ContainerT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4").GetComponent<UIWidget>();
            m_LabelSubBarTitleT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3/LabelSubBarTitleT").GetComponent<UILabel>();
            m_LabelSubBarTitleT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4/LabelSubBarTitleT").GetComponent<UILabel>();
            m_SpriteSubBarOptionT[0] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT0/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[1] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT1/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[2] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT2/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[3] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT3/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_SpriteSubBarOptionT[4] = tr.FindChild("ContainerSelector/ContainerMenuBar/ContainerTopBar/ContainerT4/SpriteSubBarOptionT").GetComponent<UISprite>();
            m_LabelPlayNum = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/LabelPlayNum").GetComponent<UILabel>();

            // Both cursors are kept as GameObjects rather than components, and both sit under
            // ContainerSelector/ContainerCursor.
            m_ButtonCursorU = tr.FindChild("ContainerSelector/ContainerCursor/ContainerCursorU").gameObject;
            m_ButtonCursorD = tr.FindChild("ContainerSelector/ContainerCursor/ContainerCursorD").gameObject;

            //time limit
            m_LabelTimeLimit = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteTimeLimit/Label").GetComponent<UILabel>();

            // The event container and its children PtBoostTime, TicketBoostTime and EventptUp are
            // kept as GameObjects. Each time label is searched under its own GameObject, so those
            // GameObject lookups must come first.
            m_ContainerEvent = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent").gameObject;
            m_PtBoostTime = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/PtBoostTime").gameObject;
            m_PtBoostTimeLabel = m_PtBoostTime.transform.FindChild("Label/LabelTime").GetComponent<UILabel>();
            m_TicketBoostTime = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/TicketBoostTime").gameObject;
            m_TicketBoostTimeLabel = m_TicketBoostTime.transform.FindChild("Label/LabelTime").GetComponent<UILabel>();
            m_EventPtUp = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ContainerEvent/EventptUp").gameObject;
            // m_ButtonDifficultyColor and m_ContainerEffect are both found inside this
            // ButtonDifficulty node.
            m_ButtonDifficulty = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty").gameObject;
            m_ButtonDifficultyColor = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/Background/ColorSprite").gameObject;
            // IconSwipe, GuardMask, GuardMaskSub, PanelEventTicket and EventBannerFrame are found
            // directly under the root, not under ContainerSelector.
            m_IconSwipe = tr.FindChild("IconSwipe").gameObject;
            m_ContainerEffect = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ButtonDifficulty/ContainerEffect").GetComponent<UIWidget>();

            m_GuardMask = tr.FindChild("GuardMask").gameObject;
            m_GuardMaskSub = tr.FindChild("GuardMaskSub").gameObject;

            m_panelTicket = tr.FindChild("PanelEventTicket").gameObject;
            // Background sprite of the ButtonReward_5 node inside ContainerMenuSub.
            m_ButtonRewardSprite = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/ButtonReward_5/Background").GetComponent<UISprite>();

            m_EventBanner = tr.FindChild("EventBannerFrame/EventBanner").gameObject;

            // Root of the APRateSelect group; the labels and button sprite below are children of
            // its ButtonImage node.
            m_ApRateRoot = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/APRateSelect").gameObject;
            m_ApRateText = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/APRateSelect/ButtonImage/ButtonLabel").GetComponent<UILabel>();
            m_ApRateText2 = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/APRateSelect/ButtonImage/ButtonLabel2").GetComponent<UILabel>();
            m_ApRateButton = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/APRateSelect/ButtonImage").GetComponent<UISprite>();
            // Uses the same ButtonLabel2 path as m_ApRateText2, so both fields refer to one label.
            m_ApRateTitleText = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/APRateSelect/ButtonImage/ButtonLabel2").GetComponent<UILabel>();

            m_LimitCount = tr.FindChild("ContainerSelector/ContainerCurrentBar/_SpriteCurrentBar/SpriteDirricultyPanel/ContainerMenuSub/SpriteLimitCount").gameObject;
            // Searched under m_LimitCount, so it must follow the line that assigns it.
            m_LimitCountLabel = m_LimitCount.transform.FindChild("Label").GetSafeComponent<UILabel>();

            // Both bar indices start at slot 0.
            m_ContainerBTopIndex = 0;
            m_ContainerTBottomIndex = 0;

            // GetComponent returns null here if the scroll view has no SpringPanel yet.
            m_SpringPanel = m_ContainerScrollView.transform.GetComponent<SpringPanel>();

            // Calling transform on a Transform returns the Transform itself, so this reads the
            // component straight from the _Container node.
            m_UICenterOnChild = m_ActiveBgContainer.transform.GetComponent<UICenterOnChild>();

            // The bound comes from m_ContainerB, but the loop also indexes m_ContainerT,
            // m_ContainerBPos and m_ContainerTPos. All four arrays hold five entries and must keep
            // the same size. The loop runs last because every bar slot must already be assigned.
            for (int i = 0; i < m_ContainerB.Length;i++ )
            {
                // Vector3 is a struct, so this stores a copy. Moving a slot later does not change
                // the saved starting position.
                m_ContainerBPos[i] = m_ContainerB[i].transform.localPosition;
                m_ContainerTPos[i] = m_ContainerT[i].transform.localPosition;
            }
        }
    }
}
