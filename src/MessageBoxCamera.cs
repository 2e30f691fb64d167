/*
 * Singleton holder for a UI camera: the last instance to wake becomes current, and a restart or
 * its destruction clears the reference so the next lookup searches the scene again.
 */
using UnityEngine;

public class MessageBoxCamera : MonoBehaviour, IRestartable
{
    public Camera _uiCamera;

    private static MessageBoxCamera _instance = null;

    public static MessageBoxCamera Instance
    {
        get
        {
            if (_instance == null || !_instance)
            {
                _instance = FindObjectOfType(typeof (MessageBoxCamera)) as MessageBoxCamera;
            }
            return _instance;
        }
    }

    void Awake()
    {
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        _instance = null;
    }

    void OnDestroy()
    {
        _instance = null;
    }
}
