/*
 * Renders the minimap camera once into a 1200x1200 RenderTexture, copies it into a Texture2D,
 * multiplies it by a paper texture and recolours it into a contrasted sand tint. After capturing,
 * it records the camera's world-space view size and position, disables the camera and raises
 * OnMinimapGenerated. The getters return that texture and those values; the texture is null until
 * Start has run the capture.
 */
using UnityEngine;

public class MinimapGenerator : MonoBehaviour
{
    [SerializeField]
    private Texture2D paperTexture;

    private Camera _minimapCamera;
    public static event MinimapGenerated OnMinimapGenerated;

    public delegate void MinimapGenerated();
    
    private RenderTexture renderTexture;
    private Texture2D capturedTexture;
    private Vector2 minimapCaptureSize;
    private Vector2 minimapCameraPosition;

    void Awake()
    {
        _minimapCamera = GetComponent<Camera>();
        // A 1200x1200 colour target with a 24-bit depth buffer; the captured texture takes this
        // size.
        renderTexture = new RenderTexture(1200, 1200, 24);
        _minimapCamera.targetTexture = renderTexture;
    }

    void Start()
    {
        CaptureTilemapImage();
    }

    void CaptureTilemapImage()
    {
        // Force the camera to render into the RenderTexture
        _minimapCamera.Render();

        // Create a Texture2D to hold the captured image
        capturedTexture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.RGB24, false);

        // Read the pixels from the RenderTexture into the Texture2D
        RenderTexture.active = renderTexture;
        // ReadPixels copies from RenderTexture.active, which is why the render target is made
        // active on the line above.
        capturedTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);
        capturedTexture.Apply();

        // Blending runs first on the coloured capture; the sandy pass then turns the blended
        // result into tinted grey.
        BlendWithWrinkledPaper(capturedTexture);
        ConvertToSandyColor(capturedTexture);

        // Reset active RenderTexture
        RenderTexture.active = null;

        // Ortho size is half the view height, so aspect * size * 2 is the width.
        float camWorldWidth = _minimapCamera.orthographicSize * _minimapCamera.aspect * 2;
        float camWorldHeight = _minimapCamera.orthographicSize * 2;

        // For example, orthographic size 50 with aspect 1 gives a 100 x 100 world-unit capture,
        // the area that MinimapController maps to UV 0..1.
        minimapCaptureSize = new Vector2(camWorldWidth, camWorldHeight);
        minimapCameraPosition = _minimapCamera.transform.position;

        // Disabled after the single capture so the camera stops rendering into the texture every
        // frame.
        _minimapCamera.enabled = false;
        OnMinimapGenerated.Invoke();
    }

    void ConvertToGreyscale(Texture2D texture)
    {
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Color pixel = texture.GetPixel(x, y);
                float gray = pixel.grayscale;
                Color grayPixel = new Color(gray, gray, gray);
                texture.SetPixel(x, y, grayPixel);
            }
        }

        texture.Apply();
    }

    void ConvertToSandyColor(Texture2D texture)
    {
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Color pixel = texture.GetPixel(x, y);
                float gray = pixel.grayscale;
                // Tints grey toward warm sand; for example, grey 0.5 becomes (0.6, 0.575, 0.425)
                // before contrast.
                Color sandyPixel = new Color(gray * 1.2f, gray * 1.15f, gray * 0.85f);
                sandyPixel = AdjustContrast(sandyPixel, 1.3f);
                texture.SetPixel(x, y, sandyPixel);
            }
        }

        texture.Apply();
    }

    Color AdjustContrast(Color color, float contrastFactor)
    {
        // Stretches each channel around 0.5 and lifts it by the offset. A factor of 1.3 gives an
        // offset of 0.15, so 0.6 maps to 0.78, 0.5 to 0.65 and 0 to 0, while anything above about
        // 0.77 clamps to 1.
        float offset = (contrastFactor - 1.0f) * 0.5f;
        float r = Mathf.Clamp01((color.r - 0.5f) * contrastFactor + 0.5f + offset);
        float g = Mathf.Clamp01((color.g - 0.5f) * contrastFactor + 0.5f + offset);
        float b = Mathf.Clamp01((color.b - 0.5f) * contrastFactor + 0.5f + offset);
        return new Color(r, g, b);
    }

    #region BlendWithWrinkledPaper

    private void BlendWithWrinkledPaper(Texture2D minimapTexture) {
        // Ensure both textures have the same dimensions
        if (minimapTexture.width != paperTexture.width || minimapTexture.height != paperTexture.height)
        {
            Debug.LogWarning("Textures have different sizes, resizing paper texture.");
            // The resized copy replaces the field, so later blends read the resized texture, which
            // ReadPixels in ResizeTexture fills with readable pixels.
            paperTexture = ResizeTexture(paperTexture, minimapTexture.width, minimapTexture.height);
        }

        // Blend the textures
        for (int y = 0; y < minimapTexture.height; y++)
        {
            for (int x = 0; x < minimapTexture.width; x++)
            {
                Color minimapPixel = minimapTexture.GetPixel(x, y);
                
                //Black out the blank/white colors
                if(minimapPixel.a == 0 || minimapPixel == Color.white) {
                    minimapPixel = Color.black;
                }

                Color paperPixel = paperTexture.GetPixel(x, y);
                // Colours multiply per channel; for example, (0.8, 0.6, 0.4) on paper (0.9, 0.9,
                // 0.9) gives (0.72, 0.54, 0.36).
                Color blendedPixel = minimapPixel * paperPixel;
                minimapTexture.SetPixel(x, y, blendedPixel);
            }
        }

        minimapTexture.Apply();
    }

    // Resize a texture to match desired dimensions
    Texture2D ResizeTexture(Texture2D source, int newWidth, int newHeight)
    {
        RenderTexture renderTex = RenderTexture.GetTemporary(newWidth, newHeight);
        RenderTexture.active = renderTex;

        Graphics.Blit(source, renderTex);

        Texture2D readableTexture = new Texture2D(newWidth, newHeight);
        readableTexture.ReadPixels(new Rect(0, 0, newWidth, newHeight), 0, 0);
        readableTexture.Apply();

        RenderTexture.active = null;
        RenderTexture.ReleaseTemporary(renderTex);

        return readableTexture;
    }

    #endregion BlendWithWrinkledPaper

    public Texture2D GetCapturedTexture()
    {
        // Null until CaptureTilemapImage has run in Start; MinimapController polls for this.
        return capturedTexture;
    }

    public Vector2 GetMinimapCaptureSize() {
        return minimapCaptureSize;
    }

    public Vector2 GetMinimapCameraPosition()
    {
        return minimapCameraPosition;
    }
}
