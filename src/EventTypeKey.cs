// The game's kinds of server events (EventInfo.eventType).
public enum EventTypeKey
{
	LimitedTimeOfferMoney,
	LimitedTimeVirtualCurrency,
	GlobalCollection,
	BoosterEvent,
	CumulativeBonusEvent,
	AdventCalendarEvent
}
