/*
 * The same pattern for spy records: Collect hands the record to the subclass's Fill.
 */
using UnityEngine;


public abstract class FPSMemSpyDataAbstract : MonoBehaviour
{
    public void Collect(FPSMemSpyRecord Record)
    {
        Fill(Record);
    }

    protected abstract void Fill(FPSMemSpyRecord Record);
}
