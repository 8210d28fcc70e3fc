using System.Collections;
using System.IO;
using System.Text;
using UnityEngine;

namespace Rhythm
{
	// JSONファイルを読んで m_decodeData(Hashtable / ArrayList ...)にする。読めなければ null
	public class JsonFileLoder
	{
		public object m_decodeData;

		// バインド済みのCPKから読む
		public IEnumerator RequestLoadByCpk(string path)
		{
			// This is cleared first, so a failed load leaves null rather than the previous file's
			// data.
			m_decodeData = null;
			CriFsLoadFileRequest request = CriFsUtility.LoadFile(AdxFileManager.GetInstance(true).GetBinder(), path);
			while (!request.isDone)
			{
				yield return null;
			}
			// On an error the result stays null, and no callback is made here.
			if (request.error == null)
			{
				m_decodeData = Dorbetor.NewJSON.JsonDecode(Encoding.UTF8.GetString(request.bytes));
			}
		}

		// StreamingAssets から読む。isDecode が false なら文字列のまま。読み終わると callback を呼ぶ
		public IEnumerator RequestLoadByStreamingAssets(string path, System.Action<object> callback, bool isDecode)
		{
			m_decodeData = null;
			string fullPath = Application.streamingAssetsPath + "/" + path;
			// This waits one frame, then reads the file synchronously.
			yield return null;
			if (File.Exists(fullPath))
			{
				string text = File.ReadAllText(fullPath, Encoding.UTF8);
				m_decodeData = isDecode ? Dorbetor.NewJSON.JsonDecode(text) : text;
			}
			// The callback gets null when the file does not exist.
			if (callback != null)
			{
				callback(m_decodeData);
			}
		}
	}
}
