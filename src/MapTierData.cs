/// <summary>
/// Serializable record pairing a map tier with its piece count and reward name.
/// </summary>
[System.Serializable]
public class MapTierData
{
    public int tier;
    public int numPieces;
    public string rewardName;
}
