// Stand-in for NGUI (Unity UI kit): the HUD example component that AddUnitHUD fills in; nothing is drawn.
using UnityEngine;

public class UnitHUD : MonoBehaviour
{
	public Transform target;
}
