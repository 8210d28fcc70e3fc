using UnityEngine;

/// <summary>
/// 押されると、通知先（OnClickNotify）に関数名（FunctionName、既定は OnClickID）のメッセージを番号（ID）付きで送るボタン。
/// </summary>
public class BtnMessageOnClickID : MonoBehaviour
{
	public int ID = 0;
	public GameObject OnClickNotify = null;
	public string FunctionName = "OnClickID";

	void OnClick()
	{
		if (OnClickNotify != null)
		{
			// ID goes as the single argument. A target without the function is ignored without an
			// error.
			OnClickNotify.SendMessage(FunctionName, ID, SendMessageOptions.DontRequireReceiver);
		}
	}
}
