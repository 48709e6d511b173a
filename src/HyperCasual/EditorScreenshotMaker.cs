/*
 * An empty MonoBehaviour component with no fields or behaviour.
 */
using UnityEngine;

namespace HyperCasual
{
    public class EditorScreenshotMaker : MonoBehaviour
    {
    }
}
