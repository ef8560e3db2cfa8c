/*
 * Serializable settings for a menu button. GetColor returns the showcase color while Showcasing is
 * set, and the normal color otherwise.
 */
using UnityEngine;

[System.Serializable]
public class ButtonInfo
{
    // =Properties=
    public string Title;
    public string EventName;
    public Transform Container;

    public Color Color = Color.white;
    public Color ShowcaseColor = Color.white;

    public bool Showcasing { get; set; }

    public Color GetColor()
    {
        return (Showcasing) ? ShowcaseColor : Color;
    }
}
