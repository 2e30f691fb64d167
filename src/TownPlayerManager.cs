/*
 * The people of the town scene: the player's own hero (its town model, which the inventory dresses
 * when gear changes) and the other players found in the town room, one object each under
 * "TownPlayers", named after them.
 */
using System.Collections.Generic;
using UnityEngine;

public class TownPlayerManager : MonoBehaviour
{
	public string[] _heroLabels = new string[] { "mage0", "warrior0", "monk0" };

	public CharacterInstance heroInfo = new CharacterInstance();

	private Transform _othersRoot;
	private Dictionary<string, GameObject> _others = new Dictionary<string, GameObject>();

	private static TownPlayerManager _singleton = null;
	public static TownPlayerManager Singleton
	{
		get { return _singleton; }
	}

	void Awake()
	{
		_singleton = this;
		_othersRoot = new GameObject("TownPlayers").transform;
		_othersRoot.parent = transform;
	}

	void OnDestroy()
	{
		if (_singleton == this)
		{
			_singleton = null;
		}
	}

	void Start()
	{
		int role = PlayerInfoManager.Singleton.AccountProfile._curRole;
		heroInfo._inst = CharacterAssembler.Singleton.AssembleCharacterWithoutAI(_heroLabels[role]);
		heroInfo._inst.transform.parent = transform;
		heroInfo._avatarController = heroInfo._inst.GetComponent<AvatarController>();
		Transform agent = new GameObject("agent_playerForTown(Clone)").transform;
		agent.parent = heroInfo._inst.transform;
		new GameObject("EquipmentsAgent").transform.parent = agent;
	}

	void Update()
	{
		EWPlayerInfo[] players = PlayerInfoManager.Singleton.GetOtherPlayers();
		if (players == null)
		{
			return;
		}
		foreach (EWPlayerInfo player in players)
		{
			if (!_others.ContainsKey(player._id))
			{
				GameObject other = new GameObject(player.Nickname);
				other.transform.parent = _othersRoot;
				_others.Add(player._id, other);
			}
		}
	}
}
