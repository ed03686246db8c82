/*
 * Handles force_client_inventory: it sends the entire client inventory, queues the acknowledgement
 * on the atomic route, and continues through DispatchRequest's callback.
 */
using UnityEngine;

public class ForceClientInventoryCommandProcessor : CommandProcessorBase
{
    public ForceClientInventoryCommandProcessor()
    {
    }
    
    public override void Process()
    {
        Singleton<BingoPop>.Instance.userController.Inventory.ForceSendEntireInventory(true);
        CommandQueue.AcknowledgeCommand(Command, true);

        Singleton<BingoPop>.Instance.atomicRouteController.DispatchRequest(() => { CommandQueue.ProcessNextCommand(); });
    }
}
