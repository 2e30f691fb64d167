/*
 * Writes each record to the console as one line of key: value pairs joined by commas.
 */
using UnityEngine;

public class FPSMemStoreConsole : FPSMemStoreAbstract
{
    public override void Store(FPSMemRecord[] records)
    {
        foreach (FPSMemRecord record in records)
        {
			Log(record);
        }
    }

    private void Log(FPSMemRecord record)
    {
        string text = string.Empty;

        foreach (var pair in record.Data())
        {
            text += pair.Key + ": " + pair.Value.ToString() + ", ";
        }

       // Cutting the last two characters drops the trailing separator, so "fps: 60, " becomes
       // "fps: 60". A record therefore needs at least one pair.
       Debug.Log(text.Substring(0, text.Length -2));
    }
}
