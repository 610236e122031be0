/// <summary>
/// Keeps one lazily created shared instance holding a score, and raises the score event with the
/// new value each time Score is assigned.
/// </summary>
public class DispatcherEvent
{
    private int _score;

    private DispatcherEvent()
    {

    }

    private static DispatcherEvent _instance = null;
    public static DispatcherEvent Instance
    {
        get
        {
            if(_instance == null)
            {
                _instance = new DispatcherEvent();
            }
            return _instance;
        }
    }

    public event System.Action<int> score;
    public int Score
    {
        get
        {
            return _score;
        }
        set
        {
            _score = value;
            // Fires even if the value is unchanged; with no subscribers, nothing runs.
            score?.Invoke(value);
        }
    }
}
