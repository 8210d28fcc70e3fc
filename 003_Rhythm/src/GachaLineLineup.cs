using UnityEngine;

/// <summary>
/// Has no behaviour; it only provides a component on the object.
/// </summary>
public class GachaLineLineup : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
