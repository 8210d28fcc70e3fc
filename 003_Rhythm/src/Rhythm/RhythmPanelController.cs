/*
 * Runs one panel of the rhythm game: Awake and Setup build its geometry, render layers, skill
 * camera and card art, and each frame it moves chips, draws connection lines between linked chips
 * and judges touches against them. Setup must follow Awake because it reads the vertices,
 * reference data and colliders that Awake gathers. PutBar starts a chip on one of three
 * round-robin chip controllers and records it in rhythmBarObsList, newest first.
 * UpdatePanelBefore, UpdatePanelAfter and the Hit methods share that list and scan it oldest
 * first. Each frame UpdatePanelBefore animates the chips and writes this panel's column of the
 * shared hit table, then UpdatePanelAfter takes this panel's hit, grades chips, settles holds and
 * slides and expires late chips.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

namespace Rhythm
{
	public class RhythmPanelController : MonoBehaviour
	{
		/// <summary>
		/// Number of chip controllers per panel. PutBar cycles flipIndex through them, so a fourth
		/// bar placed while three are live reuses the controller of the first.
		/// </summary>
		private const int CHIP_MAX = 3;

		private RhythmReferenceData mr_reference;

		private ConfigData mr_config;

		private BoxCollider2D AllCollisionMesh;

		/// <summary>
		/// Connection-line sprites indexed [corner, piece]. Piece 0 tracks the starting chip's
		/// corner, piece 1 the ending chip's corner, and piece 2 is the stretched segment between
		/// them. Each corner's pieces share one parent object that is shown and hidden as a unit.
		/// </summary>
		private GameObjectAccessor<SpriteRenderer>[,] m_connectLine = new GameObjectAccessor<SpriteRenderer>[4, 3];

		/// <summary>
		/// True while a connection line is shown. PutBar sets it, and UpdatePanelBefore clears it
		/// once the end chip holds or stops; ResetEffect also clears it.
		/// </summary>
		private bool m_isLineStart = false;

		/// <summary>
		/// Slot 0 is the chip a connection starts from and slot 1 the chip it ends on. Slot 1 stays
		/// null until PutBar places a chip that does not connect onward.
		/// </summary>
		private RhythmChipControllerEx[] m_connectChip = new RhythmChipControllerEx[2];

		private RhythmTextureController m_rhythmTextureController;

		private RhythmSoundController m_soundCtrl;

		public int PanelIndex;

		private Vector3 startPos;

		private Vector3 corePos;

		private Vector3 direction;

		/// <summary>
		/// Index into chipCtrl for the next PutBar, cycling 0, 1, 2, 0.
		/// </summary>
		private int flipIndex = 0;

		private GameObject[] gageIns = new GameObject[3];

		public RhythmChipControllerEx[] chipCtrl = new RhythmChipControllerEx[CHIP_MAX];

		/// <summary>
		/// Corner vertices of the panel mesh, filled in Awake and read by Setup to place the chip
		/// path, press marker and collider.
		/// </summary>
		public RhythmTextureController.VerticesInfo[] verticesInfo;

		private RhythmSlideController m_slideLine;

		private AlphaAction m_panelSpot;

		private AlphaAction m_panelFilter;

		private AlphaAction m_panelBreak;

		private SpriteRenderer m_activePanel;
		public SpriteRenderer activePanel
		{
			get { return this.m_activePanel; }
		}

		/// <summary>
		/// Shared by every panel: the filter's visible alpha while no chip is active.
		/// </summary>
		public static float ActivePanelAlpha = 0.5f;

		private GameObject m_charaSprite;

		/// <summary>
		/// Chips placed and not yet settled. PutBar inserts at index 0, so the last element is the
		/// oldest. Loops run from the end to treat the oldest chip first, and walking backwards
		/// keeps indexes valid when an entry is removed.
		/// </summary>
		private List<RhythmBarObs> rhythmBarObsList = new List<RhythmBarObs>();

		/// <summary>
		/// m_pauseFlag skips hit checks. m_autoFlag switches judging to HitActionAuto and
		/// suppresses implicit releases. m_calibrationFlag uses CalibCheckBorder for both windows
		/// and the full-area collider.
		/// </summary>
		public bool m_pauseFlag = false;

		public bool m_autoFlag = false;

		public bool m_calibrationFlag = false;

		private BoxCollider2D m_panelCollider;

		/// <summary>
		/// デバッグ用曲別画像
		/// </summary>
		public Texture m_testTex;

		/// <summary>
		/// ターン制
		/// </summary>
		bool isSyncDisp = false;
		/// <summary>
		/// In calibration mode this single value replaces both the early and the late judgement
		/// window.
		/// </summary>
		static readonly long CalibCheckBorder = 500;

		/// <summary>
		/// ターン制表示消去の時間
		/// </summary>
		long isSyncDispTime = 0;

		/// <summary>
		/// 破壊表示
		/// </summary>
		bool isBreakDisp = false;

		/// <summary>
		/// 破壊表示消去の時間
		/// </summary>
		long isBreakDispTime = 0;

		// Use this for initialization
		protected void Awake()
		{
			// Awake reads PanelIndex to pick the mask mesh, so the index must already be set on
			// the object when it wakes.
			this.mr_reference = GameObject.Find("RhythmController").transform.GetComponent<RhythmReferenceData>();
			for (int i = 0; i < m_connectLine.GetLength(0); ++i) {
				Transform connectLine = transform.FindChild("BackLayer/ConnectLines/ConnectLine" + i.ToString());
				for (int j = 0; j < m_connectLine.GetLength(1); ++j) {
					m_connectLine[i, j] = new GameObjectAccessor<SpriteRenderer>(connectLine.FindChild("connectLineTest_" + j.ToString()).GetComponent<SpriteRenderer>());
				}
				// Each corner's line group starts hidden; PutBar shows it when a connection
				// begins.
				m_connectLine[i, 0].transform.parent.gameObject.SetActive(false);
			}
			m_slideLine = new RhythmSlideController(transform.FindChild("FrontLayer/SlideLine"));
			m_slideLine.m_baseObject.SetActive(false);

			m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();

			GameObject x = GameObject.Find("PanelMasks");
			// The mask mesh is picked by PanelIndex from the shared PanelMasks object (panel3 for
			// PanelIndex 3) and given to the first MeshFilter that GetComponentInChildren returns.
			Mesh mesh = x.transform.FindChild("panel" + PanelIndex.ToString()).GetComponent<MeshFilter>().mesh;
			transform.GetComponentInChildren<MeshFilter>().sharedMesh = mesh;

			m_panelCollider = transform.FindChild("Collision").GetComponent<BoxCollider2D>();
			AllCollisionMesh = transform.parent.FindChild ("AllCollision").GetComponent<BoxCollider2D> ();
			MeshFilter filter = GetComponent<MeshFilter>();
			Mesh mesh2 = filter.mesh;
			this.m_rhythmTextureController = base.GetComponent<RhythmTextureController>();
			// Vertices2Square turns the mesh vertices into the VerticesInfo array that Setup
			// indexes 0 to 3.
			this.verticesInfo = base.GetComponent<RhythmTextureController>().Vertices2Square(mesh2.vertices);

			this.m_activePanel = transform.FindChild("BackLayer/YOKOKU/ActivePanel").GetComponent<SpriteRenderer>();
			m_panelFilter = new AlphaAction(m_activePanel, 200, ActivePanelAlpha, 0);

			this.m_panelSpot = new AlphaAction(transform.FindChild("BackLayer/YOKOKU/spot").GetComponent<SpriteRenderer>(), 220);
			this.m_panelBreak = new AlphaAction(transform.FindChild("BackLayer/YOKOKU/break").GetComponent<SpriteRenderer>(), 150);
		}

		/// <summary>
		/// Assigns the layer to the object and, depth first, to every descendant.
		/// </summary>
		public static void SetLayerByRecursive(GameObject go, int layer)
		{
			go.layer = layer;
			for (int i = 0; i < go.transform.childCount; ++i) {
				SetLayerByRecursive(go.transform.GetChild(i).gameObject, layer);
			}
		}

		/// <summary>
		/// Relies on the RhythmEffect layers being numbered consecutively: PanelIndex 3 gives the
		/// RhythmEffect00 layer number plus 3.
		/// </summary>
		public int GetLayer()
		{
			return this.PanelIndex + LayerMask.NameToLayer("RhythmEffect00");
		}
		/// <summary>
		/// Call once, after Awake. Gathers the gauges, creates the chip controllers, assigns render
		/// layers and the skill camera's culling mask, and derives the panel centre and collider
		/// from verticesInfo. It then applies the card texture and love level.
		/// </summary>
		public void Setup(ConfigData config, Texture texture, int loveLevel, OptionMenuData.RhythmQuality rq)
		{
			this.mr_config = config;

			string[] gagePass = new string[] { "BackLayer/Gage0", "BackLayer/Gage1", "FrontLayer/Gage2" };
			for (int i = 0; i < 3; ++i) {
				this.gageIns[i] = base.gameObject.transform.FindChild(gagePass[i]).gameObject;
				// Gauge 2's twelve GPC/GP3 markers start hidden. Below NORMAL quality, a secondary
				// particle system is also turned off in each marker's tail and main effect.
				if (i == 2) {	// target time gage
					for (int j = 0; j < 3; ++j) {
						for (int k = 0; k < 4; ++k) {
							Transform t = this.gageIns[i].transform.FindChild("GPC"+j).FindChild("GP3_" + k);
							t.gameObject.SetActive(false);
							if (rq != OptionMenuData.RhythmQuality.NORMAL) {
								t.FindChild("TAIL/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive(false);
								t.FindChild("MainEff/eff_basic(Clone)/Particle System/Particle System 1").gameObject.SetActive(false);
							}
						}
					}
				}
			}

			// チップコントローラ初期化
			for (int l = 0; l < chipCtrl.Length; ++l) {
				chipCtrl[l] = new RhythmChipControllerEx(mr_reference, PanelIndex, base.gameObject, l, verticesInfo);
			}
			// Links the controllers in a ring, 0 to 1 to 2 to 0, matching the order in which
			// PutBar hands them out.
			chipCtrl[2].SetNextChipObserver(chipCtrl[0]);
			chipCtrl[1].SetNextChipObserver(chipCtrl[2]);
			chipCtrl[0].SetNextChipObserver(chipCtrl[1]);

			int layer = this.GetLayer();
			SetLayerByRecursive(base.gameObject.transform.FindChild("BackLayer").gameObject, layer);
			// BackLayer renders on this panel's effect layer so the skill camera can pick it out
			// by layer, while FrontLayer goes to the shared Stage layer.
			SetLayerByRecursive(base.gameObject.transform.FindChild("FrontLayer").gameObject, LayerMask.NameToLayer("Stage"));

			//Exchangeスキル用
			int[] panelSkillA = new int[] { 0, 1, 2, 3 };
			// Pairs by position: panel 0 with 6, 1 with 7, 2 with 4 and 3 with 5. Only panels 0 to
			// 3 keep their own camera.
			int[] panelSkillB = new int[] { 6, 7, 4, 5 };
			
			//去役かどうか
			Transform cameraTransform = base.gameObject.transform.FindChild("Camera");
			int ret = System.Array.IndexOf(panelSkillA, PanelIndex);
			if (ret != -1)
			{
				for (int cullingIndex = 0; cullingIndex < RhythmGameData.PanelNum; cullingIndex++)
				{
					// For PanelIndex 1 (partner 7), every other index adds its RhythmPanel layer,
					// while 1 and 7 add their RhythmEffect layers instead. Layer numbers are
					// offsets from RhythmPanel00 and RhythmEffect00, so those layers must be
					// consecutive.
					if (cullingIndex != PanelIndex && cullingIndex != panelSkillB[ret]) // 自分は出す
					{
						int panelLayer = cullingIndex + LayerMask.NameToLayer("RhythmPanel00");
						cameraTransform.GetComponent<Camera>().cullingMask |= 1 << panelLayer;
					}
					else
					{
						int panelEffectLayer = cullingIndex + LayerMask.NameToLayer("RhythmEffect00");
						cameraTransform.GetComponent<Camera>().cullingMask |= 1 << panelEffectLayer;
					}
				}
				
				// スキルパネルは別カメラ側で出す
				cameraTransform.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("RhythmPanel99");
				cameraTransform.GetComponent<Camera>().cullingMask |= 1 << LayerMask.NameToLayer("RhythmEffectSkill");
				
				// Copies the main camera's placement, size and viewport so both views line up. An
				// eventMask of 0 stops this camera from sending mouse events.
				cameraTransform.localPosition = Camera.main.transform.position;
				cameraTransform.localRotation = Camera.main.transform.localRotation;
				cameraTransform.GetComponent<Camera>().orthographicSize = Camera.main.orthographicSize;
				cameraTransform.GetComponent<Camera>().rect = Camera.main.rect;
				cameraTransform.GetComponent<Camera>().eventMask = 0;
			}
			else
			{
				cameraTransform.GetComponent<Camera>().enabled = false; // ないなら
			}

			// Midpoint of corners 0 and 1 in x and of corners 0 and 2 in y, which is the panel
			// centre. With v0 (0,2), v1 (2,2) and v2 (0,0), vector is (1,1), startPos (1,2,-1),
			// corePos (1,1,-1) and direction (0,-1,0). startPos is then pulled 0.2 toward the
			// centre, to (1,1.8,-1).
			Vector2 vector = new Vector2((verticesInfo[0].vert.x - (verticesInfo[0].vert.x - verticesInfo[1].vert.x) / 2f), (verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) / 2f));
			startPos = new Vector3(vector.x, verticesInfo[0].vert.y, -1f);
			corePos = new Vector3(vector.x, vector.y, -1f);
			direction = (corePos - startPos).normalized;
			startPos += direction * 0.2f;

			gageIns[2].transform.FindChild("press").localPosition = new Vector3(vector.x, vector.y, -2f);
			transform.FindChild("BackLayer/YOKOKU").localPosition = new Vector3(vector.x, vector.y, 0.7f);

			float[] charaTime = { 0.0f, 0.4f, 0.1f, 0.5f, 0.2f, 0.6f, 0.1f, 0.3f };
			AnimationState charaAnimeState = transform.FindChild("BackLayer").GetComponent<Animation>()["charaAnime99"];
			// Staggers the character animation by panel: PanelIndex 3 starts at half its length.
			// PanelIndex must be below 8 to index charaTime.
			charaAnimeState.time = charaTime[PanelIndex] * charaAnimeState.length;

			for (int m = 0; m< m_connectLine.GetLength(0); ++m) {
				Vector2 left = new Vector2(-1f, 0f);
				Vector2 vec = (Vector2)(corePos - chipCtrl[0].GetStartCornerPos(m));
				int flip = m < 2 ? 1 : -1;
				// Vector2.Angle is unsigned (0 to 180), so corners 2 and 3 negate it to turn their
				// lines the other way. All three pieces of a corner share the angle from the left
				// axis to the corner-to-centre vector.
				m_connectLine[m,0].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, flip * Vector2.Angle(left, vec)));
				m_connectLine[m,1].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, flip * Vector2.Angle(left, vec)));
				m_connectLine[m,2].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, flip * Vector2.Angle(left, vec)));
			}
			float min = Mathf.Min(verticesInfo[2].vert.x, verticesInfo[0].vert.x);
			float max = Mathf.Max(verticesInfo[3].vert.x, verticesInfo[1].vert.x);
			// The collider is centred on the widest x span of the corners and covers it: corners
			// spanning x from -1 to 3 give centre x 1 and width 4. Its height runs from corner 0
			// down to corner 3.
			Vector3 vector2 = new Vector3(min - (min - max) / 2f, (verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) / 2f), -5f);
			this.m_panelCollider.transform.localPosition = vector2;
			this.m_panelCollider.size = new Vector3(max - min, verticesInfo[0].vert.y - verticesInfo[3].vert.y, 1f);

			this.SetCardTexture(texture, loveLevel);
		}


		/// <summary>
		/// Sets the texture of the card.
		/// </summary>
		/// <param name="texture">カード画像</param>
		/// <param name="loveLevel"></param>
		void SetCardTexture(Texture texture, int loveLevel)
		{
			// m_testTex, when set, replaces the card texture. Either cast throws if the texture is
			// not a Texture2D.
			Texture2D texture2 = m_testTex != null ? (Texture2D)m_testTex : (Texture2D)texture;
			Transform chara = transform.FindChild("BackLayer").FindChild("Chara");
			// Cuts a 566 by 800 region from the texture's bottom-left at 100 pixels per unit. The
			// pivot sits at (800 - 170) / 800 = 0.7875 of the height for RT_1_1 textures and at
			// (800 - 150) / 800 = 0.8125 otherwise.
			chara.FindChild("Spr").GetComponent<SpriteRenderer>().sprite = Sprite.Create(texture2, new Rect(0f, 0f, 566, 800), new Vector2(0.54770315f, (800f - ((m_rhythmTextureController.type == TextureType.RT_1_1) ? 170f : 150f)) / 800f), 100f, 1u, SpriteMeshType.FullRect);
			// One digit sprite per decimal digit, most significant in Num0: 245 shows 2, 4, 5; 37
			// shows 3, 7 and hides Num2; 5 shows only Num0. Levels below 2 hide the whole LoveLv
			// display.
			if (loveLevel >= 100) {
				chara.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel / 100 % 10];
				chara.FindChild("LoveLv/Base/Option/Num1").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel % 100 / 10];
				chara.FindChild("LoveLv/Base/Option/Num2").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel % 10];
			}else if (loveLevel >= 10) {
				chara.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel / 10 % 10];
				chara.FindChild("LoveLv/Base/Option/Num1").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel % 10];
				chara.FindChild("LoveLv/Base/Option/Num2").gameObject.SetActive(false);
			}else if (loveLevel >= 2) {
				chara.FindChild("LoveLv/Base/Option/Num0").GetComponent<SpriteRenderer>().sprite = mr_reference.m_spriteLoveNum[loveLevel % 10];
				chara.FindChild("LoveLv/Base/Option/Num1").gameObject.SetActive(false);
				chara.FindChild("LoveLv/Base/Option/Num2").gameObject.SetActive(false);
			}else {
				chara.FindChild("LoveLv").gameObject.SetActive(false);
			}
			this.m_charaSprite = chara.gameObject;
		}

		private Vector2 LineIntersect(Vector2 origin1, Vector2 direction1, Vector2 origin2, Vector2 direction2)
		{
			Vector2 zero = Vector2.zero;
			Vector2 vector = origin1 - direction1;
			float num = vector.y / vector.x;
			Vector2 vector2 = origin2 - direction2;
			float num2 = vector2.y / vector2.x;
			zero.x = (num * origin1.x - num2 * origin2.x + origin2.y - origin1.y) / (num - num2);
			zero.y = num * (zero.x - origin1.x) + origin1.y;
			return zero;
		}


		/// <summary>
		/// Updates the panel before.
		/// </summary>
		/// <param name="nowTime">チェック時間</param>
		/// <param name="panelHitInfo">HitInfo</param>
		public void UpdatePanelBefore(long nowTime, ref RhythmController.HitInfo[,] panelHitInfo)
		{
			// 楽曲再生時間の取得
			long playTime = this.m_soundCtrl.getPlayTime();

			// Every placed chip advances to the song's play time, oldest first.
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				rhythmBarObsList[l].chipCtrl.UpdateAction(playTime);
			}

			// While a connection is shown, piece 0 follows the start chip's corners, taking its
			// start-effect alpha. It falls back to the panel centre once that chip stops acting.
			if (m_isLineStart) {
				Color color = Color.white;
				if (m_connectChip[0] != null) {
					color = new Color(1, 1, 1, m_connectChip[0].GetStartEffectAlpha());
					if (!m_connectChip[0].IsAction()) {
						m_connectChip[0] = null;
					}
				}

				for (int i=0; i<m_connectLine.GetLength(0); ++i) {
					if (m_connectChip[0] != null && m_connectChip[0].IsAction()) {
						m_connectLine[i,0].transform.localPosition = m_connectChip[0].GetCornerPos(i);
						m_connectLine[i,0].baseObj.color = color;
					} else {
						m_connectLine[i,0].transform.localPosition = corePos;
					}

					// 移動連打連結の判定
					if ((m_connectChip[1] != null) && m_connectChip[1].IsHoldAction()) {
						m_connectLine[i, 0].transform.parent.gameObject.SetActive(false);	// 色が限界を迎えないうちに消しておく
						m_isLineStart = false;
					} else if ((m_connectChip[1] != null) && m_connectChip[1].IsMoveAction()) {
						m_connectLine[i,1].transform.localPosition = m_connectChip[1].GetCornerPos(i);
					} else if ((m_connectChip[1] == null)) {
						// With no end chip yet, piece 1 is mirrored through the start corner, away
						// from the centre: start (0,0) and centre (1,1) give (-1,-1).
						m_connectLine[i,1].transform.localPosition = chipCtrl[0].GetStartCornerPos(i) - (corePos - chipCtrl[0].GetStartCornerPos(i));
					} else if ((m_connectChip[1] != null) && !m_connectChip[1].IsAction()) {
						m_connectLine[i,0].transform.parent.gameObject.SetActive(false);
						m_isLineStart = false;
					}

					Vector2 vector = m_connectLine[i, 0].transform.localPosition;
					Vector2 vector2 = m_connectLine[i, 1].transform.localPosition;
					float magnitude = (vector - vector2).magnitude;

					// Piece 2 is centred between the two ends and stretched along x by the gap
					// beyond 0.6: ends 1.1 apart give scale 50.
					if (magnitude > 0.6f) {	// サイズが0.6以下の場合は線の伸ばしをやめる
						m_connectLine[i,2].gameObject.SetActive(true);
						m_connectLine[i,2].transform.localPosition = RhythmController.SetVectorZ((Vector3)(vector + (vector2 - vector) / 2f), -1f);
						m_connectLine[i,2].transform.localScale = new Vector3((magnitude - 0.6f) * 100f, 0.5f, 1f);
					} else {
						m_connectLine[i,2].gameObject.SetActive(false);
					}
				}
			}

			if (!m_pauseFlag) {
				this.HitCheck(ref panelHitInfo);
			}
			// Skipped once the song has finished. The spot shows when sync display is on and its
			// time has come. The filter shows at ActivePanelAlpha only when no chip is live. The
			// break sprite uses the ping-pong update while break display is on and due.
			if (!m_soundCtrl.isFinish() && m_panelSpot != null && m_panelFilter != null && m_panelBreak != null) {
				this.m_panelSpot.UpdateAction(isSyncDisp && (isSyncDispTime <= playTime), playTime, 0);
				this.m_panelFilter.UpdateAction(rhythmBarObsList.Count == 0, playTime, ActivePanelAlpha);
				this.m_panelBreak.UpdatePingPongAction(isBreakDisp && (isBreakDispTime <= playTime), playTime, 0);
			}
		}


		/// <summary>
		/// Updates the panel after.
		/// </summary>
		/// <param name="hitInfo">Hit info.</param>
		/// <param name="isTouchAction">指が離れた</param>
		/// <param name="hitInfos">Hit infos.</param>
		public void UpdatePanelAfter(RhythmController.HitInfo hitInfo, bool isTouchAction, RhythmController.HitInfo[] hitInfos)
		{
			// Call after UpdatePanelBefore in the same frame. A hit for this panel goes to
			// HitAction; without one, a false isTouchAction outside auto mode is treated as a
			// release with no finger. Held chips whose finger was released are then settled, and
			// HitAfter grades expired or completed chips.
			if (hitInfo.m_hitType != RhythmController.HitType.NONE) {
				this.HitAction(hitInfo.m_hitType, hitInfo.m_fingerId, hitInfos);
			} else {
				if (!isTouchAction && !m_autoFlag)	// 指が離れた瞬間（残っている指が画外に外れたのではなく、離された）
					this.HitAction(RhythmController.HitType.HIT_DETACH, -1);
			}
			this.HitActionFrameOutHold(hitInfos);

			this.HitAfter(isTouchAction);
		}

		/// <summary>
		/// Acts on the oldest chip in hold state: true forwards HoldAction to it, while false
		/// settles it as finished with its recorded lag and grade and drops it from the list.
		/// Nothing happens when no chip is holding.
		/// </summary>
		public void SetHoldAction(bool enable)
		{
			RhythmBarObs obs = null;
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				if (rhythmBarObsList[l].result.state == ChipResultState.CRS_HOLD) {
					obs = rhythmBarObsList[l];
					break;
				}
			}
			if (obs != null) {
				if (enable)
				{
					obs.chipCtrl.HoldAction();
				} else {
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, obs.result.timeLag, obs.result.noteResult);
					obs.chipCtrl.FinishAction();
					rhythmBarObsList.Remove (obs);
				}
			}
		}

		/// <summary>
		/// Same as SetHoldAction, but for the oldest sliding chip.
		/// </summary>
		public void SetSlideAction(bool enable)
		{
			RhythmBarObs obs = null;
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				if (rhythmBarObsList[l].result.state == ChipResultState.CRS_SLIDE) {
					obs = rhythmBarObsList[l];
					break;
				}
			}
			if (obs != null) {
				if (enable)
				{
					obs.chipCtrl.SlideAction();
				} else {
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, obs.result.timeLag, obs.result.noteResult);
					obs.chipCtrl.FinishAction();
					rhythmBarObsList.Remove (obs);
				}
			}
		}

		/// <summary>
		/// 現在表示している譜面画像の一番上にある譜の番号
		/// </summary>
		/// <returns>譜面番号</returns>
		public int GetCurrentNoteIndex()
		{
			// The last list entry is the oldest pending chip, so its note index is returned. An
			// empty list gives INVALID_PRIORITY.
			if (rhythmBarObsList.Count > 0) {
				return rhythmBarObsList[rhythmBarObsList.Count-1].chipCtrl.putMusicData.m_index;
			} else {
				return RhythmController.INVALID_PRIORITY;
			}
		}

		/// <summary>
		/// リズム表示リセット
		/// </summary>
		public void ResetEffect()
		{
			// Ends every chip without changing its result, walking backwards so removal skips no
			// entries.
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				var obs = rhythmBarObsList[ l ];
				obs.chipCtrl.FinishAction();
				rhythmBarObsList.Remove(obs);
			}

			for (int i = 0; i<m_connectLine.GetLength(0); ++i) {
				m_connectLine[i,0].transform.parent.gameObject.SetActive(false);
			}
			m_isLineStart = false;
			// Spot and break snap to zero alpha, and the filter and sync display are reset.
			this.m_panelSpot.UpdateActionForce(0);
			this.m_panelBreak.UpdateActionForce(0);
			m_panelFilter.Reset ();
			this.SetDispSync(false);
		}

		/// <summary>
		/// The spot shows once playTime reaches dispTime; passing false clears the request.
		/// </summary>
		public void SetDispSync(bool d, long dispTime = 0)
		{
			this.isSyncDisp = d;
			this.isSyncDispTime = dispTime;
		}

		/// <summary>
		/// Shows or hides the character and the active panel together.
		/// </summary>
		public void SetDispBySkillObstacle(bool d)
		{
			this.m_charaSprite.gameObject.SetActive(d);
			activePanel.gameObject.SetActive(d);
		}

		public void SetDispBreak(bool d, long dispTime = 0)
		{
			this.isBreakDisp = d;
			this.isBreakDispTime = dispTime;
		}

		/// <summary>
		/// Pairs a chip controller with its judgement result and the finger that began a hold (-1
		/// until then). Callers of PutBar keep it through ResultIF and see result change as the
		/// chip is graded.
		/// </summary>
		private class RhythmBarObs : RhythmChipData.ResultIF
		{
			public RhythmChipControllerEx chipCtrl;
			public int fingerId = -1;
			
			ChipResultData crData = new ChipResultData();
			public ChipResultData result {
				get {
					return this.crData;
				}
				set {
					this.crData = value;
				}
			}
		}

		/// <summary>
		/// Gives the next round-robin controller a new chip, starting at the current play time and
		/// passing the slide line only to sliding chips. A chip that connects onward starts a fresh
		/// connection line, dropping a shown one whose end chip is already set. The first later
		/// chip that does not connect onward becomes its end.
		/// </summary>
		public RhythmChipData.ResultIF PutBar(PutChipData pmData)
		{
			RhythmBarObs rhythmBarObs = new RhythmBarObs();
			rhythmBarObs.chipCtrl = chipCtrl[flipIndex];
			rhythmBarObs.chipCtrl.StartAction(pmData, m_soundCtrl.getPlayTime(), (pmData.m_slideType != RhythmChipData.SlideType.NONE) ? m_slideLine : null);

			if (pmData.m_isNextConnect && m_isLineStart && (m_connectChip[1] != null)) {
				m_isLineStart = false;
			}
			if (pmData.m_isNextConnect && !m_isLineStart) {
				m_isLineStart = true;
				m_connectChip[0] = chipCtrl[flipIndex];
				m_connectChip[1] = null;
				for (int i = 0; i < m_connectLine.GetLength(0); ++i) {
					m_connectLine[i, 0].transform.parent.gameObject.SetActive(true);
					for (int j = 0; j < m_connectLine.GetLength(1); ++j) {
						m_connectLine[i, j].transform.localPosition = new Vector3(0, 0, 10f);
						// Pieces are parked at z 10 until UpdatePanelBefore positions them, and
						// each takes the hold or normal line sprite.
						m_connectLine[i, j].baseObj.sprite = mr_reference.GetSpriteConnectLine(pmData.m_isLastConnectHold ? RhythmReferenceData.ConnectLineType.HOLD : RhythmReferenceData.ConnectLineType.NORMAL, j);
					}
				}
			} else if ((m_connectChip[1] == null) && !pmData.m_isNextConnect && m_isLineStart) {
				m_connectChip[1] = chipCtrl[flipIndex];
			}
			flipIndex++;
			if (flipIndex >= 3) {
				flipIndex = 0;
			}
			if (pmData.m_slideType != RhythmChipData.SlideType.NONE) {
				// The slide path runs from the panel centre to the chip's slide position.
				m_slideLine.Setup(corePos, pmData.m_slidePos, PanelIndex, pmData);
			}

			// Inserting at index 0 keeps the list newest first.
			rhythmBarObsList.Insert(0, rhythmBarObs); // ここでサウンド巻き戻ってきたら重複して入れられる

			return rhythmBarObs;
		}

		public Vector3 getCorePos()
		{
			return corePos;
		}

		public Sprite GetCardTexture()
		{
			return transform.FindChild("BackLayer").FindChild("Chara").FindChild("Spr").GetComponent<SpriteRenderer>().sprite;
		}

		private void HitAfter(bool isTouchAction)
		{
			// Grades chips that need no new touch. A pending chip later than the late window
			// becomes BOO (in calibration a lag of 501 misses, 500 does not). A holding chip at or
			// past lag zero becomes BRAVO while isTouchAction is true. A sliding chip at or past
			// zero becomes BRAVO if its slide succeeded and isTouchAction is true, otherwise BOO.
			// Graded chips are finished and removed.
			long checkBorderAfter = m_calibrationFlag ? CalibCheckBorder : mr_config.TapCheckBorderAfter;
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				bool isMiss = false;
				bool isBravo = false;
				RhythmBarObs obs = rhythmBarObsList[l];
				if (obs.result.state == ChipResultState.CRS_NONE) {
					if (obs.chipCtrl.GetHitLag() > checkBorderAfter) {
						isMiss = true;
					}
				} else if ((obs.result.state == ChipResultState.CRS_HOLD) && isTouchAction) {
					if (obs.chipCtrl.GetHitLag() >= 0) {
						isBravo = true;
					}
				} else if ((obs.result.state == ChipResultState.CRS_SLIDE) && (obs.chipCtrl.GetHitLag() >= 0)) {
					if (obs.chipCtrl.IsSlideSuccess && isTouchAction) {
						isBravo = true;
					} else {
						isMiss = true;
					}
				}
				if (isMiss) {
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, obs.chipCtrl.GetHitLag(), MusicalData.NoteResult.BOO);
					obs.chipCtrl.FinishAction();
					this.rhythmBarObsList.Remove(obs);
				} else if (isBravo) {
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, obs.chipCtrl.GetHitLag(), MusicalData.NoteResult.BRAVO);
					obs.chipCtrl.FinishAction();
					this.rhythmBarObsList.Remove(obs);
				}
			}
		}

		/// <summary>
		/// Names that SeCueSheetName maps to the Common cue sheet.
		/// </summary>
		static private readonly string[] DefaultTapSeName = new string[] {
			"yt_40",
			"yt_38",
			"yt_93"
		};

		/// <summary>
		/// タップのSEをリストにないもの(当たり音のみ)変更と判定(BAD以上)にあわせたSEの変更
		/// </summary>
		public static string[] TapSeName = new string[]
		{
			"yt_40",
			"yt_38",
			"yt_93"
		};

		/// <summary>
		/// Names in DefaultTapSeName belong to Common and any other name to Note_se_01, so names
		/// swapped into TapSeName resolve to Note_se_01.
		/// </summary>
		public static string SeCueSheetName(string seName) {
			string ret = "Note_se_01";
			if (DefaultTapSeName.Contains(seName)) {
				ret = "Common";
			}
			return ret;
		}

		/// <summary>
		/// 判定に合わせたSEの名前を返す
		/// </summary>
		/// <param name="r">判定</param>
		/// <param name="isItemGet">アイテム取得</param>
		/// <returns>SE名</returns>
		public static string ResultState2SeName(MusicalData.NoteResult r, bool isItemGet)
		{
			// Item pickup uses slot 2, BOO and BAD use slot 0, and every other grade uses slot 1.
			if (isItemGet) {
				return TapSeName[2];
			}
			else {
				string ret = TapSeName[1];
				switch (r) {
				case MusicalData.NoteResult.BOO:
				case MusicalData.NoteResult.BAD:
					ret = TapSeName[0];
					break;
				}
				return ret;
			}
		}

		/// <summary>
		/// Judges one touch or release, oldest chip first, and acts on at most one chip. A touch
		/// takes the oldest pending chip within the window on either side of its time (in
		/// calibration a lag of -480 qualifies, -520 does not). A chip with a detach interval
		/// starts holding on that finger, one with a slide interval starts sliding, and any other
		/// is finished with the grade from lag2result. A release finishes the oldest holding chip
		/// at its current lag, while sliding chips are left for HitAfter.
		/// </summary>
		private void HitAction(RhythmController.HitType hitType, int touchId = -1, RhythmController.HitInfo[] hitInfos = null)
		{
			long checkBorderBefore = m_calibrationFlag ? CalibCheckBorder : ConfigData.TapCheckBorderBefore;
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				RhythmBarObs obs = rhythmBarObsList[l];
				if ((obs.result.state == ChipResultState.CRS_NONE) && (hitType == RhythmController.HitType.HIT_TOUCH)) {
					long timeLag = obs.chipCtrl.GetHitLag();
					if (System.Math.Abs(timeLag) <= checkBorderBefore) {
						if (obs.chipCtrl.putMusicData.m_detachInterval > 0) {
							obs.result = new ChipResultData(ChipResultState.CRS_HOLD, timeLag, mr_config.lag2result(timeLag));
							obs.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.DETACH;
							obs.fingerId = touchId;
						} else if (obs.chipCtrl.putMusicData.m_slideInterval > 0) {
							obs.result = new ChipResultData(ChipResultState.CRS_SLIDE, timeLag, mr_config.lag2result(timeLag));
							obs.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.SLIDE;
						} else {
							obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
							obs.chipCtrl.FinishAction();
							this.rhythmBarObsList.Remove(obs);
						}
						break;
					}
				} else if ((obs.result.state == ChipResultState.CRS_HOLD) && (hitType == RhythmController.HitType.HIT_DETACH)) {
					long timeLag = obs.chipCtrl.GetHitLag();
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
					obs.chipCtrl.FinishAction();
					rhythmBarObsList.Remove(obs);
					break;
				} else if ((obs.result.state == ChipResultState.CRS_SLIDE) && (hitType == RhythmController.HitType.HIT_DETACH)) {
				}
			}
		}

		/// <summary>
		/// For each holding chip, looks in this frame's hit list for a release by the finger that
		/// started the hold. The first match is finished and graded, and the loop stops.
		/// </summary>
		private void HitActionFrameOutHold(RhythmController.HitInfo[] hitInfos)
		{
			long checkBorderBefore = m_calibrationFlag ? CalibCheckBorder : ConfigData.TapCheckBorderBefore;

			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				RhythmBarObs obs = rhythmBarObsList[l];
				RhythmController.HitType holdFingerHit = RhythmController.HitType.NONE;
				if (obs.result.state == ChipResultState.CRS_HOLD) {
					foreach (RhythmController.HitInfo info in hitInfos) {
						if ((info.m_hitType == RhythmController.HitType.HIT_DETACH) &&
						    (info.m_fingerId == obs.fingerId)) {
							holdFingerHit = RhythmController.HitType.HIT_DETACH;
							break;
						}
					}
				}
				if ((obs.result.state == ChipResultState.CRS_HOLD) && (holdFingerHit == RhythmController.HitType.HIT_DETACH)) {
					long timeLag = obs.chipCtrl.GetHitLag();
					obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
					obs.chipCtrl.FinishAction();
					rhythmBarObsList.Remove(obs);
					break;
				}
			}
		}

		/// <summary>
		/// Auto play: the oldest chip whose lag has reached zero is acted on, one per call. A
		/// pending chip is graded, then starts holding if it has a detach interval and did not
		/// grade BOO, starts sliding if it has a slide interval, or else finishes. A holding or
		/// sliding chip that reaches zero lag is marked finished. The holding one is removed only
		/// when it has a detach interval and did not grade BOO.
		/// </summary>
		private void HitActionAuto()
		{
			for (int l = rhythmBarObsList.Count - 1; l >= 0; --l) {
				RhythmBarObs obs = rhythmBarObsList[l];
				if (obs.result.state == ChipResultState.CRS_NONE) {
					long timeLag = obs.chipCtrl.GetHitLag();
					if (timeLag >= 0) {
						obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
						if ((obs.chipCtrl.putMusicData.m_detachInterval > 0) && (obs.result.noteResult != MusicalData.NoteResult.BOO)) {
							obs.result = new ChipResultData(ChipResultState.CRS_HOLD, timeLag, mr_config.lag2result(timeLag));
							obs.chipCtrl.HoldAction();
						} else if (obs.chipCtrl.putMusicData.m_slideInterval > 0) {
							obs.result = new ChipResultData(ChipResultState.CRS_SLIDE, timeLag, mr_config.lag2result(timeLag));
							obs.chipCtrl.ElemType = RhythmChipControllerEx.ElementType.SLIDE;
						} else {
							obs.chipCtrl.FinishAction();
							this.rhythmBarObsList.Remove(obs);
						}
						break;
					}
				} else if (obs.result.state == ChipResultState.CRS_HOLD) {
					long timeLag = obs.chipCtrl.GetHitLag();
					if (timeLag >= 0) {
						obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
						if ((obs.chipCtrl.putMusicData.m_detachInterval > 0) && (obs.result.noteResult != MusicalData.NoteResult.BOO)) {
							obs.chipCtrl.FinishAction();
							this.rhythmBarObsList.Remove(obs);
						}
						break;
					}
				} else if (obs.result.state == ChipResultState.CRS_SLIDE) {
					long timeLag = obs.chipCtrl.GetHitLag();
					if (timeLag >= 0) {
						obs.result = new ChipResultData(ChipResultState.CRS_FINISH, timeLag, mr_config.lag2result(timeLag));
						obs.chipCtrl.FinishAction();
						rhythmBarObsList.Remove(obs);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Auto mode skips input. Otherwise each touch up to PANEL_HIT_INFO_NUM that begins or ends
		/// inside the collider (the full-area one during calibration) writes a touch or release and
		/// its finger id into row i, column PanelIndex. Moving or stationary touches are ignored.
		/// The mouse is read only when there are no touches, and it writes row 0 with finger id 1.
		/// </summary>
		private void HitCheck(ref RhythmController.HitInfo[,] panelHitInfo)
		{
			if (this.m_autoFlag) {
				HitActionAuto();
			} else {
				Vector3 hitPos;
				Collider2D collider = (m_calibrationFlag) ? AllCollisionMesh : m_panelCollider;
				if (Input.touchCount > 0) {
					for (int i = 0; i < Input.touchCount && i < RhythmController.PANEL_HIT_INFO_NUM; ++i) {
						Touch t = Input.GetTouch(i);
						if ((t.phase == TouchPhase.Began) || (t.phase == TouchPhase.Ended)) {
							hitPos = Camera.main.ScreenToWorldPoint(t.position);
							if (collider.OverlapPoint(hitPos)) {
								panelHitInfo[i, PanelIndex].m_hitType = (t.phase == TouchPhase.Began) ? RhythmController.HitType.HIT_TOUCH : RhythmController.HitType.HIT_DETACH;
								panelHitInfo[i, PanelIndex].m_fingerId = t.fingerId;
							}
						}
					}
				} else if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0)) {
					hitPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
					if (collider.OverlapPoint(hitPos)) {
						panelHitInfo[0, PanelIndex].m_hitType = Input.GetMouseButtonDown(0) ? RhythmController.HitType.HIT_TOUCH : RhythmController.HitType.HIT_DETACH;
						panelHitInfo[0, PanelIndex].m_fingerId = 1;
					}
				}
			}
		}
	}
}
