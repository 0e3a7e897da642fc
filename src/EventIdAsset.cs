using UnityEngine;

/// A type that is used by launch screen events. Suitable for animators and editable by designers.
///
public class EventIdAsset : BaseIdAsset< string, EventId >
{
}
