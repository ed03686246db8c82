/// <summary>
/// Holds one converter setting, created with defaults before any response arrives.
/// </summary>
public class NDCherryConverterStore : NetworkDataStore
{
    public CherryConverterData cherryConverterData = new CherryConverterData();
}
