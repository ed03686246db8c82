/// <summary>
/// Value pair of a facebookID string and an integer xp.
/// </summary>
public struct FriendProgress
{
    public string facebookID;
    public int xp;

    public FriendProgress(string ifacebookID, int ixp)
    {
        facebookID = ifacebookID;
        xp = ixp;
    }
}
