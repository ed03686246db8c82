/*
 * Base for event payloads; subclasses set eventType in their constructors.
 */
using UnityEngine;

public class EventInfo {
	public EventTypeKey eventType;
}
