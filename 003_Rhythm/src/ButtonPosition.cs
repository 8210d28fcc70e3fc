/// <summary>
/// Holds serialized positions for the decide, cancel and buy-stone buttons.
/// </summary>
[System.Serializable]
public class ButtonPosition
{
	public UnityEngine.Vector3 decide;
	public UnityEngine.Vector3 cancel;
	public UnityEngine.Vector3 buystone;
}
