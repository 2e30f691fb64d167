/*
 * One custom game server operation: its message type and op, the request's fields, and after the
 * reply the decoded reply table. OPID tells apart replies of the same op.
 */
using System.Collections;

public interface CGSCallback
{
    void OnCGSSuccess(CGSMessage msg);
    void OnCGSError(CGSMessage msg);
    void OnCGSLogicError(string opType, int errorCode);
}

public class CGSMessage
{
    private static int _nextId = 0;

    private GluonCGSManager.CGSMessageType _type;
    private GluonCGSManager.CGSMessageOP _op;
    private Hashtable _request;
    private Hashtable _table = new Hashtable();
    private string _opId;

    public CGSMessage(GluonCGSManager.CGSMessageType type, GluonCGSManager.CGSMessageOP op, object request)
    {
        _type = type;
        _op = op;
        _request = request as Hashtable;
        _opId = (++_nextId).ToString();
    }

    public string OP { get { return _op.ToString(); } }
    public string OPID { get { return _opId; } }
    public Hashtable Table { get { return _table; } }

    /// <summary>
    /// The request as the server reads it: messageType, op_type and the request's fields.
    /// </summary>
    public string encode()
    {
        Hashtable message = new Hashtable();
        if (_request != null)
        {
            foreach (DictionaryEntry entry in _request)
            {
                message[entry.Key] = entry.Value;
            }
        }
        message["messageType"] = _type.ToString();
        message["op_type"] = _op.ToString();
        return Zenmetor.Utils.EW3Json.jsonEncode(message);
    }

    public void decode(string payload)
    {
        Hashtable table = Zenmetor.Utils.EW3Json.jsonDecode(payload) as Hashtable;
        _table = table != null ? table : new Hashtable();
    }

    public object getValue(string key)
    {
        return _table[key];
    }
}
