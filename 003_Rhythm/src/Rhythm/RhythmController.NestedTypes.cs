/*
 * Declares nested helper types for RhythmController: a cache of scene objects used by the staging
 * effects, solo-message script entries, skill results and the game-flow step enum.
 * PerformanceTemporary gathers all its references once, in its constructor, by searching the scene
 * hierarchy for fixed names and paths, so the scene must already contain those objects when it is
 * built. SoloMsgScript and PlaySkillResult are plain data carriers, and
 * PlaySkillResult.isComboConnect decodes a bit mask for each note judgement. STEP lists the
 * controller's progress states from waiting and play through results, story, tips and the return
 * to the menu.
 */
using UnityEngine;

namespace Rhythm
{
	public partial class RhythmController : Base
				, CardNewbieSceneInterface
	{
		//演出用テンポラリ
		public class PerformanceTemporary
		{
			/// <summary>
			/// Arrays sized to RhythmGameData.PanelNum are filled one slot per panel by the
			/// constructor loop over PEx0, PEx1 and onward.
			/// </summary>
			public UnityEngine.Animation[] panelCharaAnim = new UnityEngine.Animation[RhythmGameData.PanelNum];
			public SpriteRenderer[] panelCharaSprite = new SpriteRenderer[RhythmGameData.PanelNum];
			public AnimationObserver bgAnim;
			public UnityEngine.Animation bgAnimSub;
			public GameObject bgChara;
			public GameObject bgMc;
			public GameObject bgMcEffect;
			public SpriteRenderer bgMain;
			public GameObject massageCamera;
			
			public GameObject tensionEffectBase;
			public UITweener[] tensionBonusTween;
			/// <summary>
			/// Slot 0 holds the "main" animation and slot 1 the "decision" animation, both under
			/// rhythm_tensionbonus_anim.
			/// </summary>
			public UnityEngine.Animation[] tensionBonusAnim = new UnityEngine.Animation[2];
			
			/// <summary>
			/// The constructor reads Line0 to Line3 under the Lines child of the passed transform,
			/// and stores each one's SimpleLine child at the same index in frameLineSub.
			/// </summary>
			public LineRenderer[] frameLine = new LineRenderer[4];
			public SimpleLineRenderer[] frameLineSub = new SimpleLineRenderer[4];
			
			public class SolEffectMsg
			{
				public GameObject baseObj;
				public Animation baseAnime;
				public Animation moveAnime;
				public UILabel title;
				public UILabel[] text = new UILabel[2];
				public UISprite frame;

				/// <summary>
				/// Resolves every part from fixed child paths under tr; text[0] and text[1] come
				/// from the text and text2 labels.
				/// </summary>
				public SolEffectMsg(Transform tr)
				{
					baseObj = tr.gameObject;
					baseAnime = tr.FindChild("position").animation;
					moveAnime = tr.FindChild("position/base_main").animation;
					title = tr.FindChild("position/base_main/Sprite/text_title").GetComponent<UILabel>();
					text[0] = tr.FindChild("position/base_main/Sprite/text_main/text").GetComponent<UILabel>();
					text[1] = tr.FindChild("position/base_main/Sprite/text_main/text2").GetComponent<UILabel>();
					frame = tr.FindChild("position/base_main/Sprite/Sprite_2").GetComponent<UISprite>();
				}
			};

			/// <summary>
			/// Indexes 0, 1 and 2 hold the left, centre and right solo message panels under
			/// CameraBack.
			/// </summary>
			public SolEffectMsg[] solEffectMsg = new SolEffectMsg[3];
			public GameObject tensionSkillEffect;
			public GameObject soloEffect;
			public GameObject[] soloLineAnim = new GameObject[2];


			/// <summary>
			/// Only the Lines lookup uses tr; every other reference is found by name from scene
			/// roots, so if an object is absent, Find returns null and the chained access throws.
			/// </summary>
			public PerformanceTemporary(Transform tr)
			{
				Transform UIRoot = GameObject.Find("UI Root").transform;
				Transform EffectRoot = GameObject.Find("Effects").transform;
				Transform lineRoot = tr.FindChild("Lines").transform;
				tensionSkillEffect = UIRoot.FindChild("GameGui/PanelBack").gameObject;
				soloEffect = EffectRoot.FindChild("soloanime_rhythm").gameObject;


				Transform panelsRoot = GameObject.Find("Panels").transform;
				for (int i = 0; i < RhythmGameData.PanelNum; ++i)
				{
					GameObject panelRoot = panelsRoot.FindChild("PEx" + i.ToString()).gameObject;
					Transform chara = panelRoot.transform.FindChild("BackLayer").FindChild("Chara");
					panelCharaAnim[i] = chara.GetComponent<UnityEngine.Animation>();
					panelCharaSprite[i] = chara.FindChild("Spr").GetComponent<SpriteRenderer>();

				}

				Transform bgsRoot = GameObject.Find("BGs").transform;
				bgAnim = bgsRoot.GetComponent<AnimationObserver>();
				bgAnimSub = bgsRoot.FindChild("Chara").GetComponent<UnityEngine.Animation>();
				bgChara = bgsRoot.FindChild("Chara").gameObject;
				bgMc = bgsRoot.FindChild("bg_mc").gameObject;
				bgMcEffect = bgsRoot.FindChild("eff_mc_01").gameObject;
				bgMain = bgsRoot.FindChild("bg/bg").GetComponent<SpriteRenderer>();

				massageCamera = UIRoot.FindChild("CameraBack").gameObject;

				Transform soloAnimeObj = GameObject.Find("UI Root/GameGui/solo_base_start").transform;
				soloLineAnim[0] = soloAnimeObj.FindChild("base").gameObject;
				soloLineAnim[1] = soloAnimeObj.FindChild("base2").gameObject;

				Transform tensionBonusRoot = GameObject.Find("rhythm_tensionbonus_anim").transform;
				tensionEffectBase = tensionBonusRoot.parent.gameObject;
				tensionBonusAnim[0] = tensionBonusRoot.FindChild("main").GetComponent<UnityEngine.Animation>();
				tensionBonusAnim[1] = tensionBonusRoot.FindChild("decision").GetComponent<UnityEngine.Animation>();
				// GetComponents returns every UITweener on the icon, so this array's length
				// follows the scene rather than a fixed size.
				tensionBonusTween = tensionBonusRoot.FindChild("main/base1/icon").GetComponents<UITweener>();

				solEffectMsg[0] = new SolEffectMsg(UIRoot.FindChild("CameraBack/solopart_effect_2_l"));
				solEffectMsg[1] = new SolEffectMsg(UIRoot.FindChild("CameraBack/solopart_effect_2_c"));
				solEffectMsg[2] = new SolEffectMsg(UIRoot.FindChild("CameraBack/solopart_effect_2_r"));

				for (int i = 0; i < frameLine.Length; ++i)
				{
					frameLine[i] = lineRoot.transform.FindChild("Line" + i.ToString()).GetComponent<LineRenderer>();
					frameLineSub[i] = frameLine[i].transform.FindChild("SimpleLine").GetComponent<SimpleLineRenderer>();
				} 
			}

		}
		//call進行演出用構造体
		public class SoloMsgScript
		{
			public int characterID;		//キャラ
			public float startTime;		// 再生開始時間
			public string titleMsg;		//タイトルに表示する文字
			public string massage;		// テキスト内容
			public float speedRate;		//テキストの描写速度

			//タイプ
			//	XY
			//	Xの値：その回の挙動として、スキルチャット・チャットのいずれを挿し込むか
			//	YZの値：ソロメッセージを挿し込む左右の場所（ YZは 固定/なし/左/右/その他）
			public int typeId; 
			/// <summary>
			/// Keeps the last two decimal digits of typeId; for example, typeId 102 gives ActType
			/// 2, and 215 gives 15.
			/// </summary>
			public int ActType
			{
				get
				{
					return typeId % 100;
				}
			}

			public SoloMsgScript(int ci, float st, string msg, string title, float speed, int type)
			{
				characterID = ci;
				startTime = st;
				massage = msg;
				titleMsg = title;
				speedRate = speed;
				typeId = type;
			}
		};
		//スキル発動したときに返される結果
		public enum HitType
		{
			NONE, HIT_DETACH, HIT_TOUCH
		};
		public struct HitInfo
		{
			public HitType m_hitType;
			public int m_fingerId;
		}
		public class PlaySkillResult
		{
			public int scoreRatio = 100;
			public int damageRatio = 100;


			public int borderUpMask;
			public long borderUpValue;

			public int comboConnectMask;
			public MusicalData.NoteResult comboOutResult;

			public PlaySkillResult()
			{

			}
			/// <summary>
			/// Returns true only when comboConnectMask is positive and the bit for noteResult is
			/// set: NO and BOO share 0x01, BAD uses 0x02, SAFE 0x04, GREAT 0x08 and BRAVO 0x10. For
			/// example, mask 0x0C keeps SAFE and GREAT but not BAD, and any other result value
			/// falls through to false.
			/// </summary>
			public bool isComboConnect( MusicalData.NoteResult noteResult )
			{
				if( 0 < comboConnectMask )
				{
					switch( noteResult )
					{
					case MusicalData.NoteResult.NO:		return ( comboConnectMask & 0x01 ) != 0 ;
					case MusicalData.NoteResult.BOO:	return ( comboConnectMask & 0x01 ) != 0 ;
					case MusicalData.NoteResult.BAD:	return ( comboConnectMask & 0x02 ) != 0 ;
					case MusicalData.NoteResult.SAFE:	return ( comboConnectMask & 0x04 ) != 0 ;
					case MusicalData.NoteResult.GREAT:	return ( comboConnectMask & 0x08 ) != 0 ;
					case MusicalData.NoteResult.BRAVO:	return ( comboConnectMask & 0x10 ) != 0 ;

					}
				}
				return false;
			}
		};
		//ゲーム進行
		private enum STEP
		{
			/// <summary>
			/// NO is 0 and the rest number upward in declaration order, so MAX equals the count of
			/// steps before it.
			/// </summary>
			NO = 0,

			START_WAIT,			// 開始まで待機

			START_EFFECT,		// スタート画面表示
			START_EFFECT_WAIT,	// スタート画面表示済

			START_TUTORIAL,			// チュートリアルチェック

			NEXT_CHECK_BY_TUTORIAL,	// 次はチュートリアルか判定

			START_MISIC,			// 音楽開始


			START_CALIBRATION,		// キャリブレーション
			PLAYING,				// 演奏中
			MC_MODE_BEGIN,			// MCモード開始
			MC_MODE_FINISH,			// MCモード終了
			PAUSE_WAIT,				//Pause state

			END_EFFECT,		// 終了
			END_EFFECT_WAIT,		// 終了演出中

			FAILED_EFFECT,		// 失敗時の演出
			FAILED_EFFECT_WAIT,		// 失敗時の演出中


			UPLOAD_RESULT,		// リザルト送信
			UPLOAD_RESULT_WAIT,		// リザルト送信中

			RESULT_BEGIN,		// プレイ結果
			RESULT_WAIT,		// プレイ結果表示中

			STORY_MAKE_LIST,

			STORY_START,
			STORY_PLAY_WAIT,		// ストーリー再生中

			TIPS_START,				// Tips
			TIPS_WAIT,				// Tipsの画面表示中

			GOTO_MENU,				// メニューに戻る
			GOTO_MENU_WAIT,			// メニューに戻り中

			RESUME_WAIT,			//ゲーム途中からの再開待ち
			MAX,
		}


	}
}
