/*
 * Runs a scripted tutorial dialogue on the rhythm song-select screen. RequestMeaage picks a fixed
 * sequence of testMessage strings by pattern number, shows the first in the CharaMsgWndCtrl window
 * and queues the rest in m_dispMsgList. Each tap through OnClickTutorialScreen either reveals the
 * rest of the current text or shows the next queued message. It also toggles emphasis sprites for
 * certain messages and stops once the queue is empty. The skip button opens a confirm dialog
 * through the SelRhythmMusicalController; confirming starts a coroutine that sends a chain of
 * server requests strictly in order and then loads the Title scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;

namespace Rhythm
{
	//説明ページ
	public class SelRhythmTutorialContoroller : MonoBehaviour
	{
		// RequestMeaage の pattern
		public enum TUTORIALTYPE { SELECT_DIFFICULT = 0, SELECT_PARTS = 5, SELECT_DIFFICULTY_END = 6 }

		//チュートリアル表示メッセージ
		static readonly string[] testMessage = {
			"[chara:4][face:1][black]ジャ～ン！ここで今遊べる[red]演目[black]と[red]難易度[black]が選択できるよ。[wait:30][br]",
			"[chara:2][face:1][black]………！？おい、陽向…[wait:30][br][black]難易度と一緒に説明役も切り替わってるんだが…[wait:30][br]",
			"[chara:2][face:2][black]…まぁいい、続きは俺が引き継ごう。[wait:30][br]",
			"[chara:2][face:1][black]経験を積めば、HARDより上の難易度に挑むこともできるが、[wait:30][br][black]お前は新入りだ。まずはEASYから始めるのがいいだろう。[wait:30][br]",
			"[chara:2][face:1][black]演目は1曲を3つに分けた[red]「PartA」「PartB」「PartC」[black]と、[wait:30][br][black]1曲通して遊べる[red]「Full」[black]の4部構成になっている。[wait:30][br]",
			"[chara:2][face:1][black]PartAをクリアするとBが、BをクリアするとCが開く。[wait:30][br][red]A、B、Cと順番にプレイ[black]して集大成の[red]Full[black]に臨め。[wait:30][br]",
			"[chara:2][face:2][black]ふむ…折角だ、実際にミュージカルを上演してみるか。[wait:30][br][black]まずはPartAで肩慣らしだな。選択してみろ。[wait:30][br]",
			"[chara:6][face:1][black]いらっしゃい。[wait:30][br][black]ここからは俺がキミをエスコートするよ。[wait:30][br]",
			"[chara:6][face:1][black]まずはミュージカルをサポートしてくれるゲストを選ぼう！[wait:30][br][black]ゲストを呼ぶと[red]チームの能力がアップ[black]するよ。[wait:30][br]",
			"[chara:6][face:1][black]次にミュージカルを演じるチームを選ぼう。[wait:30][br][black]今回はさっき作ったチームを用意しておいたよ。[wait:30][br]",
			"[chara:6][face:1][black]演目には[red]属性[black]があって、演目と[red]同じ属性のキャスト[black]を[wait:30][br][red]チームに沢山入れる[black]と、パフォーマンスがUPするよ！[wait:30][br]",
			"[chara:6][face:1][black]それじゃあ、[red]開演[black]を押してミュージカルを始めようか。[wait:30][br]",
			"[chara:6][face:1][black]遊ぶには[red]APが必要[black]なんだけど…[wait:30][br]",
			"[chara:6][face:2][black]今回はキミの可愛さに免じて、タダにしておくね。ふふっ！[wait:30][br]",
			"[chara:1][face:1][black]これは[red]テンションボーナス[black]といって、[wait:30][br][red]SCOREが高く[black]なる等、ミュージカルで大活躍する機能だよ！[wait:30][br]",
			"[chara:1][face:1][black]テンションボーナスは、[red]楽屋で差し入れ[black]を渡すと貰える[wait:30][br][green]テンションptを貯める[black]と、使えるようになるんだ。[wait:30][br]",
			"[chara:1][face:2][black]使うごとに[red]♪を1つ消費[black]するんだけど、今回はサービス！[wait:30][br][black]それじゃあ、スイッチを右に入れてみて！[wait:30][br]",
			"[chara:1][face:2][black]こんな風に、使う時は[red]スイッチを入れて[black]から[red]開演[black]してね。[wait:30][br][black]これで準備OK！それじゃあ、レッツプレイ♪[wait:30][br]",
			"[chara:2][face:1][black]初めから[red]「Full」[black]に挑戦するも良し、[wait:30][black]自信がなければ[br][red]「PartA ～ C」[black]で練習するも良し。好きに選べ。[wait:30][br] ",
			"[chara:4][face:1][black]難易度はここで確認できるよ。今は[red]EASY[black]になってるけど…[wait:30][br][black]試しに難易度を変えてみよっか！[red]難易度ボタン[black]をタップして☆[wait:30][br]",
			"[chara:4][face:1][black]今は「CALL HEAVEN!!」が選ばれてるね。[wait:30][br]",
			"[chara:2][face:1][black]見ての通り、難易度は[br][red]「EASY」「NORMAL」「HARD」[black]の順に切り替えられる。[wait:30][br]",
			"[chara:2][face:1][black]リズムゲームが苦手なら、[br]手軽に遊べる[red]「簡単プレイ」[black]というのもあるぞ。[wait:30][br]",
		};

		// 会話ウィンドウ
		private CharaMsgWndCtrl m_charaMsgWndCtrl;
		// ウィンドウの表示状態
		private bool m_isOpen = false;

		//強調枠
		private GameObject m_emphasisWidget = null;
		/// <summary>
		/// Filled in Awake with the ten children SpriteEmphasis0 to SpriteEmphasis9 of
		/// EmphasisGroup, replacing any array assigned in the inspector; NextMessage toggles only
		/// indices 4, 5, 8 and 9.
		/// </summary>
		public GameObject[] m_emphasisSprite;

		//表示する文字列のリスト
		private List<string> m_dispMsgList = new List<string>();

		private GameObject m_btnTutorialSkip;
		private GameObject m_skipButtonBg;
		/// <summary>
		/// Holds the requested visibility of m_skipButtonBg; SetSkipBgActive writes it and the
		/// Awake subscription applies it.
		/// </summary>
		private ReactiveProperty<bool> m_skipButtonActive = new ReactiveProperty<bool>(false);

		/// <summary>
		/// Last pattern passed to RequestMeaage; when it is 6, NextMessage leaves the window open
		/// after the final message instead of calling Close.
		/// </summary>
		private int m_pattern = 0;

		/// <summary>
		/// True from the skip button press until the dialog is cancelled; while set, screen taps do
		/// not advance the dialogue.
		/// </summary>
		private bool m_tutorialSkip;

		public SelRhythmMusicalController SelRhythmMusicalController
		{
			set
			{
				m_selRhythmMusicalController = value;
			}
		}
		private SelRhythmMusicalController m_selRhythmMusicalController;

		/// <summary>
		/// 初期化
		/// </summary>
		void Awake()
		{
			// Every lookup below is made under the TutorialGui object, so the scene must contain
			// it and each named child.
			Transform guiBottomTransform = GameObject.Find("TutorialGui").transform;

			//会話ウィジェット初期化
			m_charaMsgWndCtrl = guiBottomTransform.FindChild("CharacterMessageWindow").GetComponent<CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);

			//強調枠
			m_emphasisWidget = guiBottomTransform.Find("EmphasisGroup").gameObject;
			m_emphasisSprite = new GameObject[10];
			for (int i = 0; i < m_emphasisSprite.Length; i++)
			{
				m_emphasisSprite[i] = m_emphasisWidget.transform.FindChild("SpriteEmphasis" + i).gameObject;
			}

			m_btnTutorialSkip = guiBottomTransform.Find("BtnTutorialSkip").gameObject;
			m_btnTutorialSkip.SetActive(false);
			// Skip starts allowed; OnClickTutorialSkip only opens the confirm dialog while this is
			// true.
			SkipEnabled = true;

			m_skipButtonBg = guiBottomTransform.Find("skipButtonBg").gameObject;
			m_skipButtonBg.SetActive(false);

			// Values reach m_skipButtonBg only while the controller's m_tutorialMode is nonzero,
			// so the filter dereferences m_selRhythmMusicalController on every change; otherwise
			// the background keeps its last state.
			this.m_skipButtonActive.Where(_ => (m_selRhythmMusicalController.m_tutorialMode != 0))
				.Subscribe(visible => {
					m_skipButtonBg.SetActive(visible);
				}).AddTo(this);
		}

		/// <summary>
		/// メッセージウィンドウが現在表示状態か？
		/// </summary>
		public bool isMsgWindowActive
		{
			get
			{
				return (m_isOpen);
			}
		}

		/// <summary>
		/// フレーム更新
		/// </summary>
		void Update()
		{
			// Recomputed every frame, the window stays active while a sequence is open or
			// CharaMsgWndCtrl reports isAct, and is deactivated only when both are false.
			bool needToDisplay = (m_isOpen == true || m_charaMsgWndCtrl.isAct == true);
			m_charaMsgWndCtrl.gameObject.SetActive(needToDisplay);
		}

		public void OnClickTutorialScreen()
		{
			// Taps are ignored when no sequence is open or a skip is pending.
			if (m_isOpen == false)
			{
				return;
			}
			if(m_tutorialSkip)
			{
				return;
			}

			NextMessage();
		}

		public bool SkipEnabled
		{
			set;
			get;
		}

		public void OnClickTutorialSkip()
		{
			if(!SkipEnabled) {
				Debug.Log("Disabled Tutorial Skip");
				return;
			}
			// The emphasis group is hidden while the confirm dialog is up; the dialog callback
			// shows it again whichever button is chosen.
			m_emphasisWidget.SetActive(false);
			m_tutorialSkip = true;
			TutorialSkip();
		}

		void TutorialSkip()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendLine("チュートリアル後半をスキップしますか？\n");
			sb.AppendLine("ミュージカル練習・説明のチュートリアルが");
			sb.AppendLine("スキップされます。(スキップ後の練習はできません。");
			sb.AppendLine("プレイ中に受け取る報酬は自動で獲得されます)");

			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnInfoList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			btnInfoList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "戻る"));
			btnInfoList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "スキップ"));

			// Index 1 is the second button, skip; any other index cancels and clears
			// m_tutorialSkip so taps advance the dialogue again.
			m_selRhythmMusicalController.m_cmnDialog.Open("確認", sb.ToString(), btnInfoList, false, (index) =>
				{
					if (index == 1)
					{
						StartCoroutine(TutorialSkipCoroutine());
					}
					else
					{
						m_tutorialSkip = false;
					}
					m_emphasisWidget.SetActive(true);
				});
		}

		public void SetSkipBgActive(bool isActive)
		{
			m_skipButtonActive.Value = isActive;
		}

		/// <summary>
		/// チュートリアルスキップ処理
		/// </summary>
		IEnumerator TutorialSkipCoroutine()
		{
			// Every request below is followed by a loop that yields one frame at a time until
			// GetIsRequesting is false, so the calls run one after another and later steps can
			// read data stored by earlier ones.
			RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();

			//デッキ読み込み
			requestManager.RequestFindFriendActorList(false, true);
			while (requestManager.GetIsRequesting())
			{
				yield return 0;
			}

			SelectorMusicalData currentData = m_selRhythmMusicalController.currentMusicalData;
			// The musical spent on is the entry at key 2 of m_mgdBySegment for the currently
			// selected musical.
			MusicalGameData musicalData = currentData.m_mgdBySegment[2];

			// Index 0 of both the friend list loaded above and the player's deck list are used, so
			// both must be non-empty here.
			PlayerData.Friend selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0];
			RequestManager.OrderSpendByMusicalParam param = new RequestManager.OrderSpendByMusicalParam(musicalData.mm_mstID);
			param.deckIndex = Singleton<UserStatus>.GetInstance().playerDecks [0].index;
			param.friendId = selectFriend.id;
			param.friend_leader_card_mst_id = selectFriend.leaderCardData.mstId;

			//リクエスト
			requestManager.RequestOrderSpendByMusical(param, true, true);

			while (requestManager.GetIsRequesting())
			{
				yield return 0;
			}
			//リクエスト
			requestManager.RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN006, false, true);
			while (requestManager.GetIsRequesting())
			{
				yield return 0;
			}
			

			//リザルト
			MusicalGameData result = Singleton<UserStatus>.GetInstance().GetMusicalGameData(musicalData.mm_mstID);
			// Reports a finished play for the same musical, reusing the playing log id stored
			// after the spend request and passing its first rank border with fixed values for
			// every other argument.
			requestManager.RequestOrderFinishByMusical(result.mm_mstID, result.md_playingLogId, result.mm_rankBorderList[0], 0, 0, new List<int> { 0, 1, 1, 1, 1, 1 }, 0, MusicalData.ComboStatus.NO_ACHIEVED, false, 0, 0, 0, 0, true, true, false);
			while (requestManager.GetIsRequesting())
			{
				yield return 0;
			}
			//リクエスト
			requestManager.RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true);
			while (requestManager.GetIsRequesting())
			{
				yield return 0;
			}

			TitleController.SetSkipTitleMain();
			Application.LoadLevel("Title");
		}


		/// <summary>
		/// 次のメッセージに切り替えます
		/// </summary>
		private void NextMessage()
		{
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01");
			// A tap first completes text that is still being revealed; only a tap on fully shown
			// text moves to the next message.
			if (m_charaMsgWndCtrl.IsDispFinished() == false)
			{
				m_charaMsgWndCtrl.SetDispAllMes();
			}
			else if (m_dispMsgList.Count > 0)
			{
				// Emphasis is chosen by comparing the next message with specific entries; e.g.
				// pattern 5 queues 0, 20, 19: the first tap shows 20 and turns sprite 9 on, the
				// next shows 19, turning 8 on and 9 off.
				m_emphasisSprite[4].SetActive(m_dispMsgList[0] == testMessage[10]);
				m_emphasisSprite[5].SetActive(m_dispMsgList[0] == testMessage[5]);
				m_emphasisSprite[8].SetActive(m_dispMsgList[0] == testMessage[19]);
				m_emphasisSprite[9].SetActive(m_dispMsgList[0] == testMessage[20]);

				m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
				// Remove deletes the first equal string, which is this index-0 element.
				m_dispMsgList.Remove(m_dispMsgList[0]);
			}else {
				m_isOpen = false;
				// Queue exhausted: m_isOpen turns false so taps stop here; for pattern 6 the
				// window object is not closed.
				if(m_pattern != 6)
				{
					m_charaMsgWndCtrl.Close();
				}
			}
		}

		private void OnDispFinishedText()
		{
			return;
		}


		/// <summary>
		/// 表示するメッセージを要求
		/// </summary>
		public void RequestMeaage(int pattern)
		{
			m_pattern = pattern;

			// Messages still queued from an earlier request are dropped.
			m_dispMsgList.Clear();
			switch (pattern)
			{
				// Pattern 0 queues four messages; the third is testMessage[18] when
				// musicalGameDataList holds an entry with mm_mstID 100111 and isDispNew set, else
				// testMessage[5]; a null list counts as no match.
				case 0:
					m_dispMsgList.Add(testMessage[4]);
					m_dispMsgList.Add(testMessage[22]);
					MusicalGameData md = null;
					if (Singleton<UserStatus>.GetInstance().musicalGameDataList != null)
					{
						md = Singleton<UserStatus>.GetInstance().musicalGameDataList.Find(item => (item.mm_mstID == 100111 && item.isDispNew == true));
					}
					if (md != null)
					{
						m_dispMsgList.Add(testMessage[18]);
					}else{
						m_dispMsgList.Add(testMessage[5]);
					}
					m_dispMsgList.Add(testMessage[6]);
					break;
				case 1:
					m_dispMsgList.Add(testMessage[7]);
					m_dispMsgList.Add(testMessage[8]);
					break;
				case 2:
					m_dispMsgList.Add(testMessage[9]);
					m_dispMsgList.Add(testMessage[10]);
					m_dispMsgList.Add(testMessage[11]);
					m_dispMsgList.Add(testMessage[12]);
					m_dispMsgList.Add(testMessage[13]);
					break;
				case 3:
					m_dispMsgList.Add(testMessage[14]);
					m_dispMsgList.Add(testMessage[15]);
					m_dispMsgList.Add(testMessage[16]);
					break;
				case 4:
					m_dispMsgList.Add(testMessage[17]);
					break;
			case 5:
				m_dispMsgList.Add(testMessage[0]);
				m_dispMsgList.Add(testMessage[20]);
				m_dispMsgList.Add(testMessage[19]);
				break;
				case 6:
					m_dispMsgList.Add(testMessage[1]);
					m_dispMsgList.Add(testMessage[2]);
					m_dispMsgList.Add(testMessage[21]);
					m_dispMsgList.Add(testMessage[3]);
					break;
			}

			// Patterns other than 0 to 6 queue nothing, so the window, m_isOpen and the skip
			// button are left unchanged.
			if (m_dispMsgList.Count > 0)
			{
				m_isOpen = true;
				// The skip button appears with the first sequence shown; nothing in this class
				// hides it again after Awake.
				m_btnTutorialSkip.SetActive(true);
				//表示更新
				m_charaMsgWndCtrl.Open(m_dispMsgList[0]);
				// The first message is shown directly, without the emphasis updates NextMessage
				// applies.
				m_dispMsgList.Remove(m_dispMsgList[0]);
			}
		}
	}
}
