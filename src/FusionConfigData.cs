/*
 * Serializable record pairing an equipment part with the factor used when fusing it.
 */
using UnityEngine;

[System.Serializable]
public class FusionConfigData
{
    public PART _part;						//Item Part
    public float _factor;					//Level Up Factor / XP
}
