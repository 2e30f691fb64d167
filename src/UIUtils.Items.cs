/*
 * Item pictures on the screens: icons loaded from the bundles for the current hero, the border
 * sprite (set items have their own) with its evolution stars, the rune socket, and currency icons beside their labels.
 */
using UnityEngine;

public partial class UIUtils
{
    const string k_border = "item_border";
    const string k_borderSet = "item_border_set";
    const int k_maxStars = 3;

    public static Texture LoadTexture(ItemData itemData)
    {
        return Zenmetor.AssetBundles.AssetBundles.Load(itemData.GetIconPath(PlayerInfoManager.Singleton.AccountProfile._curRole)) as Texture2D;
    }

    public static void LoadTexture(UITexture texture, ItemData itemData)
    {
        texture.mainTexture = LoadTexture(itemData);
    }

    public static void LoadTexture(UITexture texture, string path)
    {
        texture.mainTexture = Zenmetor.AssetBundles.AssetBundles.Load(path) as Texture2D;
    }

    public static void LoadRuneTexture(UITexture texture, ItemData runeItemData)
    {
        LoadTexture(texture, runeItemData);
    }

    public static void UnloadTexture(UITexture texture)
    {
        if (texture != null)
        {
            texture.mainTexture = null;
        }
    }

    public static bool IsSetItem(ItemData itemData)
    {
        return itemData != null && IsSetItem(itemData._id);
    }

    public static bool IsSetItem(string itemId)
    {
        return DataManager.Instance.ItemSetsData.GetSetByItemId(itemId) != null;
    }

    public static bool IsCanEvolution(ItemType type)
    {
        return type == ItemType.Armor || type == ItemType.Ornament || type == ItemType.Weapon || type == ItemType.Pet;
    }

    /// <summary>
    /// The border's children "Star1".."Star3" show the evolution level.
    /// </summary>
    public static void SetBorder(UISprite border, int evolutionLevel, bool isSet)
    {
        SetBorderNoStars(border, isSet);
        for (int i = 1; i <= k_maxStars; i++)
        {
            Transform star = border.transform.FindChild("Star" + i);
            if (star != null)
            {
                star.gameObject.SetActive(i <= evolutionLevel);
            }
        }
    }

    public static void SetBorder(UISprite border, int evolutionLevel, ItemType type, bool isSet)
    {
        SetBorder(border, IsCanEvolution(type) ? evolutionLevel : 0, isSet);
    }

    public static void SetBorderNoStars(UISprite border, bool isSet)
    {
        border.spriteName = isSet ? k_borderSet : k_border;
        for (int i = 1; i <= k_maxStars; i++)
        {
            Transform star = border.transform.FindChild("Star" + i);
            if (star != null)
            {
                star.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// The socket shows when the item has one (_socketState above 0); the icon shows the rune put
    /// in it (state 2), or the rune given.
    /// </summary>
    public static void RefreshRune(ItemInventory item, GameObject socket, UITexture runeIcon = null, ItemData rune = null)
    {
        socket.SetActive(item._socketState > 0);
        if (runeIcon == null)
        {
            return;
        }
        if (rune == null && item._socketState == 2)
        {
            rune = item.RuneItemData;
        }
        runeIcon.gameObject.SetActive(rune != null);
        if (rune != null)
        {
            LoadRuneTexture(runeIcon, rune);
        }
    }

    public static void IconLeftOfLabel(Transform icon, UILabel text)
    {
        UIInventory.IconLeftOfLabel(icon, text);
    }
}
