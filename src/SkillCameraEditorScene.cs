/*
 * Once the controller and its skill camera list are assigned, looks up the index for PrevewSkill
 * and starts that preview exactly once.
 */
using UnityEngine;

public class SkillCameraEditorScene : MonoBehaviour
{
    public CameraController Controller;
    public string PrevewSkill;

    protected bool isStarted;

    void Start()
    {
        isStarted = false;
    }

    void Update()
    {
        if (isStarted == false && Controller != null && Controller.skillCameraList != null &&
            Controller.skillCameraList._skillCameraList != null)
        {
            int iCam = (Controller.skillCameraList.GetIndex(PrevewSkill));
            Controller.PreviewSkillCamera(iCam);
            isStarted = true;
        }
    }
}
