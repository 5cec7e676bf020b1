using UnityEngine;

/// <summary>
/// One live instance of T, made on first use. A live instance already in the scene is taken as it is.
/// With [ResourceSingleton] on T the Resources prefab named after T is instantiated and kept across
/// scene loads; otherwise a new GameObject named after T carries the component.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                Load();
            return _instance;
        }
    }

    public static void Load()
    {
        if (_instance != null)
            return;
        _instance = FindObjectOfType<T>();
        if (_instance != null)
            return;

        if (typeof(T).IsDefined(typeof(ResourceSingletonAttribute), true))
        {
            GameObject go = Instantiate(Resources.Load<GameObject>(typeof(T).Name));
            go.name = typeof(T).Name;
            DontDestroyOnLoad(go);
            _instance = go.GetComponent<T>();
        }
        else
        {
            _instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
