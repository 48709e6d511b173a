// Host helper, not one of the game's classes: runs the calls set up for it (persistent, as in the
// inspector) when its object starts, that is once everything woken with it has run Awake.
using UnityEngine;
using UnityEngine.Events;

public class UiOnStart : MonoBehaviour
{
    public UnityEvent onStart = new UnityEvent();

    void Start()
    {
        onStart.Invoke();
    }
}
