using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX
{
    public class UILoaderMovieBackground : MonoBehaviour
    {
        [SerializeField]
        private GameObject PC_movie_background;

        [SerializeField]
        private GameObject XBox_movie_background;

        [SerializeField]
        private GameObject PS4_movie_background;

        private IUIMoviePlayer m_player = null;

        private GameObject create_player()
        {
            GameObject player_obj = null;
#if UNITY_EDITOR
            player_obj = Instantiate(PC_movie_background);
#elif UNITY_STANDALONE
            player_obj = Instantiate(PC_movie_background);
#elif UNITY_PS4
            player_obj = Instantiate(PS4_movie_background);
#elif UNITY_XBOXONE
            player_obj = Instantiate(XBox_movie_background);
#endif
            return player_obj;
        }

        private void Start()
        {
            GameObject player_prefab = create_player();
            UI.Attach.UI_Attach attach = Types.BaseMonoSingleton<UI.Attach.UI_Attach,UI.Attach.UI_Attach>.Instance;
            UIMovieController controller = attach.GetVideoCanvasObject();
            player_prefab.transform.SetParent(controller.transform);
            m_player = player_prefab.GetComponent<IUIMoviePlayer>();
            controller.SetPlayer(m_player);
            controller.PlayMovie();
        }
    }
}
