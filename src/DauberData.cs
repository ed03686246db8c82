public class DauberData {
	public string section;
	public string vendorProductId;
	public string productId;					//only could be different than vendor product id for development builds in a simulator.
	public bool active;
	public string name;							//displayed in various places
	public string description;					//displayed in popup window
	public string imageName;					//small image to be displayed in inventory
	public string currency;					//in-game currency: bux or cash
	public float cost;
	public int unlockLevel;						//what player level do they have to be at to unlock this
	public string featureName;					//the feature name we will read in 
	
	public string minAppVersioniOS;			//based upon Bundle Version (e.g., 1.1.5)
	
	public string inventoryName;
	public string bannerText;					//><vanity_title>,<full_price>,<curr="r" price=[DAUBER Price]/>
}
