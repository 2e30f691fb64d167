/*
 * Sets the chat input prompt when the panel is shown and, when it is hidden, puts the active
 * room's latest message into the input box.
 */
using UnityEngine;

public class UIChatListHandler : MonoBehaviour {
	public UIInput _inputBox;
	
	void Start() 
	{
	}
	
	private void OnEnable()
	{
		_inputBox.defaultText = Localization.instance.Get("IDS_TAP_TO_CHAT");
	}

	private void OnDisable()
	{
		if( null == ChatManager.Instance )
		{
			return;
		}

		IChatChannel activeChatRoom = ChatManager.Instance.ActiveChatRoom;
		if( null != activeChatRoom )
		{
			UIChatHandler.DisplayLatestMessageInInputbox( activeChatRoom, _inputBox );
		}
	}
}
