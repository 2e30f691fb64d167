/*
 * Component holding an inspector-assigned array of equipment GameObjects.
 */
using UnityEngine;

public class EquipmentsList : MonoBehaviour
{
    public GameObject[] _equipList;
}
