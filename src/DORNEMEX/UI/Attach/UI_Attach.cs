/*
 * Serves as the scene's single UI attach point: a singleton that registers itself with
 * MachUIWindowManager on Awake and hands out the inspector-assigned parent objects for popups,
 * screens, the darkener and the fader, plus the front-end movie controller. The two front-end
 * methods toggle that movie, stopping it before hiding it and showing it before playing it.
 */
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.MachUI;
using UnityEngine;

namespace DORNEMEX.UI.Attach
{
    public class UI_Attach : MonoSingleton<UI_Attach>, IUIAttachPoint
    {
        [SerializeField]
        GameObject PopupAttach = null;

        [SerializeField]
        GameObject ScreenAttach = null;

        [SerializeField]
        MUI_ScreenDarkener Darkener = null;

        [SerializeField]
        MUI_ScreenFader Fader = null;

        [SerializeField]
        UIMovieController VideoCanvasObject = null;

        protected override void Awake()
        {
            base.Awake();
            // Registration runs after base.Awake, so the window manager gets this instance as the
            // attach point for all later parent lookups.
            MachUIWindowManager.SetUIAttachPoint(this);
        }

        public GameObject GetPopupAttachPoint()
        {
            return PopupAttach;
        }

        public GameObject GetScreenAttachPoint()
        {
            return ScreenAttach;
        }

        public GameObject GetScreenDarkenerAttachPoint()
        {
            return Darkener.gameObject;
        }

        public GameObject GetScreenFaderAttachPoint()
        {
            return Fader.gameObject;
        }
        
        public UIMovieController GetVideoCanvasObject()
        {
            return VideoCanvasObject;
        }

        public System.Collections.IEnumerator TurnOffFrontendScene()
        {
            UIMovieController ui_movie = UI_Attach.Instance.GetVideoCanvasObject();
            if(ui_movie != null)
            {
                // Waits for StopMovie to finish before deactivating the object, so the stop is not
                // cut short. If no controller is assigned, the coroutine ends at once.
                yield return ui_movie.StopMovie();
                ui_movie.gameObject.SetActive(false);
            }
            yield break;
        }

        public void TurnOnFrontendScene()
        {
            UIMovieController ui_movie = UI_Attach.Instance.GetVideoCanvasObject();
            if (ui_movie != null)
            {
                ui_movie.gameObject.SetActive(true);
                ui_movie.PlayMovie();
            }
        }
    }
}
