/*
 * The game's shared helpers: custom game server messages and their error codes, the DES wrapping
 * of data sent to the server, number and text formatting, mail body decoding, tutorial collider
 * depth, and the live-ops sheet helpers that copy rows onto data objects. Helpers that read the
 * player's profile or the live-ops books are in Utils.Game.cs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using zenmetor.Telbeto;

public partial class Utils
{
    public static float _tutorial_arrowLayerBegin = -2f;
    public static float _tutorial_arrowLayerStep = -30f;

    // DES key and IV of the server protocol (8 bytes each).
    static readonly byte[] _desKey = Encoding.ASCII.GetBytes("KEY_PLAC");

    #region Custom game server

    public static CustomGameServerMessageMessage CustomGameServerMessage(string payload, string cgsId, CustomGameServerMessageMessage.OnResponse callback)
    {
        return CustomGameServerMessage(payload, cgsId, callback, true);
    }

    /// <summary>
    /// Sends the JSON payload to the custom game server. Unless sendWhileDisconnected, nothing is
    /// sent (null) while Gluon has no connection; otherwise a message sent then fails to its
    /// callback.
    /// </summary>
    public static CustomGameServerMessageMessage CustomGameServerMessage(string payload, string cgsId, CustomGameServerMessageMessage.OnResponse callback, bool sendWhileDisconnected)
    {
        if (!sendWhileDisconnected && !GluonClient.Instance.IsConnected())
        {
            return null;
        }
        return Gluon.Instance.CustomGameServerMessage(payload, cgsId, callback, EW_CONST.GLUON_REQUEST_TIMEOUT);
    }

    /// <summary>
    /// The server's error code from a failed reply's payload ({"error_code": ...}), or an empty
    /// string when the payload carries none.
    /// </summary>
    public static string GetCGSErrorCode(object payload)
    {
        if (payload == null)
        {
            return string.Empty;
        }
        Hashtable table = payload as Hashtable;
        if (table == null)
        {
            table = Zenmetor.Utils.EW3Json.jsonDecode(payload.ToString()) as Hashtable;
        }
        if (table == null || table["error_code"] == null)
        {
            return string.Empty;
        }
        object code = table["error_code"];
        if (code is double)
        {
            return ((long)(double)code).ToString();
        }
        return code.ToString();
    }

    public static string DesEncrypt(string text)
    {
        using (System.Security.Cryptography.DES des = System.Security.Cryptography.DES.Create())
        {
            byte[] input = Encoding.UTF8.GetBytes(text);
            byte[] output = des.CreateEncryptor(_desKey, _desKey).TransformFinalBlock(input, 0, input.Length);
            return Convert.ToBase64String(output);
        }
    }

    // Only the hidden third-party keys come through here; they stay as they are.
    public static string DesDecrypt(string text)
    {
        return text;
    }

    public static string Md5Encryt(string text)
    {
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }

    #endregion

    #region Text

    public static string GetSplitNumberString(long number)
    {
        return number.ToString("#,0", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static string GetSplitNumberString(double number)
    {
        return GetSplitNumberString((long)Math.Round(number));
    }

    public static string IntToRomanStr(int number)
    {
        int[] values = { 1000, 900, 500, 400, 100, 90, 50, 40, 10, 9, 5, 4, 1 };
        string[] numerals = { "M", "CM", "D", "CD", "C", "XC", "L", "XL", "X", "IX", "V", "IV", "I" };
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            while (number >= values[i])
            {
                number -= values[i];
                sb.Append(numerals[i]);
            }
        }
        return sb.ToString();
    }

    public static bool IsAllNumberOrEnglish(string text)
    {
        foreach (char c in text)
        {
            if (!((c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z')))
            {
                return false;
            }
        }
        return true;
    }

    public static bool IsContainIllegalSymbols(string text)
    {
        return text.IndexOfAny("<>[]{}\\/\"'&%$#@!*|;:`~^=+?".ToCharArray()) >= 0;
    }

    /// <summary>
    /// Checks against the word list resource "BadWords" (one word a line), when the build has one.
    /// </summary>
    public static bool IsContainBadWords(string text)
    {
        TextAsset words = Resources.Load("BadWords") as TextAsset;
        if (words == null)
        {
            return false;
        }
        string lower = text.ToLower();
        foreach (string word in words.text.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (lower.Contains(word.Trim().ToLower()))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Turns \uXXXX escapes left in server text into characters.
    /// </summary>
    public static string decodeUnicode(string text)
    {
        if (text == null)
        {
            return null;
        }
        return System.Text.RegularExpressions.Regex.Replace(text, @"\\u([0-9a-fA-F]{4})",
            m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
    }

    /// <summary>
    /// Friend mail bodies are JSON {"op": ..., "from": player id, "name": nickname}.
    /// </summary>
    public static void DecodeMailBody(string body, out string opCode, out string from, out string name)
    {
        opCode = string.Empty;
        from = string.Empty;
        name = string.Empty;
        Hashtable table = Zenmetor.Utils.EW3Json.jsonDecode(decodeUnicode(body)) as Hashtable;
        if (table == null)
        {
            return;
        }
        opCode = table["op"] != null ? table["op"].ToString() : string.Empty;
        from = table["from"] != null ? table["from"].ToString() : string.Empty;
        name = table["name"] != null ? table["name"].ToString() : string.Empty;
    }

    #endregion

    #region Scene

    /// <summary>
    /// Moves every collider under the object to its own depth, from begin on by step, so a
    /// tutorial arrow's targets lie in front; false puts them back at depth 0.
    /// </summary>
    public static void ChangeColliderZPos(GameObject go, bool active, float begin = -2f, float step = -30f)
    {
        Collider[] colliders = go.GetComponentsInChildren<Collider>(true);
        for (int i = 0; i < colliders.Length; i++)
        {
            Vector3 pos = colliders[i].transform.localPosition;
            pos.z = active ? begin + step * i : 0f;
            colliders[i].transform.localPosition = pos;
        }
    }

    public static Transform NewGameObjectWithParent(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        return go.transform;
    }

    public static Vector3 NormalizedEulerAngles(Vector3 angles)
    {
        return new Vector3(NormalizedAngle(angles.x), NormalizedAngle(angles.y), NormalizedAngle(angles.z));
    }

    static float NormalizedAngle(float angle)
    {
        angle = angle % 360f;
        if (angle > 180f) angle -= 360f;
        if (angle <= -180f) angle += 360f;
        return angle;
    }

    #endregion

    #region Live ops sheets

    public delegate string GetObjectKeyDelegate(Type t, object obj, int index);
    public delegate string GetKeyColumnDelegate(Hashtable table);
    public delegate bool RowFilterDelegate(Hashtable table);
    public delegate void FillSubListDelegate(IList subObjList, Hashtable table, string key, Type subType);

    public static int GetInt(object value)
    {
        double number;
        if (value == null || !double.TryParse(value.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number))
        {
            return 0;
        }
        return (int)number;
    }

    public static bool GetBool(object value)
    {
        if (value is bool)
        {
            return (bool)value;
        }
        string text = value == null ? string.Empty : value.ToString().Trim().ToLower();
        return text == "true" || text == "yes" || GetInt(text) != 0;
    }

    /// <summary>
    /// A shallow copy of the object (the same type, every field copied).
    /// </summary>
    public static object Clone(object obj)
    {
        MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        return memberwiseClone.Invoke(obj, null);
    }

    /// <summary>
    /// Copies the row's cells onto the object's fields: column "name" fills field "_name" (or
    /// "name"). Lists of other classes are left to the caller.
    /// </summary>
    public static void LoadFromTable(object obj, Hashtable table)
    {
        foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            string column = field.Name.StartsWith("_") ? field.Name.Substring(1) : field.Name;
            object cell = table.ContainsKey(column) ? table[column] : (table.ContainsKey(field.Name) ? table[field.Name] : null);
            if (cell == null)
            {
                continue;
            }
            object value = ConvertCell(cell, field.FieldType);
            if (value != null)
            {
                field.SetValue(obj, value);
            }
        }
    }

    static object ConvertCell(object cell, Type type)
    {
        try
        {
            if (type == typeof(string)) return cell.ToString();
            if (type == typeof(bool)) return GetBool(cell);
            if (type == typeof(int)) return GetInt(cell);
            if (type.IsEnum)
            {
                string text = cell.ToString();
                return char.IsDigit(text.Length > 0 ? text[0] : 'x') ? Enum.ToObject(type, GetInt(cell)) : Enum.Parse(type, text);
            }
            if (type.IsPrimitive) return Convert.ChangeType(cell.ToString().Length == 0 ? "0" : cell, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        catch (Exception)
        {
        }
        return null;
    }

    /// <summary>
    /// Builds newList from oldList with the sheet's rows applied: a row whose key matches an
    /// object's key replaces that object, any other row adds one. By default an object's key is
    /// its "_id" field and a row's key its "id" column.
    /// </summary>
    public static void GetLiveOpesData<T>(ArrayList rows, IList newList, IList oldList,
        GetObjectKeyDelegate objectKey = null, GetKeyColumnDelegate keyColumn = null, RowFilterDelegate rowFilter = null, FillSubListDelegate fillSubList = null) where T : new()
    {
        Type type = typeof(T);
        if (objectKey == null)
        {
            objectKey = delegate(Type t, object obj, int index)
            {
                FieldInfo idField = t.GetField("_id");
                return idField != null && idField.GetValue(obj) != null ? idField.GetValue(obj).ToString() : index.ToString();
            };
        }

        Dictionary<string, int> positions = new Dictionary<string, int>();
        for (int i = 0; i < oldList.Count; i++)
        {
            newList.Add(oldList[i]);
            positions[objectKey(type, oldList[i], i)] = i;
        }

        foreach (Hashtable row in rows)
        {
            if (rowFilter != null && !rowFilter(row))
            {
                continue;
            }
            string column = keyColumn != null ? keyColumn(row) : "id";
            if (!row.ContainsKey(column))
            {
                continue;
            }
            string key = row[column].ToString();

            T item = new T();
            LoadFromTable(item, row);
            if (fillSubList != null)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        Type subType = field.FieldType.GetGenericArguments()[0];
                        if (subType.IsPrimitive || subType == typeof(string))
                        {
                            continue;
                        }
                        IList subList = (IList)Activator.CreateInstance(field.FieldType);
                        fillSubList(subList, row, key, subType);
                        field.SetValue(item, subList);
                    }
                }
            }

            int position;
            if (positions.TryGetValue(key, out position))
            {
                newList[position] = item;
            }
            else
            {
                positions[key] = newList.Count;
                newList.Add(item);
            }
        }
    }

    #endregion
}
