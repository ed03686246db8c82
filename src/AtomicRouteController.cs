/*
 * Combines queued requests into one POST to the atomic endpoint, keyed by each request's path,
 * then splits the JSON response by path back to each request's callbacks. QueueAtomicRequest fills
 * the pending batch. DispatchRequest moves it into inFlight under a new GUID, so new requests can
 * queue while it is outstanding. The success and failure closures carry that ID back, then the
 * optional dispatch callback runs and the batch is discarded.
 */
using System.Collections.Generic;
using System;

public class AtomicRouteController : BaseController {
    private List<Request> requests = new List<Request>();
    private Dictionary<string, List<Request>> inFlight = new Dictionary<string, List<Request>>();
    private Dictionary<string, Action> dispatchCallBacks = new Dictionary<string, Action>();
    /// <summary>
    /// Holds the queued requests marked silent until their batch is dispatched.
    /// </summary>
    private HashSet<Request> silentRequests = new HashSet<Request>();
    
    // silently: the request's failure is not reported to the player (the batch goes silently when all its requests do).
    public void QueueAtomicRequest(string path, VelrilixRequestType requestType, Dictionary<string, object> parameters,
                                   Action<VelrilixRequest> complete = null, Action<VelrilixRequest> error = null, Dictionary<string, string> headers = null,
                                   int? maxAttempts = null, int? secondsBetweenAttempts = null, bool parseJSONResponse = false, bool silently = false)
    {
        Request request = new Request(path, requestType, parameters, complete, error, headers,
                           maxAttempts, secondsBetweenAttempts, parseJSONResponse);
        this.requests.Add(request);
        if (silently)
        {
            this.silentRequests.Add(request);
        }
    }

    public void DispatchRequest(Action callback = null)
    {
        // An empty batch sends nothing and runs the callback immediately.
        if (this.requests.Count == 0)
        {
            if (callback != null)
            {
                callback();
            }
            return;
        }
        
        Dictionary<string, object> combinedParameters = new Dictionary<string, object>();
        Dictionary<string, string> combinedHeaders = null;
        // The batch goes silent only if every request in it is silent; with three requests of
        // which two are silent, failures are reported.
        bool silently = this.requests.TrueForAll(r => this.silentRequests.Contains(r));
        // Dispatched requests leave the set, so it holds only pending ones.
        this.silentRequests.ExceptWith(this.requests);
        foreach (Request r in this.requests)
        {
            // Requests sharing a path overwrite each other's parameters here, yet each still
            // receives that path's response.
            combinedParameters[r.path] = r.parameters;
            // On a clashing header key, the later request's value wins.
            this.mergeHeaders(ref combinedHeaders, r.headers);
        }

        string requestID = Guid.NewGuid().ToString();
        // The list object moves to inFlight and a new one replaces it, so later queue calls cannot
        // change the batch being sent.
        this.inFlight[requestID] = this.requests;
        this.requests = new List<Request>();
        if (callback != null)
        {
            this.dispatchCallBacks[requestID] = callback;
        }

        Action<VelrilixRequest> onSuccess = this.constructOnSuccess(requestID);
        Action<VelrilixRequest> onFailure = this.constructOnFailure(requestID);

        VelrilixWeb.MakeRequest(
            Singleton<BingoPop>.Instance.userController.Endpoints.Atomic,
            VelrilixRequestType.POST,
            combinedParameters,
            onSuccess,
            onFailure,
            combinedHeaders,
            null, null, true, silently
        );
    }

    /// <summary>
    /// Passed by ref so the dictionary is created only when some request has headers; otherwise it
    /// stays null.
    /// </summary>
    private void mergeHeaders(ref Dictionary<string, string> headers, Dictionary<string, string> headersToMerge)
    {
        if (headersToMerge == null) 
        {
            return;
        }

        if (headers == null)
        {
            headers = new Dictionary<string, string>();
        }
        foreach (KeyValuePair<string, string> kvp in headersToMerge)
        {
            headers[kvp.Key] = kvp.Value;
        }
    }

    private void fireCallbacksForRequest(string requestID, VelrilixRequest ukenRequest, Request.CallbackType callbackType)
    {
        if (!this.inFlight.ContainsKeyAndValueNotNull(requestID))
        {
            VelrilixDebug.LogError("AtomicRouteController#fireCallbacksForRequest: called without any inFlight requests.");
            return;
        }

        // Success and failure both split the response the same way; only the callback type
        // differs.
        Dictionary<string, object> jsonResponse = (Dictionary<string, object>)ukenRequest.json;
        foreach (Request r in this.inFlight[requestID])
        {
            VelrilixRequest requestForRequester = this.constructUkenRequestForResponseToRequester(ukenRequest, r, jsonResponse);
            r.fireCallback(callbackType, requestForRequester);
        }
        // This must run before Remove, because fireDispatchCallbackForRequest checks inFlight and
        // would skip the callback otherwise.
        this.fireDispatchCallbackForRequest(requestID);
        this.inFlight.Remove(requestID);
    }

    private VelrilixRequest constructUkenRequestForResponseToRequester(VelrilixRequest ukenRequest, Request request, Dictionary<string, object> jsonResponse)
    {
        object responseObject = null;
        if (jsonResponse.ContainsKeyAndValueNotNull(request.path))
        {
            responseObject = jsonResponse[request.path];
        }
        // Each requester gets its own clone, holding only its path's slice of the JSON; a missing
        // or null slice yields null.
        VelrilixRequest requestForRequester = ukenRequest.Clone();
        requestForRequester.json = responseObject;
        return requestForRequester;
    }

    private void fireDispatchCallbackForRequest(string requestID)
    {
        if (!this.inFlight.ContainsKeyAndValueNotNull(requestID))
        {
            VelrilixDebug.LogError("AtomicRouteController#fireDispatchCallbackForRequest: called without any inFlight requests.");
            return;
        }
        if (this.dispatchCallBacks.ContainsKeyAndValueNotNull(requestID))
        {
            Action callback = this.dispatchCallBacks[requestID];
            // Removed before invoking, so the callback fires at most once per batch.
            this.dispatchCallBacks.Remove(requestID);
            callback();
        }
    }

    private Action<VelrilixRequest> constructOnSuccess(string requestID)
    {
        return delegate(VelrilixRequest request) {
            this.fireCallbacksForRequest(requestID, request, Request.CallbackType.Complete);
        };
    }
    
    private Action<VelrilixRequest> constructOnFailure(string requestID)
    {
        return delegate(VelrilixRequest request) {
            this.fireCallbacksForRequest(requestID, request, Request.CallbackType.Error);
        };
    }
}
