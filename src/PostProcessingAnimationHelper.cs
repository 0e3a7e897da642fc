/*
 * Drives depth-of-field settings on a child post-process volume from serialized values. Start
 * finds or adds the DepthOfField setting and marks its parameters overridden, and Update then
 * copies the four stored values into it every frame, so SetValues takes effect on the next Update.
 * Without a child volume m_dof stays null and nothing is applied.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class PostProcessingAnimationHelper : MonoBehaviour
{
    DepthOfField m_dof;
    PostProcessLayer m_ppl;
    [SerializeField]
    float m_dofFocusDistance = 10.0f;
    [SerializeField]
    float m_dofAperture = 5.6f;
    [SerializeField]
    float m_dofFocalLength = 50.0f;
    [SerializeField]
    KernelSize m_dofKernelSize = KernelSize.Medium;

    // Use this for initialization
    void Start()
    {
        // Only do this once for performance
        GetPostProccessLayerComponent();
    }

	void Update()
	{
        if (m_dof != null)
		{
			m_dof.focusDistance.value = m_dofFocusDistance;
			m_dof.aperture.value = m_dofAperture;
			m_dof.focalLength.value = m_dofFocalLength;
			m_dof.kernelSize.value = m_dofKernelSize;
        }
	}

    public void GetPostProccessLayerComponent()
    {
        // Enable depth of field on the camera
        PostProcessVolume ppv = GetComponentInChildren<PostProcessVolume>();

        if (ppv == null)
        { return; }

        PostProcessProfile ppp = ppv.profile;

        if (ppp.HasSettings<DepthOfField>())
        {
            m_dof = ppp.GetSetting<DepthOfField>();
        }
        else
        {
            m_dof = ppp.AddSettings<DepthOfField>();
        }

        // Without overrideState set, the volume would not apply these parameter values.
        m_dof.focusDistance.overrideState = true;
        m_dof.aperture.overrideState = true;
        m_dof.focalLength.overrideState = true;
        m_dof.kernelSize.overrideState = true;

        m_ppl = GetComponent<PostProcessLayer>();
    }

    public void SetValues(float focusDist, float aperture, float focalLength, KernelSize kernelSize)
    {
        // Values are stored only once the setting has been found, so calls made before Start are
        // dropped.
        if (m_dof != null)
        {
            m_dofFocusDistance = focusDist;
            m_dofAperture = aperture;
            m_dofFocalLength = focalLength;
            m_dofKernelSize = kernelSize;
        }
    }

    public void ResetHistory()
    {
        if (m_ppl != null)
        { m_ppl.ResetHistory(); }
    }
}
