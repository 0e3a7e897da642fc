using System;
using UnityEngine;

namespace Alloy {
	/// <summary>
	/// Which channel in a packed mask map to take from.
	/// </summary>
	[Flags]
	public enum MapChannel {
		/// <summary>
		/// The values are powers of two, so channels combine as a mask. For example, R | A is 9.
		/// </summary>
		R = 1,
		G = 2,
		B = 4,
		A = 8
	}

	/// <summary>
	/// Controls how a packed property in a channel packed texture should be sampled.
	/// </summary>
	public enum TextureValueChannelMode {
		/// <summary>
		/// Black is 0 and is the default mode.
		/// </summary>
		Black,
		Gray,
		White,
		Custom, //	Show a standard float slider, where the starting function value is taken from the texture.
				//	The value sent to the gui when changed is added with the texture channel. Simple and useful.
		Texture
	}
}
