using UnityEngine;

/// <summary>
/// データダウンロード画面。ダウンロード開始・完了・リトライの操作は画面のボタンからシーンへ伝わり、
/// この画面はCPKのインストールが全て失敗無く終わったかを返す。
/// </summary>
public class DownloadDispMain : MonoBehaviour
{
	public bool isDownloadFinish()
	{
		AdxFileManager adx = AdxFileManager.GetInstance(true);
		// Finishing is not enough. Any recorded install error means the download is not done.
		return adx.IsFinishInstallCpkFileAll() && adx.GetErrInstallCpkFileAll() == null;
	}
}
