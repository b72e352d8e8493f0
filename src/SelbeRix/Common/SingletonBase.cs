// Base of the plain (non-MonoBehaviour) singletons; the instance is made on the first GetInstance.
public class SingletonBase<T> where T : class, new()
{
    private static T s_Instance;

    public static T GetInstance()
    {
        if (s_Instance == null)
        {
            s_Instance = new T();
        }
        return s_Instance;
    }
}
