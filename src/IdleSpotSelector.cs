using UnityEngine;

/// <summary>
/// Holds a static areaSize of 20 and a private Cell type with a center, width and height; Start is
/// empty.
/// </summary>
public class IdleSpotSelector : MonoBehaviour
{
    public static float areaSize = 20;

    // Compute areas around idle spots.
    struct Cell
    {
        public Vector3 center;
        public float width;
        public float height;
    }

    void Start ()
    {
	}

    // A random floor point in the square of areaSize around the world origin.
    public Vector3 GetSpot()
    {
        return new Vector3(Random.Range(-areaSize, areaSize) / 2, 0, Random.Range(-areaSize, areaSize) / 2);
    }
}
