/*
 * A piece of equipment as worn on a hero model: the evolution level it shows. Kinds with more to
 * them (weapon, pet, wing) derive from it.
 */
using UnityEngine;

public class EWEquipmentsBase : MonoBehaviour
{
    public int _evolutionLevel;

    protected virtual void OnDestroy()
    {
    }
}
