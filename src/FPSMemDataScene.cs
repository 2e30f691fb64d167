/*
 * Adds the name of the currently loaded level under the key scene.
 */
using UnityEngine;


public class FPSMemDataScene : FPSMemDataAbstract
{
    protected override void Fill(FPSMemRecord record)
    {
        record.Add("scene",  Application.loadedLevelName);
    }
}
