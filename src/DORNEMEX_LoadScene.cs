/*
 * Requests the scene named in the inspector from Update, once per frame while this component is
 * updating.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DORNEMEX_LoadScene : MonoBehaviour
{

    [SerializeField]
    private string m_sceneName;

    public DORNEMEX_LoadScene()
    {

    }

    void Update()
    {
        SceneManager.LoadScene(this.m_sceneName);
    }
}
