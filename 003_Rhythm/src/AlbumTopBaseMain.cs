using UnityEngine;

/// <summary>
/// アルバムトップ画面
/// </summary>
public class AlbumTopBaseMain : SystemCtrlBase
{
	private AlbumTopController	m_controller;

	// Use this for initialization
	void Awake () {
		// コントローラー取得
		m_controller = this.Controller<AlbumTopController>();

		// フェードイン
		BeginGuardFadeIn( 0.5f, Color.white, OnFinishedFadeIn );
	}

	/// フェードイン終了
	void OnFinishedFadeIn()
	{
		// The shared header, footer and left menu are shown only after the fade-in finishes.
		m_controller.StartMenuCommonDisp( true );
	}
}
