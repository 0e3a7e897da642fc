/*
 * Offers a public method that disables the scene managed by the UISceneWrangler singleton.
 */
using DORNEMEX.UI;
using DORNEMEX.Types;
using UnityEngine;
public class UIDisabler : MonoBehaviour
{
	public void DisableUI()
	{
		MonoLazySingleton<UISceneWrangler>.Instance.DisableScene();
	}
}
