namespace Rhythm
{
	// チュートリアルスクリプト1行の種類。val の意味は RhythmController.UpdateTutorial を参照
	public enum ScenarioType
	{
		INIT,						// 開始(譜面を控える)
		WAIT,						// val[0]フレーム待つ
		TEXT,						// val のメッセージを順に出す
		TEXT_CLOSE,					// メッセージを閉じる
		PLAY_BGM,					// チュートリアルBGM
		PLAY_RHYTHM,				// 演奏開始 val[0]:0で新しく val[1]:開始時間
		PLAY_RHYTHM_AUTO,			// 自動演奏開始
		STOP_RHYTHM,				// 演奏停止 val[0]:0でBGMも止める
		PAUSE_RHYTHM,
		RESTART_RHYTHM,
		FINGER_ACTION,				// 指の案内 val[0]:種類 val[1]:パネル
		PLAYING_JUDGE_PROCESS,		// val[0]番のノーツの時間+val[1]まで待つ
		PLAYING_JUDGE_RESULT,		// val[0]個の判定で分岐(成功1 早い3 遅い4 続けて早い5)
		FOCUS_SCORE,
		FOCUS_TAP_FRAME,
		FOCUS_TAP_RESULT,
		FOCUS_LIFE,
		FOCUS_HIDE,
		CUSTOM_RHYTHM,				// 練習譜面に差し替え val[0]:種類
		JUDGE_BY_MODE_SUB,			// 遊び方の前半(0)・後半(1)で分岐
		JUDGE_BY_MISS_COUNT,		// ミス無し(0)・あり(1)で分岐
		FINISH,
		OPEN_RETRY_DIALOGUE,		// 練習し直すか(1)進むか(2)
		PLAY_EFFECT,
		DEMO_PLAY_BOARD_ACTION,
		IMAGE_BOARD_SET,
		IMAGE_BOARD_ACTION,
	}
}
