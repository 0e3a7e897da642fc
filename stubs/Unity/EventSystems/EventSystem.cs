// Stand-in for Unity UI's event system (UnityEngine.EventSystems): the base of the UI components and
// the event data the scripts pass around.
namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	/// <summary>Base of the UI components; the engine's messages reach overrides in the game's scripts.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }
		protected virtual void OnDestroy() { }
	}
}
