/*
 * The hint that pops up over the screen when the player gains something: each gain is queued
 * (item id, amount, evolution level) and shown in turn, a few seconds each, with the item's
 * name and icon ("money", "hard_currency", tokens and "valor_point" by their names).
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRewardHint : MonoBehaviour
{
	public UILabel _text;
	public UITexture _icon;
	public GameObject _panel;
	public float _showTime = 2f;

	class Hint
	{
		public string _id;
		public int _count;
		public int _evolutionLevel;
	}

	static UIRewardHint _instance = null;
	public static UIRewardHint Instance { get { return _instance; } }

	Queue<Hint> _queue = new Queue<Hint>();
	float _leftTime = 0f;

	void Awake()
	{
		_instance = this;
		_panel.SetActive(false);
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
		}
	}

	public void EnqueueDisplayItem(string itemId, int count, int evolutionLevel)
	{
		Hint hint = new Hint();
		hint._id = itemId;
		hint._count = count;
		hint._evolutionLevel = evolutionLevel;
		_queue.Enqueue(hint);
	}

	void Update()
	{
		if (_leftTime > 0f)
		{
			_leftTime -= Time.deltaTime;
			if (_leftTime > 0f)
			{
				return;
			}
			_panel.SetActive(false);
			UIUtils.UnloadTexture(_icon);
		}
		if (_queue.Count == 0)
		{
			return;
		}
		Hint hint = _queue.Dequeue();
		ItemData itemData = DataManager.Instance.GetItemData(hint._id);
		string name = itemData != null ? Utils.GetRoleDependentString(itemData._nameIds) : Localization.instance.Get("IDS_" + hint._id.ToUpper());
		_text.text = "+" + Utils.GetSplitNumberString(hint._count) + " " + name;
		if (itemData != null)
		{
			UIUtils.LoadTexture(_icon, itemData);
		}
		_panel.SetActive(true);
		_leftTime = _showTime;
	}
}
