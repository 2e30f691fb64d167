/*
 * Extends the colour button so that the collider's enabled flag is also the button's enabled
 * state. Hover and press feedback reach the base class only while that flag is on, and switching
 * the flag tweens the target between the default colour and the disabled colour.
 */
using UnityEngine;


/// <summary>
/// Button that tints its target with the disabled color while its collider is disabled.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button")]
public class UIButton : UIButtonColor
{
    public Color disabledColor = Color.grey;

    protected override void OnEnable()
    {
        if (isEnabled)
        {
            base.OnEnable();
        }
        else
        {
            // Snaps straight to the disabled colour so that a disabled button does not fade when
            // it appears.
            UpdateColor(false, true);
        }
    }

    public override void OnHover(bool isOver)
    {
        if (isEnabled)
        {
            base.OnHover(isOver);
        }
    }

    public override void OnPress(bool isPressed)
    {
        if (isEnabled)
        {
            base.OnPress(isPressed);
        }
    }

    
    public bool isEnabled
    {
        get
        {
            
            Collider col = collider;
            return col && col.enabled;
        }
        set
        {
            
            Collider col = collider;
            if (!col) return;

            // The colour only changes when the flag actually changes. Without a collider the
            // setter does nothing and the getter returns false.
            if (col.enabled != value)
            {
                col.enabled = value;
                UpdateColor(value, false);
            }
        }
    }
    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
      
        if (tweenTarget)
        {
            // Runs the base initialisation once, if it has not happened yet, before defaultColor
            // is read.
            if (!mStarted)
            {
                mStarted = true;
                Init();
            }


            Color c = shouldBeEnabled ? defaultColor : disabledColor;
            TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);

            // immediate sets the final colour and stops the 0.15 s tween at once.
            if (immediate)
            {
                tc.color = c;
                tc.enabled = false;
            }
        }

    }
}
