using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// シーンで使うCPK（ボイスのキューシート等）を名前でバインドする。
/// 端末に無いCPKは同名のアセットバンドルからインストールしてからバインドする。
/// </summary>
public class CpkSceneBindManager : MonoBehaviour
{
	private List<string> m_requestList = new List<string>();
	private int m_installCount = 0;

	public void RequestBind(string _cpkname)
	{
		if (m_requestList.Contains(_cpkname))
		{
			return;
		}
		m_requestList.Add(_cpkname);

		if (AdxFileManager.GetInstance(true).isCpkFileExistInDevice(_cpkname))
		{
			AdxFileManager.GetInstance(true).BindCpkFile(_cpkname);
			return;
		}

		// The bundle holds the CPK's bytes as a text asset; anything else installs nothing, and
		// the bind that follows then fails and is logged by the file manager.
		m_installCount++;
		AssetbundleLoader.getInstance().Load(_cpkname, _obj => {
			TextAsset cpk = _obj as TextAsset;
			if (cpk != null)
			{
				File.WriteAllBytes(Path.Combine(CriWare.installTargetPath, _cpkname + ".cpk"), cpk.bytes);
			}
			m_installCount--;
			AdxFileManager.GetInstance(true).BindCpkFile(_cpkname);
		});
	}

	/// <summary>
	/// True once every requested CPK has been installed and its bind has ended, bound or not.
	/// </summary>
	public bool IsBindCpkFileAll()
	{
		if (m_installCount > 0)
		{
			return false;
		}
		foreach (string cpkname in m_requestList)
		{
			if (!AdxFileManager.GetInstance(true).IsBindCpkFile(cpkname))
			{
				return false;
			}
		}
		return true;
	}
}
