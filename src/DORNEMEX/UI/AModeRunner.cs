/*
 * Base for mode runners whose Run coroutine drives a mode, with helpers that start a nested screen
 * handler or runner.
 */
using System.Collections;
using DORNEMEX.Utility.Coroutines;
using UnityEngine;

namespace DORNEMEX.UI
{
	public abstract class AModeRunner : IModeRunner
	{
		public abstract IEnumerator Run();

		protected AModeRunner()
		{
		}

		protected Coroutine DoScreen(DORNEMEX.UI.Screens.IScreenHandler handler)
		{
			// Started under its ToString name; the returned Unity Coroutine lets Run yield until
			// the handler finishes.
			return DORNEMEXCoroutine<DORNEMEX.UI.Screens.IScreenHandler>.Start(handler.ToString(), handler.Run()).theCoroutine;
		}

		protected Coroutine DoRunner(IModeRunner runner)
		{
			return DORNEMEXCoroutine<IModeRunner>.Start(runner.ToString(), runner.Run()).theCoroutine;
		}
	}
}
