/*
 * The game's analytics logger. A sent event passes the queue filters and waits in the queue; the queue is
 * posted at once, each event through the post filters first, to RemoteUrl as {"events": [...]}. A post filter that
 * throws AnalyticsEventLogInvalidSetupException keeps the queue for the next send; a failed post puts its
 * events back. FindOrCreate hands out the unsent event of a type and name, so several callers can fill it.
 */
using System;
using System.Collections.Generic;

public static class AnalyticsLogger
{
	public static Func<string> RemoteUrl;
	public static Action<AnalyticsEventLog> QueueFilter;
	public static Action<AnalyticsEventLog> PostFilter;

	private static List<AnalyticsEventLog> open = new List<AnalyticsEventLog>();
	private static List<AnalyticsEventLog> queue = new List<AnalyticsEventLog>();

	public static AnalyticsEventLog Create(string eventType, string eventName)
	{
		return new AnalyticsEventLog(eventType, eventName);
	}

	public static AnalyticsEventLog FindOrCreate(string eventType, string eventName)
	{
		foreach (AnalyticsEventLog log in open)
		{
			if (log.eventType == eventType && log.eventName == eventName)
			{
				return log;
			}
		}
		AnalyticsEventLog created = Create(eventType, eventName);
		open.Add(created);
		return created;
	}

	// A change of a currency or item in the inventory.
	public static AnalyticsEventLog CurrencyTransaction(string itemRef, int delta, string eventName, string sourceSink, int balance, bool deltaIsPositive)
	{
		return FindOrCreate("currency_transaction", eventName)
			.EventData("currency", itemRef)
			.EventData("amount", Math.Abs(delta))
			.EventData("delta", delta)
			.EventData("source_sink", sourceSink)
			.EventData("balance", balance)
			.EventData("is_source", deltaIsPositive);
	}

	public static void Queue(AnalyticsEventLog log)
	{
		open.Remove(log);
		if (QueueFilter != null)
		{
			QueueFilter(log);
		}
		queue.Add(log);
		Post();
	}

	private static void Post()
	{
		if (queue.Count == 0 || RemoteUrl == null)
		{
			return;
		}
		List<object> events = new List<object>();
		try
		{
			foreach (AnalyticsEventLog log in queue)
			{
				if (PostFilter != null)
				{
					PostFilter(log);
				}
				events.Add(log.ToDictionary());
			}
		}
		catch (AnalyticsEventLogInvalidSetupException)
		{
			return;
		}

		List<AnalyticsEventLog> batch = new List<AnalyticsEventLog>(queue);
		queue.Clear();
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["events"] = events;
		VelrilixWeb.MakeRequest(RemoteUrl(), VelrilixRequestType.POST, parameters,
			null,
			delegate(VelrilixRequest request)
			{
				queue.InsertRange(0, batch);
			});
	}
}
