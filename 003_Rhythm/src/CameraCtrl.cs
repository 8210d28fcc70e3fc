/*
 * Sets the camera viewport once at start so the 960x640 design area fits the screen. Tall screens
 * get bands at the top and bottom, and wide screens get bands at the sides, up to maxHeight and
 * maxWidth; the component then removes itself.
 */
using UnityEngine;

public class CameraCtrl : MonoBehaviour
{
	public int manualWidth = 960;
	public int manualHeight = 640;

	public int maxWidth = 1136;
	public int maxHeight = 640;

	void Start()
	{
		Camera camera = gameObject.GetComponent<Camera>();
		Rect rect;

		// A value above 1 means the screen is taller than 960:640. For example, 960x768 gives 1.2
		// and 1280x640 gives 0.75.
		float ratio = (float)(Screen.height * manualWidth) / (float)(Screen.width * manualHeight);
		if (ratio > 1.0f)
		{
			int height = (int)(manualHeight * ratio);
			float ratioY;
			// For 960x768, height 768 exceeds 640, so ratioY is 960*640/(768*960), about 0.833,
			// which leaves bands of about 0.083.
			if (height > maxHeight)
			{
				ratioY = (float)(Screen.width * maxHeight) / (float)(Screen.height * manualWidth);
			}
			else
			{
				ratioY = (float)(Screen.width * height) / (float)(Screen.height * manualWidth);
			}
			
			if (ratioY > 1.0f)
			{
				ratioY = 1.0f;
			}
			rect = new Rect(0, (1 - ratioY) * 0.5f, 1.0f, ratioY);
		}
		else
		{
			// 960x640より狭いので、width基準で表示させる
			int height = manualHeight;
			// For 1280x640, ratioX is 640*1136/(1280*640), about 0.8875, centred at x of about
			// 0.056.
			float ratioX = (float)(Screen.height * maxWidth) / (float)(Screen.width * height);
			
			if (ratioX > 1.0f)
			{
				ratioX = 1.0f;
			}
			rect = new Rect((1 - ratioX) * 0.5f, 0, ratioX, 1.0f);
		}
		
		camera.rect = rect;
		Destroy(this);
	}
}
