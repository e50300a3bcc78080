// Stand-in for the paid engine add-ons (not part of the game): the Cinemachine virtual camera and
// Sonity sound events: the virtual camera drives the main camera; no sound is played.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
        public Transform Follow;

        /// <summary>Drives the main camera: it follows the target and takes the lens size.</summary>
        void LateUpdate()
        {
            var camera = Camera.main;
            if (camera == null) return;
            if (Follow != null) camera.transform.position = new Vector3(Follow.position.x, Follow.position.y, camera.transform.position.z);
            camera.orthographicSize = m_Lens.OrthographicSize;
        }
    }
}

namespace Sonity
{
    public class SoundEvent : ScriptableObject
    {
        public void Play(Transform owner) { }
    }
}
