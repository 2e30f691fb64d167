/*
 * Rewinds and replays forward every TweenScale on this object and its active children whenever
 * OnInitialize runs.
 */
using UnityEngine;

public class TweenEffectTrigger : MonoBehaviour {

    public void OnInitialize()
    {
        TweenScale[] ts = GetComponentsInChildren<TweenScale>();
        foreach (TweenScale t in ts)
        {
            t.Reset();
            t.Play(true);
        }
    }
}
