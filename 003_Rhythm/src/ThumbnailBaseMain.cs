using UnityEngine;

/// <summary>
/// Album thumbnail list.
/// </summary>
public class ThumbnailBaseMain : MonoBehaviour
{
	/// <summary>
	/// One album entry: its asset, and whether it is unlocked.
	/// </summary>
	public class AlbumThumbnailData
	{
		public bool isOpen;
		public string assetName;
	}
}
