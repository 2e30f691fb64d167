/*
 * Base for data sources: public Collect simply runs the subclass's protected Fill on the given
 * record.
 */
using UnityEngine;

public abstract class FPSMemDataAbstract : MonoBehaviour
{
    public void Collect(FPSMemRecord record)
    {
        Fill(record);
    }

    protected abstract void Fill(FPSMemRecord record);
}
