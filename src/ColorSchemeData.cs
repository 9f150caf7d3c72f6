/*
 * Colour scheme asset with top and bottom background colours, plus a ball colour that defaults to
 * white.
 */
using UnityEngine;

[System.Serializable]
[CreateAssetMenu(menuName = ("ScriptableObject/ColorSchemeData"))]
public class ColorSchemeData : ScriptableObject
{
    [Header("Background")]
    public Color BGTopColor;
    public Color BGBottomColor;

    [Header("Ball")]
    public Color BallColor = Color.white;
}
