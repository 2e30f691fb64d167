/*
 * A spy record: key-value pairs filled by the FPSMemSpyData sources, stored by the FPSMemStore
 * sinks like any record.
 */
public class FPSMemSpyRecord : FPSMemRecord
{
}
