/*
 * Shows a purchase text and replays its fade and move tweens from their start.
 */
using UnityEngine;

public class BuyEffect : MonoBehaviour
{
    UILabel _label;
    TweenAlpha _tweenAlpha;
    TweenPosition _tweenPosition;

    void Awake()
    {
        _label = GetComponent<UILabel>();
        _tweenAlpha = GetComponent<TweenAlpha>();
        _tweenPosition = GetComponent<TweenPosition>();
    }

    public void DoAniamtion(string text)
    {
        _label.text = text;
        // Resetting before Play restarts each tween even if the previous animation is still
        // running.
        _tweenAlpha.Reset();
        _tweenAlpha.Play(true);
        _tweenPosition.Reset();
        _tweenPosition.Play(true);
    }
}
