/*
 * Represents one tower card in the tower list. Init stores the screen, the id and the unlock
 * state, then loads the preview by inserting the id before every '.' in the path prefix (for
 * example, "tex/tower.png" with id 3 gives "tex/tower3.png") and formats the name and description
 * keys with the id. A click selects the tower only when it is unlocked.
 */
using UnityEngine;
using Zenmetor.AssetBundles;

public class UISurvivalModeTowerItem : MonoBehaviour
{
    public UIButtonMessage _btnMsg;
    public UITexture _texture;
    public GameObject _lockSprite;
    public UILocalize _towerName;
    public UILocalize _towerDesc;
    public GameObject _tutorial;
    UISurvivalMode _mgr;
    int _id;
    bool _isItemUnlocked;

    public void Init(UISurvivalMode mgr, int id, bool isUnlocked)
    {
        _mgr = mgr;
        _id = id;
        _isItemUnlocked = isUnlocked;
        _lockSprite.SetActive(!isUnlocked);
        string path = mgr._towerPreviewTexturePathPrefix.Replace(".", _id + ".");
        _texture.mainTexture = AssetBundles.Load(path, typeof(Texture)) as Texture;
        // The template key must contain a {0} placeholder; the formatted result overwrites the
        // key.
        string key = string.Format(_towerName.key, _id);
        _towerName.key = key;
        _towerName.Localize();
        key = string.Format(_towerDesc.key, _id);
        _towerDesc.key = key;
        _towerDesc.Localize();
    }

    void OnTowerSelected()
    {
        if (_isItemUnlocked)
        {
            _mgr.TowerSelected(_id);
        }
    }
}
