/*
 * Runs the pause window during a performance. The constructor shows the score's segment, title,
 * rank and attribute, and OpenWindow opens a two-button dialog whose callbacks set flags that the
 * caller polls through GetResult and IsOpenWarning. Index 0 in the pause dialog opens a stop
 * warning; index 0 there finishes the performance, and the other choice reopens the pause dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
public class RhythmPauseMenuContoller
{
	PanelPauseWindow m_guiData = null;

	public SimpleDialogCtrl m_dialog = null;

	bool m_isOpenWarning = false;
	bool m_isDecide = false;
	bool m_isContinue = false;

	public RhythmPauseMenuContoller( Transform titleTr, SimpleDialogCtrl dialog, MusicalGameData mgd )
	{
		m_guiData = new PanelPauseWindow( titleTr );

		// 譜面情報をセット
		m_guiData.m_LabelMscSegment.text 	= MusicalGameUtill.Segment2Name( mgd.mm_segment );
		// The tap game always shows the tap game segment name, overriding the score's own.
		if( SelRhythmMusicalController.isTapGame )
			m_guiData.m_LabelMscSegment.text 	= MusicalGameUtill.Segment2Name( MusicalData.Segment.TAPGAME );
		m_guiData.m_LabelMscTitle.text 		= mgd.mm_title;
		MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelMscRank, mgd.mm_rank );
		m_guiData.m_SpriteAttribute.spriteName 	= SelRhythmMusicalController.AttributeType2SprName( mgd.mm_attribute );
		
		m_guiData.m_container.SetActive( false );

		m_dialog = dialog;
	}

	/// <summary>
	/// Marks the choice as decided with continue true, so GetResult reports a resume.
	/// </summary>
	public void ButtonRestart()
	{
		m_isDecide = true;
		m_isOpenWarning = false;
		m_isContinue = true;
	}
	public void ButtonExit()
	{
		// Stays raised while the stop warning is open; it is cleared when a choice is decided or
		// the pause window reopens.
		m_isOpenWarning = true;

		var berSetting = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
		berSetting.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演中止" ) );
		berSetting.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する" ) );
		
		m_dialog.Open( 
			"上演の中止",
			"上演を中止すると\nこの演目で得た報酬は入手できません。", berSetting, true,
			OnClickWarningDialog
			);
	}

	void OnClickMenuDialog( int index )
	{
		m_guiData.m_container.SetActive( false );
		if( 0 == index )
			ButtonExit();
		else
			ButtonRestart();
	}
	void OnClickWarningDialog( int index )
	{
		m_guiData.m_container.SetActive( false );
		if( 0 == index )
			ButtonFinish();
		else
			ButtonRetry();
	}
	/// <summary>
	/// Marks the choice as decided with continue false, which means the performance ends.
	/// </summary>
	public void ButtonFinish()
	{
		m_isDecide = true;
		m_isOpenWarning = false;
		m_isContinue = false;
	}
	public void ButtonRetry()
	{
		OpenWindow();
	}

	/// <summary>
	/// Resets every flag so that an earlier decision is not reported again while the window is
	/// open.
	/// </summary>
	public void OpenWindow()
	{
		m_isDecide = false;
		m_isContinue = false;
		m_isOpenWarning = false;
		m_guiData.m_container.SetActive( true );

		var berSetting = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>>();
		berSetting.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "上演中止" ) );
		berSetting.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE,string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "再開する" ) );
		
		m_dialog.Open( 
			"休憩中",
			String.Empty, berSetting, true,
			OnClickMenuDialog,null,((Vector2?)new Vector2( 762f,520f))
			);
	}

	/// <summary>
	/// Returns whether a choice has been made; isContinue is meaningful only when the return value
	/// is true.
	/// </summary>
	public bool GetResult( ref bool isContinue )
	{
		isContinue = m_isContinue;
		return m_isDecide;
	}

	public bool IsOpenWarning()
	{
		return m_isOpenWarning;
	}
}

/// <summary>
/// Looks up the pause panel's labels and sprite by child path once, so the controller can set them
/// directly.
/// </summary>
internal class PanelPauseWindow
{
	public GameObject           m_container;
	public UILabel              m_LabelMscTitle;
	public UILabel              m_LabelMscRank;
	public UILabel              m_LabelMscSegment;
	public UISprite             m_SpriteAttribute;

	public PanelPauseWindow( Transform tr )
	{
		m_container             = tr.gameObject;
		m_LabelMscTitle         = tr.FindChild( "LabelMscTitle" ).GetComponent<UILabel>();
		m_LabelMscRank          = tr.FindChild( "LabelMscTitle/_SpriteBase/LabelMusicDiffculty" ).GetComponent<UILabel>();
		m_LabelMscSegment       = tr.FindChild( "LabelMscTitle/_SpriteBase/LabelPart" ).GetComponent<UILabel>();
		m_SpriteAttribute       = tr.FindChild( "LabelMscTitle/_SpriteBase/SpriteElementType" ).GetComponent<UISprite>();
	}
}

}
