/*
 * Holds one guild member's id, name, attribute table, three-slot level and score arrays, score
 * total, online flag, last login and an int named _allVp.
 */
using System.Collections;

public class GuildMember
{
    public string _id;
    public string _name;
    public Hashtable _attrs;
    public int[] _levels;
    public int[] _gs;
    public int _totalGS;
    public bool _isOnline;
    public int _allVp;
    public string _lastLoginTime;

    public GuildMember(string id, string name)
    {
        this._id = id;
        this._name = name;
        // The friends screen reads "role" from this table and casts it to int.
        this._attrs = new Hashtable();
        this._levels = new int[3];
        this._gs = new int[3];
    }
}
