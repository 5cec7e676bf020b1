/*
 * Serializable snapshots stored in SaveData. Paintings keep their pixels as PNG bytes along with
 * their size, and SerializedStrokeRecord mirrors StrokeRecorder's private fields so that a
 * recorder can be rebuilt. Each GetTexture creates a texture of the stored size, and LoadImage
 * then resizes it to the image's own dimensions.
 */
using System;

[System.Serializable]
public class SerializedPainting
{
    public byte[] bytes;
    public int width;
    public int height;
    /// <summary>
    /// Position of the slot in the scene's painting indexer, used to put the painting back in the
    /// same slot.
    /// </summary>
    public int index;
    public PaintingScore score;

    public UnityEngine.Texture2D GetTexture()
    {
        var t = new UnityEngine.Texture2D(width,height);
        t.LoadImage(bytes);
        return t;
    }
}

[System.Serializable]
public class SerializedStrokeRecord
{
    [System.Serializable]
    public class SerializedStroke
    {
        public float time { get; set; }
        public float startTime { get; set; }
        public float distance { get; set; }
    }

    public float RequiredDistance { get; set; }
    /// <summary>
    /// Null when no stroke was in progress at save time.
    /// </summary>
    public SerializedStrokeRecord.SerializedStroke stroke { get; set; }
    public SerializedVector previousControlPoint { get; set; }
    public SerializedVector currentControlPoint { get; set; }
    public SerializedStroke[] strokes { get; set; }
}

[System.Serializable]
public class SerializedEaselPainting
{
    public byte[] bytes;
    public int width;
    public int height;
    public SerializedStrokeRecord strokeRecord;
    public bool hasPainting;

    public UnityEngine.Texture2D GetTexture()
    {
        var t = new UnityEngine.Texture2D(width,height);
        t.LoadImage(bytes);
        return t;
    }
}

[System.Serializable]
public class SerializedHistoricalPainting
{
    public enum Act{ Unknown, Act1, Act2, Act3}
    public byte[] bytes;
    public int width;
    public int height;
    public PaintingScore score;
    public Act actMadeIn;
    public int price;
    public bool wasSold;
    public UnityEngine.Texture2D GetTexture()
    {
        var t = new UnityEngine.Texture2D(width,height);
        t.LoadImage(bytes);
        return t;
    }
}
