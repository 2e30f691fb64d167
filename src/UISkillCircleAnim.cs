/*
 * An animation event only sets a flag; the next Update runs the completion callback once, clears
 * it and hides the object.
 */
using UnityEngine;

public class UISkillCircleAnim : MonoBehaviour
{
    bool _needDisactive;

    public System.Action onEndAnimation;

	void EndCircleAnim(AnimationEvent animEvent)
	{
        _needDisactive = true;
    }

    void Update()
    {
        if (_needDisactive)
        {
            if (onEndAnimation != null)
            {
                onEndAnimation();
                onEndAnimation = null;
            }

            gameObject.SetActive(false);
            _needDisactive = false;
        }
    }
}
