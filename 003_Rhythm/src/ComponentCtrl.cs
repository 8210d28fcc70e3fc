using UnityEngine;

/// <summary>
/// 画面部品コンポーネントの基底クラス
/// </summary>
public class ComponentCtrl : MonoBehaviour
{
}
