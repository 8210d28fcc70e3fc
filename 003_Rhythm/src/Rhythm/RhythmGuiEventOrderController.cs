/*
 * Plays the ranking display that compares the player's score with the matched users' scores.
 * SetParameter fills the title labels and the four rank panels, and StartEffect activates the
 * object and starts the step machine in Update. The first animation and the following reveal can
 * be sped up by a tap, and isPlayEffect reports whether the sequence is still running.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rhythm
{
	public class RhythmGuiEventOrderController : MonoBehaviour
	{
		/// <summary>
		/// Its m_muteSE flag is set when the first animation is skipped, so the fast-forward does
		/// not fire every sound cue.
		/// </summary>
		private AnimationObserver m_animationObserver;
		private EventMatchingUserInfoController[] m_eventMatchingUserInfo = new EventMatchingUserInfoController[4];
		/// <summary>
		/// Step sequence: 1 → 100 → 101 → 102 → 2 → 3 → 4 → 999. Step 101 has no case and waits for
		/// the Wait coroutine to reach 102.
		/// </summary>
		private int m_step;
		private bool m_skipFlag;

		private void Awake ()
		{
			for (int i = 0; i < this.m_eventMatchingUserInfo.Length; i++) {
				this.m_eventMatchingUserInfo [i] = this.transform.FindChild ("ContainerMatchingInfo/PanelEventMatchingUserInfo" + i.ToString ()).GetComponent<EventMatchingUserInfoController> ();
			}
			this.m_animationObserver = this.transform.GetComponent<AnimationObserver> ();
			// Stays inactive, so Update does not run, until StartEffect switches it on.
			base.gameObject.SetActive (false);
		}

		private void Update ()
		{
			// Any tap in any step requests a skip.
			bool isMouseButtonDown = TapFallThrough.IsMouseButtonDown;
			if (isMouseButtonDown) {
				this.m_skipFlag = true;
			}
			switch (this.m_step) {
			case 1:
				base.animation.Play ("guiSelMatchingInfo01");
				// 1 × 100 gives step 100.
				this.m_step *= 100;
				break;
			case 100:
				if (!base.animation.isPlaying) {
					base.StartCoroutine (this.Wait (0.2f));
					this.m_step = 101;
				} else if (this.m_skipFlag) {
					this.m_animationObserver.m_muteSE = true;
					// Speed 100 ends the clip almost at once. This branch runs on every frame
					// until the clip stops.
					base.animation ["guiSelMatchingInfo01"].speed = 100f;
					AdxSoundManager.GetInstance (true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_95", false);
				}
				break;
			case 102:
				this.m_step = 2;
				break;
			case 2:
				// The tap that leaves step 2 also set m_skipFlag above. Clearing it here keeps
				// that tap from also fast-forwarding the second animation.
				if (TapFallThrough.IsMouseButtonDown) {
					this.m_skipFlag = false;
					base.animation.Play ("guiSelMatchingInfo02");
					this.m_step = 3;
				}
				break;
			case 3:
				if (!base.animation.isPlaying) {
					this.m_step = 4;
				} else if (this.m_skipFlag) {
					base.animation ["guiSelMatchingInfo02"].speed = 100f;
				}
				break;
			case 4:
				this.m_step = 999;
				break;
			}
		}

		public bool isPlayEffect ()
		{
			// True for every step other than 999, including the initial 0.
			return this.m_step != 999;
		}

		public bool isNextSkip ()
		{
			return this.m_skipFlag;
		}

		private IEnumerator Wait (float time)
		{
			yield return new WaitForSeconds (time);
			// Moves step 101 to 102 after the delay.
			this.m_step++;
			yield break;
		}

		private bool isSkipAction ()
		{
			return this.m_skipFlag;
		}

		/// <summary>
		/// The player's entry takes the tap-game result score in tap-game mode and the rhythm score
		/// otherwise, and the combo always comes from rgd.
		/// </summary>
		public void SetParameter (RhythmGameData rgd)
		{
			RhythmEventMatchingUserInfo mui = RhythmEventMatchingUserInfo.MakeDataByUserStatus (Singleton<UserStatus>.GetInstance (), rgd.m_playDeckData);
			List<RhythmEventMatchingUserInfo> list = new List<RhythmEventMatchingUserInfo> ();
			Transform transform = this.transform.FindChild ("SpritePanelInfo");
			transform.FindChild ("LabelTitle").GetComponent<UILabel> ().text = rgd.m_personal.mm_title;
			string str = (!SelRhythmMusicalController.isTapGame) ? MusicalGameUtill.Segment2Name (rgd.m_personal.mm_segment) : MusicalGameUtill.Segment2Name (MusicalData.Segment.TAPGAME);
			transform.FindChild ("LabelPart").GetComponent<UILabel> ().text = ": " + str;
			MusicalGameUtill.SetupUILabelByRank (transform.FindChild ("LabelDifficulty").GetComponent<UILabel> (), rgd.m_personal.mm_rank);
			bool isTapGame = SelRhythmMusicalController.isTapGame;
			if (isTapGame) {
				mui.resultScore = Singleton<UserStatus>.GetInstance ().musicalFinishResult.TapGameResultScore;
			} else {
				mui.resultScore = rgd.m_score;
			}
			mui.resultCombo = rgd.m_maxCombo;
			list.Add (mui);
			for (int i = 0; i < Singleton<UserStatus>.GetInstance ().musicalMatchingUserInfoList.Count; i++) {
				list.Add (Singleton<UserStatus>.GetInstance ().musicalMatchingUserInfoList [i]);
			}
			IOrderedEnumerable<RhythmEventMatchingUserInfo> orderedEnumerable = from data in list
			orderby data.resultScore descending
			select data;
			// Entries are sorted by score, highest first. In an OrderBy sort, entries with the
			// same score keep the order they were added in, so the player stays ahead of matched
			// users with the same score.
			list = orderedEnumerable.ToList<RhythmEventMatchingUserInfo> ();
			for (int j = 0; j < list.Count; j++) {
				list [j].order = j + 1;
				// Tied scores share a rank and the next rank skips ahead. Example: scores 900,
				// 800, 800, 700 get orders 1, 2, 2, 4.
				if (j > 0 && list [j].resultScore == list [j - 1].resultScore) {
					list [j].order = list [j - 1].order;
				}
				// Entry j fills panel j, so the sorted position sets which panel shows each user.
				this.m_eventMatchingUserInfo [j].Setting (list [j], 1);
			}
		}

		/// <summary>
		/// skipFlag starts the sequence already in fast-forward.
		/// </summary>
		public void StartEffect (bool skipFlag)
		{
			this.m_skipFlag = skipFlag;
			base.gameObject.SetActive (true);
			this.m_step = 1;
		}
	}
}
