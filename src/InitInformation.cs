/*
 * What a new account starts with: the account settings, each hero's equipped items and bag items,
 * and the "fancy" gear each hero wears on the character select screen before it is first played.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class InitItem
{
    public string _itemId;
    public int _count;
}

public class InitInformation : ScriptableObject
{
    public AccountProfile _accountProfile = new AccountProfile();

    public List<string> _defaultEquipment_mage = new List<string>();
    public List<string> _defaultEquipment_warrior = new List<string>();
    public List<string> _defaultEquipment_monk = new List<string>();

    public List<InitItem> _defaultItems_mage = new List<InitItem>();
    public List<InitItem> _defaultItems_warrior = new List<InitItem>();
    public List<InitItem> _defaultItems_monk = new List<InitItem>();

    public List<string> _loginEquipment_mage = new List<string>();
    public List<string> _loginEquipment_warrior = new List<string>();
    public List<string> _loginEquipment_monk = new List<string>();
}
