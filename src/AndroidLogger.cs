
/// <summary>
/// Singleton logger that names itself "AndroidLogger" and sets level 10 when constructed.
/// </summary>
public class AndroidLogger : LoggerSingleton<AndroidLogger>
{
    public AndroidLogger()
        : base()
    {
        SetLoggerName("AndroidLogger");
        SetLevel(10);
    }
}
