/*
 * Helpers shared by the screens: label arrays, number and time texts and the virtual screen
 * width. The item icon, border and rune helpers are in UIUtils.Items.cs.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class UIUtils
{
    // Height of the UI in virtual pixels; the width follows the screen's aspect.
    const float k_virtualHeight = 640f;

    public static int GetScreenWidth()
    {
        return Mathf.RoundToInt(Screen.width * k_virtualHeight / Screen.height);
    }

    /// <summary>
    /// 0.125 reads "12.5%".
    /// </summary>
    public static string GetFloat1WithPercent(float value)
    {
        return (value * 100f).ToString("F1", System.Globalization.CultureInfo.InvariantCulture) + "%";
    }

    /// <summary>
    /// "mm:ss", or "h:mm:ss" from an hour on.
    /// </summary>
    public static string GetBattleTimerString(float seconds)
    {
        int total = Mathf.Max(0, (int)seconds);
        if (total >= 3600)
        {
            return string.Format("{0}:{1:00}:{2:00}", total / 3600, (total / 60) % 60, total % 60);
        }
        return string.Format("{0:00}:{1:00}", total / 60, total % 60);
    }

    public static string GetTimeDescString()
    {
        return Localization.instance.Get("IDS_EVENT_TIME_LEFT");
    }

    /// <summary>
    /// One text a label; labels without a text are emptied.
    /// </summary>
    public static void DrawText(UILabel[] labels, List<string> texts)
    {
        for (int i = 0; i < labels.Length; i++)
        {
            labels[i].text = i < texts.Count ? texts[i] : string.Empty;
        }
    }

    /// <summary>
    /// Like DrawText, but a text holding line breaks goes on as many labels as it has lines.
    /// </summary>
    public static void DrawTextChangeLine(UILabel[] labels, List<string> texts)
    {
        List<string> lines = new List<string>();
        foreach (string text in texts)
        {
            lines.AddRange(text.Split('\n'));
        }
        DrawText(labels, lines);
    }
}
