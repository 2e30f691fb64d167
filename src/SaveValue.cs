/*
 * Base of the values of a save tree (SaveArray, Zenmetor.Utils.SaveObject). Instantiate makes an
 * empty value from the type name an XML item carries.
 */
public class SaveValue
{
	public static SaveValue Instantiate(string typeName)
	{
		if (typeName == "array")
			return new SaveArray();
		return new Zenmetor.Utils.SaveObject();
	}
}
