/*
 * Base for record sinks: each subclass decides where a batch of records goes.
 */
using UnityEngine;


public abstract class FPSMemStoreAbstract : MonoBehaviour
{
	public abstract void Store(FPSMemRecord[] records);
	
}
