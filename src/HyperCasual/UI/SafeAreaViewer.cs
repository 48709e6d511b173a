/*
 * Empty component marked to run in edit mode; it has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    [ExecuteInEditMode]
    public class SafeAreaViewer : MonoBehaviour
    {
    }
}
