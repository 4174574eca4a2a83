/*
 * Lays out a RectTransform and its Text font size from values authored for a 1080-pixel-high
 * screen. It scales them by screen height when Start runs and whenever a setter changes them. The
 * static helpers give the scale, the aspect and the virtual screen size under that rule.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuiScaler : MonoBehaviour
{
    public const int DefaultWidth = 1960;
    public const int DefaultHeight = 1080;
    
    public int PositionX;
    public int PositionY;

    public int Width;
    public int Height;

    public int FontSize;

    // Use this for initialization
    private void Start()
    {
        Rescale();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    private void Rescale()
    {
        var scale = GetScale();
        var rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Height*scale);
        rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Width*scale);

        rectTransform.anchoredPosition = new Vector2(PositionX*scale, PositionY*scale);

        var text = gameObject.GetComponent<Text>();
        if (text != null)
            text.fontSize = (int) (FontSize*scale);
    }

    public void SetAnchor(float anchorX, float anchorY)
    {
        var rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.anchorMin = new Vector2(anchorX, anchorY);
        rectTransform.anchorMax = new Vector2(anchorX, anchorY);
    }

    public void SetPosition(float x, float y)
    {
        PositionX = (int) x;
        PositionY = (int) y;
        Rescale();
    }

    public void SetRotation(float angle)
    {
        var rectTransform = gameObject.GetComponent<RectTransform>();
        rectTransform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        // Rescale does not touch rotation; it reapplies size, position and font.
        Rescale();
    }

    public void SetSize(float width, float height)
    {
        Width = (int) width;
        Height = (int) height;

        Rescale();
    }

    /// <summary>
    /// Only height drives the scale. On a 1280×720 screen it is 720/1080 ≈ 0.667, so Width 300
    /// becomes 200 pixels and GetVirtualWidth returns 1920.
    /// </summary>
    public static float GetScale()
    {
        return Screen.height/(float) DefaultHeight;
    }

    public static float GetAspect()
    {
        return Screen.width/(float) Screen.height;
    }

    public static float GetAspectStreatch()
    {
        // Aspect divided by 4/3: a 16:9 screen gives about 1.33 and a 4:3 screen gives 1.
        return GetAspect()/4*3;
    }

    public static float GetVirtualWidth()
    {
        return Screen.width/GetScale();
    }

    public static float GetVirtualHeight()
    {
        return DefaultHeight;
    }
}
