/// <summary>
/// Pairs a reward group name with a label, both set by the constructor.
/// </summary>
public struct TopBingoReward 
{
    public string rewardGroup;
    public string label;

    public TopBingoReward(string aRewardGroup, string aLabel)
    {
        rewardGroup = aRewardGroup;
        label = aLabel;
    }
}
