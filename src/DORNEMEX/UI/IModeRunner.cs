/*
 * A mode runs as the single coroutine that Run returns.
 */
using System.Collections;

namespace DORNEMEX.UI
{
	public interface IModeRunner
	{
		IEnumerator Run();
	}
}
