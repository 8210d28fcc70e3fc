using UnityEngine;

/// <summary>
/// カメラ映像（AR表示用）。
/// </summary>
public class WebCamTex : MonoBehaviour
{
	/// <summary>
	/// True when the device has a camera.
	/// </summary>
	public static bool isMountCamDevice()
	{
		return WebCamTexture.devices.Length > 0;
	}
}
