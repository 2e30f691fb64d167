/*
 * Serializable record for one purchasable gift: its id, unlock level and tutorial names, two
 * prices and a time limit.
 */
using System;

[Serializable]
public class GiftData
{
    public string _id = "gift1";
    public string _finishLevelName = "village2";
    public string _finishTutorial = "evolution_70";
    public int _priceHc;
    public int _priceSc;
    public int _limitTime_day;
    public int _limitTime_hour;
    public int _limitTime_minute = 1;
    public string _textureNamePrefix;
}
