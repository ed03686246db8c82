/*
 * A leaderboard row showing one leader's rank and score; SetLeader fills both texts and calls
 * Setup, and the base class reads FacebookId from the stored leader.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardSelectLeaderView : FriendListViewItem
{
    public BPText rank;

    public LeaderboardData.Leader leader { get; set; }

    protected override string FacebookId { get { return leader.facebookId; } }

    public void SetLeader(LeaderboardData.Leader leader)
    {
        this.leader = leader;
                
        rank.SetText(this.leader.rank.ToString());
        title.SetText(this.leader.score.ToString());
        
        Setup();
    }

    /// <summary>
    /// Empty overrides keep the base Update and Start from running for this row.
    /// </summary>
    protected override void Update()
    {
        
    }

    public override void Start()
    {
        
    }

    public override void ApplyFacebookUserDataStyle(FacebookUserData data)
    {
        // Unity's equality reports a destroyed view as null, so user data arriving after
        // destruction stops here.
        if(this == null)
        {
            // This view has been destroyed.
            return;
        }

        base.ApplyFacebookUserDataStyle(data);

        // Writes the score again after the base styling so the title ends up holding the score.
        title.SetText(this.leader.score.ToString());
    }
}
