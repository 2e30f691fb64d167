/*
 * Handles the delete-confirmation dialog for the mail stored in Mailbox.ViewMail.
 */
using UnityEngine;

public class UIMailDeleteHandler : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
	
	}
	
	void OnClickOK()
	{
		MultiUseMailMessage m = TelbetoManager.Instance.Mailbox.ViewMail;
		// Only the server request is sent here; the list entry is removed when the response
		// succeeds.
		TelbetoManager.Instance.Mailbox.RequestDeleteMail(m.id);
		UIManager.Instance.CloseUI("DeleteMail");
	}
	
	void OnClickCancel()
	{
		UIManager.Instance.CloseUI("DeleteMail");
	}
	
	void OnActivateWarn(bool isActive)
	{
		// Saves the player's "don't warn again" toggle.
		TelbetoManager.Instance.Mailbox.SetNoDeletionWarning(isActive);
	}
}
