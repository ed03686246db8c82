/*
 * Web request settings: host and network-status URLs from the environment, two attempts ten
 * seconds apart, a per-instance identifier and a success hook.
 */
using System;

public class VelrilixWebConfig : IVelrilixWebConfig
{
    /// <summary>
    /// A new GUID is made per instance, so each VelrilixWebConfig reports a different identifier.
    /// </summary>
    string _userIdentifier = Guid.NewGuid().ToString();

    public string Host
    {
        get
        {
            return VelrilixEnvironment<BingoEnvironment>.Instance.serverBaseUrl;
        }
    }

    public string NetworkStatusUrl
    {
        get { return VelrilixEnvironment<BingoEnvironment>.Instance.networkStatusUrl; }
    }

    public int MaxAttempts
    {
        get { return 2; }
    }

    public int SecondsBetweenAttempts
    {
        get { return 10; }
    }

    public string KeyPoint
    {
        get { return "<KEY_POINT_SECRET>"; }
    }

    public string UserIdentifier
    {
        get { return _userIdentifier; }
    }

    /// <summary>
    /// Each read builds a new delegate that marks the network healthy and passes the request to the
    /// server version header check.
    /// </summary>
    public Action<VelrilixRequest> Success
    {
        get
        {
            return (request) =>
            {
                Singleton<BingoPop>.Instance.networkStatusCentre.ReportSuccessfulRequest();
                Singleton<BingoPop>.Instance.serverVersionMonitor.CheckResponseHeaders(request);
            };
        }
    }
}
