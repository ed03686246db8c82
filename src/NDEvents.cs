/*
 * Turns the server's event list into EventData objects keyed by event name and answers queries
 * over them. ProcessResponse rebuilds the store on every response and hands each entry to
 * ParseEventData. That method fills the common fields, then attaches a matching sub-object for
 * each listed event type (limited-time offer, booster, global collection, advent calendar,
 * cumulative bonus), plus a theme object when lobby prefabs are given. The query methods read the
 * latest store and return new lists filtered by type, by IsActive, or both.
 * GetSortedActiveButtonEvents further narrows active events to the button types and sorts them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NDEventsStore : NetworkDataStore
{
	/// <summary>
	/// Keyed by event_name; while parsing, a later event with the same name replaces an earlier
	/// one.
	/// </summary>
	public Dictionary<string, EventData> eventInfo = new Dictionary<string, EventData>();
}

public class NDEvents : NetworkData
{
	public enum Event
	{
		EventRefresh
	}

	/// <summary>
	/// The parser and GetSortedActiveButtonEvents compare against literal strings rather than these
	/// constants, so a value changed here must also be changed there.
	/// </summary>
	public class EventType
	{
		public const string collection = "global_collection";

		public const string limitedTimeOffer = "limited_time_offer";

		public const string booster = "booster";

		public const string adventCalendar = "advent_calendar";

		public const string cumulativeBonus = "cumulative_bonus";

		public const string stageShortcut = "stage_shortcut";

		public const string stagesIntroPopup = "stages_intro_popup";

		public const string theme = "theme";

		public const string stageModifier = "stage_values_modifier";

		public const string popupWindow = "popup_window_only";

		public const string alertPopup = "alert_popup";

		public const string scratcherShortcut = "scratcher_shortcut";
	}

	/// <summary>
	/// Collects the DownloadPackages results of every parsed event that lists packages.
	/// </summary>
	private List<string> observingEventPackages = new List<string>();

	public NDEvents(string dataTag, string urlPath) : base("NDEvents", dataTag, urlPath, QueryInterval.ThirtyMinutes, true, "NDEventsStore", 0f)
	{
		requestType = VelrilixRequestType.GET;
	}

	/// <summary>
	/// Builds the object on first use and otherwise reconfigures the one already held by the
	/// caller's field.
	/// </summary>
	public static void Configure(ref NDEvents networkData, string dataTag, string urlPath)
	{
		if (networkData == null)
		{
			networkData = new NDEvents(dataTag, urlPath);
		}
		else
		{
			networkData.Configure(dataTag, urlPath);
		}
	}

	public List<EventData> GetSortedActiveButtonEvents()
	{
		// CurrentlyRunningEvents returns a new list, so removing and sorting here leave the store
		// untouched.
		List<EventData> list = CurrentlyRunningEvents();
		// Keeps an active event when any of its types is collection, limited-time offer, booster,
		// stage shortcut, stage modifier or popup-window-only. Events whose only types are, for
		// example, advent calendar or theme are dropped.
		list.RemoveAll((EventData item) => !item.HasEventType("global_collection") && !item.HasEventType("limited_time_offer") && !item.HasEventType("booster") && !item.HasEventType("stage_shortcut") && !item.HasEventType("stage_values_modifier") && !item.HasEventType("popup_window_only"));
		// The order comes from EventData.CompareTo. List.Sort is not stable, so events that
		// compare equal may swap places between calls.
		list.Sort((EventData x, EventData y) => x.CompareTo(y));
		return list;
	}

	protected override bool ValidateResponse(ref object response)
	{
		// Unlike the decorator and share-image data, this response is a bare list of event objects
		// rather than a dictionary with a data key.
		List<object> list = response as List<object>;
		if (list == null)
		{
			return false;
		}
		return true;
	}

	public override void ProcessResponse(ref object response)
	{
		NDEventsStore nDEventsStore;
		// A fresh store replaces the old one, so no query can find an event missing from this
		// response.
		data = nDEventsStore = new NDEventsStore();
		base.ProcessResponse(ref response);
		// Every list element must be a dictionary for this cast; entries without a non-null
		// event_name are skipped.
		foreach (Dictionary<string, object> item in (List<object>)response)
		{
			if (item.ContainsKeyAndValueNotNull("event_name"))
			{
				EventData eventData = ParseEventData(item);
				nDEventsStore.eventInfo[eventData.eventName] = eventData;
			}
		}
	}

	protected override NetworkDataStore GenerateEmptyData()
	{
		return new NDEventsStore();
	}

	private EventData ParseEventData(Dictionary<string, object> node)
	{
		// Starts from a default with an empty name and an empty type list, then overwrites only
		// the keys present with non-null values.
		EventData eventData = DefaultEventData();
		if (node.ContainsKeyAndValueNotNull("id"))
		{
			// Convert.ToString works whether the server sends the id as a number or a string, so
			// 42 and "42" both give "42".
			eventData.eventID = Convert.ToString(node["id"]);
		}
		if (node.ContainsKeyAndValueNotNull("event_name"))
		{
			// The name must be set before the image paths and the cumulative bonus item name
			// below, which embed it; parsed later, they would use the empty default name.
			eventData.eventName = node["event_name"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("force_no_popup"))
		{
			eventData.forceNoPopup = Convert.ToBoolean(node["force_no_popup"]);
		}
		if (node.ContainsKeyAndValueNotNull("start_at"))
		{
			eventData.startDate = BingoPop.Instance.time.UnixSecondsSinceEpochToDateTime(Convert.ToDouble(node["start_at"]));
		}
		if (node.ContainsKeyAndValueNotNull("end_at"))
		{
			eventData.endDate = BingoPop.Instance.time.UnixSecondsSinceEpochToDateTime(Convert.ToDouble(node["end_at"]));
		}
		if (node.ContainsKeyAndValueNotNull("event_type"))
		{
			List<object> list = (List<object>)node["event_type"];
			foreach (object item in list)
			{
				// An event may list several types, and every matching block further down runs, so
				// one EventData can carry several sub-objects.
				eventData.eventTypes.Add(item.ToString());
			}
		}
		if (node.ContainsKeyAndValueNotNull("event_title"))
		{
			eventData.eventTitle = node["event_title"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("event_title_localized"))
		{
			eventData.eventTitleLocalized = node["event_title_localized"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("stage_key"))
		{
			eventData.stageKey = node["stage_key"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("icon_image_name"))
		{
			eventData.iconImageName = node["icon_image_name"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("alert_popup_image_url"))
		{
			eventData.alertPopupImageUrl = node["alert_popup_image_url"].ToString();
		}
		if (node.ContainsKeyAndValueNotNull("no_timer_on_lobby"))
		{
			// The server flag is negated, so no_timer_on_lobby true gives timerOnLobby false; when
			// the key is absent, timerOnLobby keeps its EventData starting value.
			eventData.timerOnLobby = !Convert.ToBoolean(node["no_timer_on_lobby"]);
		}
		if (node.ContainsKeyAndValueNotNull("packages"))
		{
			// A supplied list replaces any earlier packages list on this event.
			eventData.packages = new List<string>();
			foreach (object package in (List<object>)node["packages"])
			{
				eventData.packages.Add(package.ToString());
				observingEventPackages.AddRange(eventData.DownloadPackages());
			}
		}
		if (node.ContainsKeyAndValueNotNull("show_immediately"))
		{
			eventData.showImmediately = Convert.ToBoolean(node["show_immediately"]);
		}
		if (node.ContainsKeyAndValueNotNull("popup_image_name"))
		{
			// The path is "Sprites/Events/", then the event name and a slash, then the file name
			// after FileHelper.RemoveExtension; for an event named spring it starts
			// "Sprites/Events/spring/".
			eventData.popupImageName = "Sprites/Events/" + eventData.eventName + "/" + FileHelper.RemoveExtension(node["popup_image_name"].ToString());
		}
		if (node.ContainsKeyAndValueNotNull("hide_timer_on_popup"))
		{
			eventData.hideTimerOnPopup = Convert.ToBoolean(node["hide_timer_on_popup"]);
		}
		if (eventData.HasEventType("limited_time_offer"))
		{
			if (node.ContainsKeyAndValueNotNull("limited_time_offer_end_time"))
			{
				// For offers, limited_time_offer_end_time wins over end_at because it is read
				// afterwards and overwrites endDate.
				eventData.endDate = BingoPop.Instance.time.UnixSecondsSinceEpochToDateTime(Convert.ToDouble(node["limited_time_offer_end_time"]));
			}
			LimitedTimeOfferData limitedTimeOfferData;
			// The key decides the offer kind. With product_ref_name, or failing that product_id, a
			// money offer is made whose productRefName holds that value; with neither key, the
			// offer is a virtual-currency one.
			if (node.ContainsKeyAndValueNotNull("product_ref_name"))
			{
				limitedTimeOfferData = new LimitedTimeOfferMoneyData();
				eventData.limitedTimeOfferMoney = (LimitedTimeOfferMoneyData)limitedTimeOfferData;
				eventData.limitedTimeOfferMoney.productRefName = node["product_ref_name"].ToString();
			}
			else if (node.ContainsKeyAndValueNotNull("product_id"))
			{
				limitedTimeOfferData = new LimitedTimeOfferMoneyData();
				eventData.limitedTimeOfferMoney = (LimitedTimeOfferMoneyData)limitedTimeOfferData;
				eventData.limitedTimeOfferMoney.productRefName = node["product_id"].ToString();
			}
			else
			{
				limitedTimeOfferData = new LimitedTimeOfferVirtualCurrencyData();
				eventData.limitedTimeOfferVirtualCurrency = (LimitedTimeOfferVirtualCurrencyData)limitedTimeOfferData;
				if (node.ContainsKeyAndValueNotNull("rewards"))
				{
					// The rewards value is an object of item names to quantities, like an offer's
					// obtainables; it is copied pair by pair into a new array.
					Dictionary<string, object> rewardsNode = (Dictionary<string, object>)node["rewards"];
					List<KeyValuePair<string, int>> rewards = new List<KeyValuePair<string, int>>();
					foreach (KeyValuePair<string, object> reward in rewardsNode)
					{
						rewards.Add(new KeyValuePair<string, int>(reward.Key, Convert.ToInt32(reward.Value)));
					}
					((LimitedTimeOfferVirtualCurrencyData)limitedTimeOfferData).rewards = rewards.ToArray();
				}
			}
			// These shared fields are written through the base-typed local, so they land on
			// whichever offer object was created above.
			if (node.ContainsKeyAndValueNotNull("icon_text"))
			{
				limitedTimeOfferData.iconText = node["icon_text"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("icon_text_localized"))
			{
				limitedTimeOfferData.iconTextLocalized = node["icon_text_localized"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("offer_image_name"))
			{
				// Uses the same path scheme as the popup image, inside the event's own folder.
				limitedTimeOfferData.offerImageName = "Sprites/Events/" + eventData.eventName + "/" + FileHelper.RemoveExtension(node["offer_image_name"].ToString());
			}
			if (node.ContainsKeyAndValueNotNull("offer_title_text"))
			{
				limitedTimeOfferData.offerTitleText = node["offer_title_text"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("offer_title_text_localized"))
			{
				limitedTimeOfferData.offerTitleTextLocalized = node["offer_title_text_localized"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("currency"))
			{
				limitedTimeOfferData.currency = node["currency"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("show_at_top"))
			{
				limitedTimeOfferData.showAtTop = Convert.ToBoolean(node["show_at_top"]);
			}
			if (node.ContainsKeyAndValueNotNull("cost"))
			{
				limitedTimeOfferData.cost = node["cost"].ToString();
			}
		}
		if (eventData.HasEventType("booster"))
		{
			BoosterEventData boosterEventData = new BoosterEventData();
			eventData.boosterEvent = boosterEventData;
			if (node.ContainsKeyAndValueNotNull("booster_stage_icon"))
			{
				// Booster icons sit in one shared folder rather than in the event's folder.
				boosterEventData.boosterIcon = "Sprites/Events/BoosterIcons/" + FileHelper.RemoveExtension(node["booster_stage_icon"].ToString());
				// Sets the event icon only when it is still null at this point, so an explicit
				// icon_image_name read above takes precedence.
				if (eventData.iconImageName == null)
				{
					eventData.iconImageName = boosterEventData.boosterIcon;
				}
			}
			if (node.ContainsKeyAndValueNotNull("boosted_stages"))
			{
				boosterEventData.boostedStages = new List<string>();
				// Each entry is cast straight to string, so the server must send these entries as
				// strings.
				foreach (string stage in (List<object>)node["boosted_stages"])
				{
					boosterEventData.boostedStages.Add(stage);
				}
			}
			if (node.ContainsKeyAndValueNotNull("event_reward_groups"))
			{
				boosterEventData.boostedStagesRewardGroups = new List<string>();
				foreach (string rewardGroup in (List<object>)node["event_reward_groups"])
				{
					boosterEventData.boostedStagesRewardGroups.Add(rewardGroup);
				}
			}
		}
		// Each collection field keeps its GlobalCollectionData starting value when its key is
		// absent.
		if (eventData.HasEventType("global_collection"))
		{
			GlobalCollectionData globalCollectionData = new GlobalCollectionData();
			eventData.globalCollection = globalCollectionData;
			if (node.ContainsKeyAndValueNotNull("global_collection_rarity"))
			{
				globalCollectionData.globalCollectionRarity = Convert.ToSingle(node["global_collection_rarity"]);
			}
			if (node.ContainsKeyAndValueNotNull("global_collection_min_per_card"))
			{
				globalCollectionData.globalCollectionMinPerCard = Convert.ToInt32(node["global_collection_min_per_card"]);
			}
			if (node.ContainsKeyAndValueNotNull("global_collection_max_per_card"))
			{
				globalCollectionData.globalCollectionMaxPerCard = Convert.ToInt32(node["global_collection_max_per_card"]);
			}
			if (node.ContainsKeyAndValueNotNull("reward_group"))
			{
				globalCollectionData.rewardGroup = node["reward_group"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("global_collection_collection_tier"))
			{
				List<object> tiers = (List<object>)node["global_collection_collection_tier"];
				// The tier array has one slot per server entry, kept in server order.
				globalCollectionData.globalCollectionCollectionTiers = new string[tiers.Count];
				for (int i = 0; i < tiers.Count; i++)
				{
					globalCollectionData.globalCollectionCollectionTiers[i] = Convert.ToString(tiers[i]);
				}
			}
			// All three parallel lists must be present; otherwise collectionRangesPerStage is not
			// set here.
			if (node.ContainsKeyAndValueNotNull("stage_collection_name") && node.ContainsKeyAndValueNotNull("stage_collection_min_per_card") && node.ContainsKeyAndValueNotNull("stage_collection_max_per_card"))
			{
				globalCollectionData.collectionRangesPerStage = new Dictionary<string, Dictionary<string, int>>();
				List<object> stageNames = (List<object>)node["stage_collection_name"];
				List<object> minPerCard = (List<object>)node["stage_collection_min_per_card"];
				List<object> maxPerCard = (List<object>)node["stage_collection_max_per_card"];
				// The loop stops at the shortest list. Names [s1,s2,s3], mins [1,2] and maxes
				// [3,4,5] give s1 {min 1, max 3} and s2 {min 2, max 4}, and s3 is dropped. A
				// repeated stage name overwrites the earlier range.
				for (int j = 0; j < stageNames.Count && j < minPerCard.Count && j < maxPerCard.Count; j++)
				{
					globalCollectionData.collectionRangesPerStage[stageNames[j].ToString()] = new Dictionary<string, int>
					{
						{
							"min",
							Convert.ToInt32(minPerCard[j])
						},
						{
							"max",
							Convert.ToInt32(maxPerCard[j])
						}
					};
				}
			}
			if (node.ContainsKeyAndValueNotNull("collection_name"))
			{
				globalCollectionData.collectionName = node["collection_name"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("game_summary_sound"))
			{
				globalCollectionData.gameSummarySound = node["game_summary_sound"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("daub_particle_frame_count"))
			{
				globalCollectionData.daubParticleFrameCount = Convert.ToInt32(node["daub_particle_frame_count"]);
			}
			if (node.ContainsKeyAndValueNotNull("daub_particle_animation_name"))
			{
				globalCollectionData.daubParticleAnimationName = node["daub_particle_animation_name"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("event_add_button_text"))
			{
				globalCollectionData.eventAddButtonText = node["event_add_button_text"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("new_mountain_text"))
			{
				globalCollectionData.newMountainText = node["new_mountain_text"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("event_help_image_name"))
			{
				globalCollectionData.eventHelpImageName = node["event_help_image_name"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("bonus_tile_alpha"))
			{
				globalCollectionData.bonusTileAlpha = Convert.ToSingle(node["bonus_tile_alpha"]);
			}
			if (node.ContainsKeyAndValueNotNull("event_add_button_text_localized"))
			{
				globalCollectionData.eventAddButtonTextLocalized = node["event_add_button_text_localized"].ToString();
			}
			if (node.ContainsKeyAndValueNotNull("good_bingo_image_path"))
			{
				globalCollectionData.goodBingoImagePath = node["good_bingo_image_path"].ToString();
			}
		}
		// The theme object depends only on lobby_extra_prefabs being present, not on the event
		// listing the theme type.
		if (node.ContainsKeyAndValueNotNull("lobby_extra_prefabs"))
		{
			EventThemeData themeEvent = new EventThemeData();
			eventData.themeEvent = themeEvent;
			eventData.themeEvent.extraPrefabs = new List<string>();
			foreach (object prefab in (List<object>)node["lobby_extra_prefabs"])
			{
				eventData.themeEvent.extraPrefabs.Add(prefab.ToString());
			}
		}
		if (eventData.HasEventType("advent_calendar"))
		{
			AdventCalendarEventData adventCalendarEventData = new AdventCalendarEventData();
			eventData.adventCalendar = adventCalendarEventData;
			// All six parallel lists are required; if any is missing, the calendar gets no rewards
			// dictionary here.
			if (node.ContainsKeyAndValueNotNull("reward_names") && node.ContainsKeyAndValueNotNull("reward_start_ats") && node.ContainsKeyAndValueNotNull("reward_end_ats") && node.ContainsKeyAndValueNotNull("reward_quantities") && node.ContainsKeyAndValueNotNull("reward_obtainable_names") && node.ContainsKeyAndValueNotNull("reward_gift_names"))
			{
				adventCalendarEventData.rewards = new Dictionary<string, Dictionary<string, string>>();
				List<object> rewardNames = (List<object>)node["reward_names"];
				List<object> rewardStartAts = (List<object>)node["reward_start_ats"];
				List<object> rewardEndAts = (List<object>)node["reward_end_ats"];
				List<object> rewardQuantities = (List<object>)node["reward_quantities"];
				List<object> rewardObtainableNames = (List<object>)node["reward_obtainable_names"];
				List<object> rewardGiftNames = (List<object>)node["reward_gift_names"];
				// Rows stop at the shortest of the six lists. Each row is keyed by its reward
				// name, so a repeated name keeps only the last row.
				for (int k = 0; k < rewardNames.Count && k < rewardStartAts.Count && k < rewardEndAts.Count && k < rewardQuantities.Count && k < rewardObtainableNames.Count && k < rewardGiftNames.Count; k++)
				{
					// The start and end values pass their raw text to the time helper's
					// UnixSecondsSinceEpoch, and the results are stored back as strings; quantity
					// and names stay as the server's text.
					adventCalendarEventData.rewards[rewardNames[k].ToString()] = new Dictionary<string, string>
					{
						{
							"start_at",
							BingoPop.Instance.time.UnixSecondsSinceEpoch(rewardStartAts[k].ToString()).ToString()
						},
						{
							"end_at",
							BingoPop.Instance.time.UnixSecondsSinceEpoch(rewardEndAts[k].ToString()).ToString()
						},
						{
							"quantity",
							rewardQuantities[k].ToString()
						},
						{
							"obtainable_name",
							rewardObtainableNames[k].ToString()
						},
						{
							"gift_name",
							rewardGiftNames[k].ToString()
						}
					};
				}
			}
		}
		if (eventData.HasEventType("cumulative_bonus"))
		{
			CumulativeBonusEventData cumulativeBonusEventData = new CumulativeBonusEventData();
			eventData.cumulativeBonus = cumulativeBonusEventData;
			// The item name comes from the event name, so an event named spring gets
			// spring_cumulative_bonus.
			cumulativeBonusEventData.cumulativeBonusItemName = eventData.eventName + "_cumulative_bonus";
			// All four parallel lists are required before any bonus rewards are built.
			if (node.ContainsKeyAndValueNotNull("cumulative_bonus_days") && node.ContainsKeyAndValueNotNull("cumulative_bonus_quantities") && node.ContainsKeyAndValueNotNull("cumulative_bonus_obtainable_names") && node.ContainsKeyAndValueNotNull("cumulative_bonus_gift_names"))
			{
				cumulativeBonusEventData.rewards = new Dictionary<string, Dictionary<string, string>>();
				List<object> days = (List<object>)node["cumulative_bonus_days"];
				List<object> quantities = (List<object>)node["cumulative_bonus_quantities"];
				List<object> obtainableNames = (List<object>)node["cumulative_bonus_obtainable_names"];
				List<object> giftNames = (List<object>)node["cumulative_bonus_gift_names"];
				// Rows are keyed by the day value as text and stop at the shortest of the four
				// lists; days [1,2,3] with only two quantities give rows for days 1 and 2.
				for (int l = 0; l < days.Count && l < quantities.Count && l < obtainableNames.Count && l < giftNames.Count; l++)
				{
					cumulativeBonusEventData.rewards[days[l].ToString()] = new Dictionary<string, string>
					{
						{
							"quantity",
							quantities[l].ToString()
						},
						{
							"obtainable_name",
							obtainableNames[l].ToString()
						},
						{
							"gift_name",
							giftNames[l].ToString()
						}
					};
				}
			}
		}
		return eventData;
	}

	private EventData DefaultEventData()
	{
		EventData eventData = new EventData();
		eventData.eventName = string.Empty;
		// The type list must exist before parsing, because event types are appended to it rather
		// than assigned.
		eventData.eventTypes = new List<string>();
		return eventData;
	}

	/// <summary>
	/// Ignores activity and returns every stored event with the type, whether or not IsActive
	/// holds.
	/// </summary>
	public List<EventData> GetEventsOfType(string eventType)
	{
		List<EventData> list = new List<EventData>();
		foreach (EventData value in ((NDEventsStore)data).eventInfo.Values)
		{
			if (value.HasEventType(eventType))
			{
				list.Add(value);
			}
		}
		return list;
	}

	/// <summary>
	/// Uses the same filter as CurrentlyRunningEvents, and both build a new list on every call.
	/// </summary>
	public List<EventData> GetActiveEvents()
	{
		List<EventData> list = new List<EventData>();
		foreach (EventData value in ((NDEventsStore)data).eventInfo.Values)
		{
			if (value.IsActive())
			{
				list.Add(value);
			}
		}
		return list;
	}

	public List<EventData> GetActiveEventsOfType(string eventType)
	{
		List<EventData> list = new List<EventData>();
		foreach (EventData value in ((NDEventsStore)data).eventInfo.Values)
		{
			if (value.HasEventType(eventType) && value.IsActive())
			{
				list.Add(value);
			}
		}
		return list;
	}

	/// <summary>
	/// Returns null for an unknown name; the lookup uses the dictionary's default case-sensitive
	/// string comparison.
	/// </summary>
	public EventData GetEvent(string name)
	{
		if (!((NDEventsStore)data).eventInfo.ContainsKey(name))
		{
			return null;
		}
		return ((NDEventsStore)data).eventInfo[name];
	}

	public List<EventData> CurrentlyRunningEvents()
	{
		List<EventData> list = new List<EventData>();
		foreach (EventData value in ((NDEventsStore)data).eventInfo.Values)
		{
			if (value.IsActive())
			{
				list.Add(value);
			}
		}
		return list;
	}

	public void Update()
	{
	}
}
