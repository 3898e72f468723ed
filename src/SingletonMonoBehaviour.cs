/*
 * Base class giving each derived type one shared instance: Instance finds and caches a live object
 * of type T, and Awake removes any other.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour
    where T : MonoBehaviour
{
    private static T instance;
    /// <summary>
    /// Instance.
    /// </summary>
    /// 

    protected SingletonMonoBehaviour()
    {
    }

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                // Looked up lazily on first access; a null result is logged and returned, not
                // thrown.
                instance = (T)FindObjectOfType(typeof(T));

                if (instance == null)
                {
                    Debug.LogError(typeof(T) + "is nothing");
                }
            }

            return instance;
        }
    }


    /// <summary>
    ///  protectedでAwake()を参照
    /// </summary>
    protected void Awake()
    {
        CheckInstance();
    }

    protected bool CheckInstance()
    {
        if (this == Instance)
        {
            return true;
        }
        else
        {
            // Destroys the whole game object, not only this component.
            Destroy(this.gameObject);
            return false;
        }
    }
}
