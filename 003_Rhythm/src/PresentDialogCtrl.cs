using UnityEngine;

/// <summary>
/// 劇場のプレゼントダイアログ。
/// </summary>
public class PresentDialogCtrl : MonoBehaviour
{
}
