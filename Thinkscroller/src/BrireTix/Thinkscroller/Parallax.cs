using UnityEngine;

namespace BrireTix.Thinkscroller
{
    /// <summary>
    /// Moves each child layer by the main camera's movement times z / (z + d), where z is the
    /// layer's depth and d the camera's distance to z = 0: layers at z = 0 stay, far layers follow
    /// the camera almost fully.
    /// </summary>
    public abstract class Parallax : ThinkscrollerBase
    {
        Transform _cam;
        Vector3 _lastCamPos;

        void LateUpdate()
        {
            Camera cam = Camera.main;
            if (!cam)
                return;

            // A new main camera (or the first frame) only sets the starting point.
            if (_cam != cam.transform)
            {
                _cam = cam.transform;
                _lastCamPos = _cam.position;
                return;
            }

            Vector3 camPos = _cam.position;
            Vector3 moved = new Vector3(camPos.x - _lastCamPos.x, camPos.y - _lastCamPos.y, 0f);
            _lastCamPos = camPos;
            if (moved == Vector3.zero)
                return;

            float d = Mathf.Abs(camPos.z);
            foreach (Transform layer in transform)
            {
                float z = layer.position.z;
                layer.position += moved * (z / (z + d));
            }
        }
    }
}
