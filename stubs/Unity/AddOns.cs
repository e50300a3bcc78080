// Stand-in for the paid engine add-ons (not part of the game): the Cinemachine virtual camera and
// Sonity sound events, as plain values; no camera is driven and no sound is played.
using UnityEngine;

namespace Cinemachine
{
    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineVirtualCamera : Behaviour
    {
        public LensSettings m_Lens = new LensSettings { OrthographicSize = 5f };
        public Transform Follow;
    }
}

namespace Sonity
{
    public class SoundEvent : ScriptableObject
    {
        /// <summary>How many times the event was played.</summary>
        public int playCount;
        public void Play(Transform owner) => playCount++;
    }
}
