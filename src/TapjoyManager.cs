/*
 * Handles the offerwall reward flow. CheckTapjoyPoint stores the server's point count and, when it
 * is positive, shows a message box. Confirming that box registers ServerClaimBonus with
 * ConnectManager, which sends a DES-encrypted claim to the game server. OnClaimBonus acknowledges
 * the outcome and, on success, applies the rewards and zeroes the point count. TapjoyPoint and
 * _isShowing are shared static state, and ServerClaimBonus reads TapjoyPoint, so it must remain
 * set until the claim is sent.
 */
using System.Collections;
using UnityEngine;
using zenmetor.Telbeto;
using Zenmetor.Utils;

//
//--------------------------------------------
//
public class TapjoyManager : MonoBehaviour 
{
	//--------------------------------------
	private static bool _closeMusicByTapjoy = false;
	private static uint _tapjoyPoint = 0;
	private static bool _isShowing = false;
	public static bool _showVideoAds = true;
	
	//--------------------------------------
	//Encrypt TapjoyManager
	private static string appID = "ENCRYPTED_TAPJOY_APP_ID";
	private static string secretKey = "ENCRYPTED_TAPJOY_SECRET_KEY";

	public static string AppID
	{
		// Each read runs DesDecrypt on the stored field, while the setter stores the given string
		// unchanged; whatever is assigned is therefore decrypted on the next read.
		get { return Utils.DesDecrypt(appID); }
		set { appID = value; }
	}

	public static string SecretKey
	{
		get { return Utils.DesDecrypt(secretKey); }
		set { secretKey = value; }
	}

	//--------------------
	public static void Initialize(string userId)
	{
		// do nothing
	}
	
	//--------------------
	// open regular view
	public static void OpenOfferwall()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			// With no network the offerwall is not launched, and the message box is shown with no
			// callback.
			UIMessageBoxManager.Instance.ShowMessageBox(Localization.instance.Get("IDS_GLUON_MSGBOX_RECONNECT_QUIT"), 
			                                            string.Empty, MB_TYPE.MB_OK,
			                                            null, true);
			return;
		}

		AAds_Wrapper.Instance.LaunchFreeCredits();
	}

	//-------------------
	public static bool IsShowing
	{
		get { return _isShowing; }
	}

	//-------------------
	public static bool CloseMusicByTapjoy
	{
		get { return _closeMusicByTapjoy; }
	}

	//-------------------
	public static uint TapjoyPoint
	{
		get { return _tapjoyPoint; }
		set { _tapjoyPoint = value; }
	}

	//--------------------
	public static void CheckTapjoyPoint(uint serverTapjoyPoint)
	{
		TapjoyPoint = serverTapjoyPoint;

		if (TapjoyPoint > 0)
		{
			ShowGetPointMessage();
		}
	}

	//--------------------
	public static void ShowGetPointMessage()
	{
		_isShowing = true;
		
		string rls = string.Empty;
		// More than one point selects the plural text; anything else selects the singular text.
		// For example, 5 formats IDS_TAPJOY_GET_GEMS with 5.
		if (TapjoyPoint > 1)
		{
			rls = Localization.instance.Get("IDS_TAPJOY_GET_GEMS");
		}
		else
		{
			rls = Localization.instance.Get("IDS_TAPJOY_GET_ONE_GEM");
		}
		
		string oStr = string.Format(rls, (int)TapjoyPoint);
		
		UIMessageBoxManager.Instance.ShowMessageBox(oStr, string.Empty, MB_TYPE.MB_OK,
		                                            CallBackGetPoint, true);
	}
	
	//--------------------
	public static void CallBackGetPoint (ID_BUTTON buttonID)
	{
		// Only OK starts a claim; any other button just closes the box, and _isShowing is reset in
		// both cases.
		if (buttonID == ID_BUTTON.ID_OK)
		{
			ClaimBonus();

			UIInventory._refreshHcAndSc = true;
			UIStore._refreshHcAndSc = true;
			AnalyticManager.Instance.TrackECO("HC_SOURCE", null, "GAME", (int)TapjoyPoint, "tapjoy_point", "HC");
		}
		
		_isShowing = false;
	}
	
	//--------------------------------------
	// send server to claim point
	public static void ClaimBonus()
	{
		// The handler is registered rather than called directly; OnClaimBonus later passes the
		// same delegate to SendACK together with the outcome.
		ConnectManager.Instance.RegisterHandler(ServerClaimBonus, true);
	}

	//--------------------
	private static void ServerClaimBonus()
	{
		string cgsMessage = string.Empty;
		// The op_type depends on the store build: Amazon sends claim_tapjoy, while Google and
		// TStore send claim_sponsorpay. In both cases the point count is DES-encrypted as a
		// string.
		if(AJavaTools.Properties.IsBuildAmazon())
		{
			cgsMessage = "{"+	"\"messageType\":\"tapjoy\", "+
				"\"op_type\": \"claim_tapjoy\", "+
				"\"value\": \"" + Utils.DesEncrypt(TapjoyPoint.ToString()) + "\""+ "}";
		}
		else if(AJavaTools.Properties.IsBuildGoogle() || AJavaTools.Properties.IsBuildTStore())
		{
			cgsMessage = "{"+	"\"messageType\":\"tapjoy\", "+
				"\"op_type\": \"claim_sponsorpay\", "+
				"\"value\": \"" + Utils.DesEncrypt(TapjoyPoint.ToString()) + "\""+ "}";
		}
		Utils.CustomGameServerMessage(
									  cgsMessage,
									  GameManager.Instance.CGSID, 
				                      new CustomGameServerMessageMessage.OnResponse(OnClaimBonus));
		
	}
	//--------------------
	private static void OnClaimBonus(CustomGameServerMessageMessage cgsmm)
	{
		
		if(cgsmm.succeeded)                                      
		{    
			ConnectManager.Instance.SendACK(ServerClaimBonus, true, string.Empty, string.Empty, string.Empty);
			
			// The payload is decoded as a JSON Hashtable and passed to ParseCommonReward before
			// the points are cleared both locally and in the plugin.
			var ht = 
				(Hashtable)Zenmetor.Utils.EW3Json.jsonDecode(cgsmm.response.payload.ToString());
			GameManager.Instance.ParseCommonReward(ht);
			TapjoyPoint = 0;
			AAds.Tapjoy.ClearPoints();
		}
		else
		{
			// When there is no payload, or no error code can be read from it, the failure is
			// acknowledged with false and code 99999.
			if (cgsmm.response.payload == null)
			{
				ConnectManager.Instance.SendACK(ServerClaimBonus, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
				return;
			}
			
			string errorCode = Utils.GetCGSErrorCode(cgsmm.response.payload.ToString());

			if (string.IsNullOrEmpty(errorCode))
			{
				ConnectManager.Instance.SendACK(ServerClaimBonus, false, "99999", cgsmm.response.errorType.ToString(), cgsmm.response.description);
			}
			else
			{
				// A readable server error code is acknowledged with true and shown to the player,
				// while TapjoyPoint is left unchanged.
				ConnectManager.Instance.SendACK(ServerClaimBonus, true, errorCode, cgsmm.response.errorType.ToString(), cgsmm.response.description);
				
				UIMessageBoxManager.Instance.ShowCGSErrorMessageBox(errorCode);
				
			}
			
		}
		
	}

}
