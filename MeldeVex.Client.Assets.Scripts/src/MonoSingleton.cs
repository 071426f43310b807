/*
 * Gives a MonoBehaviour subclass one shared instance through Instance. On first access the
 * instance is found in the scene or created on a new GameObject, and Awake keeps it across scene
 * loads.
 */
using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    #region Instance Variables

    protected MonoSingleton()
    {
    }

    private static T m_Instance = null;
    /// <summary>
    /// Lookup order is the cached instance, then a scene search, then a new GameObject named after
    /// T with T attached. Adding the component runs Awake, which caches the instance at once.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (m_Instance != null)
                return m_Instance;
            
            m_Instance = FindObjectOfType(typeof(T)) as T;
            
            if (m_Instance == null)
            {
                m_Instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                
                if (m_Instance == null)
                {
                    WoFDebug.LogError("MonoSingleton: Problem during the creation of " + typeof(T));
                }
            }

            return m_Instance;
        }

    }

    #endregion Instance Variables

    protected virtual void Awake()
    {
        // Only the first instance to wake is cached and kept across scene loads. Subclasses that
        // override Awake must call the base method to be cached.
        if (m_Instance == null)
        {
            m_Instance = this as T;
            DontDestroyOnLoad(gameObject);
        }
    }

    protected virtual void OnApplicationQuit()
    {
        // Clears the cache on quit, so a later access searches or creates the instance again.
        m_Instance = null;
    }
}
