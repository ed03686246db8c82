/*
 * Base record saved for each data set: its last receive time, its format string, and a version
 * stamp that starts unset.
 */
using System;
using Velrilix.Framework;

// ND is an abbrv for NetworkData, used to denote a data object being accessed by a NetworkData object
public class NetworkDataStore
{
    public static String DataFormat = "1.0";

    public DateTime lastReceiveTime;

    public String dataFormat = DataFormat;
    public long versionStamp = NetworkData.VersionStamp_Unset;

}
