/*
 * Immutable record of one message in the event feed: the art it concerns (null for landlord rent
 * notices), its type, the sender name and the text.
 */
using UnityEngine;

public class Event
{
    public Event(Art targetArt, EventType eventType, string name, string message)
    {
        TargetArt = targetArt;
        EventType = eventType;
        Name = name;
        Message = message;
    }

    public Art TargetArt { get; }

    public EventType EventType { get; }

    public string Name { get; }

    public string Message { get; }
}
