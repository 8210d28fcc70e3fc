using UnityEngine;

namespace Rhythm
{
	// パネル上のノーツ1つの表示と判定時間
	// ノーツはパネルの四隅(FrontLayer/Gage2/GPC番号/GP3_0-3)から判定位置(パネル中央)へ縮んでくる
	public class RhythmChipControllerEx
	{
		public enum ElementType
		{
			NORMAL,		// タップ
			DETACH,		// 長押し中(離す時間で判定)
			SLIDE,		// スライド中(スライド終わりで判定)
		}

		private enum ActionState
		{
			NONE,
			MOVE,
			HOLD,
			SLIDE,
		}

		private Transform m_panel;
		private Transform[] m_corner = new Transform[4];
		private Vector3[] m_startCorner = new Vector3[4];
		private Vector3 m_corePos;
		// リングで次に使われるチップ
		private RhythmChipControllerEx m_nextChip;
		private RhythmSlideController m_slideLine;
		private ActionState m_state = ActionState.NONE;
		private long m_playTime;

		public PutChipData putMusicData;
		public ElementType ElemType;

		public RhythmChipControllerEx(RhythmReferenceData reference, int panelIndex, GameObject panel, int index, RhythmTextureController.VerticesInfo[] verticesInfo)
		{
			m_panel = panel.transform;
			for (int i = 0; i < m_corner.Length; i++)
			{
				m_corner[i] = m_panel.FindChild("FrontLayer/Gage2/GPC" + index + "/GP3_" + i);
				// Start corners and the centre all use z -1, so the lerp keeps the depth constant.
				m_startCorner[i] = RhythmController.SetVectorZ(verticesInfo[i].vert, -1f);
			}
			// パネルの四角形の中央(RhythmPanelController と同じ求め方)
			m_corePos = new Vector3(verticesInfo[0].vert.x - (verticesInfo[0].vert.x - verticesInfo[1].vert.x) / 2f,
				verticesInfo[0].vert.y - (verticesInfo[0].vert.y - verticesInfo[2].vert.y) / 2f, -1f);
		}

		public void SetNextChipObserver(RhythmChipControllerEx next)
		{
			m_nextChip = next;
		}

		public void StartAction(PutChipData data, long playTime, RhythmSlideController slideLine)
		{
			putMusicData = data;
			ElemType = ElementType.NORMAL;
			m_slideLine = slideLine;
			m_state = ActionState.MOVE;
			SetCornerActive(true);
			// Corners are placed immediately, so a reused chip never shows its previous position
			// for a frame.
			UpdateAction(playTime);
		}

		public void UpdateAction(long playTime)
		{
			m_playTime = playTime;
			if (m_state == ActionState.NONE)
			{
				return;
			}
			// 判定時間を過ぎたら判定位置に留まる
			float t = m_state == ActionState.MOVE ? GetProgress() : 1f;
			for (int i = 0; i < m_corner.Length; i++)
			{
				m_corner[i].localPosition = Vector3.Lerp(m_startCorner[i], m_corePos, t);
			}
		}

		// 表示開始から判定ラインまでの進み具合 0-1
		private float GetProgress()
		{
			// An includeTime of zero or less counts as already arrived and avoids dividing by
			// zero.
			if (putMusicData.m_includeTime <= 0)
			{
				return 1f;
			}
			// Before startTime this gives 0. With startTime 1000, includeTime 800 and play time
			// 1400 it gives 0.5.
			return Mathf.Clamp01((float)(m_playTime - putMusicData.m_startTime) / putMusicData.m_includeTime);
		}

		public void HoldAction()
		{
			m_state = ActionState.HOLD;
			ElemType = ElementType.DETACH;
		}

		public void SlideAction()
		{
			m_state = ActionState.SLIDE;
			ElemType = ElementType.SLIDE;
		}

		public void FinishAction()
		{
			m_state = ActionState.NONE;
			SetCornerActive(false);
			if (m_slideLine != null)
			{
				// The slide line is hidden and dropped, so a reused chip does not keep the old
				// one.
				m_slideLine.m_baseObject.SetActive(false);
				m_slideLine = null;
			}
		}

		private void SetCornerActive(bool active)
		{
			for (int i = 0; i < m_corner.Length; i++)
			{
				m_corner[i].gameObject.SetActive(active);
			}
		}

		// 判定する時間とのずれ(ms、前なら負)。長押し・スライド中はその終わりの時間とのずれ
		public long GetHitLag()
		{
			long time = putMusicData.hitTime;
			if (ElemType != ElementType.NORMAL)
			{
				// One interval is always 0, so this adds holdTime. With hitTime 1800, hold 400 and
				// play time 2150 the lag is -50.
				time += putMusicData.m_detachInterval + putMusicData.m_slideInterval;
			}
			// This uses the time from the last UpdateAction, so update first.
			return m_playTime - time;
		}

		// 指がスライド先の方(判定位置よりスライド先に近い所)にあるか
		public bool IsSlideSuccess
		{
			get
			{
				// There is no slide line after FinishAction or when none was given.
				if (m_slideLine == null)
				{
					return false;
				}
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (IsNearSlideEnd(Input.GetTouch(i).position))
					{
						return true;
					}
				}
				// The mouse button counts as a touch and is checked after the real touches.
				return Input.GetMouseButton(0) && IsNearSlideEnd(Input.mousePosition);
			}
		}

		private bool IsNearSlideEnd(Vector3 screenPos)
		{
			Vector2 pos = m_panel.InverseTransformPoint(Camera.main.ScreenToWorldPoint(screenPos));
			// This compares squared distances in panel-local space, and an equal distance counts
			// as failure.
			return (pos - (Vector2)m_slideLine.m_endPos).sqrMagnitude < (pos - (Vector2)m_slideLine.m_startPos).sqrMagnitude;
		}

		public bool IsAction()
		{
			return m_state != ActionState.NONE;
		}

		public bool IsMoveAction()
		{
			return m_state == ActionState.MOVE;
		}

		public bool IsHoldAction()
		{
			return m_state == ActionState.HOLD;
		}

		// 連結ラインの始点の濃さ(流れてくるにつれて濃くなる)
		public float GetStartEffectAlpha()
		{
			return GetProgress();
		}

		public Vector3 GetStartCornerPos(int index)
		{
			return m_startCorner[index];
		}

		public Vector3 GetCornerPos(int index)
		{
			return m_corner[index].localPosition;
		}
	}
}
