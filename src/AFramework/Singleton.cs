/*
 * Provides reusable lifetime helpers: generic singletons for plain classes, MonoBehaviours and UI
 * behaviours, plus components that destroy their object after a delay or make it persist across
 * scene loads. The lazy variants find an existing scene object, or create one, on first access.
 * The manual variant registers itself only from Awake.
 */
using UnityEngine;
using AFramework.UI;

namespace AFramework
{
    public class Singleton<T> where T : class, new()
    {
        /// <summary>
        /// Created once, when the closed generic type is first initialized; each T gets its own
        /// instance.
        /// </summary>
        private static readonly T singleton = new T();
        public static T instance
        {
            get
            {
                return Singleton<T>.singleton;
            }
        }
    }

    public class SingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T singleton;

        public static bool IsInstanceValid()
        {
            return singleton != null;
        }

        /// <summary>
        /// The Unity editor calls Reset when the component is added or reset, which renames the
        /// GameObject after T.
        /// </summary>
        void Reset()
        {
            this.gameObject.name = (typeof(T)).Name;
        }

        public static T instance
        {
            get
            {
                // A destroyed Unity object compares equal to null, so after the old instance is
                // destroyed the next access searches or creates again.
                if (singleton == null)
                {
                    // try to find instance
                    singleton = (T)FindObjectOfType(typeof(T));

                    // Create instance on the fly if not exist
                    if (singleton == null)
                    {
                        GameObject newInstance = new GameObject();
                        // Created objects are named "[@TypeName]" to tell them apart from objects
                        // placed in the scene.
                        newInstance.name = ("[@" + (typeof(T)).Name + "]");
                        singleton = newInstance.AddComponent<T>();
                    }
                }

                return singleton;
            }
        }
    }

    public class ManualSingletonMono<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T instance
        {
            get;
            private set;
        }

        void Reset()
        {
            this.gameObject.name = (typeof(T)).Name;
        }

        protected virtual void Awake()
        {
            // The first Awake wins; later copies leave the existing instance in place and stay
            // alive themselves.
            if (instance == null)
            {
                instance = this as T;
            }
        }

        protected void OnDestroy()
        {
            // Clears the instance only if this is the registered one, so destroying a duplicate
            // does not unregister the real instance.
            if (instance == this)
            {
                instance = null;
            }
        }
    }

    public class SingletonUI<T> : UIBehaviour where T : UIBehaviour
    {
        private static T singleton;

        public static bool IsInstanceValid()
        {
            return singleton != null;
        }

        void Reset()
        {
            this.gameObject.name = (typeof(T)).Name;
        }

        public static T instance
        {
            get
            {
                if (singleton == null)
                {
                    // try to find instance
                    singleton = (T)FindObjectOfType(typeof(T));

                    // Create instance on the fly if not exist
                    if (singleton == null)
                    {
                        GameObject newInstance = new GameObject();
                        newInstance.name = ("[@" + (typeof(T)).Name + "]");
                        singleton = newInstance.AddComponent<T>();
                    }
                }

                return singleton;
            }
        }
    }
}

public class DelayDestroy : MonoBehaviour
{
    public float Delay = 2.0f;

    void Start()
    {
        // Destroys the whole GameObject Delay seconds after Start. Changing Delay after Start has
        // no effect.
        Destroy(this.gameObject, Delay);
    }
}

public class DontDestroyOnLoad : MonoBehaviour
{
    void Awake()
    {
        // Marks the object to survive scene loads, then removes only this component; the
        // GameObject itself stays.
        DontDestroyOnLoad(this);
        Destroy(this);
    }
}
