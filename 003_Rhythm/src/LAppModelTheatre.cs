using UnityEngine;
using System.Collections.Generic;
using live2d;
using live2d.framework;

/// <summary>
/// One Live2D character of the story and profile screens: the model, its motions and expressions,
/// gaze, body and face angles, breath, cheek, lip sync, voice, fades, and the parameter and parts
/// overrides that story scripts set. LAppModelTheatreBase owns it and calls Update every frame.
/// </summary>
public class LAppModelTheatre
{
	/// <summary>
	/// How a script parameter is applied each frame after the motion: SET replaces the value, ADD
	/// adds to it, MUL multiplies it, DEL removes the override.
	/// </summary>
	public enum PARAM_TYPE
	{
		SET,
		ADD,
		MUL,
		DEL,
	}

	// モーション優先度
	public const int PRIORITY_IDLE		= 1;
	public const int PRIORITY_NORMAL	= 2;
	public const int PRIORITY_FORCE		= 3;

	public const string MOTION_GROUP_IDLE	= "idle";
	public const string MOTION_GROUP_PROF	= "prof";

	// フェードの秒数
	private const float FADE_SEC			= 0.3f;
	// Degrees the face turns at the edge of the gaze range; the body follows with a third.
	private const float GAZE_FACE_ANGLE		= 30.0f;
	private const float GAZE_BODY_ANGLE		= 10.0f;
	private const float ACCEL_BODY_ANGLE	= 10.0f;
	// One breath takes 3.2 seconds.
	private const float BREATH_CYCLE_SEC	= 3.2f;

	private class ParamValue
	{
		public PARAM_TYPE	type;
		public float		value;
	}

	private Live2DModelUnity	live2DModel;
	private L2DModelMatrix		modelMatrix;
	private L2DMotionManager	motionManager		= new L2DMotionManager();
	private L2DMotionManager	expressionManager	= new L2DMotionManager();
	private L2DEyeBlink			eyeBlink			= new L2DEyeBlink();
	private L2DTargetPoint		dragTarget			= new L2DTargetPoint();
	private LayeredMeshDrawer	drawer				= new LayeredMeshDrawer();
	private Dictionary<string, List<AMotion>>	motions		= new Dictionary<string, List<AMotion>>();
	private Dictionary<string, AMotion>			expressions	= new Dictionary<string, AMotion>();
	private Dictionary<string, ParamValue>		paramValueList		= new Dictionary<string, ParamValue>();
	private Dictionary<string, float>			partsOpacityList	= new Dictionary<string, float>();

	private bool			initialized		= false;
	private bool			isCardCut		= false;
	private string			currentGroup	= string.Empty;
	private CriAtomSource	voiceSource;
	private CriAtomExPlayback? voicePlayback	= null;

	private Vector2		bodyAngle		= Vector2.zero;
	private Vector3		faceAngle		= Vector3.zero;
	private Vector3		accel			= Vector3.zero;
	private bool		lipSync			= false;
	private bool		textLipSync		= false;
	private float		lipSyncValue	= 0.0f;
	private float		fadeFrom		= 1.0f;
	private float		fadeTo			= 1.0f;
	private float		fadeTime		= 0.0f;

	/// <summary>Mouth opening per unit of voice level, set by the story script per line.</summary>
	public float lipsyncBias	= 0.5f;
	/// <summary>Cheek blush 0..1; -1 leaves the parameter to the motion.</summary>
	public float cheekParam		= -1.0f;
	/// <summary>Breath amplitude; 0 stops breathing.</summary>
	public float bressBias		= 1.0f;
	/// <summary>Opacity of the whole model, moved by SetFadeIn and SetFadeOut.</summary>
	public float alpha			= 1.0f;

	public LAppModelTheatre(CriAtomSource _voice)
	{
		voiceSource = _voice;
	}

	public bool isInitialized()
	{
		return initialized;
	}

	/// <summary>
	/// Loads "Live2D/&lt;name&gt;/&lt;name&gt;.model.json" and the moc, textures, motions and
	/// expressions it lists (paths relative to the model's folder, from Resources). A card cut is
	/// a still: it runs no idle motion and does not blink.
	/// </summary>
	public void Load(string _name, bool _isCardCut)
	{
		string dir = "Live2D/" + _name;
		isCardCut = _isCardCut;
		Dictionary<string, object> setting = MiniJSON.Json.Deserialize(LoadText(dir + "/" + _name + ".model.json")) as Dictionary<string, object>;
		if (setting == null)
		{
			setting = new Dictionary<string, object>();
		}
		live2DModel = Live2DModelUnity.loadModel(setting.ContainsKey("model") ? LoadBytes(dir + "/" + setting["model"]) : null);

		List<object> textures = setting.ContainsKey("textures") ? setting["textures"] as List<object> : null;
		for (int i = 0; textures != null && i < textures.Count; i++)
		{
			string path = dir + "/" + textures[i];
			Texture2D texture = Resources.Load<Texture2D>(path.Substring(0, path.Length - System.IO.Path.GetExtension(path).Length));
			live2DModel.setTexture(i, texture);
			drawer.SetTexture(i, texture);
		}
		live2DModel.setDrawParam(drawer);

		Dictionary<string, object> groups = setting.ContainsKey("motions") ? setting["motions"] as Dictionary<string, object> : null;
		if (groups != null)
		{
			foreach (KeyValuePair<string, object> group in groups)
			{
				List<AMotion> list = new List<AMotion>();
				foreach (object entry in (group.Value as List<object>) ?? new List<object>())
				{
					Dictionary<string, object> m = entry as Dictionary<string, object>;
					if (m == null || !m.ContainsKey("file")) continue;
					Live2DMotion motion = Live2DMotion.loadMotion(LoadBytes(dir + "/" + m["file"]));
					if (m.ContainsKey("fade_in")) motion.setFadeIn(System.Convert.ToInt32(m["fade_in"]));
					if (m.ContainsKey("fade_out")) motion.setFadeOut(System.Convert.ToInt32(m["fade_out"]));
					list.Add(motion);
				}
				motions[group.Key] = list;
			}
		}

		List<object> exps = setting.ContainsKey("expressions") ? setting["expressions"] as List<object> : null;
		foreach (object entry in exps ?? new List<object>())
		{
			Dictionary<string, object> e = entry as Dictionary<string, object>;
			if (e == null || !e.ContainsKey("name") || !e.ContainsKey("file")) continue;
			expressions[e["name"].ToString()] = L2DExpressionMotion.loadJson(LoadBytes(dir + "/" + e["file"]));
		}

		modelMatrix = new L2DModelMatrix(live2DModel.getCanvasWidth(), live2DModel.getCanvasHeight());
		modelMatrix.setWidth(2.0f);
		modelMatrix.setCenterPosition(0.0f, 0.0f);
		Dictionary<string, object> layout = setting.ContainsKey("layout") ? setting["layout"] as Dictionary<string, object> : null;
		if (layout != null)
		{
			Dictionary<string, float> values = new Dictionary<string, float>();
			foreach (KeyValuePair<string, object> kv in layout) values[kv.Key] = System.Convert.ToSingle(kv.Value);
			modelMatrix.setupLayout(values);
		}
		initialized = true;
	}

	private static string LoadText(string _path)
	{
		TextAsset asset = Resources.Load<TextAsset>(_path);
		return asset != null ? asset.text : null;
	}

	private static byte[] LoadBytes(string _path)
	{
		TextAsset asset = Resources.Load<TextAsset>(_path);
		return asset != null ? asset.bytes : null;
	}

	/// <summary>
	/// Starts a random motion of the group. Unknown groups are ignored, so a model without the
	/// group keeps what it plays.
	/// </summary>
	public void StartMotionGroup(string _group, int _priority = PRIORITY_NORMAL)
	{
		List<AMotion> list;
		if (!initialized || _group == null || !motions.TryGetValue(_group, out list) || list.Count == 0)
		{
			return;
		}
		if (motionManager.startMotionPrio(list[Random.Range(0, list.Count)], _priority) >= 0)
		{
			currentGroup = _group;
		}
	}

	public bool IsPlayingMotionGroup(string _group)
	{
		return !motionManager.isFinished() && currentGroup == _group;
	}

	/// <summary>Switches to the named expression; unknown names keep the current one.</summary>
	public void SetExpression(string _name)
	{
		AMotion expression;
		if (_name != null && expressions.TryGetValue(_name, out expression))
		{
			expressionManager.startMotionPrio(expression, PRIORITY_FORCE);
		}
	}

	public void SetModelLayout(Dictionary<string, float> _layout)
	{
		if (modelMatrix != null)
		{
			modelMatrix.setupLayout(_layout);
		}
	}

	// 視線（-1～1、画面中央が0）
	public void SetLookAt(float _x, float _y)
	{
		dragTarget.setPoint(Mathf.Clamp(_x, -1.0f, 1.0f), Mathf.Clamp(_y, -1.0f, 1.0f));
	}

	/// <summary>Looks toward a screen point: the screen centre is straight ahead, the edges are the ends of the range.</summary>
	public void SetLookAtScreen(float _x, float _y)
	{
		SetLookAt(_x / Screen.width * 2.0f - 1.0f, _y / Screen.height * 2.0f - 1.0f);
	}

	public void SetLookAtScreen()
	{
		SetLookAt(0.0f, 0.0f);
	}

	public void setAccel(float _x, float _y, float _z)
	{
		accel = new Vector3(_x, _y, _z);
	}

	public void SetBodyAngle(float _x, float _y)
	{
		bodyAngle = new Vector2(_x, _y);
	}

	public void SetFaceAngle(float _x, float _y, float _z)
	{
		faceAngle = new Vector3(_x, _y, _z);
	}

	public void setLipSync(bool _value)
	{
		lipSync = _value;
	}

	public void setTextLipSync(bool _value)
	{
		textLipSync = _value;
	}

	public void setLipSyncValue(float _value)
	{
		lipSyncValue = _value;
	}

	public void SetPartsOpacityList(string _parts, float _value)
	{
		partsOpacityList[_parts] = _value;
	}

	public void SetParamValueList(string _param, PARAM_TYPE _type, float _value)
	{
		if (_type == PARAM_TYPE.DEL)
		{
			paramValueList.Remove(_param);
			return;
		}
		paramValueList[_param] = new ParamValue { type = _type, value = _value };
	}

	// フェード
	public void SetFadeIn()
	{
		StartFade(0.0f, 1.0f);
	}

	public void SetFadeOut()
	{
		StartFade(alpha, 0.0f);
	}

	public void SetFadeNone()
	{
		StartFade(1.0f, 1.0f);
	}

	private void StartFade(float _from, float _to)
	{
		fadeFrom = _from;
		fadeTo = _to;
		fadeTime = 0.0f;
		alpha = _from;
	}

	// ボイス
	public void SetVoice(string _sheet, string _name, float _vol)
	{
		voiceSource.cueSheet = _sheet;
		voiceSource.cueName = _name;
		voiceSource.volume = _vol;
	}

	public void PlayVoice()
	{
		voicePlayback = voiceSource.Play();
	}

	public void StopVoice()
	{
		voiceSource.Stop();
		voicePlayback = null;
	}

	public bool isVoicePlaying()
	{
		return voicePlayback.HasValue && voicePlayback.Value.GetStatus() != CriAtomExPlayback.Status.Removed;
	}

	/// <summary>
	/// One frame: the motion is applied over the saved base pose, then blinking (only while no
	/// motion moves the model), the expression, gaze and angles, breath, cheek and mouth, then the
	/// script overrides, so a script value always wins.
	/// </summary>
	public void Update()
	{
		if (!initialized)
		{
			return;
		}
		live2DModel.loadParam();
		if (motionManager.isFinished() && !isCardCut)
		{
			StartMotionGroup(MOTION_GROUP_IDLE, PRIORITY_IDLE);
		}
		bool moved = motionManager.updateParam(live2DModel);
		live2DModel.saveParam();
		if (!moved && !isCardCut)
		{
			eyeBlink.updateParam(live2DModel);
		}
		expressionManager.updateParam(live2DModel);

		dragTarget.update();
		float dx = dragTarget.getX();
		float dy = dragTarget.getY();
		live2DModel.addToParamFloat(L2DStandardID.PARAM_ANGLE_X, dx * GAZE_FACE_ANGLE + faceAngle.x);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_ANGLE_Y, dy * GAZE_FACE_ANGLE + faceAngle.y);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_ANGLE_Z, dx * dy * -GAZE_FACE_ANGLE + faceAngle.z);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_BODY_ANGLE_X, dx * GAZE_BODY_ANGLE + bodyAngle.x + accel.x * ACCEL_BODY_ANGLE);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_BODY_ANGLE_Y, bodyAngle.y);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_EYE_BALL_X, dx);
		live2DModel.addToParamFloat(L2DStandardID.PARAM_EYE_BALL_Y, dy);

		float breath = 0.5f + 0.5f * Mathf.Sin(Time.time * 2.0f * Mathf.PI / BREATH_CYCLE_SEC);
		live2DModel.setParamFloat(L2DStandardID.PARAM_BREATH, breath * bressBias);
		if (cheekParam >= 0.0f)
		{
			live2DModel.setParamFloat(L2DStandardID.PARAM_CHEEK, cheekParam);
		}
		if (lipSync || textLipSync)
		{
			live2DModel.setParamFloat(L2DStandardID.PARAM_MOUTH_OPEN_Y, lipSyncValue);
		}

		foreach (KeyValuePair<string, ParamValue> p in paramValueList)
		{
			switch (p.Value.type)
			{
			case PARAM_TYPE.SET: live2DModel.setParamFloat(p.Key, p.Value.value); break;
			case PARAM_TYPE.ADD: live2DModel.addToParamFloat(p.Key, p.Value.value); break;
			case PARAM_TYPE.MUL: live2DModel.multParamFloat(p.Key, p.Value.value); break;
			}
		}
		foreach (KeyValuePair<string, float> p in partsOpacityList)
		{
			live2DModel.setPartsOpacity(p.Key, p.Value);
		}

		if (alpha != fadeTo)
		{
			fadeTime += Time.deltaTime;
			alpha = Mathf.Lerp(fadeFrom, fadeTo, fadeTime / FADE_SEC);
		}
		live2DModel.update();
	}

	/// <summary>Queues the model on the layer with the canvas matrix and the fade alpha.</summary>
	public void Draw(Matrix4x4 _matrix, int _layer)
	{
		if (!initialized)
		{
			return;
		}
		drawer.SetMatrix(_matrix * modelMatrix.ToMatrix4x4());
		drawer.SetLayer(_layer);
		drawer.setBaseColor(alpha, 1.0f, 1.0f, 1.0f);
		live2DModel.draw();
		drawer.DrawBatches();
	}

	public void Release()
	{
		if (live2DModel != null)
		{
			live2DModel.releaseModel();
		}
		drawer.ReleaseResources();
		if (isVoicePlaying())
		{
			StopVoice();
		}
		initialized = false;
	}
}
