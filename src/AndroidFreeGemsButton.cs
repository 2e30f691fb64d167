/*
 * When the button receives OnAD2Press, opens the Tapjoy offer wall and logs a Kontagent event
 * under "IAP" if the object's name contains IAP, otherwise under "Town".
 */
using UnityEngine;

public class AndroidFreeGemsButton : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnAD2Press()
    {
        TapjoyManager.OpenOfferwall();

        if (gameObject.name.Contains("IAP"))
        {
            Zenmetor.Kontagent.Kontagent.LogEvent("IAP", "PROG", "ANDROID_FREEGEMBUTTON");
        }
        else
        {
            Zenmetor.Kontagent.Kontagent.LogEvent("Town", "PROG", "ANDROID_FREEGEMBUTTON");
        }
    }
}
