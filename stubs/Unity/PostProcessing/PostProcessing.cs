// Stand-in for Unity's post-processing stack v2 package (UnityEngine.Rendering.PostProcessing): layers,
// volumes, profiles and effect settings keep what is set on them; no effect is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
	public enum KernelSize { Small = 0, Medium = 1, Large = 2, VeryLarge = 3 }

	[Serializable]
	public class ParameterOverride<T>
	{
		public bool overrideState;
		public T value;
		public ParameterOverride() { }
		public ParameterOverride(T value) : this(value, false) { }
		public ParameterOverride(T value, bool overrideState) { this.value = value; this.overrideState = overrideState; }
		public void Override(T x) { overrideState = true; value = x; }
		public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
	}
	[Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
	[Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }
	[Serializable] public sealed class KernelSizeParameter : ParameterOverride<KernelSize> { }

	[Serializable]
	public class PostProcessEffectSettings : ScriptableObject
	{
		public bool active = true;
		public BoolParameter enabled = new BoolParameter { value = false };
	}

	[Serializable]
	public sealed class DepthOfField : PostProcessEffectSettings
	{
		public FloatParameter focusDistance = new FloatParameter { value = 10f };
		public FloatParameter aperture = new FloatParameter { value = 5.6f };
		public FloatParameter focalLength = new FloatParameter { value = 50f };
		public KernelSizeParameter kernelSize = new KernelSizeParameter { value = KernelSize.Medium };
	}

	[Serializable]
	public sealed class Bloom : PostProcessEffectSettings
	{
		public FloatParameter intensity = new FloatParameter { value = 0f };
		public FloatParameter threshold = new FloatParameter { value = 1f };
	}

	public sealed class PostProcessProfile : ScriptableObject
	{
		public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();
		public T AddSettings<T>() where T : PostProcessEffectSettings { return (T)AddSettings(CreateInstance<T>()); }
		public PostProcessEffectSettings AddSettings(PostProcessEffectSettings effect)
		{
			if (HasSettings(effect.GetType())) throw new InvalidOperationException("An effect of type " + effect.GetType() + " already exists in the stack");
			settings.Add(effect);
			return effect;
		}
		public void RemoveSettings<T>() where T : PostProcessEffectSettings { settings.RemoveAll(s => s is T); }
		public bool HasSettings<T>() where T : PostProcessEffectSettings { return HasSettings(typeof(T)); }
		public bool HasSettings(Type type) { return settings.Any(s => s.GetType() == type); }
		public T GetSetting<T>() where T : PostProcessEffectSettings { return settings.OfType<T>().FirstOrDefault(); }
		public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings { outSetting = GetSetting<T>(); return outSetting != null; }
	}

	public sealed class PostProcessVolume : MonoBehaviour
	{
		public PostProcessProfile sharedProfile;
		public float weight = 1f;
		public float priority;
		PostProcessProfile m_instance;
		internal override void ResetForClone() { base.ResetForClone(); m_instance = null; }
		/// <summary>As in the package, reading profile gives this volume its own copy of the shared profile.</summary>
		public PostProcessProfile profile
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = ScriptableObject.CreateInstance<PostProcessProfile>();
					if (sharedProfile != null) foreach (PostProcessEffectSettings s in sharedProfile.settings) m_instance.settings.Add(Instantiate(s));
				}
				return m_instance;
			}
			set { m_instance = value; }
		}
	}

	public sealed class PostProcessRenderContext
	{
		internal PostProcessLayer m_layer;
		public Camera camera { get; internal set; }
		/// <summary>
		/// Only the layer's mode and enabled flag decide the result. The package also requires the
		/// platform to support temporal antialiasing.
		/// </summary>
		public bool IsTemporalAntialiasingActive() { return m_layer != null && m_layer.antialiasingMode == PostProcessLayer.Antialiasing.TemporalAntialiasing && m_layer.enabled; }
	}

	[Serializable]
	public sealed class TemporalAntialiasing
	{
		/// <summary>The history target of the last frame; nothing is rendered, so there is none.</summary>
		public RenderTexture GetPreviousFrame(PostProcessRenderContext context) { return null; }
	}

	public sealed class PostProcessLayer : MonoBehaviour
	{
		public enum Antialiasing { None = 0, FastApproximateAntialiasing = 1, SubpixelMorphologicalAntialiasing = 2, TemporalAntialiasing = 3 }
		public Antialiasing antialiasingMode = Antialiasing.None;
		public TemporalAntialiasing temporalAntialiasing = new TemporalAntialiasing();
		PostProcessRenderContext m_context;
		/// <summary>Drops the temporal history (there is none to keep here).</summary>
		public void ResetHistory() { }
		public PostProcessRenderContext GetContext() { return m_context ?? (m_context = new PostProcessRenderContext { m_layer = this, camera = GetComponent<Camera>() }); }
	}
}
