/*
 * The battle's floating messages (combo, damage and hint texts) waiting to be shown; Reset drops
 * them when a battle screen takes over.
 */
using System.Collections.Generic;

public class MessageController
{
	private static MessageController _instance;
	private List<string> _messages = new List<string>();

	public static MessageController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MessageController();
			}
			return _instance;
		}
	}

	public void Reset()
	{
		_messages.Clear();
	}
}
