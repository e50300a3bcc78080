    using UnityEngine;
    using UnityEngine.Rendering.Universal;

    /// <summary>
    /// Walks the whole hierarchy under this object once at Start and restyles or disables 2D
    /// lights.
    /// </summary>
    public class DisableGraphLights : MonoBehaviour
    {
        /// <summary>
        /// Es un script que está dentro de cada location container. La idea es que recorra todo y apague las lights que no se usan 
        /// en el sistema dayNight.
        /// </summary>
        // Start is called before the first frame update
        void Start()
        {
            // Start the recursive processing from the parent transform
            ProcessTransform(transform);
        }

        void ProcessTransform(Transform current)
        {
            MonoBehaviour[] components = current.GetComponents<MonoBehaviour>();
            // Takes the first Light2D on this node or any child, so a parent can act on a light
            // owned by a descendant.
            Light2D light = current.GetComponentInChildren<Light2D>();

            if (light != null)
            {
                // Nodes with no scripts, NPC targets and location placeholders lose their light;
                // others get the fixed cyan look.
                if (
                    components.Length == 0 
                    || current.GetComponent<NPCTarget>() != null
                    || current.GetComponent<LocationPlaceholder>() != null
                )
                {
                    light.enabled = false;
                }
                else {
                    light.color = new Color32(0, 241, 202, 255);
                    light.intensity = 0.9f;
                    light.pointLightOuterRadius = 0.56f;
                }
            }

            // Iterate through children of the current transform recursively
            foreach (Transform child in current)
            {
                ProcessTransform(child);
            }
        }
    }
