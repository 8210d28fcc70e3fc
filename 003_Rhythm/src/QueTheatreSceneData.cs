using UnityEngine;

public partial class RequestManager : MonoSingleton<RequestManager>
{
	/// <summary>
	/// theatre_scene/index の送信時の条件。応答を受けたら、それを添えて onRequestCompleted_GetTheatreSceneData へ渡す
	/// </summary>
	private class QueTheatreSceneData
	{
		public bool _isUseCw;
		public int _index;
		public bool _isForce;
		public bool _isLogin;
		public string strMethod;
		public int sendTime;

		public void onResponseStd(UserStatus _dat, ErrorResponse _err, int _httpcode, Reconnector _recon)
		{
			// These fields are read when the reply arrives, so they must be filled in before the
			// request is sent.
			MonoSingleton<RequestManager>.GetInstance().onRequestCompleted_GetTheatreSceneData(_dat, _err, _httpcode, _recon, _isUseCw, strMethod, sendTime, _index, _isForce, _isLogin);
		}
	}
}
