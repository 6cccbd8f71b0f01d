/*
 * Shows a frame-rate readout in a GUIText at the lower right of the screen, refreshed every half
 * second and coloured by speed band. Each frame adds its instantaneous rate to a running sum. When
 * the interval ends, the average is shown and the counters reset. A left click in a small strip at
 * the bottom-right corner toggles the readout.
 */
using UnityEngine;

public class FpsIndicator : MonoBehaviour 
{
    public bool IsVisible = true;

    /// <summary>
    /// The unit constants are fractions of the screen size for the click bounds, and viewport
    /// positions for the text.
    /// </summary>
    private const float updateInterval = 0.5f;
    private const float qualityDesignationTolerance = 0.25f;
    private const float toggleVisibilityBoundsUnitX = 0.91250f;
    private const float toggleVisibilityBoundsUnitY = 0.00000f;
    private const float toggleVisibilityBoundsUnitWidth = 0.08750f;
    private const float toggleVisibilityBoundsUnitHeight = 0.03000f;
    private const float guiTextX = 0.99500f;
    private const float guiTextY = 0.00200f;
    private float framesAccumulated;
    private int framesDrawn;
    private float timeRemaining;
    private float framesPerSecond;
    private Rect toggleVisibilityBounds;

    protected void Start()
    {
        timeRemaining = updateInterval;

        if (guiText == null)
        {
            CreateGuiText();
        }

        // The bounds are computed once, in pixels, from the screen size at Start. At 1280x720 that
        // gives x 1168, y 0, width 112 and height 21.6.
        toggleVisibilityBounds.x = Screen.width  * toggleVisibilityBoundsUnitX;
        toggleVisibilityBounds.y = Screen.height * toggleVisibilityBoundsUnitY;
        toggleVisibilityBounds.width = Screen.width * toggleVisibilityBoundsUnitWidth;
        toggleVisibilityBounds.height = Screen.height * toggleVisibilityBoundsUnitHeight;
    }

    protected void Update()
    {
        timeRemaining -= Time.deltaTime;
        // The value averages per-frame rates rather than dividing frames by elapsed time. Frames
        // of 0.02 s and 0.04 s give (50 + 25) / 2 = 37.5, where frames over time would give 33.3.
        framesAccumulated += Time.timeScale / Time.deltaTime;
        ++framesDrawn;

        // Mouse position is in pixels with its origin at the bottom left, the same space as the
        // bounds.
        if (Input.GetMouseButtonDown(0) && toggleVisibilityBounds.Contains(Input.mousePosition))
        {
            IsVisible = !IsVisible;
        }

        if (timeRemaining <= 0.0f)
        {
            framesPerSecond = framesAccumulated / framesDrawn;

            if (IsVisible)
            {
                guiText.text = string.Format("{0:F2} FPS", framesPerSecond);

                // Each band edge is lowered by 0.25, so 29.8 shows green and 29.7 yellow. Below
                // 9.75 is red, and 59.75 and above is cyan.
                if (framesPerSecond < 10.0f - qualityDesignationTolerance)
                {
                    guiText.material.color = Color.red;
                }
                else if (framesPerSecond < 30.0f - qualityDesignationTolerance)
                {
                    guiText.material.color = Color.yellow;
                }
                else if (framesPerSecond < 60.0f - qualityDesignationTolerance)
                {
                    guiText.material.color = Color.green;
                }
                else
                {
                    guiText.material.color = Color.cyan;
                }
            }
            else
            {
                // While hidden, averaging and resets continue; only the text is blanked.
                guiText.text = string.Empty;
            }

            timeRemaining = updateInterval;
            framesAccumulated = 0.0f;
            framesDrawn = 0;
        }
    }

    /// <summary>
    /// Used only when no GUIText exists. It anchors the text at its lower right and places the
    /// object near the bottom-right corner of the viewport.
    /// </summary>
    private void CreateGuiText()
    {
        GUIText gt = gameObject.AddComponent<GUIText>();
        gt.anchor = TextAnchor.LowerRight;
        gt.alignment = TextAlignment.Right;
        gt.fontStyle = FontStyle.Bold;
        transform.localPosition = new Vector3(guiTextX, guiTextY, 0.0f);
        transform.localEulerAngles = Vector3.zero;
        transform.localScale = Vector3.one;
    }
}
