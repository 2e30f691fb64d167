using UnityEngine;

namespace Zenmetor.PushNotifications.Routining
{
	/// <summary>
	/// Interface of MonoBehaviourProvider.
	/// </summary>
	public interface IMonoBehaviourProvider
	{
		/// <summary>
		/// Exposes a MonoBehaviour so non-component code can reach one; call Release when it is no
		/// longer needed.
		/// </summary>
		MonoBehaviour monoBehaviour { get; }
		void Release();
	}
}
