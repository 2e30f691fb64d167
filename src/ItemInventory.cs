/*
 * Models one owned item: its slot, data id, protected amount, fusion and evolution progress, rune
 * socket state and its own attribute list. Static item, rune, medallion, fusion and evolution
 * tables are fetched from DataManager on every access. GetEquipAttListTotalValue copies the base
 * attributes and raises the natural ones by summed fusion and evolution bonuses. Scores,
 * comparison texts and the fusion, evolution and rune screens all start from that result. Colored
 * text uses [rrggbb]...[-] tags. SaveToJson and LoadFromJson move the fields through a Hashtable
 * that holds numbers as doubles, and CheckWithJson compares an equipped item against such a table.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using Zenmetor.RuntimeDataProtection;

/*
  item的实例

 */

#region ItemInventory

[System.Serializable]
public class ItemInventory
{

  public int           _inventoryPos;
  public string        _itemDataId;
  /// <summary>
  /// Stored in Encrypted&lt;int&gt;; code reads it with Get() or an explicit (int) cast, and the
  /// implicit conversion from int lets it be assigned a plain number.
  /// </summary>
  public Encrypted<int> _amount = 0;
  public bool          _isNew;
  public int           _fusionLevel;
  public int           _evolutionLevel;
  public int           _fusionXp;
  /// <summary>
  /// Only the value 2 is treated as "rune socketed" below; MyRuneData, AddRuneAttributeTo,
  /// AddRuneAttributeString and GetRuneScore ignore _runeItemId for any other value.
  /// </summary>
  public int _socketState;
  public string _runeItemId = string.Empty;

  /// <summary>
  /// Filled by the ItemData getter and ForceUpdateItemData; the getter overwrites it on every read.
  /// </summary>
  private ItemData     _itemData;
  /// <summary>
  /// Base attributes of this instance; the fusion and evolution totals are derived from it on
  /// demand and never written back here.
  /// </summary>
  public EquipAttList _equipAttList = new EquipAttList();
  public ItemInventory()
  {

  }

  public ItemInventory(string itemId, int amount)
  {
    _itemDataId = itemId;
    _amount = amount;
  }

  /// <summary>
  /// Copies every persisted field from target. _list is cleared and refilled rather than
  /// reassigned, so this instance keeps its own List object and adding or removing entries on one
  /// list does not change the other.
  /// </summary>
  public void CopyDataFrom(ItemInventory target)
  {
    _inventoryPos = target._inventoryPos;
    _itemDataId = target._itemDataId;
    _fusionXp = target._fusionXp;
    _fusionLevel = target._fusionLevel;
    _evolutionLevel = target._evolutionLevel;
    _isNew = target._isNew;
    _amount = target._amount;
    _socketState = target._socketState;
    _runeItemId = target._runeItemId;
    _equipAttList._list.Clear();
    // 直接Add会导致List字段修改影响Parent数据
    // 所以不直接add
    _equipAttList._list.AddRange(target._equipAttList._list);
  }

  /// <summary>
  /// Builds a fresh list, so baseItem's own attributes stay unchanged. Bonuses are summed from
  /// three sources: evolution-stage totals for stages 0 to evolutionLevel-1, fusion steps
  /// 1..fusionLevel at the given evolution level, and evolution steps 1..evolutionLevel. Example
  /// with evolutionLevel 2 and fusionLevel 3: keys "L_R_0" and "L_R_1", fusion data for levels 1 to
  /// 3 at evolution 2, and evolution data 1 and 2.
  /// </summary>
  public static EquipAttList GetEquipAttListTotalValue(ItemInventory baseItem, int fusionLevel, int evolutionLevel)
  {
    EquipAttList equipAttList = new EquipAttList();
    // 装备包含的属性
    foreach(EquipAttributes att in baseItem._equipAttList._list)
    {
      equipAttList.AddAttribute(att.HitParames, att.GSValues, att.IsNature) ;
    }

    float allFusionEffect = 0;
    float allFusionEffect_crit = 0;
    // 合成多出的属性
    for(int f = 0; f < evolutionLevel; f ++)
    {
      // Key format is itemLevel_rareLevel_stage, matching the first three parts of GetFusionKey.
      string evokey = baseItem.ItemData._level.ToString() + "_" + baseItem.ItemData._rareLevel.ToString() + "_" + f.ToString();
      allFusionEffect += DataManager.Instance.GetTotalFusionEffcctInThisEvolution(evokey);
      allFusionEffect_crit += DataManager.Instance.GetTotalFusionEffcctInThisEvolution_crit_damage(evokey);
    }
    // 当前合成等级多出的属性
    for(int i = 1; i <= fusionLevel; i ++)
    {
      // A null result from either table lookup would throw here, so tables must cover every level
      // up to the given fusionLevel and evolutionLevel.
      FusionData fd = DataManager.Instance.GetFusionData(
        baseItem.ItemData._level, baseItem.ItemData._rareLevel, evolutionLevel, i );
      allFusionEffect += fd._outputEffect;
      allFusionEffect_crit += fd._crit_damage;
    }

    // 进化多出的属性
    for(int i = 1; i <= evolutionLevel; i ++)
    {
      EvolutionData ed = DataManager.Instance.CurEvolutionDataList.FindMatch
        (baseItem.ItemData._level, baseItem.ItemData._rareLevel, i);
      allFusionEffect += ed._outputEffect;
      allFusionEffect_crit += ed._crit_damage;
    }

    // 叠加到装备包含的属性上
    foreach(EquipAttributes atts in equipAttList._list)
    {
      // Crit chance gets the crit sum added; other natural attributes are multiplied. Example:
      // HitValues 100 with allFusionEffect 0.15 becomes 115, while crit chance 0.05 with a crit
      // sum of 0.02 becomes 0.07.
      if(atts.IsNature)// 只有自然属性才可被增加
      {
        if(atts.HitParames == EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE)
        {
          atts.HitValues += allFusionEffect_crit;
          atts.GSValues += allFusionEffect_crit;
        }
        else
        {
          atts.HitValues *= (1+allFusionEffect);
          atts.GSValues *= (1+allFusionEffect);
        }
      }
    }

    return equipAttList;
  }


   public EquipAttList GetEquipAttListTotalValue()
  {
    return GetEquipAttListTotalValue(this, _fusionLevel, _evolutionLevel);
  }

   public EquipAttList GetEquipAttListMaxTotalValue()
  {
    // Fusion 0 at evolution 3 is used as the maximum, since IsCanEvolution stops at evolution 3.
    return GetEquipAttListTotalValue(this, 0, 3);
  }

   public EquipAttList GetEquipAttListTotalValueOfNextEvolutionLevel()
  {
    // Preview of the next stage; fusion resets to 0 because evolving sets _fusionLevel back to 0
    // in CheatFusionAndEvolution.
    return GetEquipAttListTotalValue(this, 0, _evolutionLevel+1);
  }
  public int DisplayRareLevel
  {
    // 上面空白方框和文字显示的装备稀有度，从装备数据获得
    get
    {
      return ItemData._rareLevel;
    }
  }

  // 判断是否合成和进化日月出现变异
  public string GetFusionKey()
  {
    // Format itemLevel_rareLevel_evolution_fusion, e.g. "5_2_1_3".
    return ItemData._level.ToString() + "_" +  ItemData._rareLevel.ToString() + "_" + _evolutionLevel.ToString() + "_" + _fusionLevel.ToString();
  }

  public string GetFusionLevelCountKey()
  {
    return ItemData._level.ToString() + "_" +  ItemData._rareLevel.ToString() + "_" + _evolutionLevel.ToString();
  }

  public string GetNextFusionLevelCountKey()
  {
    // Evolution+1 is clamped to 0..4, so at evolution 3 the key ends in "_4".
    return ItemData._level.ToString() + "_" +  ItemData._rareLevel.ToString() + "_" + Mathf.Clamp(_evolutionLevel+1, 0, 4).ToString();
  }

  public bool IsCanFusion()
  {
    if(IsEquipment())
    {
      // The fusion step count comes from DataManager for this item's current stage; fusion is
      // allowed only while below it.
      int maxFusionLevel = DataManager.Instance.GetFusionLevelCount(this);
      if(_fusionLevel < maxFusionLevel)
      {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// With full=true the item is first set to evolution 3 and fusion 0, then still gets one fusion
  /// step if allowed, ending at fusion 1. Otherwise one call does a single step: fusion +1 if
  /// possible, else evolution +1 with fusion reset to 0.
  /// </summary>
  public void CheatFusionAndEvolution(bool full=false)
  {
    if(full == true)
    {
      this._fusionLevel = 0;
      this._evolutionLevel = 3;
    }

    if(IsCanFusion())
    {
      // 合成
      _fusionLevel += 1;
      return;
    }
    else
    {
      if(IsCanEvolution())
      {
        this._fusionLevel = 0;
        // 进化
        _evolutionLevel += 1;
      }
    }
  }

  public bool IsEquipment()
  {
    return IsEquipment(this.ItemData);
  }

  /// <summary>
  /// Pets count as equipment here, so they take the equipment branches in the scoring and text
  /// methods.
  /// </summary>
  public static bool IsEquipment(ItemData itemData)
  {
    // 传奇ioa武器可否进行塑形和鉴定
    // 根据需求  直接把武器加入这个判断
    if(itemData._type == ItemType.Armor||itemData._type == ItemType.Ornament || itemData._type == ItemType.Weapon
      || itemData._type == ItemType.Pet)
    {
      return true;
    }
    return false;
  }

  public  bool IsMedallion()
  {
    return this.ItemData._type == ItemType.MedallionChance || this.ItemData._type == ItemType.MedallionDamage;
  }

  public bool IsRune()
  {
    return this.ItemData._type == ItemType.Rune;
  }
  
  public bool IsVanityOrPet()
  {
    return this.ItemData._type == ItemType.Vanity || this.ItemData._type == ItemType.Pet;
  }

  public bool IsPet()
  {
    return this.ItemData._type == ItemType.Pet;
  }
  
  /// <summary>
  /// Called on a rune; itemData is the target item, whose _part indexes the rune's _socketingType
  /// flags. Parts with index 8 or above, and non-rune items, return false.
  /// </summary>
  public bool IsCanInsertRune(ItemData itemData)
  {
    if (IsRune())
    {
      int runeTypeIndex = (int)itemData._part;
      if (runeTypeIndex < 8)
      return ItemRuneData._socketingType[runeTypeIndex];
    }

    return false;
  }

  public bool IsCanCombineRune()
  {
    // A rune combines only if its data allows upgrading and the stack holds at least _upgradeCount
    // copies, e.g. amount 3 with count 3 passes.
    if (IsRune() && ItemRuneData._isCanUpgrade && (int)_amount >= ItemRuneData._upgradeCount)
    {
      return true;
    }
    
    return false;
  }

  public bool IsCanCombineMedallion()
  {

    if (IsMedallion() && ItemMedallionData._isCanUpgrade && (int)_amount >= ItemMedallionData._upgradeCount)
    {
      return true;
    }

    return false;
  }

  public bool IsCanEvolution()
  {
    // Evolution needs fusion maxed for the current stage and a stage below 3.
    return this.IsEquipment() && !IsCanFusion() && _evolutionLevel < 3;
  }

  public ItemData ItemData
  {
    get
    {
      // Looks up the item table on every access.
      _itemData = DataManager.Instance.GetItemData(_itemDataId);
      return _itemData;
    }
  }
  
  public ItemData RuneItemData
  {
    get
    {
      return DataManager.Instance.GetItemData(_runeItemId);
    }
  }
  
  public RuneData ItemRuneData
  {
    get
    {
      return DataManager.Instance.GetRuneData(_itemDataId);
    }
  }

  public MedallionData ItemMedallionData
  {
    get
    {
      return DataManager.Instance.GetMedallionData(_itemDataId);
    }
  }

  private RuneData _myRuneData;
  public RuneData MyRuneData
  {
    get
    {
      // Returns null unless a rune is socketed; callers that use the result without a null check
      // first test _socketState themselves.
      if (_socketState != 2)
      return null;

      _myRuneData = DataManager.Instance.GetRuneData(_runeItemId);
      return _myRuneData;
    }
  }

  public void ForceUpdateItemData()
  {
    _itemData = DataManager.Instance.GetItemData(_itemDataId);
  }
  /*******************************************************/
  public List<string> GetAttributesText2(EquipAttList attList)
  {
    // Lines read "value name", one per entry, in list order, using HitValues.
    List<string> retList = new List<string>();
    foreach(EquipAttributes att in attList._list)
    {
      string attValueStr = GetAttributeValueString(att.HitParames, att.HitValues);
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string compareStr = attValueStr + " " + attName;
      retList.Add(compareStr);
    }

    return retList;
  }

  // pvp斗智斗勇 on 2014.6.6
  public string GetPvpPowerText()
  {
    string attValueStr = UIUtils.GetFloat1WithPercent(this.ItemData._pvpPower) + " "  + Localization.instance.Get("IDS_PVP_POWER");
    return attValueStr;
  }

  /// <summary>
  /// Equipment lists "name +value" from the fused totals; any other item shows only its count as
  /// "x" followed by the amount. A PvP power line is appended for any item with _pvpPower above
  /// zero.
  /// </summary>
  public List<string> GetAttributesText()
  {
    List<string> retList = new List<string>();
    if(this.IsEquipment()) // 正常计算规则
    {
      EquipAttList attList = this.GetEquipAttListTotalValue();
      foreach(EquipAttributes att in attList._list)
      {        
        string attValueStr = GetAttributeValueString(att.HitParames, att.HitValues);
        string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
        string compareStr =  attName + " +" + attValueStr;
        retList.Add(compareStr);
      }
    }
    else // 财宝等物品没有属性值，都是消耗品
    {
      string amoutStr = "x"+_amount.ToString();
      retList.Add(amoutStr);
    }

    // pvp斗智斗勇 on 2014.6.6
    if(this.ItemData._pvpPower > 0)
    {
      string attValueStr = Localization.instance.Get("IDS_PVP_POWER") + " +" + UIUtils.GetFloat1WithPercent(this.ItemData._pvpPower);
      retList.Add(attValueStr);
    }
    return retList;
  }

  public void AddRuneAttributeTo(EquipAttList attList)
  {
    // MyRuneData is fetched three times here, each a fresh table lookup. The rune entry is marked
    // non-natural so later fusion scaling leaves it alone.
    if (_socketState == 2)
    {
      EquipAttributes att = new EquipAttributes();
      att.HitParames = MyRuneData._attributeType;
      att.HitValues = MyRuneData._attributeValue;
      att.GSValues = MyRuneData._attributeValue;
      att.IsNature = false;

      attList._list.Add(att);// 这里注入了宝珠的值
    }
  }

  public void AddRuneAttributeString(List<string> list)
  {
    if (_socketState == 2)
    {
      AddRuneAttributeString(list, MyRuneData);
    }
  }

  /// <summary>
  /// A null rune adds nothing, so callers may pass an unsocketed lookup directly.
  /// </summary>
  public static void AddRuneAttributeString(List<string> list, RuneData rd)
  {
    if (rd != null)
    {
      list.Add(GetRuneAttributeString(rd));
    }
  }

  public string GetRuneAttributeString()
  {
    return GetRuneAttributeString(MyRuneData);
  }
  
  public static string GetRuneAttributeString(RuneData rd)
  {
    if (rd != null)
    {
      string attValueStr = GetAttributeValueString(rd._attributeType, rd._attributeValue);
      string attName = DataManager.Instance.GetAttriubteName(rd._attributeType);
      string compareStr = attValueStr + " " + attName;
      return compareStr;
    }
    
    return string.Empty;
  }

  public static string GetMedallionAttributeString(MedallionData md)
  {
      if (md != null)
      {
          string attValueStr = GetAttributeValueString(md._attributeType, md._attributeValue);
          string attName = DataManager.Instance.GetAttriubteName(md._attributeType);
          string compareStr = attValueStr + " " + attName;
          return compareStr;
      }

      return string.Empty;
  }

  public List<string> GetCompareAttributeTextWithSelf()
  {
    // Compares against whatever is equipped in the same part; with nothing equipped it compares
    // with itself, so every difference is zero and no arrow appears.
    ItemInventory item = PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.GetCurrentEqupedItem(this.ItemData._part);
    if(item == null)
    {
      item = this;
    }
    return this.GetCompareAttributeText(item);
  }

  public List<string> GetCompareAttributeText(ItemInventory item)
  {
    EquipAttList compareAttList = item.GetEquipAttListTotalValue();
    List<string> retList = GetCompareAttributeText(compareAttList);
    return retList;
  }

  /// <summary>
  /// Each line is "value name" plus a colored difference against the matching attribute in
  /// compareAttList. Example: this 120 against 100 gives "120.0 Name (▲20.0)" in green. forceUp
  /// shows a negative difference as a green up arrow with its absolute value.
  /// </summary>
  public List<string> GetCompareAttributeText(EquipAttList compareAttList, bool forceUp = false)
  {
    List<string> retList = new List<string>();
    EquipAttList attList = this.GetEquipAttListTotalValue();
    foreach(EquipAttributes att in attList._list)
    {
      string attValueStr = GetAttributeValueString(att.HitParames, att.HitValues) + " ";
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string compareStr = string.Empty;
      float compareValue = GetCompareAttributeValue(compareAttList, att);
      // Differences below 0.01 in magnitude count as zero and produce no bracket.
      if(Mathf.Abs(compareValue) < 0.01f )
      {
        compareValue = 0;
      }
      string compareValueStr = GetAttributeValueString(att.HitParames, Mathf.Abs(compareValue));
      if(compareValue > 0)
      {
        compareStr = " " + GetUpString(compareValueStr);
      }
      else if(compareValue < 0)
      {
        if(forceUp)
        {
          // 只显示数值增加的       
          compareStr = " " + GetUpString(compareValueStr);
        }
        else
        {
          compareStr = " " + GetDownString(compareValueStr);
        }

      }
      else
      {
        compareStr = string.Empty;
      }
      string lastString = attValueStr + attName + compareStr;
      retList.Add(lastString);
    }
    return retList;
  }

  /// <summary>
  /// The WithoutBracket variants drop the parentheses; all wrap the text in green or red tags
  /// closed by [-].
  /// </summary>
  public static string GetUpStringWithoutBracket(string text)
  {
    return "[00ff00]"  + GetUpArrow() + text + "[-]";
  }
  
  public static string GetDownStringWithoutBracket(string text)
  {
    return "[ff0000]"  + GetDownArrow() +text + "[-]";
  }

  public static string GetRightStringWithoutBracket(string text)
  {
    return "[00ff00]"  + GetRightArrow() +text + "[-]";
  }

  public static string GetUpString(string text)
  {
    return "[00ff00](" + GetUpArrow() + text + ")[-]";
  }
  
  public static string GetDownString(string text)
  {
    return "[ff0000](" + GetDownArrow() +text + ")[-]";
  }

  public static string GetRightString(string text)
  {

    return "[00ff00](" + GetRightArrow() +text + ")[-]";
  }

  public static string GetUpArrow()
  {
    return "▲";
  }

  public static string GetDownArrow()
  {
    return "▼";
  }

  public static string GetRightArrow()
  {
    return "→";
  }

  public static string GetAttributeTextWithTitle(EW_HIT_PARAMS hitParames, float hitValues)
  {
    string attName = DataManager.Instance.GetAttriubteName(hitParames);
    return attName+":[ffffff]" + GetAttributeValueString(hitParames, hitValues)+"[-]";
  }

  public static string GetAttributeTextWithTitleNumsFirst(EW_HIT_PARAMS hitParames, float hitValues)
  {
    string attNum = GetAttributeValueString(hitParames, hitValues);
    string attTitle = DataManager.Instance.GetAttriubteName(hitParames);
    return string.Format("{0} {1}", attNum, attTitle);
  }
  
  /// <summary>
  /// Flat stats are rounded to four decimals and then printed with one decimal; e.g. 4.99996
  /// becomes 50000, then 5.0, then "5.0". Percentage stats go through UIUtils.GetFloat1WithPercent.
  /// Any parameter not listed yields an empty string.
  /// </summary>
  public static string GetAttributeValueString(EW_HIT_PARAMS hitParames, float hitValues)
  {
    string retStr = string.Empty;
    switch(hitParames)
    {
    case EW_HIT_PARAMS.HITPOINT:
    case EW_HIT_PARAMS.PHYSICAL_RESIST:
    case EW_HIT_PARAMS.PHYSICAL_DAMAGE:
    case EW_HIT_PARAMS.REDUCE_ENERGY:    
      int intValue = Mathf.RoundToInt(hitValues*10000);// 屏蔽0.03这样情况
      float floatValue = (float)intValue*0.0001f;// 强制取1位小数
      retStr = floatValue.ToString("F1");
      break;
    case EW_HIT_PARAMS.CRITICAL_STRIKE_CHANCE:
    case EW_HIT_PARAMS.CRITICAL_STRIKE_DAMAGE:
    case EW_HIT_PARAMS.FIRE_RESIST:
    case EW_HIT_PARAMS.FIRE_DAMAGE:
    case EW_HIT_PARAMS.POISON_RESIST:
    case EW_HIT_PARAMS.POISON_DAMAGE:
    case EW_HIT_PARAMS.THUNDER_RESIST:
    case EW_HIT_PARAMS.THUNDER_DAMAGE:
    case EW_HIT_PARAMS.ICE_RESIST:
    case EW_HIT_PARAMS.ICE_DAMAGE:    
    case EW_HIT_PARAMS.SC_ADD:
    case EW_HIT_PARAMS.ITEM_FIND:
    case EW_HIT_PARAMS.EVENT_MOB_DAMAGE_SCALE:
    case EW_HIT_PARAMS.EVENT_MOB_SPAWN_RATE_INCREASE:
    case EW_HIT_PARAMS.EXP_ADD:
      retStr = UIUtils.GetFloat1WithPercent(hitValues);
      break;
    }

    return retStr;
  }

  /// <summary>
  /// Returns the current value minus the first entry with the same parameter; with a null list or
  /// no match it returns the whole current value.
  /// </summary>
  private float GetCompareAttributeValue(EquipAttList tmpList, EquipAttributes curAtt)
  {
    if(tmpList == null)
    {
      return curAtt.HitValues;
    }

    foreach(EquipAttributes att in tmpList._list)
    {
      if(att.HitParames == curAtt.HitParames)
      {
        return curAtt.HitValues-att.HitValues;
      }
    }

    return curAtt.HitValues;
  }


  //计算最大进化等级数据能达到的强化属性值
  public List<string> GetAttributesTextInFusion_MaxLevel()
  {
    List<string> retList = new List<string>();
    // Shows the attributes at the highest fusion step of the current evolution stage, without
    // changing the item.
    int maxFusionLevel = DataManager.Instance.GetFusionLevelCount(this);

    EquipAttList attList = GetEquipAttListTotalValue(this, maxFusionLevel, this._evolutionLevel);
    foreach(EquipAttributes att in attList._list)
    {
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string validaAttValue = " :" + GetAttributeValueString(att.HitParames, att.HitValues);
      string lastString = attName + validaAttValue;

      retList.Add(lastString);
    }

    AddRuneAttributeString(retList);

    return retList;
  }
  //计算最大进化等级数据能达到的强化属性值
  public List<string> GetAttributesTextInFusionResult(EquipAttList CompareAttList = null)
  {
    List<string> retList = new List<string>();

    EquipAttList attList = this.GetEquipAttListTotalValue();

    for(int i = 0; i  < attList._list.Count; i ++)
    {
      EquipAttributes att = attList._list[i];
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string validaAttValue = GetAttributeValueString(att.HitParames, att.HitValues);

      string lastString = attName + ":" + validaAttValue;
      if(CompareAttList != null)
      {
        EquipAttributes compareAtt = CompareAttList._list[i];
        string validaAttValueCompare = GetAttributeValueString(compareAtt.HitParames, compareAtt.HitValues);
        lastString += GetRightStringWithoutBracket(validaAttValueCompare);
      }
      retList.Add(lastString);
    }

    AddRuneAttributeString(retList);

    return retList;
  }

  //计算最当前装备进化等级数据能达到的强化属性值
  public List<string> GetAttributesTextInFusion(int levelUp)
  {
    List<string> retList = new List<string>();
    if(levelUp > 0)
    {

      int maxFusionLevel = DataManager.Instance.GetFusionLevelCount(this);
      int tempLevel = _fusionLevel + levelUp;
      tempLevel = Mathf.Min(tempLevel, maxFusionLevel);
      EquipAttList attCompareList = GetEquipAttListTotalValue(this, tempLevel, this._evolutionLevel);

      // Differences are current minus preview, so gains come out negative; forceUp shows them with
      // the green up arrow.
      retList = GetCompareAttributeText(attCompareList, true);
    }
    else
    {
      EquipAttList attList = this.GetEquipAttListTotalValue();
      foreach(EquipAttributes att in attList._list)
      {  
        string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
        string validaAttValue = " :" + GetAttributeValueString(att.HitParames, att.HitValues);
        string compareStr = ""; // 无变化为空str
        string lastString = attName + validaAttValue + compareStr;
        retList.Add(lastString);
      }
    }

    AddRuneAttributeString(retList);

    return retList;
  }

  // 进化界面右侧级别1数据显示
  public List<string> GetAttributesForEvolution_1()
  {
    List<string> retList = new List<string>();
    EquipAttList attList = this.GetEquipAttListTotalValue();
    foreach(EquipAttributes att in attList._list)
    {  
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string validaAttValue = GetAttributeValueString(att.HitParames, att.HitValues);
      string lastString = string.Format("[ffffff]{0} [DFC4AF]{1}", validaAttValue, attName);
      retList.Add(lastString);
    }

    AddRuneAttributeString(retList);

    return retList;
  }

  // 进化界面右侧级别2数据显示
  public List<string> GetAttributesForEvolution_2()
  {
    List<string> retList = new List<string>();
    // Both lists come from the same base list built by the same calls, so index i names the same
    // attribute in each. Example: current 100 and next 130 give "130.0 Name (+30.0)".
    EquipAttList attListCur = this.GetEquipAttListTotalValue();
    EquipAttList attListNext = this.GetEquipAttListTotalValueOfNextEvolutionLevel();

    int attListCount = attListCur._list.Count;
    for(int i = 0; i < attListCount; i ++)
    {  
      string attName = DataManager.Instance.GetAttriubteName(attListCur._list[i].HitParames);
      float nextAttValue = attListNext._list[i].HitValues;
      // This holds the gain from the current stage to the next one, shown in brackets.
      float attValueGain = nextAttValue - attListCur._list[i].HitValues;
      string nextAttValueString = GetAttributeValueString(attListNext._list[i].HitParames, attListNext._list[i].HitValues);
      string attValueGainString = GetAttributeValueString(attListNext._list[i].HitParames, attValueGain);
      string lastString = string.Format("[ffffff]{0} [DFC4AF]{1} [00ff00](+{2})", nextAttValueString, attName, attValueGainString);
      retList.Add(lastString);
    }

    AddRuneAttributeString(retList);

    return retList;
  }


  public bool IsCanUpgrade()
  {
    return this.IsEquipment(); // 以后添加其他需要强化的不需判断
  }
  

  public bool IsEquiped()
  {
    return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.IsEquip(this);
  }

  // 不同职业做塑形和鉴定需求 解除限制
  public bool IsCanPreview()
  {
    // Allows equipment, vanity, pets and medallions whose class equals the current role or 9.
    if((this.IsEquipment() || this.ItemData._type == ItemType.Vanity || this.ItemData._type == ItemType.Pet || 
      this.ItemData._type == ItemType.MedallionChance || this.ItemData._type == ItemType.MedallionDamage) &&
       (this.ItemData._class == PlayerInfoManager.Singleton.AccountProfile._curRole || this.ItemData._class == 
     9))
    {
      return true;
    }
    
    return false;
  }

  public bool IsLevelEnable()
  {
    return PlayerInfoManager.Singleton.AccountProfile.CurPlayerProfile.CurrentLevel >= this.ItemData._enableLevel;
  }

  public bool IsCanUse()
  {

      if(this.IsEquipment())
      {
          return IsCanEquip();
      }

    // Non-equipment items count as usable without level or class checks.
    return true; // 暂时非装备类物品均定义为可穿戴
  }

  // 做不同职业塑性或者鉴定需求 解除限制
  public bool IsCanEquip()
  {
    if(
       IsLevelEnable() && 
       IsCanPreview())
    {
      return true;
    }
    
    return false;
  }

  /// <summary>
  /// Scores here leave out the rune bonus. The result is this score, plus an up or down bracket
  /// with the absolute difference when they differ.
  /// </summary>
  public String GetCompareScoreWithSelfValue(ItemInventory item)
  {
    int compareScore = 0;
    if( item != null)
    {
      compareScore = item.GetScore(false);
    }

    int Score = this.GetScore(false);
    int validScore = Score-compareScore;
    string SocreStr = Score.ToString();
    if(validScore > 0)
    {
      return SocreStr + " " + GetUpString(Mathf.Abs(validScore).ToString());
    }
    else if(validScore < 0)
    {
      return SocreStr + " " + GetDownString(Mathf.Abs(validScore).ToString());
    }

    return SocreStr;
  }

  /// <summary>
  /// Includes rune scores on both sides and returns only the colored difference, or empty when
  /// equal or when both are zero.
  /// </summary>
  public String GetCompareScore(ItemInventory item)
  {
    int compareScore = 0;
    if( item != null)
    {
      compareScore = item.GetScore();
    }

    int validScore = this.GetScore()-compareScore;

    if(validScore > 0)
    {
      return GetUpStringWithoutBracket(Mathf.Abs(validScore).ToString());
    }
    else if(validScore < 0)
    {

      return GetDownStringWithoutBracket(Mathf.Abs(validScore).ToString());
    }

    return string.Empty;
  }

  public String GetCompareMaxScoreWithSelfValue(ItemInventory item)
  {
    int compareScore = 0;
    if( item != null)
    {
      compareScore = item.GetMaxScore();
    }
    
    int Score = this.GetMaxScore();
    int validScore = Score-compareScore;
    string SocreStr = Score.ToString();
    if(validScore > 0)
    {
      return SocreStr + " " + GetUpString(Mathf.Abs(validScore).ToString());
    }
    else if(validScore < 0)
    {
      return SocreStr + " " + GetDownString(Mathf.Abs(validScore).ToString());
    }
    
    return SocreStr;
  }

  // on 2014.6.13 计算宝珠评分

  public static double GetAttributeScore(EW_HIT_PARAMS hitParames, double hitValues)
  {
    if(hitValues <= 0)
    {
      return 0;
    }
    double score = hitValues*DataManager.Instance.GetAttriubteValue(hitParames);
    if(score <1)
    {  
      score = 1;
    }

    return score;
  }

  // on 2014.6.13 计算宝珠评分
  public double GetRuneScore()
  {
    if (_socketState == 2)
    {
      return GetAttributeScore(MyRuneData._attributeType, MyRuneData._attributeValue);
    }

    return 0;
  }

  // 计算这个装备理论上最大能有多大的评分
  public int GetMaxScore()
  {

    // Equipment is scored at fusion 0 and evolution 3 using GSValues. Pets already take the first
    // branch, so only vanity items reach the second, which uses current totals.
    double Score = 0;
    if(this.IsEquipment())
    {
      EquipAttList attList = this.GetEquipAttListMaxTotalValue();

      foreach(EquipAttributes att in attList._list)
      {        
        Score += GetAttributeScore(att.HitParames, att.GSValues);
      }
    }
    else if(IsVanityOrPet())
    {
      EquipAttList attList = this.GetEquipAttListTotalValue();
      foreach(EquipAttributes att in attList._list)
      {        
        Score += GetAttributeScore(att.HitParames, att.GSValues);
      }
    }

    return (int)Score;
  }
  // on 2014.6.13 计算宝珠评分
  // "+220"
  public string GetRuneScoreString()
  {
    string validInfo = string.Empty;
    int runeScore = (int)GetRuneScore();
    if(runeScore > 0)
    {
      // Shown in orange as "(+220)"-style text only when the truncated rune score is positive.
      validInfo = "[FFA000]" + "(+" +runeScore.ToString()+")" + "[-]";
    }

    return validInfo;
  }

  public double GetScoreByVybor()
  {
    return GetScoreByVybor(true);
  }

  public int GetScore()
  {
    return GetScore(true);
  }

  /// <summary>
  /// Runes and medallions are not equipment, vanity or pets, so GetScore(true) gives 0 for them and
  /// the score comes from their own data. Example: a fire-damage rune whose attribute scores 50
  /// yields 50 + 304 = 354.
  /// </summary>
  public int GetCompareScore()
  {
    int score = GetScore(true);

    if (IsRune())
    {
      RuneData rd = ItemRuneData;
      score += (int)GetAttributeScore(rd._attributeType, rd._attributeValue);
      switch(rd._attributeType)
      {
      case EW_HIT_PARAMS.FIRE_DAMAGE:
        score += 304;
        break;
      case EW_HIT_PARAMS.ICE_DAMAGE:
        score += 303;
        break;
      case EW_HIT_PARAMS.THUNDER_DAMAGE:
        score += 302;
        break;
      case EW_HIT_PARAMS.POISON_DAMAGE:
        score += 301;
        break;
      case EW_HIT_PARAMS.FIRE_RESIST:
        score += 4;
        break;
      case EW_HIT_PARAMS.ICE_RESIST:
        score += 3;
        break;
      case EW_HIT_PARAMS.THUNDER_RESIST:
        score += 2;
        break;
      case EW_HIT_PARAMS.POISON_RESIST:
        score += 1;
        break;
      }
    }

    if (IsMedallion())
    {
        MedallionData md = ItemMedallionData;
        score += (int)GetAttributeScore(md._attributeType, md._attributeValue);
    }

    return score;
  }

  /// <summary>
  /// Same sum as GetScore(bool) but truncated without the small offset, so 219.99999 gives 219 here
  /// and 220 there.
  /// </summary>
  public int GetScoreByVybor(bool addRuneScore)
  {
    double Score = 0;
    if(this.IsEquipment() || IsVanityOrPet())
    {
      EquipAttList attList = GetEquipAttListTotalValue();
      foreach(EquipAttributes att in attList._list)
      {        
        double score = GetAttributeScore(att.HitParames, att.GSValues);
        Score += score;
      }

      // on 2014.6.13 加入宝珠评分计算
      if(addRuneScore)
        Score += GetRuneScore();
    }
    return (int)Score;
  }

  public int GetScore(bool addRuneScore)
  {
    double Score = 0;
    if(this.IsEquipment() || IsVanityOrPet())
    {
      EquipAttList attList = GetEquipAttListTotalValue();
      foreach(EquipAttributes att in attList._list)
      {        
        Score += GetAttributeScore(att.HitParames, att.GSValues);
      }

      // on 2014.6.13 加入宝珠评分计算
      if(addRuneScore)
        Score += GetRuneScore();
    }
    return (int)(Score + 0.0001f);// 防止浮点发生misscalculation的可能
  }

  public int GetScValue()
  {
    // Sale value is loot score times sell factor times amount, rounded; e.g. 10 × 0.5 × 3 = 15.
    return Mathf.RoundToInt(
      this.ItemData._lootScore * this.ItemData._sellFactor * (int)_amount);
  }


  public Texture2D GetTexture()
  {
    int roleID = PlayerInfoManager.Singleton.AccountProfile._curRole;
    // The icon path depends on the current role, so the same item can load different textures per
    // role.
    return Zenmetor.AssetBundles.AssetBundles.Load(ItemData.GetIconPath(roleID)) as Texture2D;
  }

  /// <summary>
  /// _amount is stored decrypted and _isNew as 1 or 0, which LoadFromJson expects.
  /// </summary>
  public void SaveToJson(Hashtable saveObject)
  {
    // Save myself
    saveObject["_inventoryPos"] = _inventoryPos;
    saveObject["_itemDataId"] = _itemDataId;
    saveObject["_amount"] = _amount.Get();
    saveObject["_isNew"] = _isNew ? 1 : 0;
    saveObject["_fusionLevel"] = _fusionLevel;
    saveObject["_evolutionLevel"] = _evolutionLevel;
    saveObject["_fusionXp"] = _fusionXp;
    saveObject["_socketState"] = _socketState;
    saveObject["_runeItemId"] = _runeItemId;

    if(_equipAttList != null)
    {
      Hashtable equipAtt = new Hashtable();
      _equipAttList.SaveToJson(equipAtt);
      saveObject["_equipAttList"] = equipAtt;
    }
  }

  public void LoadFromJson(Hashtable saveObject)
  {
    // Numbers are unboxed as double first, matching a parser that yields doubles; a missing
    // required key makes the cast throw.
    _inventoryPos = (int)(double)saveObject["_inventoryPos"];
    _itemDataId = (string)saveObject["_itemDataId"];
    _amount = (int)(double)saveObject["_amount"];
    _isNew = (int)(double)saveObject["_isNew"] == 1;
    _fusionLevel = (int)(double)saveObject["_fusionLevel"];
    _evolutionLevel = (int)(double)saveObject["_evolutionLevel"];
    _fusionXp = (int)(double)saveObject["_fusionXp"];
    if(saveObject["_equipAttList"] != null)
    {
      _equipAttList.LoadFromJson((Hashtable)saveObject["_equipAttList"]);
    }

    // The socket keys are optional; when they are absent the fields keep their current values.
    if (saveObject["_socketState"] != null)
    {
      _socketState = (int)(double)saveObject["_socketState"];
    }

    if (saveObject["_runeItemId"] != null)
    {
      _runeItemId = (string)saveObject["_runeItemId"];
    }
  }

  /// <summary>
  /// Unequipped items always return false. Each named public field is read by reflection and
  /// compared with the table entry, stopping at the first mismatch before checking the attribute
  /// list.
  /// </summary>
  public bool CheckWithJson(Hashtable ht)
  {
    if(!IsEquiped()) // 只有装备穿戴上的物品检查
      return false;
    
    bool checkStatus = true;
    Type myType = this.GetType();
    string[] stringCheckGroup = new string[]{
      "_inventoryPos","_itemDataId","_amount","_isNew",
      "_fusionLevel","_evolutionLevel","_fusionXp"
    };
    foreach(string name in stringCheckGroup)
    {
      // GetField finds public instance fields only, so every name in the array must stay public.
      FieldInfo info = myType.GetField(name);

      if(info.FieldType == typeof(int))
      {
        checkStatus = ((int)info.GetValue(this) == (int)(double)ht[name]);
      }
      else if(info.FieldType == typeof(Encrypted<int>))
      {
        checkStatus = (((Encrypted<int>)info.GetValue(this)).Get() == (int)(double)ht[name]);
      }
      else if(info.FieldType == typeof(string))
      {
        checkStatus = (info.GetValue(this).ToString() == ht[name].ToString());
      }
      if(!checkStatus)
      {
        return false;
      }
    }
        
    // 递归custom类型检查
    return _equipAttList.CheckWithJson((Hashtable)ht["_equipAttList"]);
  }

  // 镶嵌宝珠:右侧级别1数据显示
  public List<string> GetAttributesForInsertRune_1()
  {
    return GetAttributesForEvolution_1();
  }

  // 镶嵌宝珠:右侧级别2数据显示
  public List<string> GetAttributesForInsertRune_2(RuneData rd)
  {
    // Previews the current totals followed by the candidate rune's line, whatever is socketed now.
    List<string> retList = new List<string>();
    EquipAttList attList = this.GetEquipAttListTotalValue();
    foreach(EquipAttributes att in attList._list)
    {  
      string attName = DataManager.Instance.GetAttriubteName(att.HitParames);
      string validaAttValue = GetAttributeValueString(att.HitParames, att.HitValues);
      string lastString = string.Format("[ffffff]{0} [DFC4AF]{1}", validaAttValue, attName);
      retList.Add(lastString);
    }
    
    AddRuneAttributeString(retList, rd);

    return retList;
  }

}

#endregion
