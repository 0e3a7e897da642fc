/*
 * Base UI element contract that exposes the element's Unity Transform.
 */
using UnityEngine;

namespace DORNEMEX.UI.Elements
{
	using UnityEngine;
	using DORNEMEX.UI.Elements;

	public interface IElement
	{
		Transform GetTransform();
	}
}
