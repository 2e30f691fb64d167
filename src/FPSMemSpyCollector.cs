/*
 * Makes a spy record of one custom value (FPSMemSpyDataCustom's events and loading times) with
 * what every spy data source on the same object adds, and hands it to the stores on the object.
 */
using UnityEngine;

public class FPSMemSpyCollector : MonoBehaviour
{
    public void CustomCollect(string key, object value)
    {
        FPSMemSpyRecord record = new FPSMemSpyRecord();
        foreach (FPSMemSpyDataAbstract data in GetComponents<FPSMemSpyDataAbstract>())
        {
            data.Collect(record);
        }
        record.Add(key, value);

        foreach (FPSMemStoreAbstract store in GetComponents<FPSMemStoreAbstract>())
        {
            store.Store(new FPSMemRecord[] { record });
        }
    }
}
