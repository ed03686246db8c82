// The game's migration of data saved by older versions (binary ".bp" files): it needs the server once, so it waits on the network.
using System.IO;

public class IOSMigrationHelper : Singleton<IOSMigrationHelper>
{
	public const string LegacyFilePattern = "*.bp";

	// True while old-version data waits to be migrated and there is no network to do it.
	public bool migrationPendingOnOnlineStatus
	{
		get
		{
			bool hasLegacyData = Directory.Exists(FileHelper.PersistentPath()) && Directory.GetFiles(FileHelper.PersistentPath(), LegacyFilePattern).Length > 0;
			return hasLegacyData && !Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable();
		}
	}
}
