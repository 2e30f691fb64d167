/*
 * Drives one relic tile in the donation grid: it shows the item's icon and the background for its
 * rarity, and keeps a selection flag that the donate panel reads when totalling contributions and
 * building the submit request.
 */
using UnityEngine;

public class UIDonateItem : MonoBehaviour
{
    public UITexture _icon;
    public UISprite[] _backgrounds = new UISprite[5];
    public UISprite _selectedIcon;
    public ItemInventory donateItem;
    UIGuildDonatePanel _donatePanel;
    private int _index;
    public bool isSelected;
    private bool isSelectable;
    

    public void Init(UIGuildDonatePanel panel, ItemInventory item, int index, bool selectable)
    {
        _donatePanel = panel;
        donateItem = item;
        _selectedIcon.gameObject.SetActive(false);
        UIUtils.LoadTexture(_icon, donateItem.ItemData);
        // Exactly one of the five backgrounds stays active, the one whose index equals the rarity;
        // a rarity outside 0-4 leaves all of them hidden.
        for (int i = 0; i < 5; i++)
        {
            _backgrounds[i].gameObject.SetActive(i == donateItem.ItemData._rareLevel);
        }
        _index = index;
        isSelected = false;
        isSelectable = selectable;
    }

    public void SetSelected(bool select = true)
    {
        if (isSelectable)
        {
            if (select)
            {
                isSelected = true;
            }
            else
            {
                isSelected = false;
            }
            // select icon
            _selectedIcon.gameObject.SetActive(isSelected);
        }
    }

    /// <summary>
    /// Unlike SetSelected, this click toggle asks the panel to recompute totals itself;
    /// non-selectable tiles ignore it.
    /// </summary>
    public void ChangeSelection()
    {
        if (isSelectable)
        {
            isSelected = !isSelected;
            // select icon
            _selectedIcon.gameObject.SetActive(isSelected);
            _donatePanel.RecalculateDonation();
        }
    }
}
