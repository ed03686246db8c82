/*
 * Applies an inventory_update command, whose data holds an "updates" object mapping item ids to
 * parameter objects. A quantity parameter becomes an inventory transaction tagged with the command
 * id, and every other parameter is stored as an item trait string. Afterwards it force-sends the
 * inventory, queues the acknowledgement atomically and continues via DispatchRequest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InventoryCommandProcessor : CommandProcessorBase
{
    public InventoryCommandProcessor()
    {
    }
    
    public override void Process()
    {
        var obj = JSONHelper.Parse(Command.data);
        Dictionary<string, object> dict = (Dictionary<string, object>)obj;
        Dictionary<string, object> updates = new Dictionary<string, object>();

        // Without an updates entry the loop has nothing to apply, but the inventory is still sent
        // and the command acknowledged.
        if (dict.ContainsKeyAndValueNotNull("updates"))
        {
            updates = (Dictionary<string, object>)dict["updates"];
        }

        foreach (string itemId in updates.Keys)
        {
            Dictionary<string, object> parameters = (Dictionary<string, object>)updates[itemId];

            if (parameters == null)
            {
                continue;
            }

            foreach (string itemParam in parameters.Keys)
            {
                if (parameters[itemParam] == null)
                {
                    continue;
                }

                if (itemParam == "quantity")
                {
                    int result = 0;
                    // Only whole-number text counts: for item "gems", quantity 5 on command 42
                    // becomes Transaction("gems", 5, "command_queue", "command_id_42"), while
                    // "2.5" is skipped.
                    if (Int32.TryParse(parameters[itemParam].ToString(), out result))
                    {
                        Singleton<BingoPop>.Instance.userController.Inventory.Transaction(itemId, Convert.ToInt32(parameters[itemParam]), "command_queue", "command_id_" + Command.id);
                    }
                }
                else
                {
                    Singleton<BingoPop>.Instance.userController.Inventory.SetItemTrait(itemId, itemParam, Convert.ToString(parameters[itemParam]));
                }
            }
        }

        Singleton<BingoPop>.Instance.userController.Inventory.ForceSendInventory(true);
        CommandQueue.AcknowledgeCommand(Command, true);

        Singleton<BingoPop>.Instance.atomicRouteController.DispatchRequest(() => { CommandQueue.ProcessNextCommand(); });
    }
}
