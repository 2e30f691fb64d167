/*
 * A spline path object handed out by EWCPathManager; movers read its transform.
 */
using UnityEngine;

public class CubicRNSpline : MonoBehaviour
{
}
