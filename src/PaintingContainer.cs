using UnityEngine;

/// <summary>
/// The painting slot of a wall frame. Frame styles are the frame's children named "Frame0",
/// "Frame1", ... (plainest first, only the current one shown); each upgrade shows the next one.
/// </summary>
public class PaintingContainer
{
    Transform frame;
    Painting painting;
    int frameLevel;

    public bool hasPainting { get { return painting != null; } }

    public PaintingContainer(Transform frame)
    {
        this.frame = frame;
    }

    public Painting GetPainting()
    {
        return painting;
    }

    /// <summary>
    /// The caller owns the returned painting; it is unparented from the frame.
    /// </summary>
    public Painting TakePainting()
    {
        Painting taken = painting;
        painting = null;
        taken.transform.parent = null;
        return taken;
    }

    /// <summary>
    /// Hangs the painting on the frame; the first painting hung starts the customers coming.
    /// </summary>
    public void PutPainting(Painting painting)
    {
        this.painting = painting;
        painting.transform.parent = frame;
        painting.transform.localPosition = Vector3.zero;
        painting.transform.localRotation = Quaternion.identity;

        AgentSpawner spawner = Object.FindObjectOfType<AgentSpawner>();
        if (spawner != null)
            spawner.OnFirstPaintingPlaced();
    }

    /// <summary>
    /// At the last style the frame stays as it is.
    /// </summary>
    public void UpgradePaintingFrame()
    {
        Transform next = frame.Find("Frame" + (frameLevel + 1));
        if (next == null)
            return;

        Transform current = frame.Find("Frame" + frameLevel);
        if (current != null)
            current.gameObject.SetActive(false);
        next.gameObject.SetActive(true);
        frameLevel++;
        Debug.Log("Frame upgraded to " + next.name);
    }
}
