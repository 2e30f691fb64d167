/*
 * Pairs a grass prefab with its relative weight for GrassTrigger's weighted pick.
 */
using UnityEngine;

[System.Serializable]
public class PlantWeight
{
    public GameObject prefab;
    public float weight;
}
