// Stand-in for the Alloy shader framework's editor data (compiled into the game assembly): one
// channel of a packed texture map definition.
using System;

namespace Alloy
{
	[Serializable]
	public class MapTextureChannelMapping : BaseTextureChannelMapping
	{
	}
}
