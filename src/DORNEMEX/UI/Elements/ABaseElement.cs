/*
 * Base for UI elements. Start and Awake are abstract, so each subclass seals them and routes them
 * to the Element_Start and Element_Awake hooks, while the screen lifecycle and input-disable hooks
 * do nothing by default.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
	public abstract class ABaseElement : MonoBehaviour, IElement
	{
		protected virtual void OnValidate() { }
		protected abstract void Start();
		protected abstract void Awake();

		protected virtual void Element_Start() { }
		protected virtual void Element_Awake() { }

		public virtual void DoPostScreenRegister() { }
		public virtual void DoPreScreenTransitionOff() { }
		public virtual void DoPostScreenTransitionOff() { }
		public virtual void SetInputDisabled(bool in_background) { }

		public Transform GetTransform() { return transform; }
	}
}
