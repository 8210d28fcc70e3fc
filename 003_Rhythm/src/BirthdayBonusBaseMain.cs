using UnityEngine;

/// <summary>
/// Panel of the birthday login bonus. LoginBonusBase2Main fills its icons and shows or hides it.
/// </summary>
public class BirthdayBonusBaseMain : MonoBehaviour
{
}
