/*
 * Base for elements that have no value; it seals Start and Awake so they call the element hooks.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
	public abstract class AValuelessElement : ABaseElement
	{
		protected sealed override void Start()
		{
			Element_Start();
		}

		protected sealed override void Awake()
		{
			Element_Awake();
		}
	}
}
