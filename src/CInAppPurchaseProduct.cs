/*
 * One product the store offers, read from its serialized form:
 * <UnityIAP_Key=Product><UnityIAP_Key=ProductIdentifier>id</UnityIAP_Key><UnityIAP_Key=Price>...</UnityIAP_Key>...</UnityIAP_Key>
 */
using System.Text.RegularExpressions;

public class CInAppPurchaseProduct
{
	private string _productIdentifier;
	private string _price;

	public CInAppPurchaseProduct(string serializedProduct)
	{
		_productIdentifier = Field(serializedProduct, "ProductIdentifier");
		_price = Field(serializedProduct, "Price");
	}

	private static string Field(string serialized, string key)
	{
		// The lazy group stops at the first closing tag after the key: for key "Price" and
		// "<UnityIAP_Key=Price>0.99</UnityIAP_Key>" the group holds "0.99".
		Match m = Regex.Match(serialized, "<UnityIAP_Key=" + key + ">(.*?)</UnityIAP_Key>");
		// A missing key gives the empty string rather than null, so both getters return non-null
		// text.
		return m.Success ? m.Groups[1].Value : string.Empty;
	}

	public string GetProductIdentifier()
	{
		return _productIdentifier;
	}

	public string GetPrice()
	{
		return _price;
	}
}
