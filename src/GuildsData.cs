/*
 * Stores the per-level guild settings as a Unity asset and answers lookups by level: an exact
 * match, the next higher level, or the highest level. Each lookup scans the whole list without
 * assuming it is sorted, and returns null when nothing qualifies.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using UnityEngine;

[Serializable]
public class GuildLevelSetting
{
    public int guildLevel;
    public int reqContribution;
    public int maxMembers;
    public int gachaLevel;
};

public class GuildsData : ScriptableObject
{
    public List<GuildLevelSetting> guildLevelsList = new List<GuildLevelSetting>();
    
    public void Add( GuildLevelSetting gls )
    {
        guildLevelsList.Add(gls);
    }
    /// <summary>
    /// Picks the smallest guildLevel strictly above level, so with levels 1, 2 and 3 and level 2 it
    /// returns level 3; null means level is at or past the top.
    /// </summary>
    public GuildLevelSetting GetNextLevelSetting(int level)
    {
        GuildLevelSetting result = null;
        foreach (GuildLevelSetting gls in guildLevelsList)
        {
            if (gls.guildLevel > level)
            {
                if (result == null || gls.guildLevel < result.guildLevel)
                {
                    result = gls;
                }
            }
        }
        return result;
    }
    public GuildLevelSetting getSettingByLevel(int level)
    {
        foreach (GuildLevelSetting gls in guildLevelsList)
        {
            if (gls.guildLevel == level)
            {
                return gls;
            }
        }

        return null;
    }
    /// <summary>
    /// Starts from 0, so entries whose level is 0 or below are never returned.
    /// </summary>
    public GuildLevelSetting GetMaxLevelSetting()
    {
        int maxLevel = 0;
        GuildLevelSetting result = null;
        foreach (GuildLevelSetting gls in guildLevelsList)
        {
            if (gls.guildLevel > maxLevel)
            {
                maxLevel = gls.guildLevel;
                result = gls;
            }
        }
        return result;
    }
    public void ClearSets()
    {
        guildLevelsList.Clear();
    }
};
