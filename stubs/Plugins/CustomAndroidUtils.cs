// Stands in for the maker's Android utilities plug-in (the app's native lifecycle hooks, which have nothing to hook here).
public class CustomAndroidUtils
{
	static CustomAndroidUtils instance;
	public static CustomAndroidUtils Instance
	{
		get
		{
			if (instance == null)
				instance = new CustomAndroidUtils();
			return instance;
		}
	}

	public void Init()
	{
	}
}
