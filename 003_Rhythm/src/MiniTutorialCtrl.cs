/*
 * Shows a paged tutorial dialog for one TYPE and records when the player has finished it. Setting
 * or Open picks a CONTENTS entry by TYPE, and SettingCore clones the hidden DialogBase once per
 * page, laying the clones side by side. The arrow buttons, a position tween and Update scroll the
 * clipped panel between pages, and drags are settled by ScrollViewCenteringCtrl. The decide button
 * reverses a page's scale tween; OnFinishedClose may send a completion request through
 * RequestCtrl, and Term then removes the pages, destroys or hides this object, and runs the stored
 * callback once. m_isLock blocks clicks while a scroll or close is in flight.
 */
using UnityEngine;
using System.Collections.Generic;

public class MiniTutorialCtrl : MonoBehaviour
{
	#region PAGE_INFO
	/// <summary>
	/// Holds one page: the texture asset shown in InfoTex and the message text shown under it.
	/// </summary>
	private class PAGE_INFO
	{
		public string texAssetName;
		public string message;

		public PAGE_INFO(string texAssetName_, string message_)
		{
			this.texAssetName = texAssetName_;
			this.message = message_;
		}
	}
	#endregion

	#region CONTENTS
	/// <summary>
	/// Holds one tutorial: a title repeated on every page and its ordered pages; the page count
	/// sets whether arrows and page numbers appear.
	/// </summary>
	private class CONTENTS
	{
		public string title;
		public PAGE_INFO[] pageList;

		public CONTENTS(string title_, PAGE_INFO[] pageList_)
		{
			this.title = title_;
			this.pageList = pageList_;
		}
	}
	#endregion

	#region ENUM
	/// <summary>
	/// Each value is also the index into contentsList, and it is cast straight to
	/// PlayerData.TutorialMiniID for server state, so the numbers must stay in step with both.
	/// </summary>
	public enum TYPE
	{
		NONE = 0,
		MUSICAL_PLAYING = 1,
		MUSICAL_DIFFICULTY,
		MUSICAL_FULL,
		MUSICAL_COMBO_REWARD,
		THEATER_UNLOCK_INTERIOR,
		THEATER_LAYOUT,
		THEATER_FRIEND_GO,
		CAST_INFO,
		CAST_CASTING,
		CAST_MERG,
		CAST_AWAKE,
		CAST_LIST,
		STORY_INFO,
		GATYA_TICKET,
		SHOP_TOP,
		CAST_TREE,
		BINGO,
		FOOTER,
		MUSICAL_PLAYING2,
		THEATRE,
		HOME,
		MUSICAL_PLAYING3,
		CAST_LIMITBREAK,
		CAST_AWAKE_TUTORIAL_FIX,
		PRIVATE_TOP,
		SEL_MUSICAL_TOP,
		SEL_TENSION,
		TAP_GAME,
		MAX,
	}

	public enum PAGE
	{
		MUSICAL_PLAYING_0,

		MUSICAL_DIFFICULTY_0,

		MUSICAL_FULL_0,

		MUSICAL_COMBO_REWARD_0,
		MUSICAL_COMBO_REWARD_1,

		THEATER_UNLOCK_INTERIOR_0,

		THEATER_LAYOUT_0,
		THEATER_LAYOUT_1,

		THEATER_FRIEND_GO_0,

		CAST_INFO_0,
		CAST_INFO_1,

		CAST_CASTING_0,
		CAST_CASTING_1,
		CAST_CASTING_2,

		CAST_MERG_0,

		CAST_AWAKE_0,
		CAST_AWAKE_1,

		CAST_LIST_0,

		STORY_INFO_0,
		STORY_INFO_1,

		GATYA_TICKET_0,

		SHOP_TOP_0,

		CAST_TREE_0,
		CAST_TREE_1,
		CAST_TREE_2,

		BINGO_0,
		BINGO_1,
		FOOTER_0,
		MUSICAL_PLAYING2_0,
		THEATRE_0,
		HOME_0,
		REVOL_0,
		REVOL_1,
	}
	#endregion
	/// <summary>
	/// Middle part of the PlayerPrefs key built by MakePrefKey.
	/// </summary>
	private const string SAVE_PREF_KEY = "_key_minitutorial_disp_";
	private const float DIALOG_SIZE = 1040.0f;
	private const float DIALOG_MARGIN = 128.0f;
	/// <summary>
	/// Horizontal distance between page origins: 1040 + 128 = 1168, so page 2 sits at x = 2336.
	/// </summary>
	private const float DIALOG_CELL_W = DIALOG_SIZE + DIALOG_MARGIN;
	//デバッグ用
	public bool isDebug = false;
	/// <summary>
	/// When true, closing or skipping destroys this GameObject; otherwise it is only deactivated.
	/// </summary>
	public bool isAutoDestruct = true;
	/// <summary>
	/// When true, Setting shows the tutorial even if the server already marks it complete.
	/// </summary>
	public bool isOpenEndless = false;
	/// <summary>
	/// Lets OnEnable run Setting for startType by itself.
	/// </summary>
	public bool isOnEnableSetting = true;
	public TYPE startType = TYPE.THEATER_LAYOUT;
	private TYPE m_settingType;
	private Transform m_guardMask;
	private UIPanel m_dialogScrollPanel;
	private GameObject m_dialogBase;
	private CONTENTS m_contents;
	private List<GameObject> m_objList;
	private UIButton m_buttonL;
	private UIButton m_buttonR;
	private TweenParam m_tween;
	/// <summary>
	/// Zero-based index of the page in view; scroll clicks, centering after a drag and
	/// CheckDispAllow all read it.
	/// </summary>
	private int m_pageNow;
	/// <summary>
	/// True while a scroll tween runs or after the decide button is pressed; all click handlers
	/// return at once while it is set.
	/// </summary>
	private bool m_isLock = false;
	private RequestCtrl m_requestCtrl;
	/// <summary>
	/// Run once by Term and then cleared.
	/// </summary>
	private EventDelegate m_callback;
	private ScrollViewCenteringCtrl m_scrollCentering;

	/// <summary>
	/// Indexed by (int)TYPE, so the order must match the enum: slot 0 is null for NONE, and slots 1
	/// to 28 cover MUSICAL_PLAYING to TAP_GAME. There is no slot for MAX, and passing NONE to
	/// SettingCore fails on the null entry.
	/// </summary>
	private CONTENTS[] contentsList = new CONTENTS[]
	{
		null,
		new CONTENTS(	//楽曲再生
			"連続押し・同時押しについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical01", "[FC60AA]同時押し[343434]＋[FC60AA]連続押し[343434]、[FC60AA]同時押し[343434]＋[FC60AA]長押し[343434]など、難易度があがるほど、様々な組み合わせが登場するよ。")
			}
		),
		new CONTENTS(	//楽曲再生
			"難易度の変更方法",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical02_001", "[343434]ボタンを押すたびに難易度が[FC60AA]ＥＡＳＹ[343434]→[FC60AA]ＮＯＲＭＡＬ[343434]→[FC60AA]ＨＡＲＤ[343434]→[FC60AA]ＥＡＳＹ[343434]…と切り替わるよ。")
			}
		),
		new CONTENTS(	//難易度:フルコーラス:ソロチャレンジ
			"いよいよ公演本番！　フル演目とソロチャレンジ",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical03", "[FC60AA]ソロチャレンジ[343434]はその演目の山場で発生します。なかなかクリアできない時はパート別に戻って練習しよう。\n画面左下に今プレイしているパートが表示されているから参考にしてね。")
			}
		),
		new CONTENTS(	//コンボ報酬
			"コンボ報酬と報酬一覧",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical04", "[343434]判定が悪くても[FC60AA]コンボ[343434]を繋いでくれる[FC60AA]スキル[343434]や、判定を甘くしてくれる[FC60AA]スキル[343434]を持った\nキャストをチームにいれると[FC60AA]コンボ[343434]数を稼ぎやすいよ。"),
				new PAGE_INFO("minitutorial_musical05_001", "[343434]スコア[343434]に関係する[FC60AA]ランク報酬[343434]、[FC60AA]コンボ報酬[343434]、プレイ回数に関係する[FC60AA]特別報酬[343434]、\nランクや[FC60AA]コンボ[343434]数に応じて解放される[FC60AA]インテリア[343434]一覧がタブで切り替えられるよ。")
			}
		),
		new CONTENTS(	//インテリア開放
			"インテリアが開放されました",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_theatre01_002", "[343434]溜まった☆は[FC60AA]キャスト[343434]への差し入れ以外に、[FC60AA]インテリア[343434]購入にも使えます。")
			}
		),
		new CONTENTS(	//レイアウト変更
			"レイアウト変更の使い方",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_theatre02_002", "[343434]一度購入したものは、他のものと入れ替えてもなくなりません。\n何度でも☆を消費せずに設置できるよ。"),
				new PAGE_INFO("minitutorial_theatre03", "[343434]「○○シリーズ」など同じ種類で[FC60AA]インテリア[343434]を統一することで発生する設置効果もあります。\n設置効果付の[FC60AA]インテリア[343434]を集めて、ゲームを有利に進めよう。")
			}
		),
		new CONTENTS(	//スタンプの使い方
			"おでかけ先でできること",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_stump01", "[343434]おでかけしたら[FC60AA]声援ボタン[343434]を押して声援とスタンプを送ろう。\nフレンドの劇場に送りたいスタンプを選んでね。"),
				new PAGE_INFO("minitutorial_stump02", "[343434]劇場内のスタンプを押したい場所にタップしよう。\n声援とスタンプを送って報酬を獲得することができるよ。"),
			}
		),
		new CONTENTS(	//キャスティングの使い方 1
			"キャスティングとは",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast01", "[343434]夢色キャストでは、[FC60AA]キャスト[343434]を強化することを[FC60AA]「レッスン」[343434]と言います。"),
				new PAGE_INFO("minitutorial_cast02", "[343434]各機能の詳しい説明は、[FC60AA]キャスティング[343434]ＴＯＰ画面からそれぞれの項目をタップしてください。"),
			}
		),
		new CONTENTS(	//キャスティングの使い方 2
			"キャスト編成について",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast03_001", "[343434]\n\n　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　次へ"),
				new PAGE_INFO("minitutorial_cast04_001", "[343434]\n\n　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　　次へ"),
				new PAGE_INFO("minitutorial_cast05_001", "[FC60AA]メインチーム[343434]の主演は、劇場画面のステージにも登場するよ。\n（Ｎランクの[FC60AA]キャスト[343434]を設定した場合は反映されません）"),
			}
		),
		new CONTENTS(	//キャスティングの使い方 レッスン
			"強化レッスンについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast06_001", "[343434]レッスンは大成功する場合があり、よりＬｖが上がりやすくなります。\n[FC60AA]タフネス[343434]や[FC60AA]パフォーマンス[343434]が上がるとミュージカルでより高いスコアがでやすくなるので、\n積極的に強化しましょう。"),
			}
		),
		new CONTENTS(	//キャスティングの使い方　特別レッスン
			"特別レッスンについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast07_002", "[FC60AA]タフネス[343434]や[FC60AA]パフォーマンス[343434]、[FC60AA]キャストのＬｖ[343434]、[FC60AA]スキルＬｖ[343434]はあがりません。"),
				new PAGE_INFO("minitutorial_cast7b_001", "[343434]覚醒した[FC60AA]キャスト[343434]を[FC60AA]Lv[343434]MAXにすると、\n[FC60AA]キャスト[343434]専用ストーリー「[FC60AA]キャストドラマ[343434]」が読めるようになるよ！"),
			}
		),
		new CONTENTS(	//リストについて
			"キャスト一覧について",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast08", "[FC60AA]キャスト[343434]が残していった[FC60AA]引換券[343434]は[FC60AA]グッズ交換ショップ[343434]で特別なグッズと交換することができます。"),
			}
		),
		new CONTENTS(	//ドラマ
			"ドラマについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_drama01_002", "[FC60AA]恋愛ドラマ[343434]は[FC60AA]ラブＬｖ[343434]を上げることで、[FC60AA]キャストドラマ[343434]は[FC60AA]各キャスト[343434]に[FC60AA]特別レッスン[343434]をさせた上でＬｖをＭＡＸ\nにすることで閲覧できるようになります。各ドラマは上のタブで切り替えられます。"),
				new PAGE_INFO("minitutorial_drama02_001", "[FC60AA]メインドラマ[343434]や[FC60AA]恋愛ドラマ[343434]、[FC60AA]キャストドラマ[343434]はここでしか読めないので、忘れずにチェックしよう。"),
			}
		),
		new CONTENTS(	//引換券
			"引換券について",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_ticket01",	"[343434]グッズを入手できる個数や回数には制限があるので注意しよう。"),
			}
		),
		new CONTENTS(	//ショップ
			"ショップについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_shop01",	"[FC60AA]夢石[343434]を使って、アイテムとの交換やキャスト所持枠の拡張、\nAP回復ができます。引換券のグッズ交換もここから。"),
			}
		),
		new CONTENTS(	//コレクション
			"DCTコレクションについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_collection01",	"[343434]ここでは演目のポスターやキャストのボイス、キャストの設定画像などが鑑賞できるよ！"),
				new PAGE_INFO("minitutorial_collection02_001", "[343434]条件を満たして[FC60AA]コレクション[343434]を開放しよう！開放した[FC60AA]コレクション[343434]は[FC60AA]メダル[343434]と交換で獲得できます。"),
				new PAGE_INFO("minitutorial_collection03",	"[FC60AA]メダル[343434]は演目やイベント、ビンゴなどの報酬として手に入るよ！たくさん集めて[FC60AA]コレクション[343434]と交換しよう！"),
			}
		),
		new CONTENTS(	//ビンゴ
			"ミッションdeビンゴにチャレンジしよう",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_bingo01_001", "[343434]パネルをタップすると[FC60AA]ミッション[343434]の内容を確認できるよ。\n[FC60AA]ミッション[343434]をクリアしたらパネルにタップしてマークをつけてね。"),
				new PAGE_INFO("minitutorial_bingo02_001", "[343434]タテ、ヨコのラインを揃えると報酬を獲得できるよ！\n全てのミッションをクリアするとコンプリート報酬も！"),
			}
		),
		new CONTENTS(	//フッター
			"フッターとは",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_bingo01",		"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//楽曲再生エイプリル劇場
			"連続長押しについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical06",	"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//V2.2振替劇場
			"ver2.2劇場とは",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_bingo01",		"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//V2.2劇場
			"劇場へ行ってみよう",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_home01",		"キャストに差し入れをして触れ合える楽屋や劇場を模様替えできるレイアウト変更はこちらから！"),
			}
		),
		new CONTENTS(	//ブラボーマーカー
			"ブラボーマーカーについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical07",		"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//限界突破
			"限界突破について",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast09",		"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//覚醒
			"覚醒チュートリアル",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_cast09",		"ミニチュートリアルはださない"),
			}
		),
		new CONTENTS(	//プライベートトップ
			"プライベートモードについて",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_evo01",		""),
				new PAGE_INFO("minitutorial_evo02",		""),
			}
		),
		new CONTENTS(	//プレイ時のAPコストの選択
			"ＡＰ消費量選択",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical08",		""),
				new PAGE_INFO("minitutorial_musical09",		""),
			}
		),
		new CONTENTS(	//プレイ時のテンションボーナス
			"テンションボーナス",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_musical10",		""),
				new PAGE_INFO("minitutorial_musical11",		""),
			}
		),
		new CONTENTS(	//機能追加_２０１５／１０／１６_簡単プレイよくわからないorこわい方にオススメの簡単な楽曲プレイ
			"簡単プレイとは？",
			new PAGE_INFO[]
			{
				new PAGE_INFO("minitutorial_kantan01_001", "失敗なし！簡単・お手軽ミュージカルプレイ♪簡単プレイは、リズムゲームが苦手な方でも\nお手軽にプレイできるモードです！"),
				new PAGE_INFO("minitutorial_kantan01_002", "ラブptが主演キャストの劇団メンバーも増える！？簡単プレイでEXP・ラブpt・クリア報酬をGET!!\nラブptは主演が所属する劇団メンバー全員が獲得できます！\n※主演に設定したキャスト以外が獲得できるラブptは少なくなります")
			}
		),
	};

	#region 初期化
	/// <summary>
	/// Skips NONE, which has no content, and opens the dialog at once for the configured startType.
	/// </summary>
	void OnEnable()
	{
		if (this.isOnEnableSetting && this.startType != TYPE.NONE)
		{
			this.Setting(this.startType, true);
		}
	}

	/// <summary>
	///ミニチュートリアル設定
	/// <summary>
	private void SettingCore(TYPE type_, bool isOpen_)
	{
		// Child lookups run only once; m_guardMask doubles as the "already set up" flag that
		// Open() checks.
		if (this.m_guardMask == null)
		{
			this.m_guardMask = this.transform.SafeFind("GuardMaskPanel");
			this.m_dialogScrollPanel = this.transform.SafeFind("DialogScrollPanel").GetSafeComponent<UIPanel>();
			this.m_scrollCentering = this.m_dialogScrollPanel.transform.GetSafeComponent<ScrollViewCenteringCtrl>();
			this.m_dialogBase = this.m_dialogScrollPanel.transform.SafeFind("DialogBase").gameObject;
			this.m_buttonL = this.transform.SafeFind("AllowBtnL").GetSafeComponent<UIButton>();
			this.m_buttonR = this.transform.SafeFind("AllowBtnR").GetSafeComponent<UIButton>();
			this.m_tween = this.transform.GetSafeComponent<TweenParam>();
			this.m_requestCtrl = this.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		}
		this.m_settingType = type_;
		// Selects the tutorial's content; m_objList gets a new list for the page clones built
		// below.
		this.m_contents = this.contentsList[(int)type_];
		this.m_objList = new List<GameObject>();

		//ダイアログ作成
		for (int i = 0; i < this.m_contents.pageList.Length; i++)
		{
			PAGE_INFO info = this.m_contents.pageList[i];
			// Each page is a clone of DialogBase under the same parent, placed at i * 1168 so that
			// scrolling by one cell brings the next page into view.
			GameObject newObj = UnityEngine.Object.Instantiate(this.m_dialogBase) as GameObject;
			newObj.transform.parent = this.m_dialogBase.transform.parent;
			newObj.transform.localPosition = new Vector3(0.0f + i * DIALOG_CELL_W, 0, 0);
			// The clone starts at zero scale; Close later plays its TweenScale in reverse, and
			// OnFinishedClose treats a zero x scale as closed.
			newObj.transform.localScale = Vector3.zero;
			newObj.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>().text = this.m_contents.title;
			UITexture uiTex = newObj.transform.SafeFind("InfoTex").GetSafeComponent<UITexture>();
			// Loads the page's texture asset into the InfoTex UITexture through
			// TextureAssetCallBack.
			new TextureAssetCallBack(ref uiTex, info.texAssetName);
			newObj.transform.SafeFind("MessageBase/MessageLabel").GetSafeComponent<UILabel>().text = info.message;
			//閉じるの表示切替
			if ( i == this.m_contents.pageList.Length-1 )
			{
				// The close button appears only on the last page, so a multi-page tutorial must be
				// paged through before it can be closed.
				newObj.transform.SafeFind("DecideBtn").gameObject.SetActive(true);
			}
			//ページ数表示切替
			if ( this.m_contents.pageList.Length > 1 )
			{
				// Page numbers appear only when there are two or more pages, e.g. page index 1 of
				// 3 shows "2" and "/3".
				Transform pageObj = newObj.transform.SafeFind("PageBase");
				pageObj.gameObject.SetActive(true);
				pageObj.SafeFind("NowPageLabel").GetSafeComponent<UILabel>().text = (i+1).ToString();
				pageObj.SafeFind("AllPageLabel").GetSafeComponent<UILabel>().text = "/"+this.m_contents.pageList.Length.ToString();
			}
			newObj.SetActive(true);
			this.m_objList.Add(newObj);
		}
		// Every setup starts on the first page, unlocked, with the arrows set for that page.
		this.m_pageNow = 0;
		this.m_isLock = false;
		this.CheckDispAllow();
		if (isOpen_)
		{
			this.transform.gameObject.SetActive(true);
			this.Open();
		}
	}

	/// <summary>
	///既にみたかを判定
	/// <summary>
	public bool isOpenedOnce( TYPE type )
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, and every TYPE other than NONE is
		// non-zero, so a key that was never written reads as not seen.
		return PlayerPrefs.GetInt(MakePrefKey(type)) == (int)type;
	}
	#endregion

	#region 表示系
	/// <summary>
	///つよ制チュートリアルを開く
	/// <summary>
	public void Open(TYPE type_, bool isOpen_, EventDelegate.Callback cb_ = null)
	{
		// Unlike Setting, this skips the completion check, so the dialog is built even for a
		// finished tutorial; the local seen flag is written after setup.
		this.SettingCore(type_, isOpen_);
		if (cb_ != null)
		{
			this.m_callback = new EventDelegate();
			// The callback is stored as a target and a method name; the delegate's Target must be
			// a MonoBehaviour, or the cast throws.
			this.m_callback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
		PlayerPrefs.SetInt(MakePrefKey(type_), (int)type_);
	}

	/// <summary>
	///ミニチュートリアル設定
	/// <summary>
	public void Setting(TYPE type_, bool isOpen_, EventDelegate.Callback cb_ = null)
	{
		//まだ見れてないなら見るように設定
		if (this.isOpenEndless == false &&
			IsDispTutorial(type_) == false &&
			this.isDebug == false)
		{
			// The tutorial is already complete, so the dialog removes itself without building
			// pages; on this path no callback is stored or run.
			if (this.isAutoDestruct)
			{
				UnityEngine.Object.Destroy (this.transform.gameObject);
			}
			else
			{
				this.transform.gameObject.SetActive( false );
			}
			return;
		}
		this.SettingCore(type_, isOpen_);

		if (cb_ != null)
		{
			this.m_callback = new EventDelegate();
			this.m_callback.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		}
	}

	/// <summary>
	///既にみたか保存したのでOpenは表示だけとする
	/// <summary>
	public void Open()
	{
		// Building the dialog through SettingCore must come first; otherwise the references are
		// null and only an error is logged.
		if (this.m_guardMask == null)
		{
			Debug.LogError("MiniTutorialCtrl : no setting");
			return;
		}

		this.m_guardMask.gameObject.SetActive(true);
		this.m_dialogScrollPanel.gameObject.SetActive(true);
	}

	public void Close()
	{
		// Reverses the scale tween of the page in view, shrinking it back to zero; OnFinishedClose
		// is expected to run when that tween ends.
		TweenScale tweenScale = this.m_objList[this.m_pageNow].transform.GetSafeComponent<TweenScale>();
		tweenScale.PlayReverse();
	}

	/// <summary>
	///つよ制チュートリアルを閉じる
	///  Public : los演出
	/// <summary>
	public void OnFinishedClose()
	{
		// UITweener.current is the tween that just finished; only one that ended at zero x scale,
		// the closed state, goes on to finish the tutorial.
		Transform obj = UITweener.current.transform;
		if (obj.localScale.x != 0) return;

		// If the server still lists this tutorial as not complete, the closing goes through
		// RequestCtrl: the first delegate sends the completion update for m_settingType, and the
		// second ends in Term. Otherwise Term runs directly.
		if (IsDispTutorial(this.m_settingType))
		{
			EventDelegate.Callback cb; cb = delegate () { this.OnRequestOrderUpdateTutorialMini(); };
			EventDelegate.Callback failed; failed = delegate () { this.OnRequestCallbackOrderUpdateTutorialMini(); };
			this.m_requestCtrl.OrderRequest(cb, failed, true);
		}
		else
		{
			this.Term();
		}
	}

	public void OnRequestOrderUpdateTutorialMini()
	{
		// Casts the TYPE straight to the server's tutorial ID, relying on both sharing the same
		// numbering.
		RequestManager.GetInstance().RequestOrderUpdateTutorialMini((PlayerData.TutorialMiniID)this.m_settingType, false, true);
	}

	public void OnRequestCallbackOrderUpdateTutorialMini()
	{
		this.Term();
	}

	/// <summary>
	///つよ制チュートリアルを閉じる
	/// <summary>
	private void Term()
	{
		// Tears down in order: mask off, page clones destroyed, the panel scrolled back to page 0
		// with zero clip offset, arrows hidden, and then this object destroyed or deactivated.
		this.m_guardMask.gameObject.SetActive(false);
		for (int i = 0; i < this.m_objList.Count; i++)
		{
			UnityEngine.GameObject.Destroy(this.m_objList[i]);
		}
		//ページ初期化
		this.m_dialogScrollPanel.transform.localPosition = Vector3.zero;
		this.m_dialogScrollPanel.clipOffset = Vector2.zero;
		this.m_buttonL.gameObject.SetActive(false);
		this.m_buttonR.gameObject.SetActive(false);

		if (this.isAutoDestruct)
		{
			UnityEngine.Object.Destroy(this.transform.gameObject);
		}
		else
		{
			this.transform.gameObject.SetActive( false );
		}

		// Unity defers Destroy until the end of the frame, so the callback still runs here;
		// clearing it makes sure it runs only once.
		if (this.m_callback != null)
		{
			this.m_callback.Execute();
			this.m_callback = null;
		}
	}
	#endregion

	#region 永続情報
	/// <summary>
	/// The key is scoped per player when a player record exists, else "_" is used: player id 123
	/// and THEATER_LAYOUT (6) give "123_key_minitutorial_disp_6".
	/// </summary>
	public static string MakePrefKey(TYPE type_)
	{
		string X = "_";
		if (UserStatus.GetInstance().playerBasic != null)
		{
			X = UserStatus.GetInstance().playerBasic.id.ToString();
		}
		return X + SAVE_PREF_KEY + (int)type_;
	}

	/// <summary>
	/// True while the server-side user status does not yet mark this tutorial complete.
	/// </summary>
	public static bool IsDispTutorial(TYPE type_)
	{
		return UserStatus.GetInstance().IsCompleteTutorialMini((PlayerData.TutorialMiniID)type_) == false;
	}
	#endregion

	#region 左右判定
	/// <summary>
	/// With a single page the arrows are left untouched. With three pages, page 0 shows only R,
	/// page 1 shows both, and page 2 shows only L.
	/// </summary>
	private void CheckDispAllow()
	{
		//2枚以上あるときだけ切り替え
		if (this.m_contents.pageList.Length == 1) return;

		if (this.m_pageNow+1 < this.m_contents.pageList.Length)
		{
			this.m_buttonR.gameObject.SetActive(true);
		}
		else
		{
			this.m_buttonR.gameObject.SetActive(false);
		}
		if (this.m_pageNow > 0)
		{
			this.m_buttonL.gameObject.SetActive(true);
		}
		else
		{
			this.m_buttonL.gameObject.SetActive(false);
		}
	}
	#endregion

	#region アクセッサ
	/// <summary>
	///決定ボタン押下
	/// <summary>
	public void OnClickDecide()
	{
		// Locks after starting the close, so repeated taps cannot replay the reverse tween; only
		// the next SettingCore clears the lock.
		if (this.m_isLock) return;
		this.Close();
		this.m_isLock = true;
	}

	/// <summary>
	///左ボタン押下
	/// <summary>
	public void OnClickScrollL()
	{
		if (this.m_isLock) return;
		if (this.m_pageNow <= 0) return;

		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);

		// Tweens the virtual x offset from the current cell to the previous one, e.g. 2336 to 1168
		// when going from page 2 to page 1; Update applies the value while the tween is enabled.
		this.m_tween.ResetToBeginning();
		this.m_tween.from = new Vector3(this.m_pageNow*DIALOG_CELL_W, 0, 0);
		this.m_pageNow--;
		this.m_tween.to = new Vector3(this.m_pageNow*DIALOG_CELL_W, 0, 0);
		this.m_tween.enabled = true;
		this.m_tween.PlayForward();
		this.m_isLock = true;
	}
	/// <summary>
	///右ボタン押下
	/// <summary>
	public void OnClickScrollR()
	{
		if (this.m_isLock) return;
		// Stops at the last page, index Length - 1.
		if (this.m_pageNow >= this.m_contents.pageList.Length-1) return;

		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);

		// Same as the left scroll, but one cell forward, e.g. 0 to 1168 when going from page 0 to
		// page 1.
		this.m_tween.ResetToBeginning();
		this.m_tween.from = new Vector3(this.m_pageNow*DIALOG_CELL_W, 0, 0);
		this.m_pageNow++;
		this.m_tween.to = new Vector3(this.m_pageNow*DIALOG_CELL_W, 0, 0);
		this.m_tween.enabled = true;
		this.m_tween.PlayForward();
		this.m_isLock = true;
	}

	/// <summary>
	///tween終了時コール
	/// <summary>
	public void OnFinishedTween()
	{
		// Snaps the panel to the exact cell for m_pageNow, moving the panel left by the offset and
		// the clip window right by the same amount so the page stays centred, then shows the
		// arrows again and unlocks.
		this.m_dialogScrollPanel.transform.localPosition = new Vector3(-(this.m_pageNow*DIALOG_CELL_W), 0, 0);
		this.m_dialogScrollPanel.clipOffset = new Vector2(this.m_pageNow*DIALOG_CELL_W, 0);
		this.CheckDispAllow();
		this.m_isLock = false;
	}

	/// <summary>
	/// Hides both arrows while dragging; OnFinishedCentering brings back the right ones.
	/// </summary>
	public void OnStartDragging()
	{
		//ドラッグ開始時
		this.m_buttonR.gameObject.SetActive(false);
		this.m_buttonL.gameObject.SetActive(false);
		Singleton<ValreTo>.GetInstance().PlaySE("yt_08", AdxSoundManager.CueSheetType.COMMON_SE);
	}
	public void OnFinishedCentering()
	{
		//ドラッグ終了時
		this.m_pageNow = this.m_scrollCentering.GetPageNo();
		this.CheckDispAllow();
	}

	private void Update()
	{
		// While a scroll tween runs, the panel follows its x value each frame: position at -x and
		// clip offset at +x, the same pairing that OnFinishedTween uses.
		if (this.m_tween.enabled)
		{
			this.m_dialogScrollPanel.transform.localPosition = new Vector3(-this.m_tween.value.x, 0, 0);
			this.m_dialogScrollPanel.clipOffset = new Vector2(this.m_tween.value.x, 0);
		}
	}
	#endregion
}
