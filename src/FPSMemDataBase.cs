/*
 * Adds a local timestamp, plus fps and memory values read from the sibling FPSMemChecker, to a
 * record. Awake caches that checker, so Fill must not run before Awake.
 */
using System;
using UnityEngine;


[RequireComponent(typeof(FPSMemChecker))]
public class FPSMemDataBase : FPSMemDataAbstract
{
    private FPSMemChecker _memChecker;

    protected override void Fill(FPSMemRecord record)
    {
        record.Add("timestamp", DateTime.Now);
        record.Add("fps", _memChecker.FPS);
        record.Add("mem", _memChecker.Memory);
    }

    void Awake()
    {
        _memChecker = GetComponent<FPSMemChecker>();
        
        if ( null == _memChecker ) 
        {
            Debug.LogError("FpsMemDataSimple requires FPSMemChecker component on same GameObject");
        }
    }
}
