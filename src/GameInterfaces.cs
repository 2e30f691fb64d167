/// <summary>
/// Declares three single-method callback interfaces and two delegates, one taking a sender object
/// and one a float step.
/// </summary>
public interface IRestartable
{
    void Restart();
}

public interface StageSelectScreen
{
    void StageSelected(int index);
}

public interface TimerCallBack
{
    void onTimeUp(int id, float passTime);
}

public delegate void NotifyEventHandler(object sender);

public delegate void OnProgressCallback(float step);
