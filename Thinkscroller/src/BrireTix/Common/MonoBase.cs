using UnityEngine;

namespace BrireTix.Common
{
    /// <summary>
    /// Abstract base of the studio's behaviours; it adds nothing to MonoBehaviour.
    /// </summary>
    public abstract class MonoBase : MonoBehaviour
    {

    }
}
