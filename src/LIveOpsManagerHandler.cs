/*
 * Chains an alert text's tweens: when its scale tween finishes, its alpha tween starts, and when
 * that finishes the viewer removes the text.
 */
using UnityEngine;

public class LIveOpsManagerHandler : MonoBehaviour 
{

    private void OnAlertTextAlphaFinished(UITweener tween)
    {
        LiveOpsManagerViewer.Instance.DestoryAlertText(tween.gameObject);
    }

    void OnAlertTextScaleFinished(UITweener tween)
    {
        TweenAlpha tweenAlpha =  tween.gameObject.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
    }
}
