using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	// 判定エフェクト(TapEffectBox)。判定ごとのエフェクトを指定位置に出して一定時間で消す
	// 判定ごと(子の名前はNoteResult、ブレイク成功は BREAK)に、エフェクト "effect" が判定文字の "text"(Animation) と並んで置かれ、その親ごと動かす
	public class RhythmHitResultContoller : MonoBehaviour
	{
		private const string BREAK = "BREAK";
		// エフェクトを消すまでの秒数
		public float hideTime = 0.5f;
		// タイミング調整中はエフェクトを出さない
		public bool m_calibrationFlag;
		// チュートリアルで止めて見せるときは消さない
		public bool m_tutorialFlag;

		public EffectWrapper ResuestEffect(int panelIndex, Vector3 pos, MusicalData.NoteResult result, List<RhythmSkillController.SkillData> skillList,
			bool isMcMode, bool isBreak, ref RhythmGameData.PutHitTriggerResult hitResult)
		{
			// Looked up even during calibration so the caller always gets the effect back. The
			// child must be named exactly NoteResult.ToString(), or this throws.
			EffectWrapper effect = Effect(result.ToString());
			if (m_calibrationFlag)
			{
				return effect;
			}
			Play(effect, pos);
			if (isBreak)
			{
				Play(Effect(BREAK), pos);
			}
			return effect;
		}

		private EffectWrapper Effect(string name)
		{
			return transform.Find(name + "/effect").GetComponent<EffectWrapper>();
		}

		private void Play(EffectWrapper effect, Vector3 pos)
		{
			// The parent holds both "effect" and "text", so moving it moves both together.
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
			// Checked again after the wait, so an effect stays visible if tutorial mode was
			// switched on meanwhile.
			if (!m_tutorialFlag)
			{
				root.SetActive(false);
			}
		}
	}
}
