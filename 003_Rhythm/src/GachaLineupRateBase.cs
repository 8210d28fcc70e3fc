/*
 * Shows a gacha's lineup and rates as a scrollable list with tabs and, for step-up gachas, a step
 * selector. Init stores the rate data, prepares the tab root and step selector, discards any
 * current list and arms a two-frame countdown. Update then selects the tab, builds the list with
 * MakeLineupRateList and hides the guard mask. Tab and step changes go through
 * RequestLineupRateList, which fades the current list out; the fade's finish callback destroys the
 * list and arms the same countdown, so Update rebuilds it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GachaLineupRateBase : GachaBase
{
	public GachaMainController controller;
	public GameObject gachaLineupRateListPrefab;

	public UIScrollView scrollView;
	public Transform transPanelList;

	public GachaLineupRateTabRoot gachaLineupRateTabRoot;

	/// <summary>
	/// Active from each Init or fade-out until Update has built the new list.
	/// </summary>
	public GameObject frontGuardMask;

	public GachaStepSelector gachaStepSelector;

	/// <summary>
	/// The new list is placed at (0, 295) under transPanelList.
	/// </summary>
	private const float PANEL_START_X = 0f;
	private const float PANEL_START_Y = 295f;

	/// <summary>
	/// Used as an index into tabInfoDataList. Update passes only tab types below 3 to ChangeTab.
	/// </summary>
	private GachaRateData.TabType currentGachaRateTabType;
	/// <summary>
	/// The step the list is built for; always 1 for gachas that are not step-up.
	/// </summary>
	private int dispGachaStep;
	private GachaLineupRateList gachaLineupRateList;
	private GachaRateData gachaRateData;
	/// <summary>
	/// Update builds only when bReset and bFirstLoadComplete are both set and nReset has counted
	/// down. bMakeLineupRateList prevents a second build.
	/// </summary>
	private bool bFirstLoadComplete;
	private bool bMakeLineupRateList;
	private bool bReset;
	private int nReset;
	private bool isActiveByCoroutine;

	// Use this for initialization
	void Awake ()
	{
	}

	// Use this for initialization
	void Start ()
	{
	}

	void OnEnable ()
	{
		scrollView.ResetPosition ();
	}

	void OnDestroy ()
	{
		if ( gachaLineupRateList != null ) {
			Destroy ( gachaLineupRateList.gameObject );
			gachaLineupRateList = null;
		}
	}

	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="_gachaRateData">Gacha rate data.</param>
	public void Init ( GachaRateData _gachaRateData )
	{
		frontGuardMask.SetActive ( true );

		currentGachaRateTabType = GachaRateData.TabType.Default;
		bReset = false;
		bFirstLoadComplete = false;
		// The shown step is cleared for new data, another gacha or step, or a mismatch with the
		// data's step. For a step-up gacha it then becomes the data's step.
		if ( gachaRateData == null ||
		     gachaRateData.gachaID != _gachaRateData.gachaID ||
		     gachaRateData.step != _gachaRateData.step ||
		     dispGachaStep != _gachaRateData.step ){
			dispGachaStep = 0;
		}
		gachaRateData = _gachaRateData;

		GachaRateData.TabInfoData tabInfoData = _gachaRateData.tabInfoDataList[(int)currentGachaRateTabType];
		GachaRateData.TabType newTabType = tabInfoData.GetTabType;

		if ( _gachaRateData.GachaKind == GachaData.Kind.StepUp ) {
			gachaStepSelector.gameObject.SetActive ( true );
			if ( dispGachaStep < 1 ){
				dispGachaStep = _gachaRateData.step;
			}
			gachaStepSelector.Init ( _gachaRateData.stepMax, dispGachaStep );
		} else {
			dispGachaStep = 1;
			gachaStepSelector.gameObject.SetActive ( false );
		}
		gachaLineupRateTabRoot.Initialize ( _gachaRateData, this.gameObject, newTabType, true );
		// An existing list is destroyed at once, without the fade used for tab and step changes.
		if ( gachaLineupRateList != null ) {
			gachaLineupRateList.gameObject.SetActive ( false );
			Destroy ( gachaLineupRateList.gameObject );
			gachaLineupRateList = null;
			bMakeLineupRateList = false;
		}

		bFirstLoadComplete = true;
		bReset = true;
		// With 2, the list is built on the second Update after Init.
		nReset = 2;
	}

	// Update is called once per frame
	void Update ()
	{
		if ( bReset ) {
			if ( bFirstLoadComplete ) {
				// The countdown only moves while both flags are set, so clearing
				// bFirstLoadComplete holds the rebuild back.
				if ( --nReset <= 0 ){
					if ( (int)currentGachaRateTabType < 3 ){
						gachaLineupRateTabRoot.ChangeTab ( currentGachaRateTabType, true );
					}
					if ( !bMakeLineupRateList ) {
						MakeLineupRateList ();
						scrollView.ResetPosition ();
						frontGuardMask.SetActive ( false );
						bMakeLineupRateList = true;
					}
					bReset = false;
					nReset = 0;
				}
			}
		}
	}

	public void RequestLineupRateList ()
	{
		if ( gachaLineupRateList != null ) {
			// The fade is started only when a list exists; with no list, nothing is scheduled.
			isActiveByCoroutine = false;
			StartCoroutine ( LineupRateListFadeOutInternal () );
		}
	}
	private IEnumerator LineupRateListFadeOutInternal () {
		if ( isActiveByCoroutine ) {
			yield break;
		}
		isActiveByCoroutine = true;
		frontGuardMask.SetActive ( true );
		TweenAlpha _anim = gachaLineupRateList.gameObject.GetComponent <TweenAlpha> ();
		// Runs when the reverse fade ends. It destroys the faded list and arms the same two-frame
		// rebuild that Init uses.
		_anim.AddOnFinished ( new EventDelegate ( () => {
			gachaLineupRateList.gameObject.SetActive ( false );
			Destroy ( gachaLineupRateList.gameObject );
			gachaLineupRateList = null;
			bMakeLineupRateList = false;
			bFirstLoadComplete = true;
			bReset = true;
			nReset = 2;
			isActiveByCoroutine = false;
		} ) );
		// Plays the list's TweenAlpha backward to fade it out.
		_anim.PlayReverse ();
	}

	private void MakeLineupRateList ()
	{
		float y = PANEL_START_Y;
		GachaRateData.TabInfoData tabInfoData = gachaRateData.tabInfoDataList[(int)currentGachaRateTabType];
		GameObject listObject = ( GameObject )Instantiate ( gachaLineupRateListPrefab );
		gachaLineupRateList = listObject.GetComponent <GachaLineupRateList> ();
		// The list is built from the current tab's info and the displayed step, then linked to
		// scrollView for dragging.
		gachaLineupRateList.Init ( tabInfoData, dispGachaStep );
		gachaLineupRateList.SetDragScrollView ( scrollView );
		listObject.transform.parent = transPanelList;
		listObject.transform.localScale = new Vector3(1f, 1f, 1f);
		listObject.transform.localPosition = new Vector3(0f, y);
		gachaLineupRateList.gameObject.SetActive ( true );
	}

	/// <summary>
	/// タブ変更する事をコントローラに通知するコールバック
	/// </summary>
	/// <param name="_tabType">Tab type.</param>
	private void OnChangeTab ( GachaRateData.TabType _tabType )
	{
		// Keeps Update from rebuilding until the fade-out callback sets the flag again.
		bFirstLoadComplete = false;
		currentGachaRateTabType = _tabType;
		gachaLineupRateTabRoot.Initialize ( gachaRateData, this.gameObject, _tabType );
		RequestLineupRateList ();
	}

	private void OnChangeStep ( int _step )
	{
		// The new step is used by the rebuild that follows the fade-out.
		dispGachaStep = _step;
		RequestLineupRateList ();
	}
}
