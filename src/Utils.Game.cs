/*
 * The shared helpers that read the game's state: the player's role and the live-ops books.
 */
using System.Collections;
using UnityEngine;

public partial class Utils
{
    /// <summary>
    /// Ids given per role as "mage,warrior,monk" resolve to the given role's entry (by default the
    /// current role's); the result is the localized text.
    /// </summary>
    public static string GetRoleDependentString(string ids, int role = -1)
    {
        if (string.IsNullOrEmpty(ids))
        {
            return string.Empty;
        }
        string[] parts = ids.Split(',');
        string key = parts[0];
        if (parts.Length > 1)
        {
            if (role < 0)
            {
                role = PlayerInfoManager.Singleton.AccountProfile._curRole;
            }
            key = parts[Mathf.Clamp(role, 0, parts.Length - 1)];
        }
        return Localization.instance.Get(key.Trim());
    }

    public static ArrayList GetLiveOpesDataStep1(string bookName)
    {
        ArrayList rows = LiveOpsManager.instance.GetLiveOpsData(bookName);
        return rows != null ? rows : new ArrayList();
    }

    public static void GetLiveOpesData<T>(string bookName, IList newList, IList oldList,
        GetObjectKeyDelegate objectKey = null, GetKeyColumnDelegate keyColumn = null, RowFilterDelegate rowFilter = null, FillSubListDelegate fillSubList = null) where T : new()
    {
        GetLiveOpesData<T>(GetLiveOpesDataStep1(bookName), newList, oldList, objectKey, keyColumn, rowFilter, fillSubList);
    }
}
