/*
 * Shows a gained-EP number one digit per label, most significant first, in the given color;
 * labelList[0] only takes the color. Destroys its own object when OnFinishedWait runs.
 */
using System;
using UnityEngine;

public class GetEpDispCtrl : MonoBehaviour
{
	public UILabel[] labelList;

	public void OnFinishedWait()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Setting(int epNum_, Color color_)
	{
		int num = 1;
		int i = epNum_;
		int num2 = 1;
		// Counts the digits: 305 gives num 3 and num2 100, so labels 1 to 3 show "3", "0", "5" and
		// any others are blanked.
		while (true)
		{
			i /= 10;
			if (i <= 0)
			{
				break;
			}
			num++;
			num2 *= 10;
		}
		labelList[0].color = color_;
		i = epNum_;
		for (int j = 0; j < labelList.Length - 1; j++)
		{
			if (j < num)
			{
				labelList[1 + j].text = (i / num2).ToString();
				labelList[1 + j].color = color_;
			}
			else
			{
				labelList[1 + j].text = string.Empty;
			}
			if (num2 > 0)
			{
				i %= num2;
				num2 /= 10;
			}
		}
		base.gameObject.SetActive(true);
	}
}
