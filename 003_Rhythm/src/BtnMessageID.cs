using UnityEngine;

/// <summary>
/// 押されると、通知先（MessageNotify）に関数名（FunctionName）のメッセージを番号（ID）付きで送るボタン。
/// </summary>
public class BtnMessageID : MonoBehaviour
{
	public int ID = 0;
	public GameObject MessageNotify = null;
	public string FunctionName = string.Empty;

	void OnClick()
	{
		if (MessageNotify != null && !string.IsNullOrEmpty(FunctionName))
		{
			// With DontRequireReceiver, a target without the function is ignored without an error.
			MessageNotify.SendMessage(FunctionName, ID, SendMessageOptions.DontRequireReceiver);
		}
	}
}
