/*
 * Sets the EventSystem's drag threshold in proportion to screen DPI once at start, so a drag needs
 * a similar physical distance on any density.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Makes the drag threshold of an EventSystem component dynamic depending
/// on the DPI of the device it is running on.
/// </summary>
public class DynamicDragThreshold : MonoBehaviour
{
    private const int BASE_DPI = 100;
    private const int BASE_THRESHOLD = 6;

    //===========
    // Methods
    //===========
    private void Start()
    {
        // An unknown density is reported as 0 and counts as BASE_DPI.
        float dpi = Screen.dpi > 0f ? Screen.dpi : BASE_DPI;
        float scaleOffset = dpi / BASE_DPI;
        // For example, at 326 dpi the value is 6 × 3.26 = 19.56, which rounds up to 20 pixels.
        int threshold = Mathf.CeilToInt(BASE_THRESHOLD * scaleOffset);
        GetComponent<EventSystem>().pixelDragThreshold = threshold;
    }
}
