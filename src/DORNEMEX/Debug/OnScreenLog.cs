/*
 * Collects debug text for one frame and shows it in a TextMeshPro label that has an optional
 * background. The object deactivates itself in Awake, so its Unity callbacks run only after
 * something activates it.
 */
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using DORNEMEX.Types;
using System.Diagnostics;

namespace DORNEMEX.Debug {
    public class OnScreenLog : MonoPersistentSingleton<OnScreenLog> {
        [SerializeField]
        private TextMeshProUGUI m_text_ui;

        [SerializeField]
        private Image m_bg;

        /// <summary>
        /// This is static so the static Display method can append to it without an instance.
        /// </summary>
        private static string m_text;

        protected override void Awake() {
            base.Awake();

            gameObject.SetActive( false );
        }

        void Start() {
            m_text = string.Empty;
        }

        void Update() {
            m_text_ui.text = string.Empty;
        }

        /// <summary>
        /// The background is shown only when some text arrived during the frame, and the buffer is
        /// then cleared for the next frame.
        /// </summary>
        void LateUpdate() {
            m_text_ui.text = m_text;
            m_bg.enabled = (m_text != string.Empty);
            m_text = string.Empty;
        }

        /// <summary>
        /// Calls to Display are compiled in only when the ENABLED symbol is defined.
        /// </summary>
        [Conditional("ENABLED")]
        public static void Display ( string fmt, params object[] args ) {
            m_text += string.Format ( fmt + "\n", args );
        }
    }
}
