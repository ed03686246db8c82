// One analytics event of the game: its type and name, event data, context data and top-level fields; Send queues it for posting.
using System.Collections.Generic;

public class AnalyticsEventLog
{
	public string eventType;
	public string eventName;

	private Dictionary<string, object> fields = new Dictionary<string, object>();
	private Dictionary<string, object> eventData = new Dictionary<string, object>();
	private Dictionary<string, object> contextData = new Dictionary<string, object>();

	public AnalyticsEventLog(string eventType, string eventName)
	{
		this.eventType = eventType;
		this.eventName = eventName;
	}

	// Where the event comes from (posted as "source").
	public string Source
	{
		get { object source; return fields.TryGetValue("source", out source) ? (string)source : null; }
		set { fields["source"] = value; }
	}

	public AnalyticsEventLog EventData(string key, object value)
	{
		eventData[key] = value;
		return this;
	}

	// Adds amount to the event data value of key (0 when it has none yet).
	public AnalyticsEventLog IncrementEventData(string key, double amount)
	{
		object current;
		double total = eventData.TryGetValue(key, out current) ? System.Convert.ToDouble(current) + amount : amount;
		eventData[key] = total;
		return this;
	}

	public AnalyticsEventLog ContextData(string key, object value)
	{
		contextData[key] = value;
		return this;
	}

	public void Set(string key, object value)
	{
		fields[key] = value;
	}

	public void Send()
	{
		AnalyticsLogger.Queue(this);
	}

	// The event as it is posted.
	public Dictionary<string, object> ToDictionary()
	{
		Dictionary<string, object> node = new Dictionary<string, object>(fields);
		node["event_type"] = eventType;
		node["event_name"] = eventName;
		node["event_data"] = eventData;
		node["context_data"] = contextData;
		return node;
	}

	public override string ToString()
	{
		return JSONHelper.ToJson(ToDictionary());
	}
}
