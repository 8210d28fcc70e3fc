using UnityEngine;

/// <summary>
/// Panel of the continuous login bonus. LoginBonusBase2Main fills its icons and shows or hides it.
/// </summary>
public class ContinuousBonusBaseMain : MonoBehaviour
{
}
