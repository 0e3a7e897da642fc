using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Shows a material on a quad 50 units ahead that fills a 16:9 view. The camera rect is letterboxed
/// or pillarboxed to keep that ratio on any screen.
/// </summary>
public class PrerenderedSceneFacade : MonoBehaviour
{
    [SerializeField]
    Material m_material;
    [SerializeField]
    Mesh m_quad_mesh;

    const float PLANE_DISTANCE = 50.0f;
    Camera m_camera;
    GameObject m_quad_obj;

    void Awake()
    {
        m_camera = GetComponent<Camera>();
        m_quad_obj = new GameObject("SceneFacade");
        // The quad shares the camera object's layer.
        m_quad_obj.layer = gameObject.layer;
        Transform t = m_quad_obj.transform;
        t.SetParent(this.transform);
        t.localRotation = Quaternion.identity;
        t.localPosition = PLANE_DISTANCE * Vector3.forward;
        MeshFilter mf = m_quad_obj.AddComponent<MeshFilter>();
        MeshRenderer mr = m_quad_obj.AddComponent<MeshRenderer>();
        mf.sharedMesh = m_quad_mesh;
        mr.sharedMaterials = new Material []{ m_material };
        mr.shadowCastingMode = ShadowCastingMode.Off;
    }

    void Update()
    {
        if(m_camera!=null && m_quad_obj!=null)
        {
            m_camera.depthTextureMode |= DepthTextureMode.Depth;
            float asp = (float)Screen.width / (float)Screen.height;
            float fov_deg = m_camera.fieldOfView;

            // Compute the image aspect ratio
            float image_aspect = 16.0f / 9.0f;

            // Find the clipping distance to get a quad as big as the viewport
            // This is the depth into the camera's view where 
            // the rectangle will be completely covering the viewport   
            // We use a quad of height=1 and a specified plane distance
            // To keep the aspect ratio, the width automatically resizes
            m_camera.aspect = image_aspect;
            // FOV 60: 2*50*tan(30°) = 57.7 high and 57.7*16/9 = 102.6 wide.
            float quad_height_needed =  2.0f * PLANE_DISTANCE * Mathf.Tan(Mathf.PI * fov_deg / 360.0f);
            float quad_width_needed  = image_aspect * quad_height_needed;

            Transform t = m_quad_obj.transform;
            t.localScale = new Vector3(quad_width_needed, quad_height_needed, 1);

            // Taking into account the screen aspect, now scale the screen space 
            // down to [0,0,1,1] to maintain the expected aspect ratio
            Rect rect = new Rect(0, 0, 1, 1);
            // Screens narrower than 16:9 get bars top and bottom. At 4:3, scXY is 0.75, y is 0.125
            // and height is 0.75. At 21:9, width is 0.762 and x is 0.119.
            if(asp < image_aspect)
            {
                float scXY = asp / image_aspect;
                rect.y = 0.5f*(1f - scXY);
                rect.height = scXY;
            }
            else
            {
                float scXY = image_aspect / asp;
                rect.x = 0.5f*(1f - scXY);
                rect.width = scXY;
            }
            m_camera.rect = rect;
        }
    }

    void OnPreRender()
    {
        RenderTexture previous_render_target = RenderTexture.active;

        // Needed because of Camera.rect
        RenderTexture.active = null;
        // Covering the whole screen lets the clear reach the bars outside the camera rect.
        GL.Viewport(new Rect(0, 0, Screen.width, Screen.height));

        // Black screen for anything outside the clipping area
        GL.Clear(false, true, Color.clear);

        // Restore now the render texture is set back to what it was 
        // (it might be null, so check for that too)
        RenderTexture.active = previous_render_target;
    }

    void OnEnable()
    {
        // The quad is shown and hidden with this component.
        if(m_quad_obj!=null)
        { m_quad_obj.SetActive(true); }
    }

    void OnDisable()
    {
        if(m_quad_obj!=null)
        { m_quad_obj.SetActive(false); }
    }

    void OnDestroy()
    {
        // The quad is a child and goes with this object. This covers removing just the component.
        if (m_quad_obj)
        {   
            Destroy(m_quad_obj);
            m_quad_obj = null;
        }
    }
}
