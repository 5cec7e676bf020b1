/// <summary>
/// A Vector3 in a form the save file's BinaryFormatter can write.
/// </summary>
[System.Serializable]
public class SerializedVector
{
    public float x;
    public float y;
    public float z;
}
