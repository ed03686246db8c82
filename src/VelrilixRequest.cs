/*
 * Describes one web request: a path, verb, parameters, optional headers, retry settings, and
 * completion and error callbacks that receive a VelrilixRequest. fireCallback invokes the matching
 * callback and does nothing when that callback is unset.
 */
using System;
using System.Collections.Generic;

public enum VelrilixRequestType {
    GET,
    POST,
    PUT
}

public class Request {
    public string path;
    public VelrilixRequestType requestType;
    public Dictionary<string, object> parameters;
    public Action<VelrilixRequest> complete;
	public Action<VelrilixRequest> error;
    public Dictionary<string, string> headers;
    /// <summary>
    /// Nullable, so a request can leave the attempt count and the delay between attempts unset
    /// instead of supplying numbers.
    /// </summary>
    public int? maxAttempts;
    public int? secondsBetweenAttempts;
    public bool parseJSONResponse;

    public Request(string path,
                   VelrilixRequestType requestType,
                   Dictionary<string, object> parameters,
                   Action<VelrilixRequest> complete = null,
                   Action<VelrilixRequest> error = null,
                   Dictionary<string, string> headers = null,
                   int? maxAttempts = null,
                   int? secondsBetweenAttempts = null,
                   bool parseJSONResponse = false)
    {
        this.path = path;
        this.requestType = requestType;
        this.parameters = parameters;
        this.complete = complete;
        this.error = error;
        this.headers = headers;
        this.maxAttempts = maxAttempts;
        this.secondsBetweenAttempts = secondsBetweenAttempts;
        this.parseJSONResponse = parseJSONResponse;
    }

	public enum CallbackType {
		Complete,
		Error
	}
	
	/// <summary>
	/// An undefined enum value, such as a cast integer, only logs an error.
	/// </summary>
	public void fireCallback(CallbackType callbackType, VelrilixRequest velrilixRequest) {
		switch(callbackType) {
		case CallbackType.Complete:
			if (complete == null) {
				return;	
			}
			
			complete(velrilixRequest);
			break;
		case CallbackType.Error:
			if (error == null) {
				return;	
			}
			
			error(velrilixRequest);
			break;
		default:
			VelrilixDebug.LogError("Request#fireCallback: invalid CallbackType", null);
			break;
		}
	}
}
