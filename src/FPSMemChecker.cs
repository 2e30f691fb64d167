/*
 * Measures the frame rate over the last second and the managed memory in use, for the data
 * sources on the same object (FPSMemDataBase) to read.
 */
using UnityEngine;

public class FPSMemChecker : MonoBehaviour
{
    public float FPS { get { return _fps; } }
    public long Memory { get { return System.GC.GetTotalMemory(false); } }

    private float _fps;
    private int _frames;
    private float _since;

    void Update()
    {
        _frames++;
        float elapsed = Time.realtimeSinceStartup - _since;
        if (elapsed >= 1.0f)
        {
            _fps = _frames / elapsed;
            _frames = 0;
            _since = Time.realtimeSinceStartup;
        }
    }
}
