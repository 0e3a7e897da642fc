/*
 * A single yes-or-no query on whether race messages are allowed.
 */
using UnityEngine;

namespace DORNEMEX.TrackSupport {
	public interface IMGIRaceMessageRelayRestrictor {
		bool MessagesAreAllowed();
	}
}
