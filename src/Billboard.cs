/*
 * Turns the object to the main camera's facing when StartBillboard is called.
 */
using System.Collections;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    [HideInInspector]
    public bool isBillboard = false;
    Coroutine cor = null;

    public void StartBillboard()
    {
        isBillboard = true;
        Transform cameraTrans = Camera.main.transform;
        // Copies the camera's forward instead of aiming at its position, which keeps the object
        // parallel to the view plane.
        transform.forward = cameraTrans.forward;
    }

    IEnumerator Show()
    {
        Transform cameraTrans = Camera.main.transform;
        while (isBillboard)
        {
            yield return null;
            transform.forward = cameraTrans.forward;
        }
    }
}
