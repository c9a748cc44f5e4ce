// Stand-in for Edy's Vehicle Physics (EVP): the vehicle camera's targets and smooth-follow settings as data.
using UnityEngine;

namespace EVP
{
    public class VehicleCameraController : MonoBehaviour
    {
        [System.Serializable]
        public class SmoothFollowSettings
        {
            public float rotationDamping = 3.0f;
            public bool followVelocity = true;
        }

        public Transform target;
        public Transform targetFixedPosition;
        public SmoothFollowSettings smoothFollowSettings = new SmoothFollowSettings();
    }
}
