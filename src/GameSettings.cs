/*
 * Build-wide settings of the game: bag limit, save encryption, shader debugging, the default
 * loading picture, the hero entity names and the device's level of detail.
 */
using UnityEngine;

public class GameSettings : MonoBehaviour, IRestartable
{
    /// <summary>
    /// Level of detail for this device: a level per device model (model name prefix), else the
    /// default level; NPC count and frame rate follow the level.
    /// </summary>
    [System.Serializable]
    public class DeviceLODSettings
    {
        public string[] _modelPrefixes = new string[0];
        public int[] _modelLevels = new int[0];
        public int _defaultLevel = 4;
        public int[] _npcCountByLevel = new int[] { 2, 3, 4, 5, 6 };
        public int[] _targetFPSByLevel = new int[] { 30, 30, 30, 30, 30 };

        public string GetDeviceModel()
        {
            return SystemInfo.deviceModel;
        }

        public int GetDeviceLevel()
        {
            string model = GetDeviceModel();
            for (int i = 0; i < _modelPrefixes.Length && i < _modelLevels.Length; i++)
            {
                if (model.StartsWith(_modelPrefixes[i]))
                {
                    return _modelLevels[i];
                }
            }
            return _defaultLevel;
        }

        public int GetNPCCount()
        {
            return _npcCountByLevel[Mathf.Clamp(GetDeviceLevel(), 0, _npcCountByLevel.Length - 1)];
        }

        public int GetTargetFPS()
        {
            return _targetFPSByLevel[Mathf.Clamp(GetDeviceLevel(), 0, _targetFPSByLevel.Length - 1)];
        }
    }

    public DeviceLODSettings LODSettings = new DeviceLODSettings();
    public int MaxBagSize = 200;
    public bool EncryptSaveFile = false;
    public bool DebugShader = false;
    public bool _postProcess = true;
    public int _postProcessMinLevel = 3;
    public string DefaultLoadingTexture = "Assets/UI/bundle/Loading/loading_default.png";
    public string _mageEntity = "mage0";
    public string _warriorEntity = "warrior0";
    public string _monkEntity = "monk0";

    private static GameSettings _instance = null;
    public static GameSettings Instance
    {
        get { return _instance; }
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

    public bool IsPostProcessActived()
    {
        return _postProcess && LODSettings.GetDeviceLevel() >= _postProcessMinLevel;
    }
}
