/*
 * Declares an empty abstract base deriving from MonoBase, adding no members of its own.
 */
using UnityEngine;
using BrireTix.Common;

namespace BrireTix.Thinkscroller
{
    public abstract class ThinkscrollerBase : MonoBase
    {

    }
}
