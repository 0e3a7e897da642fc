/*
 * Relays a loading-finished call as the e_onLoadingComplete event. The bundle and scene arguments
 * are ignored, and nothing fires when there are no subscribers.
 */
using System;
using UnityEngine;

namespace DORNEMEX.UI.Screens
{
	public class LoadingListener : MonoBehaviour
	{
		public event Action e_onLoadingComplete;

		private void Start()
		{
		}

		private void Update()
		{
		}

		private void send_load_complete()
		{
			if (this.e_onLoadingComplete != null)
			{
				this.e_onLoadingComplete();
			}
		}

		public void LoadingIsFinished(string bundle, string scene)
		{
			send_load_complete();
		}
	}
}
