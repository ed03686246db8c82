/*
 * Fetches pending server commands, runs them one at a time and acknowledges each. QueryCommands
 * clears the local queue and issues a GET, and on success every JSON object in the response
 * becomes a QueuedCommand before ProcessNextCommand starts the first. Processing is chained rather
 * than looped: each processor calls ProcessNextCommand when it finishes, usually from the callback
 * passed to DispatchRequest, while unknown or throwing commands are logged and skipped by
 * recursing directly. Initialize must run before the other methods, because it creates the queue
 * and the factory.
 */
using System;
using System.Collections.Generic;

public class QueuedCommand
{
    public int id;
    public string name;
    public string data;
    public bool multiUser;

    public QueuedCommand()
    {
    }
}

public class CommandQueueController : BaseController
{
    /// <summary>
    /// Filled only by ParseCommand and drained in FIFO order, so commands run in the order the
    /// server returned them.
    /// </summary>
    private Queue<QueuedCommand> queuedCommands;
    private CommandProcessorFactory commandProcessorFactory;

    public CommandQueueController()
    {
    }

    public override void Initialize()
    {
        queuedCommands = new Queue<QueuedCommand>();
        commandProcessorFactory = new CommandProcessorFactory(this);
    }

    /// <summary>
    /// Does nothing when the network is unavailable or the query endpoint is empty.
    /// </summary>
    public void QueryCommands()
    {
        if(!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
            return;

        if (string.IsNullOrEmpty(Singleton<BingoPop>.Instance.userController.Endpoints.CommandQueue.Query))
        {
            VelrilixDebug.LogError("CommandQueueController: Query url was null or empty!");
            return;
        }

        // Cleared before the request so commands from an earlier query cannot run twice.
        queuedCommands.Clear();

        VelrilixWeb.MakeRequest(
            Singleton<BingoPop>.Instance.userController.Endpoints.CommandQueue.Query,
            VelrilixRequestType.GET,
            new Dictionary<string, object>(),
            OnQueryCommandsSuccess,
            OnQueryCommandsFail,
            null,
            1,
            null,
            true
        );//query commands
    }

    /// <summary>
    /// Dequeues one command and hands it to its processor; it returns silently when the queue is
    /// empty, which ends the chain.
    /// </summary>
    public void ProcessNextCommand()
    {
        if(queuedCommands.Count == 0)
            return;

        QueuedCommand command = queuedCommands.Dequeue();

        CommandProcessorBase commandProcessor = commandProcessorFactory.GetProcessorForCommand(command);

        if (commandProcessor == null)
        {
            VelrilixDebug.LogError("CommandQueueController: Unknown command (" + command.name + "). Skipping command moving to next.");
            AnalyticsEventLog log = AnalyticsLogger.Create("command_queue", "unknown_command");
            log.EventData("command_id", command.id);
            log.Send();
            // Recursing moves straight on, so one unknown command does not stall the commands
            // behind it.
            ProcessNextCommand();
        }
        else
        {
            // Only exceptions thrown synchronously inside Process are caught here. Failures inside
            // later callbacks, such as a leaderboard fetch, are not.
            try
            {
                commandProcessor.Process();
            }
            catch (Exception ex)
            {
                VelrilixDebug.LogError("There was a problem processing the command [" + command.name + "] Ex:" + ex.Message);
                AnalyticsEventLog log = AnalyticsLogger.Create("command_queue", "bad_command");
                log.EventData("command_id", command.id);
                log.Send();
                ProcessNextCommand();
            }
        }
    }

    /// <summary>
    /// Posts the command id to the acknowledge endpoint. With queueForAtomic, the POST is handed to
    /// the atomic route controller's QueueAtomicRequest rather than sent directly through
    /// VelrilixWeb.
    /// </summary>
    public void AcknowledgeCommand(QueuedCommand command, bool queueForAtomic = false)
    {
        if (string.IsNullOrEmpty(Singleton<BingoPop>.Instance.userController.Endpoints.CommandQueue.Acknowledge))
        {
            VelrilixDebug.LogError("CommandQueueController: Query url was null or empty!");
        }

        Dictionary<string, object> requestParams = new Dictionary<string, object>()
        {
            { "command_id", command.id }
        };

        if (queueForAtomic)
        {
            Singleton<BingoPop>.Instance.atomicRouteController.QueueAtomicRequest(
                Singleton<BingoPop>.Instance.userController.Endpoints.CommandQueue.Acknowledge,
                VelrilixRequestType.POST,
                requestParams,
                OnAcknowledgeSuccess,
                OnAcknowledgeFail,
                null,
                1,
                null,
                false);
        }
        else
        {
            VelrilixWeb.MakeRequest(
                Singleton<BingoPop>.Instance.userController.Endpoints.CommandQueue.Acknowledge,
                VelrilixRequestType.POST,
                requestParams,
                OnAcknowledgeSuccess,
                OnAcknowledgeFail,
                null,
                1,
                null,
                false
            );
        }
    }

    private void OnQueryCommandsSuccess(VelrilixRequest request)
    {
        // The response must be a JSON array of objects; any other shape makes the cast throw
        // before any command is queued.
        foreach(Dictionary<string, object> node in (List<object>)request.json)
        {
            ParseCommand(node);
        }

        ProcessNextCommand();
    }

    private void OnQueryCommandsFail(VelrilixRequest request)
    {
        VelrilixDebug.LogWarning(string.Format("CommandQueueController: Request failed {0} url {1}", request.Www.error, request.Url));
    }

    private void OnAcknowledgeSuccess(VelrilixRequest request)
    {
        VelrilixDebug.Log("CommandQueueController: ACK success");
    }

    private void OnAcknowledgeFail(VelrilixRequest request)
    {
        VelrilixDebug.LogWarning(string.Format("CommandQueueController: ACK Request failed {0} url {1}", request.Www.error, request.Url));
    }

    /// <summary>
    /// Keys that are missing or null keep their defaults: id 0, name null, data null, multiUser
    /// false. data is re-serialized to a JSON string so processors can parse it themselves.
    /// </summary>
    private void ParseCommand(Dictionary<string, object> node)
    {
        QueuedCommand command = new QueuedCommand();

        if (node.ContainsKeyAndValueNotNull("id"))
            command.id = Convert.ToInt32(node["id"]);

        if (node.ContainsKeyAndValueNotNull("name"))
            command.name = node["name"].ToString();

        if(node.ContainsKeyAndValueNotNull("data"))
            command.data = fastJSON.JSON.ToJSON(node["data"]);

        if(node.ContainsKeyAndValueNotNull("multi_user"))
            command.multiUser = Convert.ToBoolean(node["multi_user"]);

        queuedCommands.Enqueue(command);
    }
}
