/*
 * Sets a CanvasScaler's scale factor every frame so the reference resolution fits the screen along
 * one axis, chosen by comparing aspect ratios.
 */
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class CustomGuiScaler : MonoBehaviour
{
    private CanvasScaler CanvasScaler;
    private Vector2 VirtualResolution;

    private void Start()
    {
        CanvasScaler = GetComponent<CanvasScaler>();
        VirtualResolution = CanvasScaler.referenceResolution;
        Update();
    }

    private void Update()
    {
        var screenResolution = new Vector2(Screen.width, Screen.height);

        var screenAspect = screenResolution.x / screenResolution.y;
        var virtualAspect = VirtualResolution.x / VirtualResolution.y;

        float shrinkFactor = 1;
        // Example with a 1920×1080 reference: a 1280×1024 screen (aspect 1.25 < 1.78) gives shrink
        // 1080/1024 and scale about 0.95. A 2560×1080 screen gives shrink 1920/2560 = 0.75 and
        // scale about 1.33.
        if (screenAspect < virtualAspect)
            shrinkFactor = VirtualResolution.y / screenResolution.y;
        else
            shrinkFactor = VirtualResolution.x / screenResolution.x;

        CanvasScaler.scaleFactor = 1 / shrinkFactor;
    }
}
