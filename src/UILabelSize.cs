/*
 * Serializable record of X and Y character size multipliers for one language, both 1 by default.
 */
using UnityEngine;

/// <summary>
/// Character size ratios of a label for one language.
/// </summary>

[System.Serializable]
[RequireComponent(typeof(UILabel))]
[AddComponentMenu("NGUI/UI/LabelFont")]
public class UILabelSize
{
    public string _language = "";

    public float _characterSizeX = 1.0f;
    public float _characterSizeY = 1.0f;
}
