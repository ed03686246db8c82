/*
 * Maps a queued command's name to a new processor of the matching type and initializes it with the
 * owning queue and the command. Each call creates a fresh processor, so state a processor keeps in
 * fields never carries over between commands. Unrecognized names return null, which the queue
 * controller logs and skips.
 */
using UnityEngine;

public class CommandProcessorFactory
{
    private CommandQueueController CommandQueue;

    public CommandProcessorFactory(CommandQueueController controller)
    {
        this.CommandQueue = controller;
    }

    public CommandProcessorBase GetProcessorForCommand(QueuedCommand command)
    {
        CommandProcessorBase processor = null;

        // A null name matches no case and falls to default, just like an unknown name.
        switch (command.name)
        {
            case "collection_leaderboard":
                {
                    processor = new LeaderboardCommandProcessor();
                    break;
                }

            case "inventory_update":
                {
                    processor = new InventoryCommandProcessor();
                    break;
                }

            case "force_backend_inventory":
                {
                    processor = new ForceBackendInventoryCommandProcessor();
                    break;
                }

            case "force_client_inventory":
                {
                    processor = new ForceClientInventoryCommandProcessor();
                    break;
                }

            default:
                {
                    processor = null;
                    break;
                }
        }

        // Only a created processor is initialized, so callers must check for null before calling
        // Process.
        if (processor != null)
        {
            processor.Initialize(CommandQueue, command);
        }

        return processor;
    }
}
