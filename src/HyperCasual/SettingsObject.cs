/*
 * Base of the kit's settings assets. Instance loads the asset from Resources under the type's
 * name (for example "UserDataManager"), or creates a blank one when no such asset exists, and
 * initialises it once through IInitializable before handing it out. The instance is stored before
 * Init runs and subclasses raise IsInitialized first thing in Init, so an Init that reaches
 * another settings object (or itself) through Instance does not initialise anything twice.
 */
using UnityEngine;

namespace HyperCasual
{
    public abstract class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load(typeof(T).Name) as T;
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }

                    var initializable = instance as IInitializable;
                    if (initializable != null && !initializable.IsInitialized)
                    {
                        initializable.Init();
                    }
                }
                return instance;
            }
        }

        public bool IsInitialized { get; protected set; }
    }
}
