using UnityEngine;

/// <summary>
/// オブジェクトに付けたキューを鳴らす（有効になった時、または Play で）。
/// 無効にしたコンポーネントは鳴らさない。
/// </summary>
public class AdxSoundPlay : MonoBehaviour
{
	public string adxCueName = string.Empty;
	public AdxSoundManager.CueSheetType adxCueSheet = AdxSoundManager.CueSheetType.COMMON_SE;

	/// 最後に鳴らした再生
	public CriAtomExPlayback? m_CriAtomExPlayback = null;

	void OnEnable()
	{
		// This plays each time the object or the component becomes active.
		Play();
	}

	public void Play()
	{
		// When play is skipped, m_CriAtomExPlayback keeps the previous playback.
		if (!enabled || string.IsNullOrEmpty(adxCueName))
		{
			return;
		}
		// This may create the sound manager if none exists yet.
		m_CriAtomExPlayback = AdxSoundManager.GetInstance(true).PlayAdx(adxCueSheet, adxCueName, false);
	}
}
