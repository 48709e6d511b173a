/*
 * Declares an empty MonoBehaviour component that holds no fields or behavior.
 */
using UnityEngine;

namespace Dralavel
{
    public class DralavelCanvas : MonoBehaviour
    {
        
    }
}
