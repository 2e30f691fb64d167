/// <summary>
/// Lazily created singleton whose product-state methods return fixed results: an empty string,
/// zero, and no action on removal.
/// </summary>
public class CInAppPurchaseInfoPH {
	private static CInAppPurchaseInfoPH m_instance = null;
	public static CInAppPurchaseInfoPH GetInstance () {
		if (m_instance == null) {
			m_instance = new CInAppPurchaseInfoPH ();
		}
		return m_instance;
	}
	
	
	public string CheckProductPH(){
		return string.Empty;
	}
	
	public int StateInfoWithProductIdentifierPH(string product){
		return 0;
	}
	
	public void RemoveInfoWithProductIdentifierPH(string product){
		
	}
}
