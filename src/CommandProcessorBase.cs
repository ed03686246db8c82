/*
 * Base for server-command handlers: Initialize stores the command and its owning queue, and
 * subclasses override Process to act on them.
 */
using UnityEngine;

public class CommandProcessorBase
{
    protected QueuedCommand Command;
    protected CommandQueueController CommandQueue;

    public CommandProcessorBase()
    {
    }

    public virtual void Initialize(CommandQueueController controller, QueuedCommand command)
    {
        this.Command = command;
        this.CommandQueue = controller;
    }

    public virtual void Process()
    {
    }
}
