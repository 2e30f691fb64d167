/*
 * Serializable pairing of a node name string with a GameObject model.
 */
using UnityEngine;

[System.Serializable()]
public class MODEL_LIST
{
	public string _nodeName;
	public GameObject _model;
}
