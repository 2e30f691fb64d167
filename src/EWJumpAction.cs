/*
 * Moves an AI creature along a straight jump from its current position to a target. The target is
 * either the preset jump point farthest from the player or the player's own position. Init copies
 * the jump point positions from the trigger manager. TryToJump then works out speed and duration
 * and starts a coroutine. Each frame, the coroutine advances a position and passes it, with a 0–1
 * progress value, to the update callback, then calls the end callback once progress reaches 1.
 * StopJump halts the coroutine and drops both callbacks.
 */
using System.Collections;
using UnityEngine;

public class EWJumpAction : MonoBehaviour , EWAgent
{
	public delegate void FUNCTION_NONE();
	public delegate void FUNCTION_VECTOR3_FLOAT(ref Vector3 pos , float process);

	public enum JumpType
	{
		JUMP_AWAY,
		JUMP_CLOSE,
	};

	protected AIAgent _owner;
	protected Transform _thisTransform;
	protected bool _isInJumping;
	protected Vector3 _seekTargetPoint;
	public CubicRNSpline _path;
	public Vector3[] _targetPointList;
	public float _jumpMinSpeed;
	public float _jumpMaxSpeed;
	protected float _jumpSpeed;
	public float _jumpMinDistance;
	public float _jumpMaxDistance;

	protected JumpType _jumpType;
	public EWJumpAction.FUNCTION_NONE _onJumpEnd;
	public EWJumpAction.FUNCTION_VECTOR3_FLOAT _onJump;
	protected float _timeForJump;

	protected Vector3 _jumpDirection;
	protected Vector3 _finalDirection;

	protected Vector3 _beginPoint;

    protected float _trackTime;

	private bool _instate;

	private void Awake()
	{
		this._thisTransform = base.transform;
	}

	public void Init( EWObject owner )
	{
		this._owner = owner as AIAgent;
		this._targetPointList = new Vector3[TriggerManager.Singleton._jumpPoint.Length];
		for (int i = 0; i < TriggerManager.Singleton._jumpPoint.Length; i++)
		{
			this._targetPointList[i] = TriggerManager.Singleton._jumpPoint[i].position;
		}
		this._path = EWCPathManager.Instance.GetNewPath();
	}

	public Vector3 GetFarWayPointForward()
	{
		// Finds the jump point farthest from the creature, ignoring height. Indexing [0] and [1]
		// assumes at least two points. The direction then runs between the first two points,
		// pointing away from the winner's partner, or toward the player when the last offset
		// checked is zero.
		float dis = -1;
		int bestT = -1;
		Vector3 result = Vector3.zero;

		float tDis = 0;
		int i = 0;
		foreach (Vector3 p in this._targetPointList)
		{
			result = p - this._owner.ACOwner.ThisTransform.localPosition;
			result.y = 0;
			tDis = result.sqrMagnitude;
			if (tDis > dis)
			{
				dis = tDis;
				bestT = i;
			}
			i++;
		}

		if (result != Vector3.zero)
		{
			if (bestT == 0)
			{
				result = this._targetPointList[0] - this._targetPointList[1];
			}
			else
			{
				result = this._targetPointList[1] - this._targetPointList[0];
			}
			result.y = 0;
		}
		else
		{
			result = ObjectManager.Instance.GetMyActionController().ThisTransform.localPosition - this._owner.ACOwner.ThisTransform.localPosition;
			result.y = 0;
		}

		return result.normalized;
	}

	public void RefreshJumpInfo(JumpType jt)
	{
		float dis = -1;
		int bestT = -1;
        Vector3 playerLoc = ObjectManager.Instance.GetMyActionController().ThisTransform.localPosition;
        this._jumpType = jt;
        if (this._jumpType == JumpType.JUMP_AWAY)
        {
            Vector3 result = Vector3.zero;
            float tDis = 0;
            int i = 0;
            foreach (Vector3 p in this._targetPointList)
            {
                result = p - playerLoc;
                result.y = 0;
                tDis = result.sqrMagnitude;
                if (tDis > dis)
                {
                    dis = tDis;
                    bestT = i;
                }
                i++;
            }
            this._seekTargetPoint = this._targetPointList[bestT];
        }
        else
        {
            this._seekTargetPoint = playerLoc;
        }

		this._jumpDirection = this._seekTargetPoint - this._owner.ACOwner.ThisTransform.localPosition;
		dis = this._jumpDirection.magnitude;

		// With distances 2–10 and speeds 4–12, a 6-unit jump gives 4 + 8 * (4 / 8) = 8 units per
		// second and a duration of 0.75 seconds.
		float newDIs = Mathf.Clamp(dis , this._jumpMinDistance , this._jumpMaxDistance);
		// Empty or inverted ranges fall back to the minimum speed, which also avoids dividing by
		// zero.
		if (this._jumpMaxDistance <= this._jumpMinDistance || this._jumpMaxSpeed <= this._jumpMinSpeed)
		{
			this._jumpSpeed = this._jumpMinSpeed;
		}
		else
		{
			this._jumpSpeed = this._jumpMinSpeed + (this._jumpMaxSpeed - this._jumpMinSpeed) * ((newDIs - this._jumpMinDistance) / (this._jumpMaxDistance - this._jumpMinDistance));
		}
		this._jumpDirection.Normalize();
		this._finalDirection = this._jumpDirection;
		// Duration uses the unclamped distance, so travelling at _jumpSpeed for _trackTime covers
		// exactly the gap to the target.
		this._trackTime = dis / this._jumpSpeed;
		this._beginPoint = this._owner.ACOwner.ThisTransform.localPosition;

        base.StartCoroutine(this.UpdateJump());
	}

	public bool TryToJump(EWJumpAction.FUNCTION_NONE endF, EWJumpAction.FUNCTION_VECTOR3_FLOAT updateF, JumpType jp)
	{
		this._onJumpEnd = endF;
		this._onJump = updateF;
        this.RefreshJumpInfo(jp);
		return true;
	}

	public bool IsOnJump
	{
		get
		{
			return this._instate;
		}
	}

	private IEnumerator UpdateJump()
	{
		float lifetime = 0f;

		this._instate = true;

        // Turns the unit direction into a per-second velocity for advancing _beginPoint.
        this._jumpDirection = this._jumpDirection * this._jumpSpeed;

		while(this._instate) 
		{
			Vector3 posNow = this._path.transform.position;
			// Progress is read before lifetime grows, so the first frame reports 0 and the end
			// callback fires one frame after the position snaps to the target.
			float rp = this._trackTime > 0f ? lifetime / _trackTime : 1f;
			lifetime += Time.deltaTime;

			if( lifetime > this._trackTime )
			{
				lifetime = this._trackTime;
                this._beginPoint = this._seekTargetPoint;
			}
			else
			{
                this._beginPoint += this._jumpDirection * Time.deltaTime;
			}

            posNow = this._beginPoint;
			if(this._onJump != null) this._onJump (ref posNow, rp);

			if(rp >= 1f && this._onJumpEnd != null) 
			{
				this._onJumpEnd ();
				this._instate = false;
			}

			yield return null;
		}
	}

	public void StopJump()
	{
		this._instate = false;
		base.StopAllCoroutines();
		this._onJumpEnd = null;
		this._onJump = null;
	}

	private void OnDestroy()
	{
		this._onJumpEnd = null;
		this._onJump = null;
	}

}
