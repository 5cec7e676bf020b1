/*
 * Sizes the first child to a fraction of this RectTransform's sizeDelta along one axis.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ProgressBar : MonoBehaviour
{
    RectTransform inner;
    RectTransform outer;

    [SerializeField]
    bool horizontal = true;

    float _delta;
    // Use this for initialization
    void Start()
    {
        inner = transform.GetChild(0).GetComponent<RectTransform>();
        outer = GetComponent<RectTransform>();
        delta = _delta;
    }
    /// <summary>
    /// Setting delta before Start only stores the value, and Start applies it again. For example,
    /// an outer size of 200 by 20 with delta 0.25 on the horizontal axis gives the child 50 by 20.
    /// </summary>
    public float delta
    {
        get { return _delta; }
        set
        {
            _delta = value;

            if (!outer || !inner) { return; }

            Vector2 newSize = outer.sizeDelta;
            if (horizontal)
            {
                newSize.x *= value;
            }
            else
            {
                newSize.y *= value;
            }
            inner.sizeDelta = newSize;
        }
    }
}
