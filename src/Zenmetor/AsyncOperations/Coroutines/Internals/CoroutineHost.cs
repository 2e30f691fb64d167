/*
 * Empty component that CoroutineStarter attaches so it can run coroutines.
 */
using UnityEngine;

namespace Zenmetor.AsyncOperations.Coroutines.Internals
{
	internal class CoroutineHost : MonoBehaviour
	{
	}
}
