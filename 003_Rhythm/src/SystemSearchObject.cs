using UnityEngine;

/// <summary>
/// 名前検索の目印。部品を持たないまとまり（ベース）を SystemCtrlObject の名前検索に載せるために付ける。
/// </summary>
public class SystemSearchObject : MonoBehaviour
{
}
