/*
 * Stores per-object overrides for a set of AI tuning values and converts them into a flat
 * snapshot. OptionalFloatValue pairs a float with a validity flag, SerializableException groups
 * nine of them, and the component adds two lon values kept outside that group. maybe_init must
 * run, from Awake or StartEditing, before GetBGAIExceptionObject, which reads m_exc's members
 * directly. Each override that is not set becomes SENTINEL_DEFAULT_EXCEPTION_VALUE in the
 * snapshot, so a reader can tell "not set" apart from a real value.
 */
using UnityEngine;
using DORNEMEX;

public class AIException : MonoBehaviour
{
    /// <summary>
    /// A float that may be unset; valid records whether f holds a usable value, and both fields are
    /// serialized so the state survives saving.
    /// </summary>
    [System.Serializable]
    public class OptionalFloatValue {
        [SerializeField] bool valid;
        [SerializeField] float f;

        public bool IsValid() { return valid; }
        /// <summary>
        /// Asserts validity before returning, so callers should check IsValid first, as get_field
        /// does.
        /// </summary>
        public float GetValue() { DORNEMEXDebug.Assert(valid);  return f; }
        public void SetValue(float f) { this.f = f; valid = true; }
        /// <summary>
        /// Only clears the flag and leaves f in place; a later SetValue overwrites it and marks it
        /// valid again.
        /// </summary>
        public void UnsetValue() { valid = false; }
    };

    [System.Serializable]
    public class SerializableException {
        [SerializeField] public OptionalFloatValue on_t;
        [SerializeField] public OptionalFloatValue moveout;
        [SerializeField] public OptionalFloatValue passout;
        [SerializeField] public OptionalFloatValue width;
        [SerializeField] public OptionalFloatValue push_sensitivity;
        [SerializeField] public OptionalFloatValue rightwall;
        [SerializeField] public OptionalFloatValue lookahead_f;
        [SerializeField] public OptionalFloatValue checks;
        [SerializeField] public OptionalFloatValue leftwall;
        /// <summary>
        /// Creates every member so that none is null when GetBGAIExceptionObject reads them.
        /// </summary>
        public SerializableException() {
            on_t = new OptionalFloatValue();
            moveout = new OptionalFloatValue();
            passout = new OptionalFloatValue();
            width = new OptionalFloatValue();
            push_sensitivity = new OptionalFloatValue();
            rightwall = new OptionalFloatValue();
            lookahead_f = new OptionalFloatValue();
            checks = new OptionalFloatValue();
            leftwall = new OptionalFloatValue();
        }
    };

    [SerializeField] float m_on_lon = 0f;
    [SerializeField] float m_off_lon = 0f;
    [SerializeField] SerializableException m_exc = null;

    /// <summary>
    /// Returned by get_field for each unset field; for example, with only width set to 2.5, the
    /// snapshot has width 2.5 and -1000 in the other eight override fields.
    /// </summary>
    const float SENTINEL_DEFAULT_EXCEPTION_VALUE = -1000;

    // NOTE: Keep this list consistent with SENTINEL_DEFAULT_EXCEPTION_VALUE
    class BGAIExceptionObject
    {
        public float on_lon;
        public float off_lon;
        public float on_t;
        public float moveout;
        public float passout;
        public float width;
        public float push_sensitivity;
        public float rightwall;
        public float lookahead_f;
        public float checks;
        public float leftwall;
    };

    /// <summary>
    /// Runs only while m_exc is null, and then also resets both lon values to 0, so lons set
    /// through the setters before that first call are lost.
    /// </summary>
    void maybe_init() {
        if (m_exc == null) {
            m_exc = new SerializableException();
            m_on_lon = m_off_lon = 0f;
        }
    }

    public void SetActivationLon(float f) { m_on_lon = f; }
    public float GetActivationLon() { return m_on_lon; }
    public void SetDeactivationLon(float f) { m_off_lon = f; }
    public float GetDeactivationLon() { return m_off_lon; }
    public SerializableException GetExceptionData() { return m_exc; }

    void Awake() {
        maybe_init();
    }

    public void StartEditing() {
        maybe_init();
    }

    static float get_field(OptionalFloatValue f) {
        return f.IsValid() ? f.GetValue() : SENTINEL_DEFAULT_EXCEPTION_VALUE;
    }
    /// <summary>
    /// Builds a new snapshot on each call and returns it as object, copying the lon values directly
    /// and running every optional field through get_field.
    /// </summary>
    public object GetBGAIExceptionObject() {
        return new BGAIExceptionObject {
            on_lon                    = m_on_lon,
            off_lon                   = m_off_lon,
            on_t                      = get_field(m_exc.on_t),
            moveout                   = get_field(m_exc.moveout),
            passout                   = get_field(m_exc.passout),
            width                     = get_field(m_exc.width),
            push_sensitivity          = get_field(m_exc.push_sensitivity),
            rightwall                 = get_field(m_exc.rightwall),
            leftwall                  = get_field(m_exc.leftwall),
            lookahead_f               = get_field(m_exc.lookahead_f),
            checks                    = get_field(m_exc.checks)
        };
    }
}
