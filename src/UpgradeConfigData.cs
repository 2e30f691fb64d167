/*
 * Settings of item upgrades: the score and display name of each attribute, how a random item's
 * score is split over its first and second attributes, and the fusion cost factor per part.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PropertyScoreList
{
	public List<PropertyScore> _dataList = new List<PropertyScore>();
}

public class UpgradeConfigData : ScriptableObject
{
	public PropertyScoreList _attributeDataList = new PropertyScoreList();
	public float _firstAttMin;
	public float _firstAttMax;
	public float _firstAttDiscard;
	public float _secondAttMin;
	public float _secondAttMax;
	public float _secondAttDiscard;
	public List<FusionConfigData> _fusionConfigList = new List<FusionConfigData>();

	// A part with no row costs the plain rate.
	public float GetFusionFactor(PART part)
	{
		foreach (FusionConfigData data in _fusionConfigList)
		{
			if (data._part == part)
			{
				return data._factor;
			}
		}
		return 1f;
	}
}
