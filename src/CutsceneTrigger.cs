/*
 * Plays a camera sequence when something enters the trigger: the CameraController is pointed at
 * focusTarget, which glides from the entering object to its rest position, holds, and glides back
 * before the camera returns to that object. AINormalWarrior agents are set idle with handling off
 * for the whole sequence. _running counts overlapping sequences so only the first one saves the
 * rest position.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(BoxCollider))]
public class CutsceneTrigger : MonoBehaviour
{
    public bool oneTime = true;
    public Transform focusTarget;
    public float durationApproach;
    public float durationCutscene;
    public float durationDeparture;

    BoxCollider _col;
    Collider _other;
    int _running;
    Vector3 _focusRest;
	RALNOFENCamera _cam;
	CameraController _cc;

    Color COLOR = new Color(0.1f, 0.5f, 0.8f, 0.3f);
    Color COLOR_FRAME = new Color(0.1f, 0.5f, 0.8f, 1f);

    void Awake()
    {
        _col = transform.GetComponent<BoxCollider>();
    }

	void Start()
	{
		CheckCam();
	}

	/// <summary>
	/// Searches only for camera objects not yet found, so repeated calls on each entry do no extra
	/// search once both are set.
	/// </summary>
	void CheckCam()
	{
		if (_cam == null)
		{
			_cam= FindObjectOfType(typeof(RALNOFENCamera)) as RALNOFENCamera;
		}

		if (_cc == null)
		{
			_cc= FindObjectOfType(typeof(CameraController)) as CameraController;
		}
	}

    public void OnTriggerEnter(Collider other)
    {   
        CheckCam();
        _other = other;
        StartCoroutine(StartSequence());
    }

    IEnumerator StartSequence()
    {
        // Later overlapping sequences reuse the saved rest position instead of one already moved
        // by the earlier sequence.
        if (_running++ == 0) _focusRest = focusTarget.position;
        Vector3 focusPos = _focusRest;
        Transform characterTransform = _other.transform;

        var acs = FindObjectsOfType(typeof(AINormalWarrior)) as AINormalWarrior[];
        foreach (AINormalWarrior ac in acs)
        {
            ac.SetNextState(AIAgent.STATE.IDLE);
            ac.enableHandling = false;
        }

        _cc.SetTarget(focusTarget);

        float t = 0f;
        bool finished = false;
        float dur = durationApproach;
        do {
            // On the frame t reaches the duration it is clamped, so the last step uses exactly 1;
            // a zero or negative duration gives a single frame at value 1.
            if (t >= dur){ t = dur; finished = true; }
            float val = Mathf.SmoothStep(0f, 1f, dur > 0f ? t / dur : 1f);
            focusTarget.position = Vector3.Lerp(characterTransform.position, focusPos, val);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        } while (!finished);
        t = 0f;
        finished = false;
        dur = durationCutscene;
        do {
            // Hold phase: focusTarget stays at its rest position while the camera watches it.
            if (t >= dur){ t = dur; finished = true; }
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        } while (!finished);
        t = 0f;
        finished = false;
        dur = durationDeparture;
        do {
            if (t >= dur){ t = dur; finished = true; }
            float val = Mathf.SmoothStep(0f, 1f, dur > 0f ? t / dur : 1f);
            focusTarget.position = Vector3.Lerp(focusPos, characterTransform.position, val);
            t += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        } while (!finished);
        // Puts focusTarget back at its rest position after the departure left it at the character.
        focusTarget.position = focusPos;
        _running--;

		_cc.SetTarget(characterTransform);
        foreach (AINormalWarrior ac in FindObjectsOfType(typeof(AINormalWarrior)) as AINormalWarrior[])
        {
            ac.enableHandling = true;
        }

        // With oneTime false the trigger stays and plays again on the next entry.
        if (oneTime)
        {
            Destroy(this.gameObject);
        }

        yield return null;
    }

    void OnDrawGizmosSelected()
    {
        BoxCollider box = transform.GetComponent<BoxCollider>();
        Gizmos.matrix = transform.localToWorldMatrix;
        Gizmos.color = COLOR;
        Gizmos.DrawCube(Vector3.zero, box.size);
        Gizmos.color = COLOR_FRAME;
        Gizmos.DrawWireCube(Vector3.zero, box.size);
    }
}
