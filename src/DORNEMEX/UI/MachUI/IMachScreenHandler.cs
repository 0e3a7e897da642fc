/*
 * Contract for the logic behind one Mach UI screen and the input snapshot it receives. Init hands
 * it its IMachScreen. It reports ids and names, tab quit and network state, popup status,
 * interruptibility and readiness for destruction. It supplies IEnumerator steps for loading child
 * screens, transitioning on, updating, transitioning off and saving or cancelling changes. It can
 * also hold the Unity Scene it belongs to.
 */
namespace DORNEMEX.UI.MachUI {
    using System.Collections;
    using UnityEngine.SceneManagement;
    using DORNEMEX.UI.MachUI;

    public interface IMachScreenHandler {
        void HandleFastTrackExit();
        string GetScreenId(); //returns the canonical ID of the screen, to allow screens to identify each other
        string GetScreenName();
        string GetTabName();

        bool TabShouldAllowQuit(); //true if no modifications made, not saving, and no outstanding client/server comms
        bool TabDoingNetworkCommunication();
        bool TabHasNetworkCommunicationErrors();
        void TabClearNetworkCommunicationErrors();

        void Init(IMachScreen screen);
        bool SubscreenPopupIsUp();
        bool ChangesWereMade();
        bool UsesScreenHistory();
        bool HasChildScreens();

        IEnumerator LoadChildScreens();
        void CreateTabs();
        void ChildScreenActivated();
        void ChildScreenDeactivated();

        IEnumerator SaveChanges(bool save);
        IEnumerator CancelChanges(bool save);
        IEnumerator TransitionOn();
        IEnumerator Update();
        IEnumerator TransitionOff();
        bool NotifyInput(MachUIInputState input_state);
        bool IsReadyForDestruction();
        bool ShouldBlockOnTransitionOff();
        bool TransOffWaitsForNextScreen();
        bool IsInterruptible();
        void SetInterruptible(bool interruptible);
        /// <summary>
        /// This returns a nullable bool, so callers must handle null as well as true and false.
        /// </summary>
        bool? OverrideAsPopup();
        IMachScreen GetScreen();

        Scene GetUnityScene();
        void SetUnityScene(Scene s);
    }

    #region state structs

    /// <summary>
    /// One bool per logical input, each false in a default instance. Because it is a struct passed
    /// by value to NotifyInput, a handler's changes to it never reach the caller.
    /// </summary>
    public struct MachUIInputState {
        public bool UP;
        public bool DOWN;
        public bool LEFT;
        public bool RIGHT;
        public bool ANIMATION_SKIP_BTN;
        public bool ACCEPT_BTN;
        public bool CANCEL_BTN;
        public bool ALT1_BTN;
        public bool ALT2_BTN;
        public bool LEFT_BUMPER;
        public bool RIGHT_BUMPER;
        public bool START;
    }
    #endregion
}
