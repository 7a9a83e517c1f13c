/*
 * Keeps this object at the target position plus a fixed offset, 7.5 units above by default.
 */
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    public class FollowTarget : MonoBehaviour
    {
        public Transform target;
        public Vector3 offset = new Vector3(0f, 7.5f, 0f);

        /// <summary>
        /// LateUpdate runs after all Update calls, so movement made in Update this frame is
        /// included.
        /// </summary>
        private void LateUpdate()
        {
            transform.position = target.position + offset;
        }
    }
}
