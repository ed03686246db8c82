/*
 * Scales a purchase by currency for a level range. Tokens use cherryMultiplier, cash uses
 * coinMultiplier, and any other type logs a warning and returns 1.
 */
using UnityEngine;

public class PurchaseScaleData
{
    public int minLevel;
    public int maxLevel;
    public float coinMultiplier;
    public float cherryMultiplier;
    public string imagePath;
    public string badgeAlignment;

    public float GetMultiplier(string currencyType)
    {
        if(currencyType == "tokens") 
        {
            return cherryMultiplier;
        }
        else if (currencyType == "cash") 
        {
            return coinMultiplier;
        }

        VelrilixDebug.LogWarning("PurchaseScaleData - GetMultiplier invalid currency type: " + currencyType);

        return 1.0f;
    }
}
