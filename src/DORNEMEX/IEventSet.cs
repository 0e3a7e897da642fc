/*
 * Read-only view of an event set's id, type, name, description and events, plus whether play locks
 * to a single event.
 */
namespace DORNEMEX
{
    public interface IEventSet
    {
        EventSetId id { get; }
        EventSetType eventSet { get; }
        string setName { get; }
        string description { get; }
        IEventList eventList { get; }
        bool ShouldLockToSingleEvent();
    }
}
