/*
 * Scores one attribute type; defaults are a null type, zero score and a value of 1.
 */
using UnityEngine;

[System.Serializable]
public class PropertyScore
{
	public EW_HIT_PARAMS _type	=	EW_HIT_PARAMS.NONE;
	public float _score = 0;
	public string _nameIds = "IDS_XXX";
	public float _value = 1; //用于饰品数值计算

}
