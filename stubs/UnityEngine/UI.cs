// A stand-in for Unity's UI, not Unity's.
namespace UnityEngine.UI;

public class Text : Component
{
    public string text;
}

public class Image : Component
{
    public Color color;
    public float fillAmount = 1;
}

public class Slider : Component
{
    public float maxValue;
    /// <summary>
    /// Not clamped to a min and max, unlike Unity's Slider.
    /// </summary>
    public float value;
}
