using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class EventData
{	
	public string eventName;			//as it should be displayed to players
	public string eventID; 			//points to the event controller file in Django
	public DateTime startDate;
	public DateTime endDate;
	
	public bool forceNoPopup;						//used to turn off popups even if a popup file is defined
	public string eventTitle;						//used in popup provided by event. (Used if Localized title is empty)
	public string eventTitleLocalized;				//used in popup provided by event.
	public string iconImageName;					//the icon displayed with no popup
	public bool forceDisable;

	public string stageKey;
	
	public bool showImmediately;			//forces the popup to replace a generic popup that would show when the event popup does not.
	public string popupImageName;			//the main image for the popup
	public string alertPopupImageUrl;		//used by themes events to display an image while the game assets are downloading
	public bool hideTimerOnPopup;			//if false the bulk of the popup will be occupied by the image provided
	
	//Offer event
	public LimitedTimeOfferMoneyData limitedTimeOfferMoney;
	public LimitedTimeOfferVirtualCurrencyData limitedTimeOfferVirtualCurrency;
	public BoosterEventData boosterEvent ;
	public GlobalCollectionData globalCollection ;
	public EventThemeData themeEvent ;
	public AdventCalendarEventData adventCalendar;
	public CumulativeBonusEventData cumulativeBonus;
	
	public List<string> packages = new List<string>(); //List of asset bundles will be downloaded if they are not alreay at the specified version. A list of strings for each asset bundle a file.
	public List<string> eventTypes = new List<string>();
	
	public List<string> stagesIntroPopups = new List<string>();
	
	public bool timerOnLobby = true;
	
	public virtual string GetEventTitle(bool localized = true) { 
		if(localized && !StringExtensions.IsNullOrEmptyOrTextNull(eventTitleLocalized))
		{
			return LM.Text(eventTitleLocalized, eventTitle);
		}
		return eventTitle;
	}
	
	public bool HasEventType(string anEventType) {
		if(eventTypes.Contains(anEventType)) {
			return true;
		} else {
			return false;
		}
	}
	
	public bool IsActive() {
		return ArePackagesDownloaded() && !forceDisable && IsActiveByTime();
	}
		
	public bool IsActiveByTime() {
		DateTime utcnow = BingoPop.Instance.time.UtcNow();
		return utcnow >= this.startDate && utcnow < this.endDate.AddSeconds(1);
	}

	//Download all packages for this event.
	public List<string> DownloadPackages()
	{
		foreach(string package in packages) {
			BingoPop.Instance.assetController.DownloadAssetBundle(package);
		}
		
		return packages;
	}
	
	//Check if all packages for this event are downloaded.
	public bool ArePackagesDownloaded() {
		foreach(string package in packages) {
			if(!BingoPop.Instance.assetController.IsBundleDownloaded(package)) {
				return false;
			}
		}
		return true;
	}	
	
	public bool RequiresTimerLabel()
	{
		return timerOnLobby;
	}
	
	public int CompareTo(object obj) 
	{  
		int returnValue = -1;
		
		if(obj != null && obj is EventData) {
			EventData compareEvent = obj as EventData;
			if(compareEvent.RequiresTimerLabel() && !RequiresTimerLabel()) {
				returnValue = -1;
			}
			else if(!compareEvent.RequiresTimerLabel() && RequiresTimerLabel()) {
				returnValue = 1;
			}
			else
				return eventName.CompareTo(compareEvent.eventName);
		}                        
		return returnValue;      
	}  
		
	public static int Compare(EventData x, EventData y)
	{
		int result = 1;
		if (x != null && y != null)
		{	
			result = x.CompareTo(y);
		}			
		
		return result;
	}
	
}
