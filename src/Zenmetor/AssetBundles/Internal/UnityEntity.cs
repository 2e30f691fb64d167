/*
 * Lazily returns one shared UnityEntity component. It reuses the cached instance, then an object
 * with the fixed name, and otherwise creates that object, keeps it across scene loads and disables
 * the component.
 */
using UnityEngine;

namespace Zenmetor.AssetBundles.Internal
{
	public class UnityEntity : MonoBehaviour 
	{
		private static UnityEntity m_instance = null;

		public static UnityEntity Instance
		{
			get
			{
				if(m_instance != null)
				{
					return m_instance;
				}

				var obj = GameObject.Find("Zenmetor.AssetBundles GameObject");
				if(obj != null)
				{
					m_instance = obj.GetComponent<ZenmetorAssetBundlesUnityEntity>();
					return m_instance;
				}

				obj = new GameObject("Zenmetor.AssetBundles GameObject");
				obj.AddComponent<ZenmetorAssetBundlesUnityEntity>();
				GameObject.DontDestroyOnLoad(obj);
				m_instance = obj.GetComponent<ZenmetorAssetBundlesUnityEntity>();
				m_instance.useGUILayout = false;
				m_instance.enabled = false;
				return m_instance;
			}
		}
	}
}
