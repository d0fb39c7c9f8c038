/// <summary>
/// 모노비헤이비어를 상속받지 않은 클래스들은 이 클래스를 사용
/// </summary>
public class SingleTonNoMono<T> where T : new()
{
    private static T _instance;

    private static object _lock = new object();

    public static T Instance
    {
        get
        {
            // Every access takes the lock, so two threads cannot both see null and create separate
            // instances.
            lock (_lock)
            {
                // The instance is created on first access, and later calls return that same
                // object.
                if (_instance == null)
                {
                    _instance = (default(T) == null) ? new T() : default(T);
                }
                return _instance;
            }
        }
    }
}
