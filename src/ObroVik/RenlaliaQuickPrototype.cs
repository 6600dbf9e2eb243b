/*
 * An empty MonoBehaviour component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace ObroVik
{
    public class RenlaliaQuickPrototype : MonoBehaviour
    {
    }
}
