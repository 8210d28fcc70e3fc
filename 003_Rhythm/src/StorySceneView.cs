/*
 * Runs a story script scene by scene on a Unity UI. SetScript parses tab- or comma-separated text
 * into SceneData, with SceneTagList mapping tags to scene indexes, clears the previous stage and
 * queues loads for every asset the rows name. Once IsPreLoadFinshed reports all loads and Live2D
 * models ready, PreStartScene files the loaded assets and shows the first background, and
 * StartScene runs scene 0. SetScene executes one scene's rows, each first column choosing a
 * command for text, characters, background, effects, sound, choices, flags or jumps, and sets
 * scene_num_next. Update then drives text lip sync, wait timers and the continue mark.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

//-----------------------------------------------------------------
//-----------------------------------------------------------------
public partial class StorySceneView : MonoBehaviour {
	/// <summary>
	/// Chooses the text box layout in OpenTextArea: _MINE for speaker key "ore", _MONO for rows
	/// with an empty speaker, _OTHER for every other speaker.
	/// </summary>
	public enum TEXTTYPE{
		_OTHER	= 0,
		_MINE	= 1,
		_MONO	= 2,
	}
	/// <summary>
	/// Column separator used by InitSceneData: _TSV selects ParseTSV, any other value ParseCSV.
	/// </summary>
	public enum SCRIPTDATATYPE{
		_CSV	= 0,
		_TSV	= 1,
	}
	/// <summary>
	/// _IN fades the mask from opaque to clear and hides it afterwards; _OUT fades it from clear to
	/// opaque and leaves it shown.
	/// </summary>
	public enum FADETYPE{
		_IN		= 0,
		_OUT	= 1,
	}
	/// <summary>
	/// One backlog entry per scene that shows text: the final name and line after placeholder
	/// substitution, plus every voice cue played in that scene.
	/// </summary>
	public class TextLogData
	{
		public string		name	= string.Empty;
		public string		text	= string.Empty;
		public List<string> voices	= new List<string>();
	}

	//-----------------------------------------------------------------
	//-----------------------------------------------------------------
	public GameObject						L2DPanel;
	public GameObject						L2DCanvasPrefab;
	/// <summary>
	/// Live2D canvases keyed by character name after alias renaming; filled by SetLive2DParam and
	/// SetCharaParam, emptied by Dispose and InitSceneData.
	/// </summary>
	private	Dictionary<string, LAppModelTheatreBase>	L2DCanvasList	= new Dictionary<string, LAppModelTheatreBase>();
	public GameObject						L2DGazeTargetPrefab;
	/// <summary>
	/// Gaze targets keyed by "gaze_" plus the character name, created alongside each canvas and
	/// initially disabled.
	/// </summary>
	private	Dictionary<string, L2DGazeTarget>			L2DGazeList		= new Dictionary<string, L2DGazeTarget>();

	//-----------------------------------------------------------------
	//-----------------------------------------------------------------
	private CriAtomSource		otherVoice;
	/// <summary>
	/// Two looping BGM sources used alternately for crossfades; bgm_current_source (0 or 1) indexes
	/// the one that started last, and storyBGMTween holds each source's volume tween at the same
	/// index.
	/// </summary>
	private CriAtomSource[]		storyBGM;
	private TweenAdxVolume[]	storyBGMTween;
	private int					bgm_current_source;
	private CriAtomSource		storySE;

	//-----------------------------------------------------------------
	//-----------------------------------------------------------------
	public GameObject			BgBase;
	public GameObject			BgFront;
	public GameObject			BgRear;
	/// <summary>
	/// True means the next SetBgTexture call draws into BgFront, false into BgRear; each call
	/// toggles it, so the two layers alternate.
	/// </summary>
	private bool				BgFlip  = true;
	public GameObject			FadeMask;
	public GameObject			EffectFront;
	public GameObject			EffectRear;
	public GameObject			EffectBg;
	public GameObject			MemoirFrame;
	public GameObject			MemoirFrameTB;
	public GameObject			MemoirFrameLR;
	public GameObject			FrontMask;
	public UITexture			FrontMaskTex;
	
	//-----------------------------------------------------------------
	//-----------------------------------------------------------------
	public string				ScriptData			= null;
	public SCRIPTDATATYPE		ScriptDataType		= SCRIPTDATATYPE._TSV;
	/// <summary>
	/// Index of the scene on screen; scene_max is the scene count and scene_num_next the index
	/// SetNextScene moves to, which SetScene, jump rows and choices overwrite.
	/// </summary>
	private int					scene_num			= 0;
	private int					scene_max			= 0;
	private int					scene_num_next		= 1;
	/// <summary>
	/// Gates Update; set only by StartScene and cleared by Init and Awake.
	/// </summary>
	private bool				start_scene			= false;

	//-----------------------------------------------------------------
	//-----------------------------------------------------------------
	public GameObject			TextAreaBase;
	public LabelTextAnim		TextAreaAnim;
	public GameObject			TextRet;
	public UILabel				TextName;
	/// <summary>
	/// Substituted for [PLAYER] or [player] in names, lines and choice texts.
	/// </summary>
	public string				PlayerNameCalled	= string.Empty;
	public List<TextLogData>	TextLogDataList		= new List<TextLogData>();
	public StorySelectFrame		SelectFrame;
	
	private TEXTTYPE			text_type			= TEXTTYPE._OTHER;
	private GameObject			TextAreaFrame;
	private GameObject			TextAreaFrameMono;
	private GameObject			TextAreaName;
	private UISprite			TextAreaNameSprite;
	private GameObject			TextAreaNameMine;
	private TweenAlpha			TextAreaTweenAlpha;
	private TweenScale			TextAreaTweenScale;
	/// <summary>
	/// Visibility of the text box remembered by DispTextArea(false) and restored by
	/// DispTextArea(true).
	/// </summary>
	private bool				text_area_active	= false;

	/// <summary>
	/// Exactly four integer flags; the flag commands reject any other key with a warning, so
	/// scripts cannot add keys. ResetStoryFlagList rebuilds the same four at zero.
	/// </summary>
	private Dictionary<string, int> StoryFlagList = new Dictionary<string, int>{ 
		{ "a", 0 }, 
		{ "b", 0 }, 
		{ "c", 0 }, 
		{ "d", 0 }, 
	};

	private List<string>		select_tag_list		= new List<string>();
	
	private Dictionary<string, UITexture>			BgTexture				= new Dictionary<string, UITexture>();

	/// <summary>
	/// Set by SetFadeMask for a deferred fade; Update shows the mask once the text has finished.
	/// </summary>
	private bool								m_bTextEndFade	= false;
	private Dictionary<string, GameObject>		EffectPrefab	= new Dictionary<string, GameObject>();

	/// <summary>
	/// Text lip sync state: textlip_count is a phase in 0..1, textlip_bias a random height per
	/// cycle, textlip_vol the mouth value they yield, textlip_target the characters driven.
	/// </summary>
	private bool								m_bUseTextLip		= false;
	private float								textlip_vol			= 0.0f;
	private float								textlip_bias		= 0.0f;
	private float								textlip_count		= 0.0f;
	private List<string>						textlip_target		= new List<string>();
	
	/// <summary>
	/// Set by SetBgmFade for a deferred fade; Update starts the prepared tween once the text has
	/// finished.
	/// </summary>
	private bool								m_bTextEndFadeBGM	= false;

	/// <summary>
	/// One list per scene holding that scene's command rows, each already split into columns.
	/// </summary>
	private List<List<string[]>>				SceneData			= new List<List<string[]>>();
	private Dictionary<string, int>				SceneTagList		= new Dictionary<string, int>();
	/// <summary>
	/// Cleared by the wait command's notap option; while false Update never shows the continue
	/// mark.
	/// </summary>
	private bool								m_bTapSkipEnable		= true;
	private bool								m_bSelectEnable			= false;
	/// <summary>
	/// While set, auto_skip_time counts down in Update and the scene advances when it reaches zero.
	/// </summary>
	private bool								auto_skip				= false;
	private float								auto_skip_time			= 0.0f;
	
	/// <summary>
	/// Hidden holder objects for preloaded textures, destroyed by Dispose and InitSceneData; the
	/// callback tables below track loads still pending until SetPreLoadData files them.
	/// </summary>
	private List<GameObject>					tmpTexList				= new List<GameObject>();
	private Dictionary<string, TextureAssetCallBack> BgTexCbList		= new Dictionary<string, TextureAssetCallBack>();
	private Dictionary<string, TextureAdxCallBack>	 BgTexAdxCbList		= new Dictionary<string, TextureAdxCallBack>();
	private Dictionary<string, AssetBundleAdxCallBack> EffAssetAdxCbList = new Dictionary<string, AssetBundleAdxCallBack>();
	private List<TextureAssetCallBack>				CharaTexCbList		= new List<TextureAssetCallBack>();

	/// <summary>
	/// Sheet value in a vo row that requests text-driven lip sync instead of a voice cue.
	/// </summary>
	public static string NoVoice = "NoVoice";

	//-----------------------------------------------------------------
	// プロパティ
	//-----------------------------------------------------------------
	public int SceneNum
	{
		get { return scene_num; }
	}
	public int SceneNumMax
	{
		get { return scene_max; }
	}

	//-----------------------------------------------------------------
	// テキストエリア関連
	//-----------------------------------------------------------------
	public void AwakeTextArea()
	{
		// Caches child objects and tweens of the text box by name; FindChild returns null for a
		// missing child, so each of these names must exist in the hierarchy before this runs.
		TextAreaFrame		= (GameObject)TextAreaBase.transform.FindChild("TextAreaFrame").gameObject;
		TextAreaFrameMono	= (GameObject)TextAreaBase.transform.FindChild("TextAreaFrameMono").gameObject;
		TextAreaName		= (GameObject)TextAreaFrame.transform.FindChild("Name").gameObject;
		TextAreaNameSprite	= TextAreaName.GetSafeComponent<UISprite>();
		TextAreaNameMine	= (GameObject)TextAreaFrame.transform.FindChild("NameMine").gameObject;
		TextAreaTweenAlpha	= TextAreaBase.GetSafeComponent<TweenAlpha>();
		TextAreaTweenScale	= TextAreaBase.GetSafeComponent<TweenScale>();
	}
	public void InitTextArea()
	{
		// Hides every part of the text box, clears the backlog and resets the type, so the next
		// OpenTextArea replays its opening tween.
		TextAreaAnim.Clear();
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
		SetTextAutoEnable(false);
		TextAreaFrame.SetActive(false);
		TextAreaFrameMono.SetActive(false);
		TextAreaName.SetActive(false);
		TextAreaNameMine.SetActive(false);
		TextLogDataList.Clear();
		SelectFrame.gameObject.SetActive(false);
		text_type = TEXTTYPE._OTHER;
	}

	public void OpenTextArea(TEXTTYPE _type, string _tgt = "")
	{
		// The frame is rebuilt and its opening tween replayed only when the box is hidden or the
		// type changes; consecutive lines of the same type only refresh the name colour below.
		if((TextAreaBase.activeSelf == false)||(text_type != _type))
		{
			text_type			= _type;
			TextAreaBase.SetActive(true);
			TextRet.SetActive(false);
			// _OTHER and _MINE share the framed box and scale tween and differ in which name plate
			// shows; _MONO uses the plain frame with an alpha tween and leaves the name plates as
			// they were.
			if(_type == TEXTTYPE._OTHER)
			{ 
				TextAreaFrame.SetActive(true);
				TextAreaFrameMono.SetActive(false);
				TextAreaName.SetActive(true);
				TextAreaNameMine.SetActive(false);
				TextAreaTweenScale.ResetToBeginning();
				TextAreaTweenScale.PlayForward();
			}
			else if(_type == TEXTTYPE._MINE)
			{ 
				TextAreaFrame.SetActive(true);
				TextAreaFrameMono.SetActive(false);
				TextAreaName.SetActive(false);
				TextAreaNameMine.SetActive(true);
				TextAreaTweenScale.ResetToBeginning();
				TextAreaTweenScale.PlayForward();
			}
			else
			{
				TextAreaFrame.SetActive(false);
				TextAreaFrameMono.SetActive(true);
				TextAreaTweenAlpha.ResetToBeginning();
				TextAreaTweenAlpha.PlayForward();
			}
		}
		// Name plate colour: a speaker GetCharaID does not know, such as "other", gets id -1 and
		// the grey other_chara_color, a known one its entry in chara_color.
		if(_type == TEXTTYPE._OTHER)
		{
			int id = StorySceneView.GetCharaID(_tgt);
			if(id < 0)
			{
				TextAreaNameSprite.color = other_chara_color;
			}
			else
			{
				TextAreaNameSprite.color = StorySceneView.GetCharaColor(id);
			}
		}
	}
	public void CloseTextArea()
	{
		TextAreaBase.SetActive(false);
		TextRet.SetActive(false);
	}

	public void SetTextArea(string _name, string _txt, float _spd = 0.05f, int _fontsize = 42)
	{
		// The text animation takes its font size before the text and its speed after; the continue
		// mark stays hidden until Update sees the animation finish.
		TextName.text		= _name;
		TextAreaAnim.fontsize = _fontsize;
		TextAreaAnim.SetText(_txt);
		TextAreaAnim.speed	= _spd;
		TextRet.SetActive(false);
	}
	public void SkipText()
	{
		TextAreaAnim.Skip();
	}
	public void DispTextArea(bool _flg)
	{
		// Hiding records whether the box was visible, then hides it and the choice frame; showing
		// restores the box only to that recorded state and the choice frame only while a choice is
		// pending.
		if(_flg) 
		{
			if(TextAreaBase.activeSelf == false)
			{
				TextAreaBase.SetActive(text_area_active);
			}
			SelectFrame.gameObject.SetActive(m_bSelectEnable);
		}
		else
		{
			text_area_active = TextAreaBase.activeSelf;
			TextAreaBase.SetActive(false);
			SelectFrame.gameObject.SetActive(false);
		}
	}
	public void SetTextAutoEnable(bool _flg)
	{
		// Swaps the continue indicator between its Auto child and its Mark child.
		if(_flg)
		{
			TextRet.transform.FindChild("Auto").gameObject.SetActive(true);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(false);
		}
		else
		{
			TextRet.transform.FindChild("Auto").gameObject.SetActive(false);
			TextRet.transform.FindChild("Mark").gameObject.SetActive(true);
		}
	}
	
	//-----------------------------------------------------------------
	// ストーリーフラグ関連
	//-----------------------------------------------------------------
	public Dictionary<string, int> GetStoryFlagList()
	{
		// Returns the live dictionary itself, so changes made through it affect the flag commands.
		return StoryFlagList;
	}

	private void ResetStoryFlagList()
	{
		// Replaces the dictionary rather than zeroing it, so a reference taken earlier from
		// GetStoryFlagList keeps the old values.
		StoryFlagList = new Dictionary<string, int>{ 
			{ "a", 0 }, 
			{ "b", 0 }, 
			{ "c", 0 }, 
			{ "d", 0 }, 
			};
	}

	private void SetStoryFlag(string _key, int _val)
	{
		// The flag helpers share one rule: an unknown key only logs a warning and changes nothing.
		if(StoryFlagList.ContainsKey(_key))
		{
			StoryFlagList[_key] = _val;
		}
		else
		{
			Debug.LogWarning("Script Error:[flag.key] " + _key);
		}
	}
	private void AddStoryFlag(string _key, int _val)
	{
		if(StoryFlagList.ContainsKey(_key))
		{
			StoryFlagList[_key] += _val;
		}
		else
		{
			Debug.LogWarning("Script Error:[flag.key] " + _key);
		}
	}
	private void SubStoryFlag(string _key, int _val)
	{
		if(StoryFlagList.ContainsKey(_key))
		{
			StoryFlagList[_key] -= _val;
		}
		else
		{
			Debug.LogWarning("Script Error:[flag.key] " + _key);
		}
	}
	private void BitonStoryFlag(string _key, int _val)
	{
		if(StoryFlagList.ContainsKey(_key))
		{
			// Sets bit (_val mod 32); the mask keeps the shift in 0..31, so _val 33 sets bit 1 and
			// _val 5 adds 32.
			StoryFlagList[_key] = StoryFlagList[_key] | (1 << (_val & 0x1f));
		}
		else
		{
			Debug.LogWarning("Script Error:[flag.key] " + _key);
		}
	}
	private void BitoffStoryFlag(string _key, int _val)
	{
		if(StoryFlagList.ContainsKey(_key))
		{
			// Clears the same bit; for example flag value 7 with _val 1 becomes 5.
			StoryFlagList[_key] = StoryFlagList[_key] & ~(1 << (_val & 0x1f));
		}
		else
		{
			Debug.LogWarning("Script Error:[flag.key] " + _key);
		}
	}

	//-----------------------------------------------------------------
	// 選択肢関連
	//-----------------------------------------------------------------
	public void OpenSelectFrame(List<string> _text_list, List<string> _tag_list)
	{
		select_tag_list.Clear();
		// The tag list is stored by reference and indexed in parallel with the texts, so choice i
		// jumps to the scene tagged _tag_list[i].
		select_tag_list = _tag_list;
		SelectFrame.SetSelectFrames(_text_list);
		SelectFrame.gameObject.SetActive(true);
	}
	public bool WaitSelectInput()
	{
		// Polled until a choice is made; then it maps the chosen index to a tag and the tag to
		// scene_num_next, hides the frame and returns true. An index past the tag list or an
		// unknown tag only logs a warning, leaving scene_num_next as SetScene's rows left it.
		if(SelectFrame.isSelected())
		{
			int id = SelectFrame.SelectID;
			if(select_tag_list.Count > id)
			{
				string tag = select_tag_list[id];
				if(SceneTagList.ContainsKey(tag))
				{
					scene_num_next = SceneTagList[tag];
				}
				else
				{
					Debug.LogWarning("Script Error:[select]");
				}
			}
			else
			{
				Debug.LogWarning("Script Error:[select]");
			}
			SelectFrame.gameObject.SetActive(false);
			m_bSelectEnable = false;
			return true;
		}
		else
		{
			return false;
		}
	}

	//-----------------------------------------------------------------
	// キャラクター関連
	//-----------------------------------------------------------------
	private static string[] chara_name = new string[]{
		"ore",
		"kyo",
		"iori",
		"sosei",
		"hinata",
		"kaito",
		"jin",
		"subaru",
		"ryosuke",
		"takuma",
		"yutarou",
		"rei",
		"gaku",
	};
	/// <summary>
	/// Indexed by the ids from GetCharaID, in the same order as chara_name; id 0 is white.
	/// </summary>
	private static Color[] chara_color = new Color[]{
		new Color32(255, 255, 255, 255), 
		new Color32(243,  77, 128, 255), 
		new Color32( 66, 168, 255, 255), 
		new Color32( 50, 204, 214, 255), 
		new Color32(239, 200,  19, 255), 
		new Color32(244, 161,  15, 255), 
		new Color32(183,  86, 194, 255), 
		new Color32(110, 196,  35, 255), 
		new Color32(255,   0,   0, 255), 
		new Color32( 98, 119, 248, 255), 
		new Color32(  4,  85, 181, 255), 
		new Color32(204, 220,  25, 255), 
		new Color32(255,  90,   0, 255), 
	};
	/// <summary>
	/// Name plate colour for speakers GetCharaID does not know.
	/// </summary>
	private static Color other_chara_color = new Color32(140, 140, 140, 255);

	private LAppModelTheatreBase SetLive2DParam(string _name, string _pose, string _face, Vector3 _pos, float _scale, Dictionary<string, float> _layout)
	{
		GameObject obj;
		LAppModelTheatreBase l2d;
		// First use of a name creates its canvas under L2DPanel at unit scale, loads the model by
		// that name and pairs it with a disabled gaze target; later calls reuse the stored canvas.
		if(!L2DCanvasList.ContainsKey(_name)) 
		{
			obj = (GameObject)GameObject.Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			obj.transform.parent	= L2DPanel.transform;
			obj.transform.localScale	= new Vector3(1, 1, 1);
			obj.name					= "L2DCanvas_" + _name;
			l2d = obj.GetComponent<LAppModelTheatreBase>();
			l2d.SetModel(_name);
			// The "jin" model starts with its PARTS_01_HAT part fully transparent.
			if(_name == "jin")
			{
				l2d.GetModel().SetPartsOpacityList("PARTS_01_HAT", 0.0f);
			}
			L2DCanvasList.Add(_name, l2d);
			GameObject gaz = (GameObject)GameObject.Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			gaz.transform.parent	= L2DPanel.transform;
			gaz.transform.localScale	= new Vector3(1, 1, 1);
			gaz.transform.localPosition	= new Vector3(0, 0, 0);
			gaz.name					= "L2DGazeTarget_" + _name;
			L2DGazeTarget gt = gaz.GetComponent<L2DGazeTarget>();
			gt.target	= l2d;
			gt.enable	= false;
			L2DGazeList.Add("gaze_" + _name, gt);
		}
		else
		{
			l2d = L2DCanvasList[_name];
			obj = l2d.gameObject;
		}

		// Position and scale are applied on every call, the scale uniformly on all three axes.
		obj.transform.localPosition = _pos;
		obj.transform.localScale = new Vector3(_scale, _scale, _scale);

		// Pose, expression and layout are applied only to an initialized model; while the model is
		// still loading, as during the preload pass in InitSceneData, they are skipped. Lip sync
		// is switched off each time.
		if(l2d.GetModel().isInitialized())
		{
			l2d.GetModel().StartMotionGroup(_pose);
			l2d.GetModel().SetExpression(_face);
			l2d.GetModel().setLipSync(false);
			if(_layout != null)
			{
				l2d.GetModel().SetModelLayout(_layout);
			}
		}

		return l2d;
	}
	private LAppModelTheatreBase SetCharaParam(string _name, Vector3 _pos, float _scale, Dictionary<string, float> _layout)
	{
		GameObject obj;
		LAppModelTheatreBase l2d;
		// Same creation and reuse as SetLive2DParam, but the canvas is set up with SetCardCut
		// instead of a model, and no pose or expression is applied.
		if(!L2DCanvasList.ContainsKey(_name))
		{
			obj = (GameObject)GameObject.Instantiate(L2DCanvasPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			obj.transform.parent	= L2DPanel.transform;
			obj.transform.localScale	= new Vector3(1, 1, 1);
			obj.name					= "L2DCanvas_" + _name;
			l2d = obj.GetComponent<LAppModelTheatreBase>();
			l2d.SetCardCut(_name);
			L2DCanvasList.Add(_name, l2d);
			GameObject gaz = (GameObject)GameObject.Instantiate(L2DGazeTargetPrefab, L2DPanel.transform.position, L2DPanel.transform.rotation);
			gaz.transform.parent		= L2DPanel.transform;
			gaz.transform.localScale	= new Vector3(1, 1, 1);
			gaz.transform.localPosition	= new Vector3(0, 0, 0);
			gaz.name					= "L2DGazeTarget_" + _name;
			L2DGazeTarget gt = gaz.GetComponent<L2DGazeTarget>();
			gt.target	= l2d;
			gt.enable	= false;
			L2DGazeList.Add("gaze_" + _name, gt);
		}
		else
		{
			l2d = L2DCanvasList[_name];
			obj = l2d.gameObject;
		}
		obj.transform.localPosition	= _pos;
		obj.transform.localScale	= new Vector3(_scale, _scale, _scale);
		// Lip sync off and the optional layout are applied on every call.
		l2d.GetModel().setLipSync(false);
		if(_layout != null)
		{
			l2d.GetModel().SetModelLayout(_layout);
		}
		return l2d;
	}
	private LAppModelTheatreBase GetLive2DCanvas(string _name)
	{
		// Returns null for a name with no canvas; the paramL2D branches use the result directly,
		// so the character must already be on stage.
		if(L2DCanvasList.ContainsKey(_name))
		{
			return L2DCanvasList[_name];
		}
		return null;
	}
	
	//-----------------------------------------------------------------
	// 背景関連
	//-----------------------------------------------------------------
	private void SetBgTexture(string _name, Vector2 _pos, bool _fade)
	{
		// Preload keys were stored with the same card_bg_ to card_bgcpp_ rewrite, so both
		// spellings in a script find the same texture.
		_name = _name.Replace("card_bg_", "card_bgcpp_");
		// Only textures filed by SetPreLoadData can be shown; an unknown name logs an error and
		// leaves the background unchanged.
		if(BgTexture.ContainsKey(_name) == false)
		{
			Debug.LogError("SetBgTexture:cant find preload texture:" + _name);
			return;
		}

		GameObject bn;
		GameObject bo;
		// Draws into the layer not drawn last and toggles BgFlip; EffectBg is reparented to that
		// layer so background effects move with the new image.
		if(BgFlip == true)
		{
			bn = BgFront;
			bo = BgRear;
			BgFlip = false;
		}
		else
		{
			bn = BgRear;
			bo = BgFront;
			BgFlip = true;
		}
		EffectBg.transform.parent        = bn.transform;
		EffectBg.transform.localScale    = Vector3.one;
		EffectBg.transform.localPosition = Vector3.zero;
		bn.SetActive(true);
		UITexture tex = bn.GetSafeComponent<UITexture>();
		tex.mainTexture = BgTexture[_name].mainTexture;
		tex.shader = BgTexture[_name].shader;

		// Size: "card_" images are stretched to the 1156x660 frame; other images smaller than that
		// in either dimension are stretched too, and larger ones keep their pixel size.
		if(_name.IndexOf("card_") >= 0)
		{
			tex.width = 1156;
			tex.height = 660;
		}
		else
		{
			if((tex.mainTexture.width < 1156)
			 ||(tex.mainTexture.height < 660))
			{
				tex.width = 1156;
				tex.height = 660;
			}
			else
			{
				tex.MakePixelPerfect();
			}
		}
		// Clamps x so the image edge never enters the frame: the limit is half the overflow width,
		// e.g. a 2048-wide texture allows -446..446, so the bg command's L (4096) and R (-4096)
		// land exactly on 446 and -446. A 1156-wide image is pinned to 0; y is not clamped.
		if(_pos.x > (tex.width - 1156) * 0.5f)
		{
			_pos.x = (tex.width - 1156) * 0.5f;
		}
		if(_pos.x < (tex.width - 1156) * -0.5f)
		{
			_pos.x = (tex.width - 1156) * -0.5f;
		}
		
		bn.transform.localScale    = Vector3.one;
		bn.transform.localPosition = new Vector3(_pos.x, _pos.y, bn.transform.localPosition.z);

		// The layer's tweener is restarted for the fade; PresetFirstScene passes false and skips
		// it.
		if(_fade == true)
		{
			UITweener tw = bn.GetSafeComponent<UITweener>();
			tw.ResetToBeginning();
			tw.Play(true);
		}

		// The new layer draws above the old one (depth 5 over 4), so the old image stays visible
		// underneath while the new one fades in.
		UIWidget widget = bn.GetSafeComponent<UIWidget>();
		widget.depth = 5;

		widget = bo.GetSafeComponent<UIWidget>();
		widget.depth = 4;
	}
	private GameObject GetBgFrontObject()
	{
		// Returns the layer drawn by the latest SetBgTexture: BgFlip true means the last call used
		// BgRear. Before any background has been set, with BgFlip true, this returns BgRear.
		if(BgFlip == true)
		{
			return BgRear;
		}
		else
		{
			return BgFront;
		}
	}

	//-----------------------------------------------------------------
	// フェードマスク関連
	//-----------------------------------------------------------------
	public void SetFadeMask(FADETYPE _type, float _delay, float _time, Color _color)
	{
		FadeMask.SetActive(true);
		FadeMask.GetSafeComponent<UIWidget>().color = _color;

		TweenAlpha alp	= FadeMask.GetSafeComponent<TweenAlpha>();
		// A fade-in runs from opaque to clear and adds a one-shot onFinished callback that hides
		// the mask; a fade-out ends opaque and keeps the mask visible.
		if(_type == FADETYPE._IN)
		{
			alp.from		= 1.0f;
			alp.to			= 0.0f;
			EventDelegate ed = new EventDelegate();
			ed.Set(this, "FadeMaskEnd");
			EventDelegate.Add(alp.onFinished, ed, true);
		}
		else
		{
			alp.from		= 0.0f;
			alp.to			= 1.0f;
		}
		alp.ResetToBeginning();
		// A delay of 999 or more defers the fade: the tween is armed with no delay but the mask is
		// hidden at once, so the tween cannot advance until Update shows the mask again after the
		// text finishes, via m_bTextEndFade.
		if(_delay >= 999)
		{
			alp.delay	= 0;
			alp.duration	= _time;
			alp.Play(true);
			FadeMask.SetActive(false);
			m_bTextEndFade = true;
		}
		else
		{
			alp.delay	= _delay;
			alp.duration	= _time;
			alp.Play(true);
		}
	}
	public void FadeMaskEnd()
	{
		FadeMask.SetActive(false);
	}
	public bool isFadeMaskActive()
	{
		// Relies on the alpha tweener being disabled when it finishes, so this is true only while
		// a fade is still pending or running.
		return FadeMask.GetSafeComponent<TweenAlpha>().enabled;
	}
	
	//-----------------------------------------------------------------
	// エフェクト関連
	//-----------------------------------------------------------------
	private void SetEffect(string _name, GameObject _target, Vector3 _pos, float scale)
	{
		// Only prefabs filed by SetPreLoadData can spawn; an unknown name logs an error and spawns
		// nothing.
		if(EffectPrefab.ContainsKey(_name) == false)
		{
			Debug.LogError("SetEffect:cant find preload asseet:" + _name);
			return;
		}
		// The instance is named exactly like the effect so DelEffect, StopEffect and
		// GetTargetObject can find it, and the prefab's scale is multiplied by scale on every
		// axis.
		GameObject obj			= (GameObject)Instantiate(EffectPrefab[_name]);
		obj.name				= _name;
		obj.transform.parent	= _target.transform;
		Vector3 srcscale		= EffectPrefab[_name].transform.localScale;
		obj.transform.localScale	= new Vector3(srcscale.x*scale, srcscale.y*scale, srcscale.z*scale);
		obj.transform.localPosition	= _pos;
		// Names without "_loop" get ParticleAutodestruct, while _loop effects stay until deleted;
		// isEffectActive counts only the non-loop ones.
		if (_name.IndexOf("_loop") < 0)
		{
			obj.AddComponent<ParticleAutodestruct>();
		}
		obj.SetActive(true);
	}
	private void DelEffect(string _name, GameObject _target)
	{
		// Destroys every child with that name under the layer, so repeated spawns are all removed.
		foreach (Transform child in _target.transform)
		{
			if (child.name == _name)
			{
				Destroy(child.gameObject);
			}
		}
	}
	private void StopEffect(string _name, GameObject _target)
	{
		// Stops emission on every particle system inside each matching child but keeps the
		// objects.
		foreach (Transform child in _target.transform)
		{
			if (child.name == _name)
			{
				ParticleSystem[] ptcs = child.gameObject.GetComponentsInChildren<ParticleSystem>();
				foreach (ParticleSystem ptc in ptcs)
				{
					ptc.Stop();
				}
			}
		}
	}

	//-----------------------------------------------------------------
	// サウンド関連
	//-----------------------------------------------------------------
	private void SetVoice(string _target, string _sheet, string _name, float _lipbias = 0.5f, float _vol = 1.0f)
	{
		// A target with a canvas plays through its model so its mouth can follow the voice; any
		// other target plays through the shared otherVoice source.
		if (this.L2DCanvasList.ContainsKey(_target))
		{
			// The sheet name CommonSE, in any letter case, is replaced by an empty sheet name.
			if (string.Compare(_sheet, "CommonSE", true) != 0)
			{
				this.L2DCanvasList[_target].GetModel().SetVoice(_sheet, _name, _vol);
			}
			else
			{
				this.L2DCanvasList[_target].GetModel().SetVoice(string.Empty, _name, _vol);
			}
			// A negative lip bias plays the voice with lip sync off; otherwise the bias is stored
			// and the mouth value starts at 0. Text-driven lip sync is turned off for this model
			// on every call.
			if (_lipbias >= 0.0f)
			{
				this.L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
				this.L2DCanvasList[_target].GetModel().setLipSync(true);
				this.L2DCanvasList[_target].GetModel().setLipSyncValue(0.0f);
			}
			else
			{
				this.L2DCanvasList[_target].GetModel().setLipSync(false);
			}
			this.L2DCanvasList[_target].GetModel().setTextLipSync(false);
			this.L2DCanvasList[_target].GetModel().PlayVoice();
		}
		else
		{
			if (string.Compare(_sheet, "CommonSE", true) != 0)
			{
				otherVoice.cueSheet = _sheet;
			}
			else
			{
				otherVoice.cueSheet = string.Empty;
			}
			otherVoice.cueName = _name;
			otherVoice.volume = _vol;
			otherVoice.Play();
		}
	}
	private void SetVoiceText(string _target, float _lipbias = 0.5f)
	{
		// Only canvas targets are accepted; the target joins textlip_target, the shared phase
		// restarts, and a random cycle height in 0.3..1.0 is drawn. The per-model lipsyncBias
		// later scales that height in UpdateTextLip.
		if(L2DCanvasList.ContainsKey(_target))
		{
			m_bUseTextLip = true;
			textlip_target.Add(_target);
			textlip_count = 0;
			textlip_vol = 0.0f;
			textlip_bias = UnityEngine.Random.Range(0.3f, 1.0f);
			L2DCanvasList[_target].GetModel().lipsyncBias = _lipbias;
			L2DCanvasList[_target].GetModel().setTextLipSync(true);
		}
	}
	private void ResetVoiceText()
	{
		// Called at the start of each scene by SetScene, so text lip sync never carries over
		// between scenes.
		if(m_bUseTextLip == true)
		{
			foreach(string name in textlip_target)
			{
				if(L2DCanvasList.ContainsKey( name ))
				{
					L2DCanvasList[name].GetModel().setTextLipSync(false);
				}
			}
		}
		textlip_target.Clear();
		m_bUseTextLip = false;
	}
	private void UpdateTextLip()
	{
		// Fakes mouth movement while the text is typing: the phase grows by 0.2/speed per second,
		// so the default speed 0.05 gives 4 per second and a new mouth cycle every 0.25 s.
		if(m_bUseTextLip == true)
		{
			if(isTextActive() == true)
			{
				textlip_count += 1.0f/TextAreaAnim.speed*0.2f*Time.deltaTime;
				// On each wrap a new random height is drawn; the mouth value is |sin(phase*pi)|
				// times that height, 0 at both ends of a cycle and highest at the middle.
				if(textlip_count > 1.0f)
				{
					textlip_count %= 1.0f;
					textlip_bias = UnityEngine.Random.Range(0.3f, 1.0f);
				}
				textlip_vol = Mathf.Abs(Mathf.Sin(textlip_count * Mathf.PI))*textlip_bias;
			}
			else
			{
				// Once the text is finished or hidden the mouth closes.
				textlip_count = 0;
				textlip_vol = 0.0f;
			}
			foreach(string name in textlip_target)
			{
				if (L2DCanvasList.ContainsKey(name))
				{
					// Each model's own lipsyncBias scales the shared value, e.g. height 0.8 at
					// mid-cycle with bias 0.5 gives 0.4.
					float v = textlip_vol * L2DCanvasList[name].GetModel().lipsyncBias;
					L2DCanvasList[name].GetModel().setLipSyncValue(v);
				}
			}
		}
	}
	private void SetSePlay(string _sheet, string _name)
	{
		Debug.Log(string.Format("SetSePlay sheet:{0} name:{1}",_sheet, _name));
		// While Time.timeScale is above 10 no sound effect is played at all.
		if (Time.timeScale > 10) {
			return;
		}
		else if(string.Compare(_sheet, "CommonSE", true) != 0)
		{
			storySE.cueSheet = _sheet;
		}
		else
		{
			storySE.cueSheet = string.Empty;
		}
		storySE.cueName = _name;
		storySE.Play();
	}
	private void SetBgmPlay(string _sheet, string _name, float _fadetime, float _vol)
	{
		m_bTextEndFadeBGM = false;
		// Crossfade step one: the current source fades to 0 over _fadetime and stops through
		// StopAudioSource when the tween finishes, or stops at once when _fadetime is 0 or less; a
		// silent source only has its tween cleared.
		TweenAdxVolume tw   = storyBGMTween[bgm_current_source];
		CriAtomSource  play = storyBGM[bgm_current_source];
		if(play.status == CriAtomSource.Status.Playing
		|| play.status == CriAtomSource.Status.Prep)
		{
			if(_fadetime > 0.0f)
			{
				tw.SetStartToCurrentValue();
				tw.to = 0.0f;
				tw.delay = 0.0f;
				tw.duration = _fadetime;
				tw.onFinished.Clear();
				EventDelegate.Add(tw.onFinished, tw.StopAudioSource, true);
				tw.PlayForward();
			}
			else
			{
				tw.enabled = false;
				tw.onFinished.Clear();
				play.Stop();
			}
		}
		else
		{
			tw.enabled = false;
			tw.onFinished.Clear();
		}
		// Switches to the other source (0 to 1, 1 to 0), stopping it first if still busy from an
		// earlier fade, then fades it in from 0 to _vol or sets _vol directly.
		bgm_current_source = (bgm_current_source + 1) % 2;
		tw   = storyBGMTween[bgm_current_source];
		play = storyBGM[bgm_current_source];
		if(play.status == CriAtomSource.Status.Playing
		|| play.status == CriAtomSource.Status.Prep)
		{
			play.Stop();
		}
		if(_fadetime > 0.0f)
		{
			tw.from = 0.0f;
			tw.to = _vol;
			tw.delay = 0.0f;
			tw.duration = _fadetime;
			tw.onFinished.Clear();
			tw.PlayForward();
		}
		else
		{
			tw.enabled = false;
			tw.onFinished.Clear();
			play.volume = _vol;
		}
		if(string.Compare(_sheet, "CommonSE", true) != 0)
		{
			play.cueSheet = _sheet;
		}
		else
		{
			play.cueSheet = string.Empty;
		}
		play.cueName = _name;
		play.Play();
	}
	private void SetBgmFade(float _delay, float _fadetime, float _vol)
	{
		m_bTextEndFadeBGM = false;
		// Acts only on the current source while it plays or is preparing; a target volume of 0 or
		// below stops the source when the tween ends.
		TweenAdxVolume tw = storyBGMTween[bgm_current_source];
		CriAtomSource play = storyBGM[bgm_current_source];
		if(play.status == CriAtomSource.Status.Playing
		|| play.status == CriAtomSource.Status.Prep)
		{
			if(_fadetime > 0.0f
			|| _delay > 0.0f)
			{
				tw.SetStartToCurrentValue();
				tw.to = _vol;
				tw.duration = _fadetime;
				tw.onFinished.Clear();
				if(_vol <= 0.0f)
				{
					EventDelegate.Add(tw.onFinished, tw.StopAudioSource, true);
				}
				// A delay of 999 or more arms the tween but keeps it disabled; Update plays it
				// forward once the text has finished. Any other delay starts the tween now with
				// that delay.
				if(_delay >= 999)
				{
					tw.delay = 0.0f;
					tw.enabled = false;
					m_bTextEndFadeBGM = true;
				}
				else
				{
					tw.delay = _delay;
					tw.PlayForward();
				}
			}
			else
			{
				// With neither delay nor duration the change is immediate: a positive volume is
				// set, zero or less stops the source.
				tw.enabled = false;
				tw.onFinished.Clear();
				if(_vol > 0.0f)
				{
					play.volume = _vol;
				}
				else
				{
					play.Stop();
				}
			}
		}
	}
	private void SetBgmStop()
	{
		// Stops both sources and their tweens and cancels any deferred BGM fade.
		TweenAdxVolume tw0 = storyBGMTween[0];
		CriAtomSource play0 = storyBGM[0];
		TweenAdxVolume tw1 = storyBGMTween[1];
		CriAtomSource play1 = storyBGM[1];
		tw0.enabled = false;
		play0.Stop();
		tw1.enabled = false;
		play1.Stop();
		m_bTextEndFadeBGM = false;
	}
	private void SetBgmPause(bool _flag)
	{
		// Pauses or resumes only the current source; a source still fading out is unaffected.
		storyBGM[bgm_current_source].Pause(_flag);
	}

	//-----------------------------------------------------------------
	// シーン管理関連
	//-----------------------------------------------------------------
	public List<string[]> GetSceneScript(int _num)
	{
		return SceneData[_num];
	}
	public	string GetSceneTag(int _scene_num)
	{
		// Reverse lookup of SceneTagList; returns the first tag found for that index, or an empty
		// string for an untagged scene.
		foreach(var item in SceneTagList)
		{
			if(item.Value == _scene_num)
			{
				return item.Key;
			}
		}
		return string.Empty;
	}
	
	private void ParseTSV(string _csv)
	{
		SceneData.Clear();
		SceneTagList.Clear();

		// Rows are split only on CRLF, so a script with bare LF line breaks is read as a single
		// row.
		string[] lines = _csv.Split(new string[]{"\r\n"},StringSplitOptions.None);
		int ssidx = 0;
		List<string[]> ss = null;
		for (int i = 0; i < lines.Length; i++) 
		{
			// A trailing tab guarantees at least two columns, so s[1] exists even for a row
			// holding only a number.
			lines[i] = lines[i] + "\t";
			string[] s = lines[i].Split('\t');
			int _num;
			// A row whose first column parses as an integer starts a new scene; the number itself
			// is ignored and scenes are indexed in file order. E.g. rows "0\tstart", a text row,
			// "5\tend" give scene 0 tagged start and scene 1 tagged end. A repeated tag makes Add
			// throw.
			if(int.TryParse(s[0], out _num))
			{
				if(ss != null)
				{
					SceneData.Add(ss);
					ssidx++;
				}
				if(s[1] != string.Empty)
				{
					SceneTagList.Add(s[1], ssidx);
				}

				ss = new List<string[]>();
			}
			else
			{
				// Every other row, blank ones included, is kept as a command row of the current
				// scene; the first row must be a scene header because there is no current scene
				// before it.
				ss.Add(s);
			}
		}
		// The last scene is added after the loop, and scene_max becomes the scene count.
		if(ss != null)
		{
			SceneData.Add(ss);
			ssidx++;
		}
		scene_max = SceneData.Count;
	}

	private void ParseCSV(string _csv)
	{
		SceneData.Clear();
		SceneTagList.Clear();
		
		string[] lines = _csv.Split (new string[]{"\r\n"}, StringSplitOptions.None);
		int ssidx = 0;
		List<string[]> ss = null;
		for (int i = 0; i < lines.Length; i++) 
		{
			// Same layout as ParseTSV with commas as separators; there is no quoting, so fields
			// cannot contain commas.
			lines[i] = lines[i] + ",";
			string[] s = lines[i].Split(',');
			int _num;
			if(int.TryParse (s[0], out _num))
			{
				if(ss != null)
				{
					SceneData.Add(ss);
					ssidx++;
				}
				if(s[1] != string.Empty)
				{
					SceneTagList.Add(s[1], ssidx);
				}
				ss = new List<string[]>();
			}
			else
			{
				ss.Add(s);
			}
		}
		if(ss != null)
		{
			SceneData.Add(ss);
		}
		scene_max = SceneData.Count;
	}

	public void PreStartScene()
	{
		// Must follow a finished preload: SetPreLoadData fills BgTexture, which the first scene's
		// backgrounds, shown by PresetFirstScene without a fade, look up.
		SetPreLoadData();
		PresetFirstScene();
	}

	public void StartScene()
	{ 
		// Runs scene_num, which is 0 after SetScript, on an empty text box, then lets Update start
		// driving the scene.
		InitTextArea();
		SetScene(scene_num);
		start_scene = true;
	}

	public void EndScene()
	{
		// Silences sound effects, both BGM sources and every character voice; otherVoice is not
		// stopped here.
		storySE.Stop();
		SetBgmStop();
		foreach(var item in L2DCanvasList.Values)
		{
			item.GetModel().StopVoice();
		}
	}

	public void Dispose()
	{
		// Destroys everything the script created, texture holders, canvases, gaze targets and all
		// effect children, and forgets pending loads. BgTexture and EffectPrefab are kept, so a
		// later script reuses assets already filed.
		foreach(var item in tmpTexList)
		{
			Destroy(item);
		}
		tmpTexList.Clear();
		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();
		foreach(var item in L2DCanvasList.Values)
		{
			Destroy(item.gameObject);
		}
		L2DCanvasList.Clear();
		foreach(var item in L2DGazeList.Values)
		{
			Destroy(item.gameObject);
		}
		L2DGazeList.Clear();
		foreach (Transform child in EffectFront.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in EffectRear.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in EffectBg.transform) 
		{
			Destroy(child.gameObject);
		}
	}

	public bool isTapSkipEnable()
	{
		return m_bTapSkipEnable;
	}
	public bool isSelectEnable()
	{
		return m_bSelectEnable;
	}

	public void SetScene(int _num)
	{
		// The default next scene is the following one; jump rows and choices may overwrite it.
		scene_num_next = _num + 1;
		List<string[]> script = SceneData[_num];
		// Each scene starts with tap skip on and no choice pending; wait and select rows change
		// these.
		m_bTapSkipEnable = true;
		m_bSelectEnable = false;
		ResetVoiceText();
		// Becomes true when a text row runs; a scene without text closes the text box and adds no
		// backlog entry.
		bool voice = false;

		TextLogData textlog = new TextLogData();
		// Rows run in file order and each command reads fixed column positions, so rows need
		// enough trailing (possibly empty) columns for the fields their command reads.
		foreach(string[] s in script)
		{
			// text rows may carry a font size suffix, so "text36" uses 36 and plain "text" falls
			// back to 42. Columns: speaker key, optional speed, name, line.
			if(s[0].IndexOf("text", StringComparison.OrdinalIgnoreCase) == 0)
			{
				int fontsize;
				if(!int.TryParse(s[0].Remove(0, 4), out fontsize))
				{
					fontsize = 42;
				}
				// キャラクター名を英語化
				string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
				// Speaker key "ore" selects the _MINE layout and an empty key the _MONO layout.
				TEXTTYPE type;
				if (tgt == "ore")
				{
					type = TEXTTYPE._MINE;
				}
				else if (tgt == string.Empty)
				{
					type = TEXTTYPE._MONO;
				}
				else
				{
					type = TEXTTYPE._OTHER;
				}
				float speed;
				string name, txt;
				// The speed column is optional: if column 2 is not a number it is the name and the
				// line is column 3, with speed 0.05.
				if (float.TryParse(s[2], out speed) == false) {
					speed = 0.05f;
					name = s[2];
					txt = s[3];
				}
				else {
					name = s[3];
					txt  = s[4];
				}
				string called = PlayerNameCalled;
				// 台詞内改行コード処理
				txt = txt.Replace("\\n", "\n").Replace("[CR]", "\n").Replace("[cr]", "\n")
					.Replace("[BR]", "\n").Replace("[br]", "\n");

				name = name.Replace("[PLAYER]", called).Replace("[player]", called);
				txt = txt.Replace("[PLAYER]", called).Replace("[player]", called);

				// Narration gets the colour prefix [ffffff] (white) and speech [000000] (black).
				if(type == TEXTTYPE._MONO)
				{
					TextAreaAnim.head = "[ffffff]";
				}
				else
				{
					TextAreaAnim.head = "[000000]";
				}

				// Only the last text row of a scene stays on screen and in the log entry, since
				// each one overwrites the box and textlog.
				SetTextArea(name, txt, speed, fontsize);
				textlog.name	= name;
				textlog.text	= txt;
				OpenTextArea(type, tgt);
				voice = true;
			}
			else if(string.Compare(s[0], "charaL2D", true) == 0)
			{	// キャラクター名を英語化
				string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
				// charaL2D columns: character, optional fadein/fadeout, optional size S/M/XL
				// (layout heights 1.88, 2.82, 9.02, or 2.26 when no size is given), then pose,
				// motion, position and scale.
				int param = 2;
				bool fadein = false;
				bool fadeout = false;
				if(string.Compare(s[param], "fadein", true) == 0) {
					fadein = true;
					param++;
				}
				else if (string.Compare(s[param], "fadeout", true) == 0) {
					fadeout = true;
					param++;
				}
				Dictionary<string, float> layout = null;
				if (string.Compare(s[param], "S", true) == 0) {
					layout = new Dictionary<string, float> { 
						{ "height",		1.88f },
						{ "center_x",	0.0f },
						{ "center_y",	-0.4f },
					};
					param++;
				}
				else if (string.Compare(s[param], "M", true) == 0) {
					layout = new Dictionary<string, float> { 
						{ "height",		2.82f },
						{ "center_x",	0.0f },
						{ "center_y",	-0.77f },
					};
					param++;
				}
				else if (string.Compare(s[param], "XL", true) == 0) {
					layout = new Dictionary<string, float> { 
						{ "height",		9.02f },
						{ "center_x",	0.0f },
						{ "center_y",	-2.75f },
					};
					param++;
				}
				else {
					layout = new Dictionary<string, float> {
						{ "height",		2.26f },
						{ "center_x",	0.0f },
						{ "center_y",	-0.58f },
					};
				}
				// The two columns after the size go to SetLive2DParam as its pose (motion group)
				// and face (expression) parameters.
				string pos_id = s[param];
				param++;
				string motion = s[param];
				param++;
				Vector3 pos;
				// A missing position keeps a placed character where it is and puts a new one at
				// the origin; a missing scale likewise keeps the current x scale or uses 1.
				if(!TryParsePos(s, ref param, out pos))
				{
					LAppModelTheatreBase l2d = GetLive2DCanvas(tgt);
					if(l2d != null)
					{
						pos = l2d.transform.localPosition;
					}
					else
					{
						pos = Vector3.zero;
					}
				}
				float scale;
				if(!float.TryParse(s[param], out scale))
				{
					LAppModelTheatreBase l2d = GetLive2DCanvas(tgt);
					if(l2d != null)
					{
						scale = l2d.transform.localScale.x;
					}
					else
					{
						scale = 1.0f;
					}
				}
				LAppModelTheatreBase chara = SetLive2DParam(tgt, pos_id, motion, pos, scale, layout);
				// Exactly one fade mode is applied to the model on every charaL2D row.
				if(fadein == true) {
					chara.GetModel().SetFadeIn();
				}
				else if (fadeout == true) {
					chara.GetModel().SetFadeOut();
				}
				else {
					chara.GetModel().SetFadeNone();
				}
			}
			else if(string.Compare(s[0], "paramL2D", true) == 0)
			{
				// paramL2D rows adjust a placed model: column 2 picks gaze, body, face, cheek,
				// parts, param or bress, later columns hold values, and "off" resets most of them.
				if(string.Compare(s[2], "gaze", true) == 0)
				{	// アイパラメータ設定・変更
					// Gaze targets are keyed with the gaze_ prefix; a position moves the target
					// and turns it on, and off disables it. A malformed position is logged and the
					// position is still applied.
					string tgt = "gaze_" + s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					if(L2DGazeList.ContainsKey(tgt))
					{
						L2DGazeTarget gt= L2DGazeList[tgt];
						if(string.Compare(s[3], "off", true) == 0)
						{	// オフの場合
							gt.enable = false;
						}
						else
						{
							Vector3 pos;
							int param = 3;
							if(!ParsePos(s, ref param, out pos))
							{	//PARAMETER ERROR
								Debug.LogError("Script Error:[paramL2D.gaze.pos] scene_" + _num);
							}
							gt.gameObject.transform.localPosition = pos;
							gt.enable = true;
						}
					}
					else
					{
						Debug.LogError("Script Error:[paramL2D.gaze.tgt] scene_" + _num);
					}
				}
				else if(string.Compare(s[2], "body", true) == 0)
				{	// 体位置パラメータ設定・変更
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(string.Compare(s[3], "off", true) == 0)
					{	// オフの場合
						chara.GetModel().SetBodyAngle(0, 0);
					}
					else
					{
						Vector2 ang;
						int param = 3;
						if(!ParseXY(s, ref param, out ang))
						{	// パラメータエラー
							Debug.LogError("Script Error:[paramL2D.body.ang] scene_" + _num);
						}
						chara.GetModel().SetBodyAngle(ang.x, ang.y);
					}
				}
				else if(string.Compare(s[2], "face", true) == 0)
				{	// 顔位置パラメータ設定・変更
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(string.Compare(s[3], "off", true) == 0)
					{	// オフの場合
						chara.GetModel().SetFaceAngle(0, 0, 0);
					}
					else
					{
						Vector3 ang;
						int param = 3;
						if(!ParseXYZ(s, ref param, out ang))
						{	// パラメータエラー
							Debug.LogError("Script Error:[paramL2D.face.ang] scene_" + _num);
						}
						chara.GetModel().SetFaceAngle(ang.x, ang.y, ang.z);
					}
				}
				else if(string.Compare(s[2], "cheek", true) == 0)
				{	// 赤面パラメータ設定・変更
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(string.Compare(s[3], "off", true) == 0)
					{	// オフの場合
						// off stores -1 in cheekParam.
						chara.GetModel().cheekParam = -1;
					}
					else
					{
						float par = 0.0f;
						if(float.TryParse(s[3], out par))
						{
							chara.GetModel().cheekParam = par;
						}
						else
						{	// パラメータエラー
							Debug.LogError("Script Error:[paramL2D.cheek] scene_" + _num);
						}
					}
				}
				else if(string.Compare(s[2], "parts", true) == 0)
				{	// パーツ設定
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					string parts_name = s[3];
					if(parts_name == string.Empty)
					{	// パラメータエラー
						Debug.LogError("Script Error:[paramL2D.parts] scene_" + _num);
					}
					float val;
					// Part opacity: off is 0, on is 1, a number is used as given, and anything
					// else counts as 1.
					if(string.Compare(s[4], "off", true) == 0)
					{
						val = 0.0f;
					}
					else if(string.Compare(s[4], "on", true) == 0)
					{
						val = 1.0f;
					}
					else if(!float.TryParse(s[4], out val))
					{	// パラメータエラー
						val = 1.0f;
					}
					chara.GetModel().SetPartsOpacityList(parts_name, val);
				}
				else if(string.Compare(s[2], "param", true) == 0)
				{	// パラメータ設定
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					string param_name = s[3];
					if(param_name == string.Empty)
					{	// パラメータエラー
						Debug.LogError("Script Error:[paramL2D.param.name] scene_" + _num);
					}
					LAppModelTheatre.PARAM_TYPE type;
					// Operation names set, add, mul and del map to PARAM_TYPE; an unknown one logs
					// an error and acts as set, and an unreadable value counts as 0.
					if(string.Compare(s[4], "set", true) == 0)
					{
						type = LAppModelTheatre.PARAM_TYPE.SET;
					}
					else if(string.Compare(s[4], "add", true) == 0)
					{
						type = LAppModelTheatre.PARAM_TYPE.ADD;
					}
					else if(string.Compare(s[4], "mul", true) == 0)
					{
						type = LAppModelTheatre.PARAM_TYPE.MUL;
					}
					else if(string.Compare(s[4], "del", true) == 0)
					{
						type = LAppModelTheatre.PARAM_TYPE.DEL;
					}
					else
					{	// パラメータエラー
						type = LAppModelTheatre.PARAM_TYPE.SET;
						Debug.LogError("Script Error:[paramL2D.param.type] scene_" + _num);
					}
					float val;
					if(!float.TryParse(s[5], out val))
					{	// パラメータエラー
						val = 0.0f;
					}
					chara.GetModel().SetParamValueList(param_name, type, val);
				}
				else if(string.Compare(s[2], "bress", true) == 0)
				{	// 呼吸振幅パラメータ設定・変更
					string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(string.Compare(s[3], "off", true) == 0)
					{	// オフの場合
						// off sets bressBias to 0.
						chara.GetModel().bressBias = 0.0f;
					}
					else
					{
						float par = 0.0f;
						if(float.TryParse(s[3], out par))
						{
							chara.GetModel().bressBias = par;
						}
						else
						{	// パラメータエラー
							Debug.LogError("Script Error:[paramL2D.bress] scene_" + _num);
						}
					}
				}
			}
			else if(string.Compare(s[0], "chara", true) == 0)
			{	// キャラクター名を英語化
				string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
				// chara rows show a card cut: optional fade mode, position, scale; a character
				// without a canvas fades in on its first appearance even without fadein.
				int param = 2;
				bool fadein = false;
				bool fadeout = false;
				if (string.Compare(s[param], "fadein", true) == 0) {
					fadein = true;
					param++;
				}
				else if (string.Compare(s[param], "fadeout", true) == 0) {
					fadeout = true;
					param++;
				}
				else if(!L2DCanvasList.ContainsKey(tgt))
				{
					fadein = true;
				}
				// No layout is ever given to card cuts.
				Dictionary<string, float> layout = null;
				Vector3 pos;
				if(!TryParsePos(s, ref param, out pos))
				{
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(chara != null)
					{
						pos = chara.transform.localPosition;
					}
					else
					{
						pos = Vector3.zero;
					}
				}
				float scale;
				if(!float.TryParse(s[param], out scale))
				{
					LAppModelTheatreBase chara = GetLive2DCanvas(tgt);
					if(chara != null)
					{
						scale = chara.transform.localScale.x;
					}
					else
					{
						scale = 1.0f;
					}
				}
				LAppModelTheatreBase card = SetCharaParam(tgt, pos, scale, layout);
				if(fadein == true) {
					card.GetModel().SetFadeIn();
				}
				else if (fadeout == true) {
					card.GetModel().SetFadeOut();
				}
				else {
					card.GetModel().SetFadeNone();
				}
			}
			else if(string.Compare(s[0], "bg", true) == 0)
			{
				Vector2 pos;
				// C centres the image; L and R use 4096 and -4096, which SetBgTexture clamps to
				// the texture's edge; otherwise columns 2 and 3 give x and y, defaulting to the
				// centre.
				if(string.Compare(s[2], "C", true) == 0) {
					pos = new Vector2(0, 0);
				}
				else if(string.Compare(s[2], "L", true) == 0) {
					pos = new Vector2(4096, 0);
				}
				else if(string.Compare(s[2], "R", true) == 0) {
					pos = new Vector2(-4096, 0);
				}
				else {
					float x, y;
					if(float.TryParse(s[2], out x)
					 && float.TryParse(s[3], out y))
					{
						pos = new Vector2(x, y);
					}
					else 
					{
						pos = new Vector2(0, 0);
					}
				}
				// Always fades in, drawing into the other background layer.
				SetBgTexture(s[1], pos, true);
			}
			else if(string.Compare(s[0], "vo", true) == 0)
			{
				// キャラクター名を英語化
				string tgt = s[1].Replace("takuto", "kaito").Replace("amane", "jin");
				// vo: NoVoice (any case) drives text lip sync with bias 0.9; "text" does the same
				// with the bias from column 3, default 0.5; anything else is a cue sheet followed
				// by cue, volume and lip bias columns.
				if(string.Compare(s[2], NoVoice, true) == 0)
				{
					SetVoiceText(tgt, 0.9f);
				}
				else if(string.Compare(s[2], "text", true) == 0)
				{
					float lipsyncBias;
					if(!float.TryParse(s[3], out lipsyncBias))
					{
						lipsyncBias = 0.5f;
					}
					SetVoiceText(tgt, lipsyncBias);
				}
				else
				{
					float vol, lipsyncBias;
					// Without a volume both defaults apply (volume 1, bias 0.5); the bias is read
					// only when the volume parses.
					if(!float.TryParse(s[4], out vol))
					{
						vol = 1.0f;
						lipsyncBias = 0.5f;
					}
					else if(!float.TryParse(s[5], out lipsyncBias))
					{
						lipsyncBias = 0.5f;
					}
					SetVoice(tgt, s[2], s[3], lipsyncBias, vol);
					// Only real voice cues are logged for the backlog.
					textlog.voices.Add(s[3]);
				}
			}
			else if(string.Compare(s[0], "se", true) == 0)
			{
				string sheet = s[1];
				string name = s[2];
				SetSePlay(sheet, name);
			}
			else if(string.Compare(s[0], "bgm", true) == 0)
			{
				string command = s[1];
				// bgm subcommands are compared exactly, so unlike the command names they are
				// case-sensitive.
				if(command == "play")
				{
					string sheet = s[2];
					string name = s[3];
					float fadetime;
					float vol;
					// play: fade time and volume both default to 1; the volume is read only when
					// the fade time parses.
					if(!float.TryParse(s[4], out fadetime)) {
						fadetime = 1.0f;
						vol = 1.0f;
					}
					else if(!float.TryParse(s[5], out vol)) {
						vol = 1.0f;
					}
					
					SetBgmPlay(sheet, name, fadetime, vol);
				}
				else if(command == "fade")
				{
					float fadetime;
					float vol;
					float delay;
					// fade: columns 2, 3 and 4 are read as delay, volume and fade time, each only
					// when the earlier ones parse; unreadable values default to delay 0, volume 1,
					// fade time 0.
					if(!float.TryParse(s[2], out delay)) {
						fadetime = 0.0f;
						vol = 1.0f;
						delay = 0.0f;
					}
					else if(!float.TryParse(s[3], out vol)) {
						fadetime = 0.0f;
						vol = 1.0f;
					}
					else if(!float.TryParse(s[4], out fadetime)) {
						fadetime = 0.0f;
					}
					SetBgmFade(delay, vol, fadetime);
				}
				else if(command == "stop")
				{
					SetBgmStop();
				}
				else if(command == "pause")
				{
					SetBgmPause(true);
				}
				else if(command == "resume")
				{
					SetBgmPause(false);
				}
				else
				{
					Debug.LogError("Script Error:[bgm.command] command - " + command);
				}
			}
			else if(string.Compare(s[0], "effect", true) == 0)
			{
				string eff_name = s[1];
				// frame, frameTB, frameLR and mask are fixed overlays hidden by del and shown by
				// any other value; mask also takes a colour and an alpha, the alpha defaulting to
				// 1.
				if(eff_name == "frame")
				{
					if(string.Compare(s[2], "del", true) == 0)
					{
						MemoirFrame.SetActive(false);
					}
					else
					{
						MemoirFrame.SetActive(true);
					}
				}
				else if(eff_name == "frameTB")
				{
					if(string.Compare(s[2], "del", true) == 0)
					{
						MemoirFrameTB.SetActive(false);
					}
					else
					{
						MemoirFrameTB.SetActive(true);
					}
				}
				else if(eff_name == "frameLR")
				{
					if(string.Compare(s[2], "del", true) == 0)
					{
						MemoirFrameLR.SetActive(false);
					}
					else
					{
						MemoirFrameLR.SetActive(true);
					}
				}
				else if(eff_name == "mask")
				{
					if(string.Compare(s[2], "del", true) == 0)
					{
						FrontMask.SetActive(false);
					}
					else
					{
						FrontMask.SetActive(true);
						int param = 2;
						Color color = ParseColor(s, ref param);
						float alpha;
						if(!float.TryParse(s[param], out alpha))
						{
							alpha = 1.0f;
						}
						FrontMaskTex.color = color;
						FrontMaskTex.alpha = alpha;
					}
				}
				else if(string.Compare(s[2], "del", true) == 0)
				{
					// Other effects: del removes and stop halts every instance with that name on
					// all three layers.
					DelEffect(eff_name, EffectFront);
					DelEffect(eff_name, EffectRear);
					DelEffect(eff_name, EffectBg);
				}
				else if(string.Compare(s[2], "stop", true) == 0)
				{
					StopEffect(eff_name, EffectFront);
					StopEffect(eff_name, EffectRear);
					StopEffect(eff_name, EffectBg);
				}
				else
				{
					GameObject tgt;
					// Otherwise column 2 picks the layer (rear, bg, or front for anything else),
					// then position and scale (default 1) follow from column 3.
					if(string.Compare(s[2], "rear", true) == 0)
					{
						tgt = EffectRear;
					}
                    else if(string.Compare(s[2], "bg", true) == 0)
					{
                        tgt = EffectBg;
					}
					else
					{
						tgt = EffectFront;
					}
					int param = 3;
					Vector3 pos;
					if(!ParsePos(s, ref param, out pos))
					{
						Debug.LogError("Script Error:[effect.pos] scene_" + _num);
					}
					float scale;
					if(!float.TryParse(s[param], out scale))
					{
						scale = 1.0f;
					}
					SetEffect(eff_name, tgt, pos, scale);
				}
			}
			else if(string.Compare(s[0], "move", true) == 0)
			{
				// move: target, optional easing, delay, duration, then one or two positions. With
				// two, the target jumps to the first and tweens to the second; with one, it tweens
				// from where it is. Background targets parse positions with ParsePosBG.
				GameObject tgt = GetTargetObject(s[1]);
				int tmpparam = 2;
				UITweener.Method method = ParseMethod(s, ref tmpparam);
				float delay;
				if(float.TryParse(s[tmpparam], out delay)) {
					tmpparam++;
				} else {
					Debug.LogError("Script Error:[move.delay] scene_" + _num);
				}
				float dur;
				if(float.TryParse(s[tmpparam], out dur)) {
					tmpparam++;
				} else {
					Debug.LogError("Script Error:[move.time] scene_" + _num);
				}
				Vector3 from, to;
				if(s[1] == "bg")
				{
					if(!ParsePosBG(s, ref tmpparam, out from))
					{
						Debug.LogError("Script Error:[move.from(to)] scene_" + _num);
					}
					if(s[tmpparam] != string.Empty)
					{
						if(!ParsePosBG(s, ref tmpparam, out to))
						{
							Debug.LogError("Script Error:[move.to] scene_" + _num);
						}
						tgt.transform.localPosition = from;
					}
					else
					{
						to = from;
					}
				}
				else
				{
					if(!ParsePos(s, ref tmpparam, out from))
					{
						Debug.LogError("Script Error:[move.from(to)] scene_" + _num);
					}
					if(s[tmpparam] != string.Empty)
					{
						if(!ParsePos(s, ref tmpparam, out to))
						{
							Debug.LogError("Script Error:[move.to] scene_" + _num);
						}
						tgt.transform.localPosition = from;
					}
					else
					{
						to = from;
					}
				}
				// A tween component is created per command and removes itself when finished via
				// DestroyComponent; isAnimActive counts such components still under L2DPanel.
				TweenPositionExt tw = TweenPositionExt.Begin(tgt, dur, to);
				tw.delay = delay;
				tw.method = method;
				tw.ignoreTimeScale = false;
				EventDelegate.Add(tw.onFinished, tw.DestroyComponent, true);
			}
			else if(string.Compare(s[0], "scale", true) == 0)
			{
				GameObject tgt = GetTargetObject(s[1]);
				int param = 2;
				UITweener.Method method = ParseMethod(s, ref param);
				float delay;
				if(float.TryParse(s[param], out delay)) {
					param++;
				} else {
					Debug.LogError("Script Error:[scale.delay] scene_" + _num);
				}
				float dur;
				if(float.TryParse(s[param], out dur)) {
					param++;
				} else {
					Debug.LogError("Script Error:[scale.time] scene_" + _num);
				}
				float scale_to;
				float fsc;
				// scale: two values mean start and end, the start applied at once; one value is
				// the end scale. z is always 1.
				if(float.TryParse(s[param+1], out scale_to))
				{
					fsc = float.Parse(s[param]);
					tgt.transform.localScale = new Vector3(fsc, fsc, 1.0f);
				}
				else if(!float.TryParse(s[param], out scale_to)) {
					Debug.LogError("Script Error:[scale.to] scene_" + _num);
				}
				TweenScaleExt tw = TweenScaleExt.Begin(tgt, dur, new Vector3(scale_to, scale_to, 1.0f));
				tw.delay = delay;
				tw.method = method;
				tw.ignoreTimeScale = false;
				EventDelegate.Add(tw.onFinished, tw.DestroyComponent, true);
			}
			else if(string.Compare(s[0], "alpha", true) == 0)
			{
				// alpha: target, optional easing, delay, duration, from and to.
				GameObject tgt = GetTargetObject(s[1]);
				int param = 2;
				UITweener.Method method = ParseMethod(s, ref param);
				float delay;
				if(float.TryParse(s[param], out delay)) {
					param++;
				} else {
					Debug.LogError("Script Error:[alpha.delay] scene_" + _num);
				}
				float dur;
				if(float.TryParse(s[param], out dur)) {
					param++;
				} else {
					Debug.LogError("Script Error:[alpha.time] scene_" + _num);
				}
				float from;
				if(float.TryParse(s[param], out from)) {
					param++;
				} else {
					Debug.LogError("Script Error:[alpha.from] scene_" + _num);
				}
				float to;
				if(float.TryParse(s[param], out to)) {
					param++;
				} else {
					Debug.LogError("Script Error:[alpha.to] scene_" + _num);
				}
				TweenAlphaExt tw = TweenAlphaExt.Begin(tgt, dur, from, to);
				tw.delay = delay;
				tw.method = method;
				tw.ignoreTimeScale = false;
				EventDelegate.Add(tw.onFinished, tw.DestroyComponent, true);
			}
			else if(string.Compare(s[0], "shake", true) == 0)
			{
				// shake and wave share one column layout: delay, duration, speed, then two XYZ
				// vectors passed to TweenShake; only the shake type differs.
				GameObject tgt = GetTargetObject(s[1]);
				float delay;
				if(!float.TryParse(s[2], out delay)) {
					Debug.LogError("Script Error:[shake.delay] scene_" + _num);
				}
				float dur;
				if(!float.TryParse(s[3], out dur)) {
					Debug.LogError("Script Error:[shake.time] scene_" + _num);
				}
				float spd;
				if(!float.TryParse(s[4], out spd)) {
					Debug.LogError("Script Error:[shake.spd] scene_" + _num);
				}
				int param = 5;
				Vector3 teiw;
				if(!ParseXYZ(s, ref param, out teiw)) {
					Debug.LogError("Script Error:[shake.from] scene_" + _num);
				}
				Vector3 goal;
				if(!ParseXYZ(s, ref param, out goal)) {
					Debug.LogError("Script Error:[shake.to] scene_" + _num);
				}
				TweenShake tw = TweenShake.Begin(tgt, dur, spd, teiw, goal, TweenShake.SHAKE_TYPE.RANDOM);
				tw.delay = delay;
				tw.ignoreTimeScale = false;
				EventDelegate.Add(tw.onFinished, tw.DestroyComponent, true);
			}
			else if(string.Compare(s[0], "wave", true) == 0)
			{
				GameObject tgt = GetTargetObject(s[1]);
				float delay;
				if(!float.TryParse(s[2], out delay)) {
					Debug.LogError("Script Error:[wave.delay] scene_" + _num);
				}
				float dur;
				if(!float.TryParse(s[3], out dur)) {
					Debug.LogError("Script Error:[wave.time] scene_" + _num);
				}
				float spd;
				if(!float.TryParse(s[4], out spd)) {
					Debug.LogError("Script Error:[wave.spd] scene_" + _num);
				}
				int param = 5;
				Vector3 teiw;
				if(!ParseXYZ(s, ref param, out teiw)) {
					Debug.LogError("Script Error:[wave.from] scene_" + _num);
				}
				Vector3 goal;
				if(!ParseXYZ(s, ref param, out goal)) {
					Debug.LogError("Script Error:[wave.to] scene_" + _num);
				}
				TweenShake tw = TweenShake.Begin(tgt, dur, spd, teiw, goal, TweenShake.SHAKE_TYPE.WAVE);
				tw.delay = delay;
				tw.ignoreTimeScale = false;
				EventDelegate.Add(tw.onFinished, tw.DestroyComponent, true);
			}
			else if(string.Compare(s[0], "fadein", true) == 0)
			{
				// fadein and fadeout: column 1 is the delay (999 or more defers the fade to text
				// end), column 2 the duration, colour from column 3. Both numbers use float.Parse,
				// so an unreadable value throws.
				int param = 3;
				Color color = ParseColor(s, ref param);
				SetFadeMask(FADETYPE._IN, float.Parse(s[1]), float.Parse(s[2]), color);
			}
			else if(string.Compare(s[0], "fadeout", true) == 0)
			{
				int param = 3;
				Color color = ParseColor(s, ref param);
				SetFadeMask(FADETYPE._OUT, float.Parse(s[1]), float.Parse(s[2]), color);
			}
			else if(string.Compare(s[0], "wait", true) == 0)
			{
				// seconds
				SetAutoSkip(float.Parse(s[1]));
				// notap keeps Update from ever showing the continue mark during this scene,
				// leaving the timer from column 1 to advance it.
				if(string.Compare(s[2], "notap", true) == 0)
				{
					m_bTapSkipEnable = false;
				}
			}
			else if(string.Compare(s[0], "select", true) == 0)
			{
				List<string> text_list = new List<string>();
				List<string> tag_list  = new List<string>();
				int param = 2;
				string called = PlayerNameCalled;
				// Choices are read as tag/text pairs from column 2 until an empty column; each
				// text gets newline and player-name substitution and a black colour prefix.
				while(s[param] != string.Empty)
				{
					string tag = s[param];
					tag_list.Add(tag);
					param++;
					
					string txt = s[param];
					param++;
					// 台詞内改行コード処理
					txt = txt.Replace("\\n", "\n").Replace("[CR]", "\n").Replace("[cr]", "\n")
						.Replace("[BR]", "\n").Replace("[br]", "\n");
					txt = txt.Replace("[PLAYER]", called).Replace("[player]", called);
					txt = "[000000]" + txt;
					text_list.Add(txt);
				}
				OpenSelectFrame(text_list, tag_list);
				// While a choice is pending Update neither counts down waits nor shows the
				// continue mark.
				m_bSelectEnable = true;
			}
			else if(string.Compare(s[0], "jump", true) == 0)
			{
				string tag = s[1];
				// An empty tag is ignored; an unknown one only logs a warning.
				if(tag != string.Empty)
				{
					if(SceneTagList.ContainsKey(tag))
					{
						scene_num_next = SceneTagList[tag];
					}
					else
					{
						Debug.LogWarning("Script Error:[jump] scene_" + _num);
					}
				}
			}
			else if(string.Compare(s[0], "flag", true) == 0)
			{
				string key = s[1];
				// flag: key, operation (set, add, sub, biton, bitoff) and integer value; each
				// failure only logs a warning.
				if(StoryFlagList.ContainsKey(key))
				{
					int val;
					if(int.TryParse(s[3], out val))
					{
						if(string.Compare(s[2], "set", true) == 0)
						{
							SetStoryFlag(key, val);
						}
						else if(string.Compare(s[2], "add", true) == 0)
						{
							AddStoryFlag(key, val);
						}
						else if(string.Compare(s[2], "sub", true) == 0)
						{
							SubStoryFlag(key, val);
						}
						else if(string.Compare(s[2], "biton", true) == 0)
						{
							BitonStoryFlag(key, val);
						}
						else if(string.Compare(s[2], "bitoff", true) == 0)
						{
							BitoffStoryFlag(key, val);
						}
						else
						{
							Debug.LogWarning("Script Error:[flag.calc]" + s[2]);
						}
					}
					else
					{
						Debug.LogWarning("Script Error:[flag.val]" + s[3]);
					}
				}
				else
				{
					Debug.LogWarning("Script Error:[flag.key] " + key);
				}
			}
			else if(string.Compare(s[0], "link", true) == 0)
			{   // 連結スクリプト指定
				string link_script = s[1];
				// Hands the script name to the StorySceneMain component on this object as its
				// LinkInfo.
				if(link_script != null && link_script != string.Empty)
				{   // Sceceメインクラスに次スクリプト名を登録
					StorySceneMain.LINK_INFO info = new StorySceneMain.LINK_INFO();
					info.linkScriptName = link_script;
					StorySceneMain main = transform.GetSafeComponent<StorySceneMain>();
					main.LinkInfo = info;
				}
				else
				{
					Debug.LogWarning("Script Error:[flag.val]" + s[1]);
				}
			}
			else if(s[0] != string.Empty)
			{
				// Blank rows are skipped silently; any other unknown command only warns.
				Debug.LogWarning("Script Warning: unknown command" + s[0]);
			}
		}
		// Without a text row the box is closed, so the previous line does not stay up.
		if(voice == false)
		{
			CloseTextArea();
		}
		else
		{
			TextLogDataList.Add(textlog);
		}
	}
	UITweener.Method ParseMethod(string[] _s, ref int _count)
	{
		// Consumes the column only when it names an easing; otherwise the column stays for the
		// delay and EaseInOut is used.
		if(string.Compare(_s[_count], "linear", true) == 0)
		{
			_count++;
			return UITweener.Method.Linear;
		}
		else if(string.Compare(_s[_count], "easein", true) == 0)
		{
			_count++;
			return UITweener.Method.EaseIn;
		}
		else if(string.Compare(_s[_count], "easeout", true) == 0)
		{
			_count++;
			return UITweener.Method.EaseOut;
		}
		else if(string.Compare(_s[_count], "easeinout", true) == 0)
		{
			_count++;
			return UITweener.Method.EaseInOut;
		}
		else if(string.Compare(_s[_count], "bouncein", true) == 0)
		{
			_count++;
			return UITweener.Method.BounceIn;
		}
		else if(string.Compare(_s[_count], "bounceout", true) == 0)
		{
			_count++;
			return UITweener.Method.BounceOut;
		}
		return UITweener.Method.EaseInOut;
	}

	Color ParseColor(string[] _s, ref int _count)
	{
		Color color;
		// A colour name consumes one column; an empty column yields white without consuming;
		// otherwise three numbers in Unity's 0..1 range are read as r, g, b and consumed, e.g.
		// "1","0.5","0" gives Color(1, 0.5, 0). Failure yields white and consumes nothing.
		if(string.Compare(_s[_count], "black", true) == 0)
		{
			color = Color.black;
			_count++;
		}
		else if(string.Compare(_s[_count], "blue", true) == 0)
		{
			color = Color.blue;
			_count++;
		}
		else if(string.Compare(_s[_count], "red", true) == 0)
		{
			color = Color.red;
			_count++;
		}
		else if(string.Compare(_s[_count], "yellow", true) == 0)
		{
			color = Color.yellow;
			_count++;
		}
		else if(string.Compare(_s[_count], "green", true) == 0)
		{
			color = Color.green;
			_count++;
		}
		else if(string.Compare(_s[_count], "grey", true) == 0
			||  string.Compare(_s[_count], "gray", true) == 0)
		{
			color = Color.grey;
			_count++;
		}
		else if(string.Compare(_s[_count], "magenta", true) == 0)
		{
			color = Color.magenta;
			_count++;
		}
		else if(string.Compare(_s[_count], "cyan", true) == 0)
		{
			color = Color.cyan;
			_count++;
		}
		else if(string.Compare(_s[_count], "white", true) == 0)
		{
			color = Color.white;
			_count++;
		}
		else if(_s[_count] == string.Empty)
		{
			color = Color.white;
		}
		else
		{
			float r, g, b;
			if(float.TryParse(_s[_count], out r)
			 &&float.TryParse(_s[_count+1], out g)
			 &&float.TryParse(_s[_count+2], out b)) {
				color = new Color(r, g, b, 1.0f);
				_count += 3;
			}
			else {
				color = Color.white;
				Debug.LogError("Script Error:[*.color]");
			}
		}
		return color;
	}

	GameObject GetTargetObject(string _name)
	{
		// Fixed names first, then canvases by renamed character name, then gaze targets (whose
		// keys carry the gaze_ prefix), then effect instances on the front, rear and bg layers by
		// the name as written. An unknown name logs an error and returns null.
		if(_name == "bg") {
			return GetBgFrontObject();
		} else if(_name == "text") {
			return TextAreaBase;
		} else if(_name == "frame") {
			return MemoirFrame;
		} else if(_name == "frameTB") {
			return MemoirFrameTB;
		} else if(_name == "frameLR") {
			return MemoirFrameLR;
		} else if(_name == "mask") {
			return FrontMask;
		} else {
			string name = _name;
			name = name.Replace("takuto", "kaito").Replace("amane", "jin");
			if(L2DCanvasList.ContainsKey(name))
			{
				return L2DCanvasList[name].gameObject;
			}
			else if(L2DGazeList.ContainsKey(name))
			{
				return L2DGazeList[name].gameObject;
			}
			else
			{
				Transform tf = EffectFront.transform.FindChild(_name);
				if(tf != null)
				{
					return tf.gameObject;
				}
				tf = EffectRear.transform.FindChild(_name);
				if(tf != null)
				{
					return tf.gameObject;
				}
				tf = EffectBg.transform.FindChild(_name);
				if(tf != null)
				{
					return tf.gameObject;
				}
				Debug.LogError("Script Error:[*.target] unknown target - " + _name);
			}
		}
		return null;
	}

	public static string GetCharaNameID(int _id)
	{
		// Valid ids are 0 to 12, the entries of chara_name.
		return chara_name[_id];
	}

    public static Color GetCharaColor(int _id)
    {
        return chara_color[_id];
    }

	public static int GetCharaID(string _name)
	{
        // Maps speaker keys to indexes into chara_name and chara_color; an empty key and "ore"
        // share 0, each alias shares its canonical id, and "other" or any unknown key gives -1.
        switch(_name)
        {
        case "":
        case "ore":
            return 0;
        case "kyo":
            return 1;
        case "iori":
            return 2;
        case "sosei":
            return 3;
        case "hinata":
            return 4;
        case "takuto":
        case "kaito":
            return 5;
        case "amane":
        case "jin":
            return 6;
        case "subaru":
            return 7;
        case "ryosuke":
            return 8;
        case "takuma":
            return 9;
        case "yutarou":
            return 10;
        case "rei":
            return 11;
        case "gaku":
            return 12;
        case "other":
        default:
            return -1;
        }
	}

	public void SetAutoSkip(float _time)
	{
		// Arms the wait timer; Update counts it down and, at zero, stops voices and SE and moves
		// to the next scene.
		auto_skip = true;
		auto_skip_time = _time;
	}

	public void StopAutoSkip()
	{
		auto_skip = false;
		auto_skip_time = 0.0f;
	}
	public void SkipScene()
	{
		// Cuts voices and sound effects and cancels the wait timer; BGM keeps playing.
		foreach(var l2d in L2DCanvasList.Values)
		{
			l2d.GetModel().StopVoice();
		}
		otherVoice.Stop();
		storySE.Stop();
		auto_skip = false;
		auto_skip_time = 0.0f;
	}

	public bool SetNextScene()
	{
		// scene_num takes scene_num_next even when that is past the end, which makes isSceneAllEnd
		// true; false is returned then and tap skip is re-enabled.
		scene_num = scene_num_next;
		if(scene_num < scene_max)
		{
			SetScene(scene_num);
			return true;
		}
		m_bTapSkipEnable = true;
		return false;
	}
	public void SetPrevScene()
	{
        // Steps back by index, not along the path taken through jumps, and does nothing at scene
        // 0.
        if(scene_num > 0)
        {
            --scene_num;
            SetScene(scene_num);
        }
	}

	public bool isVoiceActive()
	{
		// True while any character model or otherVoice is playing.
		foreach (var l2d in L2DCanvasList.Values) 
		{
			if(l2d.GetModel().isVoicePlaying()) {
				return true;
			}
		}
		if(otherVoice.status == CriAtomSource.Status.Playing)
		{
			return true;
		}
		return false;
	}
	public bool isTextActive()
	{
		// True while the text box is shown and its animation has not finished.
		return (TextAreaBase.activeSelf == true) && (TextAreaAnim.isFinished() == false);
	}
	public bool isAnimActive()
	{
		UITweener[] components = null;
		// Any tweener anywhere under L2DPanel counts, enabled or not; on the backgrounds and text
		// box only enabled ones count.
		components = L2DPanel.GetComponentsInChildren<UITweener>();
		if(components.Length > 0) {
			return true;
		}
		components = BgFront.GetComponents<UITweener>();
		foreach(var c in components) {
			if(c.enabled == true) {
				return true;
			}
		}
		components = BgRear.GetComponents<UITweener>();
		foreach(var c in components) {
			if(c.enabled == true) {
				return true;
			}
		}
		components = TextAreaBase.GetComponents<UITweener>();
		foreach(var c in components) {
			if(c.enabled == true) {
				return true;
			}
		}
		return false;
	}
	public bool isEffectActive()
	{
		// Only children without _loop count, so a looping effect never holds the scene; one-shot
		// effects count until they destroy themselves.
		foreach (Transform child in EffectFront.transform)
		{
			if(child.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		foreach (Transform child in EffectRear.transform)
		{
			if(child.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		foreach (Transform child in EffectBg.transform)
		{
			if(child.name.IndexOf("_loop") < 0)
			{
				return true;
			}
		}
		return false;
	}

	public bool isSceneAllEnd()
	{
		return scene_num >= scene_max;
	}

	public bool IsPreLoadFinshed()
	{
		// Polled after SetScript: ready only when a script is set, every queued texture, effect
		// bundle and card texture has loaded, and every canvas model is initialized. Empty tables
		// count as ready.
		if(ScriptData == null)
		{
			return false;
		}
		foreach(var cb in BgTexCbList.Values)
		{
			if(cb.IsReady == false)
			{
				return false;	
			}
		}
		foreach(var cbadx in BgTexAdxCbList.Values)
		{
			if(cbadx.IsReady == false)
			{
				return false;
			}
		}
		foreach(var cbadx in EffAssetAdxCbList.Values)
		{
			if(cbadx.IsReady == false)
			{
				return false;
			}
		}
		foreach(var cb in CharaTexCbList)
		{
			if(cb.IsReady == false)
			{
				return false;
			}
		}
		foreach(var l2d in L2DCanvasList.Values)
		{
			if(l2d.GetModel().isInitialized() == false)
			{
				return false;
			}
		}
		return true;
	}

	public void SetPreLoadData()
	{
		// Files loaded results under the names the script uses and clears the pending tables, so
		// it runs once after IsPreLoadFinshed; a load not yet ready is dropped.
		foreach(var cb in BgTexCbList.Values)
		{
			if(cb.IsReady == true)
			{
				BgTexture.Add(cb.AssetName, cb.GetUITexture());
			}
		}
		BgTexCbList.Clear();
		foreach(var cbadx in BgTexAdxCbList.Values)
		{
			if(cbadx.IsReady == true)
			{
				BgTexture.Add(cbadx.AssetName, cbadx.GetUITexture());
			}
		}
		BgTexAdxCbList.Clear();
		foreach(var cbadx in EffAssetAdxCbList.Values)
		{
			if(cbadx.IsReady == true)
			{
				// The bundle's main asset is taken as the effect prefab; Unload(false) frees the
				// bundle but keeps the loaded prefab.
				GameObject prefab = (GameObject)cbadx.GetAssetBundle().mainAsset;
				EffectPrefab.Add(cbadx.AssetName, prefab);
				cbadx.GetAssetBundle().Unload(false);
			}
		}
		EffAssetAdxCbList.Clear();
	}

	private void InitSceneData()
	{
		// フラグリセット
		ResetStoryFlagList();
		// スクリプト初期化・解析
		if(ScriptDataType == SCRIPTDATATYPE._TSV)
		{
			// Runs in a fixed order: reset flags, parse, tear down the previous stage, then queue
			// preloads for the new scenes.
			ParseTSV(ScriptData);
		}
		else
		{
			ParseCSV(ScriptData);
		}
		// 破棄処理
		foreach(var item in tmpTexList)
		{
			Destroy(item);
		}
		tmpTexList.Clear();
		BgTexCbList.Clear();
		BgTexAdxCbList.Clear();
		CharaTexCbList.Clear();
		foreach(var item in L2DCanvasList.Values)
		{
			// DestroyImmediate removes the old canvases at once, before the preload pass below
			// creates new ones with the same object names.
			DestroyImmediate(item.gameObject);
		}
		L2DCanvasList.Clear();
		foreach(var item in L2DGazeList.Values)
		{
			Destroy(item.gameObject);
		}
		L2DGazeList.Clear();
		foreach (Transform child in EffectFront.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in EffectRear.transform) 
		{
			Destroy(child.gameObject);
		}
		foreach (Transform child in EffectBg.transform) 
		{
			Destroy(child.gameObject);
		}
		storySE.Stop();
		SetBgmStop();
		MemoirFrame.SetActive(false);
		MemoirFrameTB.SetActive(false);
		MemoirFrameLR.SetActive(false);
		FrontMask.SetActive(false);

		// シーン読み込みAssetBundleプリロード設定
		foreach(var s in SceneData)
		{
			foreach(var ss in s)
			{
				// bg: each background is queued once, checking filed textures and both pending
				// tables; card_ images load through TextureAssetCallBack with the ChromaPack
				// shader, others through TextureAdxCallBack from drama/BG/<name>.jpg.
				if(string.Compare(ss[0], "bg", true) == 0)
				{
					string name = ss[1].Replace("card_bg_", "card_bgcpp_");
					if(BgTexture.ContainsKey(name) == false
					&& BgTexCbList.ContainsKey(name) == false
					&& BgTexAdxCbList.ContainsKey(name) == false)
					{
						if(name.IndexOf("card_") >= 0)
						{
							GameObject gm = new GameObject("tmptex");
							UITexture t = gm.AddComponent<UITexture>();
							gm.transform.parent = this.transform;
							gm.SetActive(false);
							tmpTexList.Add(gm);
							t.shader = Shader.Find("Unlit/ChromaPack Perfect");
							TextureAssetCallBack cb = null;
							cb = new TextureAssetCallBack(ref t, name, null);
							BgTexCbList.Add(name, cb);
						}
						else
						{
							GameObject gm = new GameObject("tmptex");
							UITexture t = gm.AddComponent<UITexture>();
							gm.transform.parent = this.transform;
							gm.SetActive(false);
							tmpTexList.Add(gm);
							TextureAdxCallBack cbadx = null;
							cbadx = new TextureAdxCallBack(ref t, name, "drama/BG/" + name + ".jpg", null);
							BgTexAdxCbList.Add(name, cbadx);
						}
						
					}
				}
				else if(string.Compare(ss[0], "vo", true) == 0)
				{
					// vo: the cue sheet is registered unless the row is text lip sync or the sheet
					// is already known; sheets containing Drama load from drama/voice/ through the
					// file manager's binder, CommonSE is skipped, and others load locally.
					if(string.Compare(ss[2], "text", true) != 0)
					{
						if(CriAtom.GetCueSheet(ss[2]) == null)
						{
							if(ss[2].IndexOf("Drama") >= 0)
							{
								CriAtom.AddCueSheet(ss[2], "drama/voice/" + ss[2] + ".acb", "drama/voice/" + ss[2] + ".awb", AdxFileManager.GetInstance(true).GetBinder());
							}
                            else if(string.Compare(ss[2], "CommonSE", true) != 0)
                            {
								Utility.CriAtomAddCueSheetByLocal(ss[2], ss[2] + ".acb", ss[2] + ".awb");
                            }
						}
					}
				}
				else if(string.Compare(ss[0], "se", true) == 0)
				{
					// se: the same sheet rules as vo, applied on every se row.
					string aname = ss[1];
					if(aname.IndexOf("Drama") >= 0)
					{
						CriAtom.AddCueSheet(aname, "drama/voice/" + aname + ".acb", "drama/voice/" + aname + ".awb", AdxFileManager.GetInstance(true).GetBinder());
					}
                    else if(string.Compare(aname, "CommonSE", true) != 0)
                    {
                        Utility.CriAtomAddCueSheetByLocal(aname, aname + ".acb", aname + ".awb");
                    }
				}
				else if(string.Compare(ss[0], "bgm", true) == 0)
				{
					string command = ss[1];
					// bgm play: as vo, except the sheet named BGM is the one skipped.
					if(string.Compare(command, "play", true) == 0)
					{
						string sheet = ss[2];
						if(CriAtom.GetCueSheet(sheet) == null)
						{
							if(sheet.IndexOf("Drama") >= 0)
							{
								CriAtom.AddCueSheet(sheet, "drama/voice/" + sheet + ".acb", "drama/voice/" + sheet + ".awb", AdxFileManager.GetInstance(true).GetBinder());
							}
                            else if(string.Compare(sheet, "BGM", true) != 0)
							{
								Utility.CriAtomAddCueSheetByLocal(sheet, sheet + ".acb", sheet + ".awb");
							}
						}
					}
				}
				else if(string.Compare(ss[0], "effect", true) == 0)
				{
					string name = ss[1];
					// effect: fixed overlays need no asset; other names get one
					// AssetBundleAdxCallBack each, from drama/effect/Android/<name>.unity3d.
					if(name != "frame"
					&& name != "frameTB"
					&& name != "frameLR"
					&& name != "mask")
					{
						if(EffectPrefab.ContainsKey(name) == false
						&& EffAssetAdxCbList.ContainsKey(name) == false)
						{
							AssetBundle bundle = new AssetBundle();
							AssetBundleAdxCallBack cbadx = null;
							cbadx = new AssetBundleAdxCallBack(ref bundle, name, "drama/effect/Android/" + name + ".unity3d", null);
							EffAssetAdxCbList.Add(name, cbadx);
						}
					}
				}
				else if(string.Compare(ss[0], "charaL2D", true) == 0)
				{
					// キャラクター名を英語化
					string name = ss[1].Replace("takuto", "kaito").Replace("amane", "jin");
					// charaL2D: creates the canvas now so the model loads during preload; it sits
					// at x -1200 with the idle pose and normal face until a scene positions it.
					if(!L2DCanvasList.ContainsKey(name))
					{
						SetLive2DParam(name, "idle", "normal", new Vector3(-1200, 0, 0), 1.0f, null);
					}
				}
				else if(string.Compare(ss[0], "chara", true) == 0)
				{
					// キャラクター名を英語化
					string name = ss[1].Replace("takuto", "kaito").Replace("amane", "jin");
					// chara: one card texture load is queued for every chara row, repeats
					// included.
					GameObject gm = new GameObject("tmptex");
					UITexture t = gm.AddComponent<UITexture>();
					gm.transform.parent = this.transform;
					gm.SetActive(false);
					tmpTexList.Add(gm);
					TextureAssetCallBack cb = null;
					cb = new TextureAssetCallBack(ref t, name, null);
					CharaTexCbList.Add(cb);
				}
			}
		}
		// Resets the background alternation so the first SetBgTexture draws into BgFront, and
		// restarts at scene 0 with scene 1 next.
		BgFlip = true;
		BgFront.SetActive(false);
		BgRear.SetActive(false);
		scene_num = 0;
		scene_num_next = 1;
	}

	private void PresetFirstScene()
	{
		// Shows scene 0's backgrounds without fading before StartScene; SetScene(0) then draws
		// them again, with a fade, into the other layer.
		foreach(string[] s in SceneData[0])
		{
			if(string.Compare(s[0], "bg", true) == 0)
			{
				Vector2 pos;
				if(string.Compare(s[2], "C", true) == 0) {
					pos = new Vector2(0, 0);
				}
				else if(string.Compare(s[2], "L", true) == 0) {
					pos = new Vector2(4096, 0);
				}
				else if(string.Compare(s[2], "R", true) == 0) {
					pos = new Vector2(-4096, 0);
				}
				else {
					float x, y;
					if(float.TryParse(s[2], out x)
					 && float.TryParse(s[3], out y))
					{
						pos = new Vector2(x, y);
					}
					else 
					{
						pos = new Vector2(0, 0);
					}
				}
				SetBgTexture(s[1], pos, false);
			}
		}
	}

	public void Init()
	{
		// Clears the script and hides the text box, fade mask, both backgrounds and all overlays;
		// Update stays idle until StartScene.
		start_scene			= false;
		ScriptData			= null;
		TextAreaBase.SetActive(false);
		FadeMask.SetActive(false);
		BgFront.SetActive(false);
		BgRear.SetActive(false);
		MemoirFrame.SetActive(false);
		MemoirFrameTB.SetActive(false);
		MemoirFrameLR.SetActive(false);
		FrontMask.SetActive(false);
	}

	public void SetScript(string _script, SCRIPTDATATYPE _type = SCRIPTDATATYPE._TSV)
	{
		// Stores the script and at once parses it, clears the old stage and starts the preloads.
		ScriptData			= _script;
		ScriptDataType		= _type;
		InitSceneData();
	}

	void Awake()
	{
		// Resets scene indexes; AwakeTextArea must run here, since InitTextArea and OpenTextArea
		// use the children it caches.
		scene_num			= 0;
		scene_num_next		= 1;
		start_scene			= false;

		CriAtom.SetBusAnalyzer(true);
		// テキストエリア化
		AwakeTextArea();
		// CriAtomSource作成
		otherVoice		= gameObject.AddComponent<CriAtomSource>();
		// Two looping, non-positional BGM sources, each with its own disabled volume tween wired
		// to it, form the crossfade pair used by SetBgmPlay; index 0 is current first.
		storyBGM		= new CriAtomSource[2];
		storyBGM[0]		= gameObject.AddComponent<CriAtomSource>();
		storyBGM[0].loop 	= true;
		storyBGM[0].use3dPositioning = false;
		storyBGM[1]		= gameObject.AddComponent<CriAtomSource>();
		storyBGM[1].loop 	= true;
		storyBGM[1].use3dPositioning = false;
		storyBGMTween	= new TweenAdxVolume[2];
		storyBGMTween[0]		= gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[0].audioSource = storyBGM[0];
		storyBGMTween[0].enabled = false;
		storyBGMTween[1]		= gameObject.AddComponent<TweenAdxVolume>();
		storyBGMTween[1].audioSource = storyBGM[1];
		storyBGMTween[1].enabled = false;
		bgm_current_source = 0;

		// Sound effects use their own non-looping source, so they never cut a voice or the BGM.
		storySE			= gameObject.AddComponent<CriAtomSource>();
		storySE.loop 		= false;
		storySE.use3dPositioning = false;
	}

	void Update()
	{
		// Nothing runs until StartScene; text lip sync updates even while a choice is pending.
		if(start_scene == true)
		{
			UpdateTextLip();
			if(m_bSelectEnable == false)
			{
				if(auto_skip == true)
				{
					// The wait timer counts down in scaled time, e.g. wait 2 at timeScale 1
					// advances after about 2 s; at zero it stops sounds and runs the next scene.
					auto_skip_time -= Time.deltaTime;
					if(auto_skip_time <= 0.0f)
					{
						SkipScene();
						SetNextScene();
					}
				}
				// When the text is done and tapping is allowed, the continue mark appears and any
				// fade or BGM fade deferred with delay 999 starts now, once.
				if(TextAreaAnim.isFinished() == true && m_bTapSkipEnable == true)
				{
					TextRet.SetActive(true);
					if(m_bTextEndFade == true)
					{
						FadeMask.SetActive(true);
						m_bTextEndFade = false;
					}
					if(m_bTextEndFadeBGM == true)
					{
						storyBGMTween[bgm_current_source].PlayForward();
						m_bTextEndFadeBGM = false;
					}
				}
				else
				{
					TextRet.SetActive(false);
				}
			}
		}
	}
}
