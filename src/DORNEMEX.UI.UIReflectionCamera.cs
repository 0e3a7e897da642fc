/*
 * Renders a mirrored copy of the main camera's view into a render texture, then draws that texture
 * onto a plane mesh inside the main camera's frame. Awake takes the attached camera and builds the
 * command buffer. Init must then supply the main camera, plane, texture, material and mesh, and it
 * attaches the buffer to the main camera at AfterReflections. Each frame, OnPreCull rebuilds the
 * mirror matrix and refills the buffer, OnPreRender and OnPostRender invert face culling around
 * the mirrored render, and OnDestroy detaches the buffer.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Simple planar reflections of the main camera's view across a plane.
/// </summary>
[RequireComponent(typeof(Camera))]
public class UIReflectionCamera : MonoBehaviour
{
	Camera m_main_cam;
	Camera m_reflection_cam;
	RenderTexture m_reflection_texture;
	Transform m_reflection_plane;
    CommandBuffer m_command_buffer;
    Material m_reflection_mat;
    MaterialPropertyBlock m_pblock;
    Mesh m_plane_mesh;
    Transform m_plane_xform;
    bool m_culling;

    void Awake()
    {
        m_reflection_cam = GetComponent<Camera>();
        m_command_buffer = new CommandBuffer();
        m_command_buffer.name = "Plane Reflection";
        m_pblock = new MaterialPropertyBlock();
    }

    public void Init(Camera main_cam, Transform reflection_plane,
                     RenderTexture rt, int culling_mask, Material reflection_mat,
                     GameObject plane_graphics) 
    {
        m_main_cam = main_cam;
        m_reflection_plane = reflection_plane;
        m_reflection_texture = rt;
        m_reflection_mat = reflection_mat;
        MeshFilter mf = plane_graphics.GetComponent<MeshFilter>();
        m_plane_mesh = mf.sharedMesh;
        m_plane_xform = plane_graphics.transform;
        m_reflection_cam.allowHDR = true;
        m_reflection_cam.allowMSAA = false;
        m_reflection_cam.clearFlags = CameraClearFlags.SolidColor;
        m_reflection_cam.backgroundColor = Color.clear;
        m_reflection_cam.cullingMask = culling_mask;
        m_reflection_cam.targetTexture = m_reflection_texture;

        m_main_cam.AddCommandBuffer(CameraEvent.AfterReflections, m_command_buffer);
    }


	// callback when about to render reflection camera
	void OnPreCull()
	{
		Vector3 p = m_reflection_plane.position;
		Vector3 n = m_reflection_plane.up;
		// Each column is a world axis reflected across the plane normal n (v minus twice its
		// projection on n); with n = up, up maps to down while right and forward stay unchanged.
		Vector3 n1 = Vector3.right - 2 * Vector3.Project(Vector3.right, n);
		Vector3 n2 = Vector3.up - 2 * Vector3.Project(Vector3.up, n);
		Vector3 n3 = Vector3.forward - 2 * Vector3.Project(Vector3.forward, n);
		// This is the mirror's translation, twice the plane point's offset along n. With n = up
		// and the plane at y = 2, a point at y = 5 maps to 5 - 10 + 4 = -1.
		Vector3 pp = 2 * Vector3.Project(p, n);
		Matrix4x4 reflectionM = Matrix4x4.identity;
		reflectionM.SetColumn(0, n1);
		reflectionM.SetColumn(1, n2);
		reflectionM.SetColumn(2, n3);
		reflectionM.SetColumn(3, new Vector4(pp.x, pp.y, pp.z, 1.0f));

        var camT = m_main_cam.transform;
        var recamT = m_reflection_cam.transform;
		recamT.position = reflectionM.MultiplyPoint(camT.position);
        // One lower depth makes this camera render before the main camera, so the texture is
        // filled before the main camera's buffer draws it.
        m_reflection_cam.depth = m_main_cam.depth - 1.0f;
		m_reflection_cam.worldToCameraMatrix = m_main_cam.worldToCameraMatrix * reflectionM;
        m_reflection_cam.projectionMatrix = m_main_cam.projectionMatrix;

        // from http://docs.unity3d.com/ScriptReference/GL.GetGPUProjectionMatrix.html 
        // http://stackoverflow.com/questions/33356128/seeing-backfaces-with-occlusion-descriptors-w-unity-5-command-buffers
        Matrix4x4 projection = GL.GetGPUProjectionMatrix(m_main_cam.projectionMatrix, true);

        m_pblock.SetTexture("_MainTex", m_reflection_texture);
        m_pblock.SetMatrix("_View", m_main_cam.worldToCameraMatrix);
        m_pblock.SetMatrix("_ViewProjection", projection * m_main_cam.worldToCameraMatrix);

        // The buffer is cleared every frame so it holds only this frame's mip generation and a
        // single plane draw.
        m_command_buffer.Clear();
        m_command_buffer.GenerateMips(m_reflection_texture);
        m_command_buffer.DrawMesh(m_plane_mesh, m_plane_xform.localToWorldMatrix, 
                                  m_reflection_mat, 0, 0, m_pblock);
    }

    void OnPreRender()
	{
        m_culling = GL.invertCulling;
        // A mirror matrix flips triangle winding, so culling is inverted for this camera's render
        // only, and the previous value is restored in OnPostRender.
        GL.invertCulling = true;
	}

	void OnPostRender()
	{
        GL.invertCulling = m_culling;
    }

    void OnDestroy()
    {
        if (m_main_cam)
            m_main_cam.RemoveCommandBuffer(CameraEvent.AfterReflections, m_command_buffer);
    }
}
