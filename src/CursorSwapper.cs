using UnityEngine;

/// <summary>
/// On the main camera: shows the cursor picture of the current cursorType, swapping it when the
/// type changes.
/// </summary>
public class CursorSwapper : MonoBehaviour
{
    public enum CursorType { Default, BasicBrush }

    [SerializeField]
    private Texture2D defaultCursor;
    [SerializeField]
    private Texture2D basicBrushCursor;
    [SerializeField]
    private Vector2 hotspot;

    private CursorType _cursorType;

    public CursorType cursorType
    {
        get { return _cursorType; }
        set
        {
            if (value == _cursorType)
                return;
            _cursorType = value;
            Apply();
        }
    }

    void Start()
    {
        Apply();
    }

    void Apply()
    {
        Cursor.SetCursor(_cursorType == CursorType.BasicBrush ? basicBrushCursor : defaultCursor, hotspot, CursorMode.Auto);
    }
}
