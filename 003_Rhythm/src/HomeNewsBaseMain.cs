/*
 * Shows a scrolling news ticker of the leader character's talk lines, with a colour badge and icon
 * for that character. Awake picks either the normal setup, which reads and cleans the character's
 * talk list, or the tutorial setup, which builds a one-message list. After that, a loop runs:
 * CreateNews clones a hidden label and scrolls it in, OnFinishedNewsIn waits one second,
 * UpdateNewsOut scrolls it out to the left, and OnFinishedNewsOut destroys it and moves to the
 * next message. m_mesList, m_mesIdx and m_currentNews carry the state between these steps.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Class of news controller
/// </summary>
public class HomeNewsBaseMain : SystemCtrlBase
{
    // Local variables
    HomeController m_controller;
    /// <summary>
    /// Character id used to pick the talk list; the list is indexed by id minus one.
    /// </summary>
    int m_charaId;
    List<CharacterData.TheatreTalkInfo> m_mesList;
    /// <summary>
    /// Index into m_mesList of the message on screen; it wraps to 0 after the last one.
    /// </summary>
    int m_mesIdx;
    /// <summary>
    /// Hidden template label; each message is a clone of it, and the template itself is never
    /// shown.
    /// </summary>
    GameObject m_newsObjBase;
    UILabel m_currentNews;

	// Mission2バナー表示判定
	public bool isTutorial;

    /// <summary>
    /// Seconds left before the current message starts to scroll out; counted down each frame in
    /// UpdateNewsOut.
    /// </summary>
    float m_dispWait = 0f;
    /// <summary>
    /// Seconds the scroll-out takes to move a label its full width plus 64 units.
    /// </summary>
    public float infoScrollTime = 8f;
	//--------------------------------------インスペクタから登録するのやめたので以下を登録
    Color[] ColorTable = new Color[]{
		new Color32( 0x00, 0x00, 0x00, 0x00 ), // ご主人様
        new Color32( 0xf3, 0x4d, 0x80, 0xff ), // 蘭
        new Color32( 0x42, 0xa8, 0xff, 0xff ), // 美桜
        new Color32( 0x32, 0xcc, 0xd6, 0xff ), // 桃子
        new Color32( 0xef, 0xc8, 0x13, 0xff ), // 優香
        new Color32( 0xf4, 0xa1, 0x0f, 0xff ), // 涼
        new Color32( 0xb7, 0x56, 0xc2, 0xff ), // 聖理亜
        new Color32( 0x6e, 0xc4, 0x23, 0xff ), // 綾芽
        new Color32( 0xff, 0x00, 0x00, 0xff ), // まゆお
        new Color32( 0x62, 0x77, 0xf8, 0xff ), // 琴乃
        new Color32( 0x04, 0x55, 0xb5, 0xff ), // 麗華
		new Color32( 0xdf, 0xed, 0x00, 0xff ), // Kng
		new Color32( 0xff, 0x5a, 0x00, 0xff ), // XMas
	};
    /// <summary>
    /// Indexed by the same leader id as ColorTable, so the two tables must keep the same order and
    /// length; index 0 is empty.
    /// </summary>
    string[] SpriteNameTable = new string[]{
		string.Empty,
		"common_info_chara_0", // ラン
        "common_info_chara_1", // ミオ
        "common_info_chara_2", // モモコ
        "common_info_chara_3", // ユイカ
        "common_info_chara_4", // リョウ
        "common_info_chara_5", // セリア
        "common_info_chara_6", // アヤメ
        "common_info_chara_7", // まゆお
        "common_info_chara_8", // ことのん
        "common_info_chara_9", // レイカ
		"common_info_chara_10",// Kng
		"common_info_chara_11",// XMas 
    };
	//--------------------------------------インスペクタから登録するのやめたので以上を登録

	// Mission2バナー表示判定
	void Awake() {

		// チュートリアルの判定によってセットアップ方法を切り替える
		m_newsObjBase = this.transform.SafeFind("ClipPanel/NewsObj").gameObject;
		// Every branch sets m_newsObjBase first, so CreateNews can always clone it.
		if(isTutorial == false) {
			StandardSetting();
		} else {
			TutorialSetting();
		}
	}

	void StandardSetting()
	{
		m_controller = this.Controller<HomeController>();

		m_newsObjBase = this.transform.SafeFind("ClipPanel/NewsObj").gameObject;

		m_charaId = (int)m_controller.LeaderCharaId;
		// With no character list, the component turns itself off and leaves m_mesList unset, so
		// CreateNews must not be called.
		if (Singleton<UserStatus>.GetInstance().characterList != null)
		{
			m_mesList = Singleton<UserStatus>.GetInstance().characterList[m_charaId-1].theatreTalk;

			// テキストデータの[]内は表示しない
			foreach(var talkText in m_mesList)
			{
				string	text = talkText.talkText;
				bool	readch = false;
				string	finaltext = string.Empty;

				// Bracket markers are dropped along with everything between them, e.g. "a[b]c"
				// becomes "ac"; a stray ']' is just dropped, and a '[' with no ']' drops the rest
				// of the line.
				for(int i = 0; i < text.Length; i++)
				{
					if( text[i] == '[' )
					{
						readch = true;
					}
					else if( text[i] == ']' )
					{
						readch = false;
					}
					else if(readch == true)
					{
						continue;
					}
					else
					{
						finaltext += text[i];
					}
				}
				// The cleaned text is written back into the shared talk data, so later readers see
				// it without brackets.
				talkText.talkText = finaltext;
			}

		}
		else
		{
			base.enabled = false;
			return;
		}

		m_mesIdx = 0;

		// The leader id indexes the tables directly, so it must be below their length of 13.
		GetSafeComponent<UISprite>(SafeFind("CharaBaseSpr/CharaColorSpr")).color = ColorTable[(int)m_controller.LeaderCharaId];
		var giconspr = GetSafeComponent<UISprite>(SafeFind("CharaBaseSpr/CharaColorSpr/CharaSpr"));
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(giconspr , SpriteNameTable[(int)m_controller.LeaderCharaId]);
	}

	// ニュース表示設定をチュートリアル時は個別で設定
	void TutorialSetting()
	{
		// チュートリアル通知ニュース用の初期化処理
		m_newsObjBase = this.transform.SafeFind("ClipPanel/NewsObj").gameObject;

		// ニュースに使うキャラクターIDを設定
		m_charaId = 1;

		// ニュースの内容をセット
		m_mesList = new List<CharacterData.TheatreTalkInfo>();
		var talk = new CharacterData.TheatreTalkInfo();
		talk.faceType = 1;
		// The tutorial uses a single fixed message, so the loop shows it over and over.
		talk.talkText = "チュートリアル終了で夢石２０個プレゼント！　ガチャを引いちゃおう！";
		talk.voice = string.Empty;
		m_mesList.Add(talk);


		//ニュースの内容を見るインデックスを初期化
		m_mesIdx = 0;

		// リーダーキャラを表示する
		int charId = Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter;
		// The colour here comes from playerState.LeaderCharacter, not from the HomeController used
		// in StandardSetting.
		GetSafeComponent<UISprite>(SafeFind("CharaBaseSpr/CharaColorSpr")).color = ColorTable[charId];
		var giconspr = GetSafeComponent<UISprite>(SafeFind("CharaBaseSpr/CharaColorSpr/CharaSpr"));
		Singleton<DorviTra>.GetInstance().ChangeSpriteNGUINoFit(giconspr , SpriteNameTable[charId]);

		// ニュースの作成処理はジェネラルと同じなので関数にして使いまわす
		CreateNews( );
	}

	public void CreateNews( )
	{
        // The clone keeps the template's parent, position and tween, so every message starts from
        // the same spot.
        GameObject obj = (GameObject)GameObject.Instantiate(m_newsObjBase);
        obj.transform.parent = m_newsObjBase.transform.parent;
        obj.transform.localPosition = m_newsObjBase.transform.localPosition;
        obj.transform.localScale = Vector3.one;
        obj.SetActive(true);

        m_currentNews = obj.transform.GetSafeComponent<UILabel>();
        // Both the two-character sequence backslash-n and real newlines are removed, so the text
        // stays on one line.
        m_currentNews.text = m_mesList[m_mesIdx].talkText.Replace("\\n", string.Empty).Replace("\n", string.Empty);
        // Makes the label's width match its text; UpdateNewsOut uses that width for the scroll
        // distance.
        m_currentNews.AssumeNaturalSize();
        obj.GetSafeComponent<TweenPosition>().PlayForward();
	}

	public void OnFinishedNewsIn()
	{
		//データ上ではかなり厳しい時間にしてるのでクライアント側で待機させる
		m_dispWait = 1f;
		// Registers UpdateNewsOut, which returns false during the wait and true once it has
		// started the scroll.
		AddTask(UpdateNewsOut);
	}

	bool UpdateNewsOut(object value_)
	{
		//待機中
		m_dispWait -= Time.deltaTime;
		if (m_dispWait > 0f)
		{
			return false;
		}

		TweenPosition ti = m_currentNews.transform.GetSafeComponent<TweenPosition>();
		ti.from = m_currentNews.transform.localPosition;
		// Moves the label left by its own width plus 64, e.g. a 400-wide label ends 464 units to
		// the left of where it started.
		ti.to = m_currentNews.transform.localPosition - new Vector3((m_currentNews.width + 64), 0, 0);
		ti.duration = infoScrollTime;

		// Set replaces the tween's finish handler, so the label scrolls out only once, and the
		// next message is created when it finishes.
		EventDelegate.Set(ti.onFinished, OnFinishedNewsOut);
		ti.animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // The tween was used for the scroll-in, so it must be rewound before it can play again
        // with the new from/to values.
        ti.ResetToBeginning();
		ti.PlayForward();
		return true;
	}

	void OnFinishedNewsOut()
	{
		GameObject.Destroy(m_currentNews.gameObject);

		//メッセージを切り替えて再度表示
		m_mesIdx++;
		// After the last message, the index goes back to the first one.
		if (m_mesIdx >= m_mesList.Count)
		{
			m_mesIdx = 0;
		}
		CreateNews();
	}
}
