/*
 * Shows a set of choice frames, plays their open and close tweens, and takes one click after a 0.7
 * s guard. The chosen frame is animated and the rest dimmed; 1.2 s later IsSelected turns true
 * with the choice in SelectID. OpenFrames must be called before each new question to clear the
 * previous choice and restart the timers.
 */
using UnityEngine;
using System.Collections.Generic;

public class TheaTalkSelectBase : MonoBehaviour
{
	public GameObject[] SelectFrames;
	public UITweener[] OpenTweeners;
	private bool selected = false;
	private int selected_id = -1;
	private float guard_time = 0.7f;
	private float selected_time = 1.2f;

	public int SelectID
	{
		get {
			return selected_id;
		}
	}
	//選択肢選択が行われたかどうか
	public bool IsSelected()
	{
		return selected;
	}


	//選択肢のセットアップ
	public void SetSelectFrames(List<string>_text_list)
	{
		int text_num = _text_list.Count;
		// More texts than frames leaves every frame as it was.
		if (SelectFrames.Length < text_num) {
			return;
		}

		for(int i=0; i<SelectFrames.Length; i++) {
			GameObject _sel = SelectFrames[i];
			if (i < text_num) {
				_sel.SetActive(true);
				string text = _text_list[i];
				// Literal backslash-n and the [CR], [cr], [BR], [br] markers all become real line
				// breaks.
				text = text.Replace ("\\n", "\n").Replace("[CR]", "\n").Replace("[cr]", "\n")
					.Replace("[BR]", "\n").Replace("[br]", "\n");
				_sel.transform.FindChild ("LabelText").GetComponent<UILabel> ().text = text;
				_sel.GetComponent<UIWidget> ().alpha = 1.0f;
			} else {
				_sel.SetActive(false);

			}
		}
	}

	//開きアニメを一律再生する
	public void OpenFrames()
	{
		selected_id = -1;
		selected = false;
		selected_time = 1.2f;
		guard_time = 0.7f;
		this.gameObject.SetActive (true);
		foreach (UITweener t in OpenTweeners) {
			// Playing, resetting, then playing again restarts each tween from its start even if it
			// was mid-run.
			t.PlayForward ();
			t.ResetToBeginning ();
			t.PlayForward ();
		}
	}
	//閉じアニメを一律再生する
	public void CloseFrames()
	{
		foreach (UITweener t in OpenTweeners) {
			t.PlayReverse ();
			t.ResetToBeginning ();
			t.PlayReverse ();
		}
	}

	public void OnClickID(int _id)
	{
		if (guard_time > 0.0f) {
			return;
		}
		// Only the first click counts; later clicks are ignored until OpenFrames clears
		// selected_id.
		if (selected_id < 0) {
			selected_id = _id;
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_03");
			for(int i=0; i<SelectFrames.Length; i++) {
				GameObject frame = SelectFrames[i].transform.FindChild("SelectTalkFrameAnim").gameObject;
				if(i == _id) {
					frame.SetActive(true);
					UITweener[] tws = frame.GetComponents<UITweener>();
					foreach(UITweener t in tws) {
						t.ResetToBeginning();
						t.PlayForward();
					}
				} else {
					frame.SetActive(false);
					SelectFrames[i].GetComponent<UIWidget>().alpha = 0.5f;
				}

			}
		}
	}

	void Update()
	{
		if (!selected) {
			if (guard_time > 0.0f) {
				guard_time -= Time.deltaTime;
			}
			if (selected_id >= 0) {
				// The 1.2 s countdown starts at the click, so a click at 0.9 s after opening makes
				// IsSelected true at about 2.1 s.
				selected_time -= Time.deltaTime;
				if (selected_time < 0.0f) {
					selected = true;
				}
			}
		}
	}
}
