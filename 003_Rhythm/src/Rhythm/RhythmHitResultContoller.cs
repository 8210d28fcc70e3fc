using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// 判定エフェクト(TapEffectBox)。判定ごとのエフェクトを指定位置に出して一定時間で消す
	// エフェクトは判定文字の "text"(Animation) と並んで置かれ、その親ごと動かす
	public class RhythmHitResultContoller : MonoBehaviour
	{
		// 添字はNoteResult
		public EffectWrapper[] m_resultEffect;
		// ブレイク成功
		public EffectWrapper m_breakEffect;
		// エフェクトを消すまでの秒数
		public float hideTime = 0.5f;
		// タイミング調整中はエフェクトを出さない
		public bool m_calibrationFlag;
		// チュートリアルで止めて見せるときは消さない
		public bool m_tutorialFlag;

		public EffectWrapper ResuestEffect(int panelIndex, Vector3 pos, MusicalData.NoteResult result, List<RhythmSkillController.SkillData> skillList,
			bool isMcMode, bool isBreak, ref RhythmGameData.PutHitTriggerResult hitResult)
		{
			EffectWrapper effect = m_resultEffect[(int)result];
			if (m_calibrationFlag)
			{
				return effect;
			}
			Play(effect, pos);
			if (isBreak)
			{
				Play(m_breakEffect, pos);
			}
			return effect;
		}

		private void Play(EffectWrapper effect, Vector3 pos)
		{
			Transform root = effect.transform.parent;
			root.localPosition = pos;
			root.gameObject.SetActive(true);
			root.FindChild("text").GetComponent<Animation>().Play();
			effect.Play(true);
			if (!m_tutorialFlag)
			{
				StartCoroutine(Hide(root.gameObject));
			}
		}

		private IEnumerator Hide(GameObject root)
		{
			yield return new WaitForSeconds(hideTime);
			if (!m_tutorialFlag)
			{
				root.SetActive(false);
			}
		}
	}
}
