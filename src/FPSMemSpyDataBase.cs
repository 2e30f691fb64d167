/*
 * Adds fps and memory values read from the sibling FPSMemSpyChecker, plus a descriptor count, to a
 * spy record. Awake caches the checker before any Fill.
 */
using UnityEngine;

[RequireComponent(typeof(FPSMemSpyChecker))]
public class FPSMemSpyDataBase : FPSMemSpyDataAbstract
{
    private FPSMemSpyChecker _memChecker;
	
    /// <summary>
    /// Returns 0 on every read, so descriptor is always recorded as 0.
    /// </summary>
    private int _amountFileDescriptor
    {
        get {
            return 0;
        }
    }

    protected override void Fill(FPSMemSpyRecord Record)
    {
        Record.Add("fps", _memChecker.FPS);
        Record.Add("mem", _memChecker.Memory);
        Record.Add("descriptor", _amountFileDescriptor);
    }

    void Awake(){
        _memChecker = GetComponent<FPSMemSpyChecker>();

        if ( null == _memChecker )
            Debug.LogError("FpsMemDataSimple requires FPSMemSpyChecker component on same GameObject");
    }
}
