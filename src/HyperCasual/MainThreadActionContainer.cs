/*
 * Lets any thread queue delegates or coroutines to run on the Unity main thread during the next
 * Update, LateUpdate or FixedUpdate of one shared component. Each phase has its own queue, which
 * that phase's Unity callback drains, and queued coroutines are started on this component. The
 * queues are created in AwakeValidly, so adding before that has run fails on a null queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

namespace HyperCasual
{
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        private ActionContainer actionContainerOnUpdate;
        private ActionContainer actionContainerOnLateUpdate;
        private ActionContainer actionContainerOnFixedUpdate;

        protected override void AwakeValidly()
        {
            actionContainerOnUpdate = new ActionContainer(this);
            actionContainerOnLateUpdate = new ActionContainer(this);
            actionContainerOnFixedUpdate = new ActionContainer(this);
        }

        public void AddActionOnUpdate(Action action)
        {
            actionContainerOnUpdate.Add(action);
        }

        public void AddActionOnUpdate(IEnumerator action)
        {
            actionContainerOnUpdate.Add(action);
        }

        void Update()
        {
            actionContainerOnUpdate.Invoke();
        }

        public void AddActionOnLateUpdate(Action action)
        {
            actionContainerOnLateUpdate.Add(action);
        }

        public void AddActionOnLateUpdate(IEnumerator action)
        {
            actionContainerOnLateUpdate.Add(action);
        }

        void LateUpdate()
        {
            actionContainerOnLateUpdate.Invoke();
        }

        public void AddActionOnFixedUpdate(Action action)
        {
            actionContainerOnFixedUpdate.Add(action);
        }

        public void AddActionOnFixedUpdate(IEnumerator action)
        {
            actionContainerOnFixedUpdate.Add(action);
        }

        void FixedUpdate()
        {
            actionContainerOnFixedUpdate.Invoke();
        }

        /// <summary>
        /// A queue filled from any thread and drained on the main thread: producers add under a
        /// lock on the list, and the consumer moves the contents out under that lock and runs them
        /// outside it.
        /// </summary>
        private class ActionContainer
        {
            private MonoBehaviour behaviour;

            private List<Action> actions = new List<Action>();
            private List<Action> copied = new List<Action>();
            /// <summary>
            /// Lets Invoke skip the lock on frames with nothing queued; it is only set or cleared
            /// while the lock is held.
            /// </summary>
            private volatile bool hasActions = false;

            public ActionContainer(MonoBehaviour behaviour)
            {
                this.behaviour = behaviour;
            }

            public void Add(Action action)
            {
                if (action != null)
                {
                    lock (actions)
                    {
                        actions.Add(action);
                        hasActions = true;
                    }
                }
            }

            public void Add(IEnumerator action)
            {
                if (action != null)
                {
                    // Wrapping StartCoroutine in a delegate defers the start to the main thread,
                    // since the enumerator may be handed in from a worker thread.
                    Add(() =>
                    {
                        behaviour.StartCoroutine(action);
                    });
                }
            }

            public void Invoke()
            {
                if (hasActions)
                {
                    copied.Clear();

                    lock (actions)
                    {
                        // Moving the actions out under the lock and running them afterwards keeps
                        // producers blocked only briefly, and an action that queues another makes
                        // it run on the next call rather than this one.
                        copied.AddRange(actions);
                        actions.Clear();
                        hasActions = false;
                    }

                    foreach (var a in copied)
                    {
                        // If an action throws, the rest of this batch does not run and is lost,
                        // since the queue was already cleared and the next call clears the copy.
                        a();
                    }

                    // Releases the delegates and their captured state instead of holding them
                    // until the next batch.
                    copied.Clear();
                }
            }
        }
    }
}
