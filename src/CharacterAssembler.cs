/*
 * Builds hero models by label (mage0, warrior0, monk0...): the model object with its avatar and
 * login animation, as the hero prefab holds them.
 */
using UnityEngine;

public class CharacterAssembler : MonoBehaviour, IRestartable
{
    private static CharacterAssembler _singleton = null;
    public static CharacterAssembler Singleton
    {
        get { return _singleton; }
    }

    void Awake()
    {
        _singleton = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        _singleton = null;
    }

    /// <summary>
    /// A model for show only: no AI or controller is attached.
    /// </summary>
    public GameObject AssembleCharacterWithoutAI(string label)
    {
        GameObject model = new GameObject(label);
        model.AddComponent<Animation>();
        AvatarController avatar = model.AddComponent<AvatarController>();
        avatar._instLabel = label;
        model.AddComponent<LoginCharAnimation>();
        return model;
    }
}
