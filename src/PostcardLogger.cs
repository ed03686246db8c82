/*
 * Sends postcard analytics events tagged with a stage id and the last redeem figures.
 */
using UnityEngine;

public class PostcardLogger
{
    public int StageId;
    public int TotalPieces;
    public int RedeemCount;
    public int EarnedTokens;

    public PostcardLogger(StageData stage)
    {
        StageId = stage.id;
    }

    /// <summary>
    /// The figures are kept on the instance, so open, close and fullscreen events sent later carry
    /// the last redeem's values, or zeros before any redeem. earnedTokens defaults to 0 and
    /// overwrites any earlier amount.
    /// </summary>
    public void LogRedeem(int totalPieces, int redeemCount, int earnedTokens = 0)
    {
        TotalPieces = totalPieces;
        RedeemCount = redeemCount;
        EarnedTokens = earnedTokens;

        fillEventDataAndDispatch("postcard", "postcard_redeem");        
    }

    public void LogRedeemClose()
    {
        fillEventDataAndDispatch("postcard", "postcard_redeem_close");
    }

    public void LogOpen()
    {
        fillEventDataAndDispatch("postcard", "postcard_open");
    }

    public void LogFullscreen()
    {
        fillEventDataAndDispatch("postcard", "postcard_fullscreen");
    }

    public void LogFullscreenClose()
    {
        fillEventDataAndDispatch("postcard", "postcard_fullscreen_close");
    }

    private void fillEventDataAndDispatch(string category, string name)
    {
        // Every event, whatever its name, carries the same four fields in the same category.
        var eventLog = AnalyticsLogger.Create(category, name);

        eventLog.EventData("stage_id", StageId);
        eventLog.EventData("total_pieces", TotalPieces);
        eventLog.EventData("redeem_count", RedeemCount);
        eventLog.EventData("earned_tokens", EarnedTokens);

        eventLog.Send();
    }

}
