/*
 * When the local player's collider enters this trigger zone, it sends _tutorialId to
 * TutorialManager as a start or finish event, chosen by _action.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public TutorialAction _action = TutorialAction.Start;
    public string _tutorialId = string.Empty;

    public void OnTriggerEnter(Collider other)
    {
        ActionController controller = other.gameObject.GetComponent<ActionController>();
        if (controller != null && controller.IsPlayerSelf
            && TutorialManager.Instance != null)
        {
            // Any action other than Start counts as finish.
            if (_action == TutorialAction.Start)
                TutorialManager.Instance.ReceiveStartTutorialEvent(_tutorialId);
            else
                TutorialManager.Instance.ReceiveFinishTutorialEvent(_tutorialId);
        }
    }
}
