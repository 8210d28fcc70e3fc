/*
 * Converts the slider's 0 to 1 value into an int between Min and Max, clamps it, and writes it to
 * the label, in red when it equals Min and MinTextRed is set.
 */
using UnityEngine;

public class SliderIntValue : MonoBehaviour {
	public int Min;
	public int Max = 100;
	public UILabel label;
	public bool MinTextRed;	// 値の最小値が赤く表示されるか

	[HideInInspector]
	public int Value;
	[HideInInspector]
	public float SliderValue;

	private void Awake () {

	}

	public void OnSliderChange () {
		SliderValue = UIProgressBar.current.value;

		// 値が Max/Min になるように調整
		Value = Min + (int)((Max - Min) * SliderValue);
		if (Value < Min) {
			Value = Min;
		}
		if (Value > Max) {
			Value = Max;
		}

		// 値表示 （LabelにBindingされていることを仮定しています）
		if (label != null) {
			if(MinTextRed == true && Value == Min) {
				label.text = "[FF0000]" + Value;
			}
			else {
				label.text = Value.ToString();
			}
		}
	}
}
