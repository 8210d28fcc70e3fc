/*
 * Lays out one choice window per given text and accepts the first click that comes after a
 * half-second guard. That click highlights the clicked frame and dims the others. After 1.2
 * seconds, isSelected and SelectID report the choice. SetSelectFrames resets the timers and the
 * selection, so it must be called for each new round.
 */
using UnityEngine;
using System.Collections.Generic;

public class StorySelectFrame : MonoBehaviour {

	public GameObject[] frames;	// 9枚の選択ウィンドウ
	private bool selected = false;
	private int selected_id = -1;
	private float guard_time = 0.5f;
	private float selected_time = 1.2f;

	public int SelectID
	{
		get { return selected_id; }
	}

	public bool isSelected()
	{
		return selected;
	}

	public void SetSelectFrames(List<string> _text_list)
	{
		selected_id = -1;
		selected = false;
		selected_time = 1.2f;
		guard_time = 0.5f;
		int count = _text_list.Count;
		// With more texts than frames, the method returns after resetting, and the frames keep
		// their previous layout.
		if( frames.Length < count ) return;

		for(int i=0;i<frames.Length;i++) {
			GameObject go = frames[i];
			if( i < count ) {
				go.SetActive(true);
				// 高さを調整し、中央から展開
				go.transform.localPosition = new Vector3(0f,55f*(count-1)-110f*i,0f);
				go.transform.FindChild("LabelText").GetComponent<UILabel>().text = _text_list[i];
                UITweener[] ts = go.GetComponents<UITweener>();
                foreach (UITweener t in ts) {
                    t.ResetToBeginning();
                    t.PlayForward();
                }
            }
			else {
				go.SetActive(false);
			}
		}
	}


	public void OnClickID(int _id)
	{
		 // Update counts guard_time down, so taps made while the frames open are dropped.
		 if(guard_time > 0) return;

		// 初回だけ選択状態に
		if( selected_id < 0 ) {
			selected_id = _id;
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");

			for(int i=0;i<frames.Length;i++) {
				GameObject anim = frames[i].transform.FindChild("SelectAreaFrameAnim").gameObject;
				if( i == _id ) {
                    anim.SetActive(true);
                    UITweener[] ts = anim.GetComponents<UITweener>();
                    foreach (UITweener t in ts) {
                        t.ResetToBeginning();
                        t.PlayForward();
                    }
                }
                else {
					anim.SetActive(false);
					frames[i].GetComponent<UIWidget>().alpha = 0.5f;
				}
			}
		}
	}

	void Update () {
		if( !selected ) {
			if( guard_time > 0 ) guard_time -= Time.deltaTime;
			if( selected_id >= 0 ) {	// 選択されていた
				selected_time -= Time.deltaTime;
				// From here on, Update stops touching the timers until SetSelectFrames clears
				// selected.
				if( selected_time < 0 ) selected = true;
			}
		}
	}
}
