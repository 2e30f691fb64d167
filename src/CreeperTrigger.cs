/*
 * Spawns a creeper model from an asset bundle under this trigger and moves it along one of several
 * paths when something enters the trigger or on a timer. Start creates the model and calls
 * Restart, which picks the path set and first path and sets HIDE or IDLE. OnTriggerEnter or
 * runLooped arms HandleAutoRun, which switches to RUN after a delay. Update then advances the path
 * parameter _t from 0 to 1, picks the next path and rests in IDLE_2 or HIDE. _state, _t, _delay
 * and _curPathIndex are shared between these calls.
 */
using UnityEngine;
using System;

public class CreeperTrigger : MonoBehaviour
{
    /// <summary>
    /// How AssignNewCurPath chooses paths: IN_ORDER cycles from index 0, RANDOM picks a fresh
    /// random index every time, and FIRST_RANDOM starts at a random index and cycles from there.
    /// </summary>
    public enum PLAY_SEQ
    {
        IN_ORDER,
        RANDOM,
        FIRST_RANDOM
    }

    public enum CREEP_STATE
    {
        HIDE,
        IDLE,
        IDLE_2,
        RUN
    }

    const string ANIM_NAME_IDLE_DEFAULT = "idle";
    const string ANIM_NAME_RUN_DEFAULT = "run";
    /// <summary>
    /// {0} is replaced by the chosen prefab name to form the asset path.
    /// </summary>
    const string CREEPERS_PATH = "Assets/Creepers/{0}.prefab";

    public string prefabName;
    public string[] prefabNames;
    public bool runLooped;
	public bool autoRun;
	public bool hideAtStart;
    public bool showIdle2AfterRun;
	public float runStartDelay;
	public float runInterval;
	public string[] idleAnimations;
    public string[] idle2Animations;
	public RALNOFENCreeperPath[] pathes;
    public CreeperTrigger[] chainTriggers;

    public float instanceScale = 1f;
    public float animSpeed = 1f;
    public PLAY_SEQ switchPathType = PLAY_SEQ.RANDOM;
    /// <summary>
    /// Path parameter from 0 (path start) to 1 (path end) during RUN; every state change resets it
    /// to 0.
    /// </summary>
    private float _t = 0f;
    private Transform _tr;
    private Animation _anim = null;
    private RALNOFENCreeperPath[] _pathes;
    private int _curPathIndex;
    private CREEP_STATE _state = CREEP_STATE.IDLE;
    /// <summary>
    /// Seconds left before HandleAutoRun starts a run; Restart sets it to runStartDelay and each
    /// finished run sets it to runInterval.
    /// </summary>
    private float _delay = 0f;
    /// <summary>
    /// Per-run copy of autoRun; OnTriggerEnter sets it again and starting a run clears it, so one
    /// entry gives one run.
    /// </summary>
    private bool _autoRun = false;
    /// <summary>
    /// Cached run AnimationState whose speed Update matches to the path speed.
    /// </summary>
    private AnimationState _asRun;
    private Collider _collider;

    private Color COLOR = new Color(1f, 0.5f, 0.5f, 0.5f);
    private Color COLOR_FRAME = new Color(1f, 0.5f, 0.5f, 0.8f);

    /// <summary>
    /// Valid only when _pathes has at least one entry and _curPathIndex is in range.
    /// </summary>
    private RALNOFENCreeperPath curPath
    {
        get
        {
            return _pathes[_curPathIndex];
        }
    }

	void Awake()
	{
        int deviceLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
        // Below device level 2 the trigger and its children are removed before Start, so no
        // creeper is loaded.
        if (deviceLevel < 2)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        if (chainTriggers != null && chainTriggers.Length > 0)
        {
            // The int upper bound is exclusive, so the index covers every chain trigger plus one
            // extra value meaning this trigger. With 2 chain triggers, 0 or 1 keeps that chain
            // trigger and hides this one, while 2 hides both chain triggers and keeps this one.
            int randomIndex = UnityEngine.Random.Range(0, chainTriggers.Length + 1);
            for (int i = 0; i < chainTriggers.Length; ++i)
            {
                if (i != randomIndex)
                {
                    chainTriggers[i].gameObject.SetActive(false);
                }
            }

            if (randomIndex != chainTriggers.Length)
            {
                this.gameObject.SetActive(false);
            }
        }
	}

	void Start()
	{
        // Null means no prefab name or a failed load; the trigger then removes itself, since
        // SetState needs _tr and _anim.
        GameObject creeper = CreateCreeper();
        if (creeper == null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        // Parenting under the trigger makes the creeper move, hide and be destroyed with it.
        creeper.transform.parent = transform;
        _tr = creeper.transform;
		_anim = _tr.GetComponent<Animation>();
        _asRun = _anim[ANIM_NAME_RUN_DEFAULT];
        _collider = transform.GetComponent<Collider>();

        Restart();
	}

    public GameObject CreateCreeper()
    {
        // A non-empty prefabNames wins and one entry is chosen at random; otherwise the single
        // prefabName is used.
        string name = (prefabNames == null || prefabNames.Length == 0)? prefabName : prefabNames[UnityEngine.Random.Range(0, prefabNames.Length)];
        GameObject result = null;
        if (!string.IsNullOrEmpty(name))
        {
            string path = string.Format(CREEPERS_PATH, name);

            GameObject go = Zenmetor.AssetBundles.AssetBundles.Load(path) as GameObject;
            if (go != null)
            {
                result = Instantiate(go) as GameObject;
                // Multiplies the prefab's own scale rather than replacing it.
                result.transform.localScale *= instanceScale;
            }
        }
        return result;
    }

	public void Restart()
	{
        // OnTriggerEnter disables the collider; re-enabling it here lets the trigger fire again
        // after a restart.
        if (_collider != null)
        {
            _collider.enabled = true;
        }

        // An empty pathes array falls back to the RALNOFENCreeperPath components on children.
        // AssignNewCurPath then needs at least one path, or curPath indexes out of range.
        if (pathes == null || pathes.Length == 0)
        {
            _pathes = transform.GetComponentsInChildren<RALNOFENCreeperPath>();
        } else
        {
            _pathes = pathes;
        }

        // The start delay applies only before the first run; later runs wait runInterval.
        _delay = runStartDelay;
        _autoRun = autoRun;

        AssignNewCurPath(true);

        if (hideAtStart)
        {
            SetState(CREEP_STATE.HIDE);
        } else
        {
            SetState(CREEP_STATE.IDLE);
        }
	}

    void PutOnCurPath(Transform tr, float t)
    {
        // Without paths the creeper stays at the trigger's own position.
        if (_pathes == null || _pathes.Length == 0)
        {
            tr.position = transform.position;
        }
        else
        {
            curPath.PutOnPath(tr, t);
        }
    }

    Vector3 GetCurPathRotation()
    {
        if (_pathes == null || _pathes.Length == 0)
        {
            return transform.eulerAngles;
        } else
        {
            return curPath.startRotation;
        }
    }

    void SetState(CREEP_STATE state)
    {
        _state = state;
        // Each state restarts the path parameter at 0, so RUN always begins at the path start.
        _t = 0f;
        switch (_state)
        {
            case CREEP_STATE.HIDE:
                {
                    _tr.gameObject.SetActive(false);
                    break;
                }
            case CREEP_STATE.IDLE:
                {
                    _tr.gameObject.SetActive(true);
                    if (idleAnimations == null || idleAnimations.Length == 0)
                    {
                        _anim.Play(ANIM_NAME_IDLE_DEFAULT);
                    }
                    else
                    {
                        int randomIndex = UnityEngine.Random.Range(0, idleAnimations.Length);
                        _anim.Play(idleAnimations[randomIndex]);
                        // A random start point in the clip keeps several idle creepers from
                        // animating in step.
                        _anim[idleAnimations[randomIndex]].normalizedTime = UnityEngine.Random.value;
                    }
                    // IDLE places the creeper at the path start with the path's start rotation,
                    // while HIDE only deactivates the model.
                    PutOnCurPath(_tr, 0f);
                    _tr.eulerAngles = GetCurPathRotation();
                    break;
                }
            case CREEP_STATE.IDLE_2:
                {
                    _tr.gameObject.SetActive(true);
                    if (idle2Animations == null || idle2Animations.Length == 0)
                    {
                        _anim.Play(ANIM_NAME_IDLE_DEFAULT);
                    }
                    else
                    {
                        int randomIndex = UnityEngine.Random.Range(0, idle2Animations.Length);
                        _anim.Play(idle2Animations[randomIndex]);
                    }
                    // IDLE_2 places it at the path end and keeps the heading it had at the end of
                    // the run.
                    PutOnCurPath(_tr, 1f);
                    break;
                }
            case CREEP_STATE.RUN:
                {
                    _tr.gameObject.SetActive(true);
                    // RUN only starts the clip; Update moves the creeper.
                    _anim.Play(ANIM_NAME_RUN_DEFAULT);
                    break;
                }
        }
    }

    void HandleAutoRun()
    {
        // A trigger entry (through _autoRun) or runLooped counts the delay down; with runLooped
        // the creeper runs again every runInterval while in HIDE or IDLE.
        if (_autoRun || runLooped)
        {
            _delay -= Time.deltaTime;
            if (_delay <= 0f)
            {
                _autoRun = false;
                SetState(CREEP_STATE.RUN);
            }
        }
    }

    void Update()
    {
        // IDLE_2 has no case, so after a run that ends there the creeper rests at the path end
        // until Restart is called.
        switch (_state)
        {
            case CREEP_STATE.HIDE:
                {
                    HandleAutoRun();
                    break;
                }
            case CREEP_STATE.IDLE:
                {
                    HandleAutoRun();
                    break;
                }
            case CREEP_STATE.RUN:
                {
                    float prevT = _t;
                    Vector3 prevPosition = _tr.position;
                    // Places the creeper at the previous frame's parameter, then faces it along
                    // the step just taken.
                    PutOnCurPath(_tr, prevT);
                    _tr.forward = _tr.position - prevPosition;

                    float speed = curPath.GetPathSpeed(prevT);
                    float distance = curPath.GetPathDistance(prevT);
                    // Keeps the division below from dividing by zero.
                    if (distance == 0f)
                    {
                        distance = float.Epsilon;
                    }
                    // Dividing by the path distance turns world speed into a change of the 0..1
                    // parameter. Example: speedScale 1, speed 4, distance 20 and deltaTime 0.05
                    // add 0.01 to _t, so the run lasts about 5 seconds.
                    _t += Time.deltaTime * curPath.speedScale * speed / distance;
                    float animSpeed2 = animSpeed * curPath.speedScale * speed;
                    // The run animation plays faster on faster path sections.
                    _asRun.speed = animSpeed2;
                    if (_t > 1f) {
                        _delay = runInterval;
                        // The next path is chosen now, so the IDLE_2 position and the next run
                        // both use it.
                        AssignNewCurPath(false);
                        if (showIdle2AfterRun)
                        {
                            SetState(CREEP_STATE.IDLE_2);
                        } else
                        {
                            SetState(CREEP_STATE.HIDE);
                        }
                    }
                    break;
                }
        }
    }

    void AssignNewCurPath(bool firstAssign)
    {
        _t = 0f;
        if (switchPathType == PLAY_SEQ.RANDOM || (switchPathType == PLAY_SEQ.FIRST_RANDOM && firstAssign))
        {
            // Range with ints excludes the upper bound, giving 0 to Length-1.
            _curPathIndex = UnityEngine.Random.Range(0, _pathes.Length);
        } else
        {
            if (firstAssign)
            {
                _curPathIndex = 0;   
            } else
            {
                // IN_ORDER, and FIRST_RANDOM after its first pick, step to the next index; with 3
                // paths, index 2 wraps to 0.
                ++_curPathIndex;
            }

            if (_curPathIndex >= _pathes.Length)
            {
                _curPathIndex = 0;
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {   
        // Ignored while running or resting in IDLE_2; disabling the collider keeps further entries
        // from re-arming until Restart.
        if (_state == CREEP_STATE.IDLE || _state == CREEP_STATE.HIDE)
        {
            _autoRun = true;
            if (_collider != null)
            {
                _collider.enabled = false;
            }
        }
    }

    void OnDrawGizmosSelected()
    {
        // Draws the trigger box in its local space only when a BoxCollider is attached.
        BoxCollider box = transform.GetComponent<BoxCollider>();
        if (box != null)
        {
            Gizmos.matrix = transform.localToWorldMatrix;
            Gizmos.color = COLOR;
            Gizmos.DrawCube(Vector3.zero, box.size);
            Gizmos.color = COLOR_FRAME;
            Gizmos.DrawWireCube(Vector3.zero, box.size);
        }
    }
}
