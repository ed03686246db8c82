/*
 * Keeps the local list of announcements and merges each server download into it by id. It also
 * prunes expired or finished entries, saves the list to a per-user JSON file and reports newly
 * received only-once announcements back to the server. The constructor loads the saved file first.
 * ParseServerAnnouncements clears every ReceivedFromServer flag, then re-parses the download so
 * that matching ids get the flag back. It then removes unneeded entries, sorts by SortOrder, saves
 * and acknowledges. Acked is not written to the file, so entries reloaded from disk start unacked.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Announcement
{
    public bool ReceivedFromServer;
    public string ImageUrl;
    public int MinViewTime;
    public int SortOrder;
    public int id;
    public bool Seen;
    public bool OnlyOnce;
    public DateTime EndDate;
    public bool Acked;

    public Announcement(Dictionary<string, object> announcementData)
    {
		if (announcementData.ContainsKeyAndValueNotNull("received_from_server"))
		{
			this.ReceivedFromServer = Convert.ToBoolean(announcementData["received_from_server"]);
		}
		else
		{
		    // A missing flag counts as received, so downloaded data and files lacking the key are
		    // treated as current.
		    this.ReceivedFromServer = true;
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("url"))
		{
			this.ImageUrl = announcementData["url"].ToString();
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("seen"))
		{
			this.Seen = Convert.ToBoolean(announcementData["seen"]);
		}
		else
		{
		    this.Seen = false;
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("min_view_time"))
		{
			this.MinViewTime = Convert.ToInt32(announcementData["min_view_time"]);
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("sort_order"))
		{
			this.SortOrder = Convert.ToInt32(announcementData["sort_order"]);
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("id"))
		{
			this.id = Convert.ToInt32(announcementData["id"]);
		}
		
		if (announcementData.ContainsKeyAndValueNotNull("only_once"))
		{
			this.OnlyOnce = Convert.ToBoolean(announcementData["only_once"]);
		}

		if (announcementData.ContainsKeyAndValueNotNull("end_at"))
		{
			// Without "end_at", EndDate stays default(DateTime), so IsActiveByTime returns false
			// and the entry is removed on the next prune.
			this.EndDate = Singleton<BingoPop>.Instance.time.StringToDateTime(announcementData["end_at"].ToString());
		}
    }

    public void SetViewed()
    {
        this.Seen = true;
    }
    
    public bool IsActive()
    {
        if (this.IsActiveByTime())
        {
            // && binds tighter than ||, so this reads (OnlyOnce && !Seen) || !OnlyOnce. Repeating
            // announcements show until they expire; only-once ones show until seen.
            if (this.OnlyOnce && !this.Seen || !this.OnlyOnce)
            {
                return true;
            }
        }
		return false;
    }
    
    public bool IsActiveByTime()
    {
        DateTime now = Singleton<BingoPop>.Instance.time.UtcNow();
        // The added second keeps the announcement active through its end second. For example, an
        // end of 12:00:00 stays active until 12:00:01.
        return now < this.EndDate.AddSeconds(1.0f);
    }
    
    public bool ShouldBeDestroyed()
    {
        if (!this.IsActiveByTime())
        {
            return true;
        }
        
        // An only-once entry is dropped only when it has been seen and the server has confirmed
        // the acknowledgement. Seen but unacked entries stay, so the ack can still be sent.
        if (this.Acked && this.OnlyOnce && this.Seen)
        {
            return true;
        }
        
        // A repeating announcement missing from the latest download is removed. Only-once entries
        // survive being absent until they are seen and acked, or until they expire.
        if(!this.OnlyOnce && !this.ReceivedFromServer)
        {
            return true;
        }
        
        return false;
    }
	
}


public class AnnouncementController
{
	public static bool DebugAnnouncements = false;
	
	public List<Announcement> announcements = new List<Announcement>();


	public AnnouncementController()
	{
		ReadSavedData();
	}

	public void ParseAnnouncements(List<object> node)
	{
		foreach (var announcement in node)
		{
			var announcementData = (Dictionary<string, object>)announcement;
			var a = new Announcement(announcementData);

			// Matching is by id: an existing entry is updated in place and the new object is
			// discarded, so the local Seen and Acked values are kept.
			if (!CheckIfAnnouncementExistsAndUpdate(a))
			{
                a.Acked = false; //new announcement means we haven't dealt with it yet
			    announcements.Add(a);
			}
		}
	}
	
	public void ParseServerAnnouncements(List<object> node)
	{
		foreach (var existing in announcements)
		{
			// Cleared so that, after the parse, only announcements present in this download carry
			// the flag that ShouldBeDestroyed checks.
			existing.ReceivedFromServer = false;
		}
		ParseAnnouncements(node);
		
		DestroyUnneededAnnouncements();
		announcements.Sort((x, y) => x.SortOrder.CompareTo(y.SortOrder));
		
		SaveToFile();
		
		this.AcknowledgeAnnouncements();
	}

	public void OnHideAnnouncement(Announcement announcement)
	{
		announcement.SetViewed();
		SaveToFile();
	}

	private string FilePath()
	{
		// One file per user tag, so each user keeps a separate list.
		return FileHelper.PrivatePersistentPath() + "/announcements_" + Singleton<BingoPop>.Instance.userController.GetTag() + FileHelper.FILE_EXTENSION;
	}
	
	public void SaveToFile()
	{
		if (DebugAnnouncements)
		{
            VelrilixDebug.Log("Announcements::saveToFile: " + FilePath());
		}
		
		string path = FilePath();
		
        var arr = new List<object>();
        foreach(var ann in this.announcements)
        { 
            var dict = new Dictionary<string, object>();
            dict.Add("received_from_server", ann.ReceivedFromServer);
            dict.Add("url", ann.ImageUrl);
            dict.Add("seen", ann.Seen);
            dict.Add("min_view_time", ann.MinViewTime);
            dict.Add("sort_order", ann.SortOrder);
            dict.Add("id", ann.id);
            dict.Add("only_once", ann.OnlyOnce);
            dict.Add("end_at", ann.EndDate);
            
            arr.Add(dict);   
        }
        
		FileHelper.Save(path, JSONHelper.ToJson(arr));
	}
	
	public void ReadSavedData() 
	{
		string path = FilePath();
		string json = FileHelper.Load(path);
		
		// With no saved JSON, or JSON that parses to null, the list stays empty.
		if (json != null)
		{
			object node = JSONHelper.Parse(json);
			if (node != null)
			{
				this.ParseAnnouncements((List<object>) node);
			}
		}
	}
	
	public List<Announcement> ActiveAnnouncements()
	{
        var ret = new List<Announcement>();
		foreach (Announcement test in announcements)
		{
			if (test.IsActive())
			{
				ret.Add(test);
			}
		}
        return ret;
	}

	public void DestroyUnneededAnnouncements()
	{
	    bool madeDestroy = false;
		// Iterates backwards so that RemoveAt does not shift entries that have not been checked
		// yet.
		for (int i = announcements.Count - 1; i >= 0; i--)
		{
			if (announcements[i].ShouldBeDestroyed())
			{
			    madeDestroy = true;
				announcements.RemoveAt(i);
			}
		}
		
		if (madeDestroy)
		{
			SaveToFile();
		}
	}

    bool CheckIfAnnouncementExistsAndUpdate(Announcement newAnnouncement)
    {
        foreach(Announcement a in this.announcements)
        {
            if (a.id == newAnnouncement.id)
            {
                a.ImageUrl = newAnnouncement.ImageUrl;
                a.MinViewTime = newAnnouncement.MinViewTime;
                a.SortOrder = newAnnouncement.SortOrder;
                a.OnlyOnce = newAnnouncement.OnlyOnce;
                a.EndDate = newAnnouncement.EndDate;
                a.ReceivedFromServer = true;
                return true;    
            }
        }
        
        return false;
    }
    
    void AcknowledgeAnnouncements()
    {
        if (this.announcements.Count == 0)
        {
            return;
        }
        
        // Only only-once, unacked entries are reported; repeating ones are never acknowledged.
        List<Announcement> anns = OnlyOnceAndNotAckedAnnouncements();
        if (anns.Count == 0)
        {
            return;
        }
        
        //The server needs to know that the client has downloaded announcements so that it stops trying to give them
        var arr = new ArrayList();
        for(int i = 0; i < anns.Count; i++)
        {
            arr.Add(anns[i].id);
        }
        
        var parameterData = new Dictionary<string, object>();
        parameterData.Add("announcements", arr);
        
        VelrilixWeb.MakeRequest(
            Singleton<BingoPop>.Instance.userController.Endpoints.AcknowledgeAnnouncements,
            VelrilixRequestType.PUT,
            parameterData,
            (VelrilixRequest request) =>
            {
                // The callback captures anns, so only the entries sent in this request are marked
                // acked. Pruning then lets seen ones drop before the list is saved.
                for(int i = 0; i < anns.Count; i++)
                {
                    anns[i].Acked = true;
                }
                DestroyUnneededAnnouncements();
                SaveToFile();
            },
            (VelrilixRequest error) =>
            {
                // On failure Acked stays false, so the next ParseServerAnnouncements sends the
                // same ids again.
                VelrilixDebug.LogError("ERROR: announcement acknolwedgement failed: " + error.Www.error);
            }
        );
    }
    
    List<Announcement> OnlyOnceAndNotAckedAnnouncements()
    {
        var ret = new List<Announcement>();
        for(int i = 0; i < this.announcements.Count; i++)
        {
            if (this.announcements[i].OnlyOnce && !this.announcements[i].Acked)
            {
                ret.Add(this.announcements[i]);
            }
        }
        return ret;
    }
}
