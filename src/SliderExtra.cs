/*
 * Lets a click anywhere inside a Slider's rect jump its value to the clicked point. Update
 * converts the mouse position into the rect's local space and turns the offset along the slider's
 * direction into a 0 to 1 fraction. Lerp then maps that fraction between minValue and maxValue.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Slider))]
public class SliderExtra : MonoBehaviour
{

    Slider slider;
    // Use this for initialization
    void Start()
    {
        slider = GetComponent<Slider>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            RectTransform rect = GetComponent<RectTransform>();
            Vector2 localMousePos;
            // Passing null as the camera converts screen points correctly for a canvas in Screen
            // Space Overlay mode.
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(rect, Input.mousePosition, null, out localMousePos))
            {

                // Presses outside the rect are ignored, so the slider reacts only to clicks on
                // itself.
                if (rect.rect.Contains(localMousePos))
                {

                    Debug.Log(localMousePos.y);
                    Canvas c = GetComponentInParent<Canvas>();
                    Debug.Log(localMousePos.y * rect.sizeDelta.y / c.scaleFactor);
                    switch (slider.direction)
                    {
                        case Slider.Direction.BottomToTop:
                            {
                                // The local position is measured from the rect's lower edge and
                                // divided by its size to give the fraction passed to Lerp, 0 to 1
                                // whatever the pivot.
                                slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, (localMousePos.y - rect.rect.yMin) / rect.rect.height);
                                break;
                            }
                        case Slider.Direction.TopToBottom:
                            {
                                // The reversed directions use one minus the fraction. With a rect
                                // height of 100 and yMin of -50, a click at local y 25 gives 0.75
                                // for BottomToTop and 0.25 for TopToBottom.
                                slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, (1 - (localMousePos.y - rect.rect.yMin) / rect.rect.height));
                                break;
                            }
                        case Slider.Direction.LeftToRight:
                            {
                                // Horizontal sliders measure x against xMin and width in the same
                                // way.
                                slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, ((localMousePos.x - rect.rect.xMin) / rect.rect.width));
                                break;
                            }
                        case Slider.Direction.RightToLeft:
                            {
                                slider.value = Mathf.Lerp(slider.minValue, slider.maxValue, (1 - (localMousePos.x - rect.rect.xMin) / rect.rect.width));
                                break;
                            }
                    }
                }

            }
        }
    }
}
