/*
 * Adds no entries: its Fill leaves the record unchanged.
 */
using UnityEngine;

public class FPSMemSpyDataProfiler : FPSMemSpyDataAbstract
{
    protected override void Fill(FPSMemSpyRecord record)
    {

    }
}
