// Stand-in for Unity UI (UnityEngine.UI): Selectable, Button, Navigation and Dropdown. They keep
// their settings; nothing is drawn.
using System;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		[Flags]
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
	}

	public class Button : Selectable { }

	/// <summary>Only named by a `using static` in the scripts.</summary>
	public class Dropdown : Selectable { }
}
