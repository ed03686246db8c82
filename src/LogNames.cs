/// <summary>
/// Shared analytics event names for logout, mutex and inventory-fetch events.
/// </summary>
public static class LogNames {
    public static string ForcedLogout = "forced_logout";
    public static string MutexViolation = "mutex_violation";
    public static string FetchInventoryBlocked = "fetch_inventory_blocked";
}
