/*
 * Places grass tuft prefabs inside the box collider and shakes them when an object walks through.
 * Generate fills the box with weighted random prefabs as children; at runtime Awake wraps every
 * child in a GrassTuft, or removes the whole trigger below device level 4. While an object is
 * inside, Update passes its position to ShakeGrass, which nudges the tufts in reach.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class GrassTrigger : MonoBehaviour
{
    /// <summary>
    /// Squared step, about 0.32 units, that the tracked object must move before tufts are checked
    /// again.
    /// </summary>
    private const float CHAR_STEP_SQR = 0.1f;

    Collider _other;
    public PlantWeight[] prefabs;
    public float randomAngleRange;
    BoxCollider _col;
    GrassTuft[] instances;
    public AnimationCurve acShake;
    public SHAKE_TYPE shakeType;

    public int count = 1;
    public float density = 1f;
    public float minPlantDistance = 0.2f;
    public float touchDistanceSqr = 1f;
    public float cutDistanceSqr = 4f;
    public Vector3 scale = Vector3.one;
    Vector3 _charPos = new Vector3();
    public float shakeAmplitude = 10f;

    Color COLOR = new Color(0.0f, 1f, 0.3f, 0.2f);
    Color COLOR_FRAME = new Color(0.0f, 1f, 0.3f, 0.5f);

    void Awake()
    {
        int deviceLevel = GameSettings.Instance.LODSettings.GetDeviceLevel();
        if (deviceLevel >= 4)
        {
            _col = transform.GetComponent<BoxCollider>();
            // count is reset to the actual child count so it matches instances whatever the
            // inspector held.
            count = transform.childCount;
            instances = new GrassTuft[count];

            for (int i = 0; i < count; ++i)
            {
                GameObject go = transform.GetChild(i).gameObject;
                instances[i] = go.AddComponent<GrassTuft>();
                instances[i].Init(acShake);
            }
        }
        else
        {
            DestroyImmediate(this.gameObject);
        }
    }

    /// <summary>
    /// Pulls each child toward every other child by 0.01 over the squared distance, skipping pairs
    /// closer than minPlantDistance. Children move one at a time, so later pairs see already moved
    /// positions.
    /// </summary>
    public void Attract()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            Transform tr1 = transform.GetChild(i);
            for (int j = 0; j < transform.childCount; ++j)
            {
                if (i != j)
                {
                    Transform tr2 = transform.GetChild(j);
                    Vector3 v = tr2.localPosition - tr1.localPosition;
                    float d = v.magnitude;
                    if (d > minPlantDistance)
                    {
                        float f = 0.01f;
                        tr1.localPosition += v.normalized * f / (d * d);
                    }
                }
            }
        }
    }

    public void Generate()
    {
        _col = transform.GetComponent<BoxCollider>();

        Vector3 size = _col.size;
        Vector3 scale2 = scale;

        if (density > 0f)
        {
            // Count follows the box floor area: density 2 in a 3 by 4 box gives 24 tufts. A
            // density of 0 or less keeps the count field.
            count = Mathf.RoundToInt(size.x * size.z * density);
        }

        // Removes every earlier child before placing new ones.
        while (transform.childCount > 0)
        {
            DestroyImmediate(transform.GetChild(0).gameObject);
        }

        float totalWeight = 0f;
        for (int i = 0; i < prefabs.Length; ++i)
        {
            totalWeight += prefabs[i].weight;
        }

        for (int i = 0; i < count; ++i)
        {
            // A value uniform over the total weight lands in one prefab's share.
            int itemIndex = FindGrassPrefab(Random.Range(0f, totalWeight));

            GameObject go = Instantiate(prefabs[itemIndex].prefab) as GameObject;

            Vector3 pos = FindUnoccupiedPlace(size);

            go.transform.parent = this.transform;
            go.transform.localPosition = pos;

            // Starts from the negated trigger angles, then adds a fixed -80 degree yaw and a
            // random spread of randomAngleRange centred on it.
            Vector3 angle = -transform.eulerAngles;
            angle.y += -80f + Random.Range(-randomAngleRange / 2, randomAngleRange / 2);
            go.transform.localEulerAngles = angle;

            go.transform.localScale = scale2;
        }
    }

    int FindGrassPrefab(float value)
    {
        // Running sum of weights: with weights 1 and 3 (total 4), 0.5 picks index 0 and 2.0 picks
        // index 1. A value not below the total returns the last index.
        float curValue = 0f;
        for (int i = 0; i < prefabs.Length; ++i)
        {
            curValue += prefabs[i].weight;
            if (value < curValue)
            {
                return i;
            }
        }
        return prefabs.Length - 1;
    }

    Vector3 FindUnoccupiedPlace(Vector3 size)
    {
        int tryNum = 0;
        Vector3 localPos = new Vector3();

        // Up to 11 random tries on the box floor; if all are occupied the last candidate is still
        // returned.
        do
        {
            localPos.x = Random.Range(-size.x / 2f, size.x / 2f);
            localPos.y = -size.y / 2f;
            localPos.z = Random.Range(-size.z / 2f, size.z / 2f);
            if (!IsOccupated(localPos))
            {
                break;
            }
        } while (tryNum++ < 10) ;

        return localPos;
    }

    bool IsOccupated(Vector3 pos)
    {
        // Checks only children already parented; Generate parents a new tuft after its place is
        // found.
        for (int i = 0; i < transform.childCount; ++i)
        {
            GameObject go = transform.GetChild(i).gameObject;
            float dist = (go.transform.localPosition - pos).magnitude;
            if (dist < minPlantDistance)
            {
                return true;
            }
        }
        return false;
    }

    void Start()
    {
        
    }

    void ShakeGrass(Vector3 pos)
    {
        // Skips work until the object has moved a step, which also limits how often tufts restart
        // a shake.
        if ((pos - _charPos).sqrMagnitude >= CHAR_STEP_SQR)
        {
            _charPos = pos;

            for (int i = 0; i < count; ++i)
            {
                GrassTuft gt = instances[i];
                Vector3 dif2 = gt.transform.position - pos;
                float dist1 = dif2.sqrMagnitude;
                // Squared distances are compared, so touchDistanceSqr and cutDistanceSqr are
                // squares of world distances.
                if (dist1 < touchDistanceSqr)
                {
                    gt.ShakeGrass(shakeType, dif2, dist1, shakeAmplitude);
                }
            }
        }
    }

    void CutGrass(Vector3 pos)
    {
        if ((pos - _charPos).sqrMagnitude >= CHAR_STEP_SQR)
        {
            _charPos = pos;

            for (int i = 0; i < count; ++i)
            {
                GrassTuft gt = instances[i];
                Vector3 dif2 = gt.transform.position - pos;
                float dist1 = dif2.sqrMagnitude;
                if (dist1 < cutDistanceSqr)
                {
                    gt.CutGrass();
                }
            }
        }
    }

    public void OnTriggerEnter(Collider other)
    {   
        _other = other;
    }

    public void OnTriggerExit(Collider other)
    {
        _other = null;
    }

    void Update()
    {
        if (_other != null)
        {
            ShakeGrass(_other.transform.position);
        }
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
