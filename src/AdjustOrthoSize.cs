/*
 * Sets the orthographic size of the virtual camera on this GameObject once in Start, using the
 * lens size found in Awake. On iOS and Android the size is scaled by mobileSizeFactor, so the
 * defaults give 5 × 0.7 = 3.5 there and 5 elsewhere.
 */
using UnityEngine;
using Cinemachine;

public class AdjustOrthoSize : MonoBehaviour
{
    [SerializeField] private float desktopOrthoSize = 5f;
    [SerializeField] private float mobileSizeFactor = 0.7f;
    private CinemachineVirtualCamera cinemachineCamera;

    private void Awake()
    {
        cinemachineCamera = GetComponent<CinemachineVirtualCamera>();
        if (cinemachineCamera == null)
        {
            Debug.LogError("CinemachineVirtualCamera component not found on this GameObject.");
            return;
        }
    }

    private void Start()
    {
        float adjustedOrthoSize = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android
                                    ? desktopOrthoSize * mobileSizeFactor
                                    : desktopOrthoSize;

        cinemachineCamera.m_Lens.OrthographicSize = adjustedOrthoSize;
    }
}
