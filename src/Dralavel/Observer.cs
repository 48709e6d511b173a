/*
 * Base for listeners: all three Notify overloads do nothing until a subclass overrides them.
 */
using UnityEngine;

namespace Dralavel
{
    public abstract class Observer : MonoBehaviour
    {
        public virtual void Notify()
        {
        }

        public virtual void Notify<T>(T param)
        {
        }

        public virtual void Notify<T1, T2>(T1 param1, T2 param2)
        {
        }
    }
}
