/*
 * Blends the global fog color and linear fog distances toward this trigger's values as an object
 * moves through it along the trigger's forward axis. Entering records the starting fog, Update
 * re-blends every frame while the object is inside, and exit applies one last blend at the exit
 * point.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class FogTrigger : MonoBehaviour
{
    public float deltaLinearFogStart;
    public bool affectFogColor;
    public bool affectLinearFogStart;
    public bool affectLinearFogEnd;
    public Color fogColor;
    public float linearFogStart;
    public float linearFogEnd;

    public AnimationCurve paramChangingSpeed;

    Collider _other;
    Collider _col;
    Color _startFogColor;
    float _startLinearFogStart;
    float _startLinearFogEnd;
    Color _curDeltaFogColor;
    float _curDeltaLinearFogStart;
    float _curDeltaLinearFogEnd;

    Color COLOR = new Color(1f, 1f, 1f, 0.2f);
    Color COLOR_FRAME = new Color(1f, 1f, 1f, 0.5f);

    void Awake()
    {
        _col = transform.GetComponent<Collider>();
    }

    public void OnTriggerEnter(Collider other)
    {   
        _other = other;
        // Subtracting the delta this trigger last applied recovers the fog from before its blend,
        // so re-entering mid-blend does not take blended values as the start.
        _startFogColor = RenderSettings.fogColor - _curDeltaFogColor;
        _startLinearFogStart = RenderSettings.fogStartDistance - _curDeltaLinearFogStart;
        _startLinearFogEnd = RenderSettings.fogEndDistance - _curDeltaLinearFogEnd;
        Tune();

    }

    public void OnTriggerExit(Collider other)
    {
        // Final blend at the exit point, clamped to 0 or 1 by the side left.
        Tune();
        _other = null;
    }

    float CalcDistance()
    {
        float distance = 0f;   
        Vector3 v = _other.transform.position - transform.position;
        v.y = 0f;
        // Projects the horizontal offset on forward, then shifts and scales by the local z scale
        // to 0 at the back face and 1 at the front. Example: z scale 10 and 2.5 ahead of center
        // give (2.5 + 5) / 10 = 0.75.
        float dist = Vector3.Dot(v, transform.forward);
        float dist2 = dist + _col.transform.localScale.z / 2f;
        distance = dist2 / _col.transform.localScale.z;
        return distance;
    }

    void ApplyChanges(float val)
    {
        float val2 = Mathf.Clamp01(val);
        // A curve with fewer than two keys falls back to SmoothStep.
        if (paramChangingSpeed.length > 1)
        {
            val2 = paramChangingSpeed.Evaluate(val2);
        } else
        {
            val2 = Mathf.SmoothStep(0f, 1f, val2);
        }

        _curDeltaFogColor = (fogColor - _startFogColor) * val2;
        _curDeltaLinearFogStart = (linearFogStart - _startLinearFogStart) * val2;
        _curDeltaLinearFogEnd = (linearFogEnd - _startLinearFogEnd) * val2;

        if (affectFogColor)
        { 
            RenderSettings.fogColor = _startFogColor + _curDeltaFogColor;
        }
        if (affectLinearFogStart)
        {
            RenderSettings.fogStartDistance = _startLinearFogStart + _curDeltaLinearFogStart;
        }

        if (affectLinearFogEnd)
        {
            RenderSettings.fogEndDistance = _startLinearFogEnd + _curDeltaLinearFogEnd;
        }            
    }

    void Tune()
    {
        ApplyChanges(CalcDistance());
    }

    void Update()
    {
        if (_other != null)
        {
            Tune();
        }
    }
}
