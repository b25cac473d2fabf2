/*
 * Editor-made asset holding top and bottom background colours and the ball colour, white by
 * default.
 */
using UnityEngine;
using System;

[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/ColorSchemeData")]
public class ColorSchemeData : ScriptableObject
{
    [Header("Background")]
    public Color BGTopColor;
    public Color BGBottomColor;

    [Header("Ball")]
    public Color BallColor = Color.white;
}
