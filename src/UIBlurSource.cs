/*
 * Blurs what a camera has rendered into a texture exposed globally as _BlurredBackground for other
 * shaders to sample. A command buffer attached after opaque image effects runs a horizontal and
 * then a vertical pass of the Hidden/UIBlur shader over one fullscreen triangle, going through a
 * temporary texture. LateUpdate resizes both textures to the camera and re-records the buffer
 * every frame; OnEnable attaches it and uploads the kernel, OnDisable detaches it and frees the
 * textures.
 */
using UnityEngine;
using UnityEngine.Rendering;

[RequireComponent(typeof(Camera))]
public class UIBlurSource : MonoBehaviour
{
    /// <summary>
    /// Values are pass indices given to DrawMesh, so they must match the shader's pass order.
    /// </summary>
    enum Pass
    {
        HorizontalBlur = 0,
        VerticalBlur = 1,
    }

    private Camera m_camera;
    private CommandBuffer m_cmd_buffer;
    private Material m_blur_mat;
    private Mesh m_fullscreen;
    private RenderTexture m_blurred_rt;
    private RenderTexture m_temp_rt;

    [SerializeField]
    private float m_standard_deviation = 2.0f;

    /// <summary>
    /// Builds 11 Gaussian weights at offsets -5..5 times sample_distance, so the taps span 2.5
    /// standard deviations each way, then scales them to sum to 1. For example, std_dev 2 gives
    /// sigma 5 and sample_distance 1, and the outer weight before scaling is exp(-25/8), about
    /// 0.044.
    /// </summary>
    public void SetBlurParams(float std_dev)
    {
        m_standard_deviation = std_dev;

        float sigma = 2.5f * std_dev;
        float sample_distance = sigma / 5f;

        float[] kernel = new float[11];
        float total_weight = 0.0f;
        int kernel_idx = 0;
        for (int i = -5; i <= 5; i++)
        {
            float x = i * sample_distance;
            float weight = Mathf.Exp(-(x * x) / (2 * std_dev * std_dev));
            total_weight += weight;
            kernel[kernel_idx] = weight;
            ++kernel_idx;
        }
        float norm_factor = 1.0f / total_weight;
        for (int i = 0; i < kernel_idx; ++i)
        {
            kernel[i] *= norm_factor;
        }
        m_blur_mat.SetInt("sample_count", 11);
        m_blur_mat.SetFloat("sample_distance", sample_distance);
        m_blur_mat.SetFloatArray("kernel", kernel);
        
    }

    /// <summary>
    /// Creates the texture when missing, replaces it when width or height differ, and makes sure
    /// the GPU resource exists; other descriptor fields are not compared.
    /// </summary>
    void update_rt(ref RenderTexture rt, RenderTextureDescriptor desc)
    {
        if (rt == null)
        {
            rt = new RenderTexture(desc);
        }
        else if (rt.width != desc.width || rt.height != desc.height)
        {
            rt.Release();
            rt = new RenderTexture(desc);
        }
        if (!rt.IsCreated())
        {
            rt.Create();
        }
    }

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        m_cmd_buffer = new CommandBuffer();
        Shader shader = Shader.Find("Hidden/UIBlur");
        m_blur_mat = new Material(shader);
        m_fullscreen = new Mesh();
        // The corners overshoot so this one triangle covers the whole -1..1 square.
        m_fullscreen.vertices = new Vector3[] { new Vector3(-1, 3, 0), new Vector3(-1, -1, 0), new Vector3(3, -1, 0) };
        m_fullscreen.triangles = new int[] { 0, 1, 2 };
        m_fullscreen.UploadMeshData(true);
    }

    void LateUpdate()
    {
        RenderTextureDescriptor desc = new RenderTextureDescriptor()
        {
            width = m_camera.pixelWidth,
            height = m_camera.pixelHeight,
            colorFormat = RenderTextureFormat.ARGB32,
            depthBufferBits = 0,
            volumeDepth = 1,
            autoGenerateMips = false,
            msaaSamples = 1,
            enableRandomWrite = false,
            dimension = TextureDimension.Tex2D,
            sRGB = false
        };
        update_rt(ref m_temp_rt, desc);
        update_rt(ref m_blurred_rt, desc);

        // Rebound every frame because update_rt may have replaced the texture object.
        Shader.SetGlobalTexture("_BlurredBackground", m_blurred_rt);

        // Cleared and re-recorded each frame so the commands refer to the current textures.
        m_cmd_buffer.Clear();
        // The horizontal pass reads the camera's current image, bound before the temp target
        // becomes the active one; the vertical pass then reads the temp result, and this order
        // makes the separable blur.
        m_cmd_buffer.SetGlobalTexture("_MainTex", BuiltinRenderTextureType.CurrentActive);
        m_cmd_buffer.SetRenderTarget(m_temp_rt);
        m_cmd_buffer.DrawMesh(m_fullscreen, Matrix4x4.identity, m_blur_mat, 0, (int)Pass.HorizontalBlur);

        m_cmd_buffer.SetRenderTarget(m_blurred_rt);
        m_cmd_buffer.SetGlobalTexture("_MainTex", m_temp_rt);
        m_cmd_buffer.DrawMesh(m_fullscreen, Matrix4x4.identity, m_blur_mat, 0, (int)Pass.VerticalBlur);
    }

    void OnValidate()
    {
        // Negative inspector values are made positive; the material check skips edits made before
        // Awake has run.
        m_standard_deviation = Mathf.Abs(m_standard_deviation);
        if (m_blur_mat != null)
        {
            SetBlurParams(m_standard_deviation);
        }
    }

    void OnEnable()
    {
        // Attached on every enable and removed in OnDisable, so toggling enabled adds no duplicate
        // buffers.
        m_camera.AddCommandBuffer(CameraEvent.AfterImageEffectsOpaque, m_cmd_buffer);
        SetBlurParams(m_standard_deviation);
    }

    void OnDisable()
    {
        if (m_camera != null)
        {
            m_camera.RemoveCommandBuffer(CameraEvent.AfterImageEffectsOpaque, m_cmd_buffer);
        }
        if (m_temp_rt != null)
        {
            m_temp_rt.Release();
            m_temp_rt = null;
        }
        if (m_blurred_rt != null)
        {
            m_blurred_rt.Release();
            m_blurred_rt = null;
        }
    }

    void OnDestroy()
    {
        if (m_fullscreen != null)
        {
            Destroy(m_fullscreen);
            m_fullscreen = null;
        }
    }
}
