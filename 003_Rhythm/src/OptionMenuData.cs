using UnityEngine;

/// <summary>
/// オプション設定の値。PlayerPrefs に保存し、起動時（InitData）とオプション画面を開いたとき（UpdateData）に読み直す
/// </summary>
public class OptionMenuData : Singleton<OptionMenuData>
{
	public enum RhythmQuality
	{
		Default,
		LOW,
		NORMAL,
		HIGH,
	}

	// 通知
	public bool swPnoteByNotice;
	public bool swPnoteByApRecover;
	// 演出（0: ソロチャレンジ演出, 1: スキル発動演出, 2: エフェクト演出）
	public bool[] swRhythmEffect = new bool[3];
	public RhythmQuality typeRhythmQuality = RhythmQuality.Default;
	// タイミング調整の結果
	public int numRhythmTimingOffset;

	// RequestManager reads the AP-recovery switch as "OptionPnoteByApRecover", so every value is kept under "Option" + its name.
	private const string KEY = "Option";

	public void InitData()
	{
		// Defaults are set before UpdateData, so they remain for keys that were never saved.
		SetByDefault(1);
		SetByDefault(2);
		numRhythmTimingOffset = 0;
		UpdateData();
	}

	/// <summary>
	/// 保存されている値を読む（保存されていない項目は今の値のまま）
	/// </summary>
	public void UpdateData()
	{
		swPnoteByNotice = GetBool("PnoteByNotice", swPnoteByNotice);
		swPnoteByApRecover = GetBool("PnoteByApRecover", swPnoteByApRecover);
		// Index i is stored under "OptionRhythmEffect" + i, so reordering the array changes which
		// saved value each effect reads.
		for (int i = 0; i < swRhythmEffect.Length; i++)
		{
			swRhythmEffect[i] = GetBool("RhythmEffect" + i, swRhythmEffect[i]);
		}
		numRhythmTimingOffset = PlayerPrefs.GetInt(KEY + "RhythmTimingOffset", numRhythmTimingOffset);
	}

	public void SaveData()
	{
		PlayerPrefs.SetInt(KEY + "PnoteByNotice", swPnoteByNotice ? 1 : 0);
		PlayerPrefs.SetInt(KEY + "PnoteByApRecover", swPnoteByApRecover ? 1 : 0);
		for (int i = 0; i < swRhythmEffect.Length; i++)
		{
			PlayerPrefs.SetInt(KEY + "RhythmEffect" + i, swRhythmEffect[i] ? 1 : 0);
		}
		PlayerPrefs.SetInt(KEY + "RhythmTimingOffset", numRhythmTimingOffset);
		// Writes to disk now rather than waiting for application quit.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// 1: 通知設定を、それ以外: 演出設定を初期値（すべて ON）に戻す
	/// </summary>
	public void SetByDefault(int type)
	{
		if (type == 1)
		{
			swPnoteByNotice = true;
			swPnoteByApRecover = true;
		}
		else
		{
			// Every type other than 1, not only 2, resets the effect switches.
			for (int i = 0; i < swRhythmEffect.Length; i++)
			{
				swRhythmEffect[i] = true;
			}
		}
	}

	private bool GetBool(string name, bool def)
	{
		// Stored as 0/1 ints, and any nonzero value reads as true.
		return PlayerPrefs.GetInt(KEY + name, def ? 1 : 0) != 0;
	}
}
