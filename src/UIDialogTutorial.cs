/*
 * The tutorial dialog's node states, as a profile keeps a tutorial's state: not met yet, or
 * finished (the same numbers as TutorialState).
 */
using UnityEngine;

public class UIDialogTutorial : MonoBehaviour
{
	public static class EW_S__NodeState
	{
		public const int NODE_NEW = TutorialState.TUTORIAL_NEW;
		public const int NODE_FINISH = TutorialState.FINISHED;
	}
}
