using UnityEngine;

/// <summary>
/// The walk-in route under the act's GameManager, from the street to the gallery; walking out uses
/// it reversed.
/// </summary>
public class NavPath : MonoBehaviour
{
    public Transform[] path;
}
