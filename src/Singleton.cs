using UnityEngine;

/// <summary>
/// The one T of the program: the one found in the scene, or, when there is none, one made on a new
/// object that is kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }

            if (_instance == null)
            {
                GameObject newObject = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(newObject);
                _instance = newObject.AddComponent<T>();
            }

            return _instance;
        }
    }
}
