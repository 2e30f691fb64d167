/*
 * The world map while it is shown: the object WorldMapController makes, found by the screens that
 * must not reopen the town hub over it.
 */
using UnityEngine;

public class WorldMapInstance : MonoBehaviour
{
	public int _region;
}
