/*
 * Runs the game's server operations one at a time. A caller registers the op (a parameterless
 * sender); the op runs once Gluon is connected and stays pending until its reply handler calls
 * SendACK with the same delegate. A failed ACK offers the player a retry of that op. Ops
 * registered as blocking keep a waiting box up while they are pending.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConnectManager : MonoBehaviour, IRestartable
{
    public delegate void sourceAPIDelegate();

    class PendingOp
    {
        public sourceAPIDelegate _op;
        public bool _block;
        public bool _sent;
    }

    private List<PendingOp> _queue = new List<PendingOp>();
    private GameObject _waitingBox;

    private static ConnectManager _instance = null;
    public static ConnectManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        RestartManager.Instance.RegisterRestartable(this);
    }

    public void Restart()
    {
        _instance = null;
    }

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// An op already waiting is not queued twice; a blocking registration makes it blocking.
    /// </summary>
    public void RegisterHandler(sourceAPIDelegate op, bool block = false)
    {
        PendingOp pending = Find(op);
        if (pending == null)
        {
            pending = new PendingOp();
            pending._op = op;
            _queue.Add(pending);
        }
        pending._block |= block;
        RunNext();
    }

    public void SendACK(sourceAPIDelegate op, bool ok = true, string code = "", string errorType = "", string description = "")
    {
        PendingOp pending = Find(op);
        if (pending == null)
        {
            return;
        }

        if (ok)
        {
            _queue.Remove(pending);
        }
        else
        {
            // The op stays at its place; the player's OK sends it again.
            Debug.LogWarning("ConnectManager: " + op.Method.Name + " failed " + code + " " + errorType + " " + description);
            UIMessageBoxManager.Instance.ShowMessageBox(code + ":" + Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_RETRY"), null, MB_TYPE.MB_OK,
                delegate(ID_BUTTON buttonID) { pending._sent = false; RunNext(); });
        }
        UpdateWaitingBox();
        RunNext();
    }

    void Update()
    {
        RunNext();
    }

    private PendingOp Find(sourceAPIDelegate op)
    {
        return _queue.Find(delegate(PendingOp p) { return p._op == op; });
    }

    private void RunNext()
    {
        UpdateWaitingBox();
        if (_queue.Count == 0 || _queue[0]._sent)
        {
            return;
        }
        if (GluonManager.Instance == null || !GluonManager.Instance.gluonConnected)
        {
            return;
        }
        _queue[0]._sent = true;
        _queue[0]._op();
    }

    private void UpdateWaitingBox()
    {
        bool blocking = _queue.Exists(delegate(PendingOp p) { return p._block; });
        if (blocking && _waitingBox == null && UIMessageBoxManager.Instance != null)
        {
            _waitingBox = UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_WAIT"), string.Empty, MB_TYPE.MB_WAITING, null);
        }
        else if (!blocking && _waitingBox != null)
        {
            UIMessageBoxManager.Instance.CloseMessageBox(_waitingBox);
            _waitingBox = null;
        }
    }
}
