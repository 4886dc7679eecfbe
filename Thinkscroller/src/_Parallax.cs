/*
 * Seals Parallax without adding members, lists it in Unity's Add Component menu, and makes it run
 * in edit mode.
 */
using UnityEngine;
using BrireTix.Common;
using BrireTix.Thinkscroller;

[ExecuteInEditMode, AddComponentMenu("Thinkscroller/Parallax Manager")]
public sealed class _Parallax : BrireTix.Thinkscroller.Parallax
{
    
}
