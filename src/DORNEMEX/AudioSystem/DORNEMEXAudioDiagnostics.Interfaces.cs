/*
 * Contracts for an on-screen audio diagnostics panel: a display supplies a title and a hot key and
 * writes its content through an output context, which offers text lines, columns, value and
 * scrolling graphs, toggles and sliders.
 */
using UnityEngine;
using UnityEngine.Assertions;
using DORNEMEX.AudioSystem;
using DORNEMEX.Input;

namespace DORNEMEX.AudioSystem
{
    public interface IDiagnosticDisplay
    {
        string GetTitle();

        void ShowDiagnostics(IDiagnosticOutputContext output);

        DORNEMEXKeyCode GetHotKey();
    }

    public interface IDiagnosticOutputContext
    {
        void PrintLn(string s);

        void PrintLnBold(string s);

        void PrintLnHilite(string s);

        void NewColumn(string s);

        void ValueGraph(string label, float t);

        void ThruZeroValueGraph(string label, float t);

        void DrawScrollingGraph(DORNEMEXAudioDiagnostics.IScrollingGraph graph);

        /// <summary>
        /// Meant to be paired with EndOverrideGraphLabelWidth around the graphs whose label width
        /// it sets.
        /// </summary>
        void BeginOverrideGraphLabelWidth(string s);

        void EndOverrideGraphLabelWidth();

        bool Toggle(string label, bool state, DORNEMEXKeyCode hotkey);

        float HSlider(string label, float value, float min, float max, float step,
                        string format, DORNEMEXKeyCode activation_key);
    }
}
