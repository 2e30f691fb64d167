/*
 * The log drawn over the game in debug builds (ComponentController turns it on or off). The
 * engine stand-in draws nothing, so it holds nothing.
 */
using UnityEngine;

public class OnScreenLog : MonoBehaviour
{
}
