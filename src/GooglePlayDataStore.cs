/*
 * Holds flags about Google Play sign-in and age confirmation, all false or zero by default.
 */
using System.Security;

public class GooglePlayDataStore
{
    public bool sawAutoSignin = false;
    public bool isLoggedIn = false;
    public bool triedSetAgeOnce = false;
    public bool triedSetAgeTwice = false;
    public double timeSeen = 0;
    public bool confirmedOver18 = false;
}
