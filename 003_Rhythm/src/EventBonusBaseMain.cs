using UnityEngine;

/// <summary>
/// Panel of the event login bonus. LoginBonusBase2Main fills its icons and shows or hides it.
/// </summary>
public class EventBonusBaseMain : MonoBehaviour
{
}
