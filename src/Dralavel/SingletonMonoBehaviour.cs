/*
 * Base of the scene-wide managers: Instance is the one component of type T (or of a subclass of
 * T) in the scene, found on first use when its Awake has not run yet. Awake keeps the first
 * instance and runs AwakeValidly on it only; a second instance of the same T destroys its object.
 * The reference is dropped when the instance is destroyed, so a reloaded scene finds its own.
 */
using UnityEngine;

namespace Dralavel
{
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (T)FindObjectOfType(typeof(T));
                }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null)
            {
                instance = this as T;
            }
            else if (instance != this)
            {
                Destroy(gameObject);
                return;
            }

            AwakeValidly();
        }

        /// <summary>
        /// Runs from Awake on the instance that was kept, never on a duplicate.
        /// </summary>
        protected virtual void AwakeValidly()
        {
        }

        protected virtual void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// Moves this object under the GameStructure node of the given type.
        /// </summary>
        protected void SetParent(GameStructure.Type type)
        {
            transform.SetParent(SingletonMonoBehaviour<GameStructure>.Instance.GetTrans(type));
        }
    }
}
