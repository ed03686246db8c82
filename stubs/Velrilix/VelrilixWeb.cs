// Replaces the maker's framework: sends requests to the configured host over HTTP through the engine's WWW.
// GET: parameters in the query string; POST and PUT: a JSON object body (PUT goes as POST with X-HTTP-Method-Override: PUT, the engine's WWW knowing only GET and POST).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class VelrilixWeb
{
	public static IVelrilixWebConfig Config;

	static readonly List<Action<VelrilixRequest>> beforeResponseHandlers = new List<Action<VelrilixRequest>>();
	static readonly List<Action<VelrilixRequest>> afterResponseHandlers = new List<Action<VelrilixRequest>>();

	// Run on every final response, before the request's own callback.
	public static void AddBeforeResponseHandler(Action<VelrilixRequest> handler)
	{
		beforeResponseHandlers.Add(handler);
	}

	// Run on every final response, after the request's own callback.
	public static void AddAfterResponseHandler(Action<VelrilixRequest> handler)
	{
		afterResponseHandlers.Add(handler);
	}

	public delegate void ParameterHandler(VelrilixRequest request, ref Dictionary<string, object> parameters);

	static readonly List<ParameterHandler> parameterHandlers = new List<ParameterHandler>();

	// Run on every request before it is sent; may add to its parameters. A method handed again (by a new object of its
	// class, as after a relaunch) replaces the one handed before.
	public static void AddParameterHandler(ParameterHandler handler)
	{
		parameterHandlers.RemoveAll(h => h.Method == handler.Method);
		parameterHandlers.Add(handler);
	}

	public static void MakeRequest(string path,
	                               VelrilixRequestType requestType,
	                               Dictionary<string, object> parameters,
	                               Action<VelrilixRequest> complete = null,
	                               Action<VelrilixRequest> error = null,
	                               Dictionary<string, string> headers = null,
	                               int? maxAttempts = null,
	                               int? secondsBetweenAttempts = null,
	                               bool parseJSONResponse = false,
	                               bool silently = false)
	{
		Request request = new Request(path, requestType, parameters, complete, error, headers,
		                              maxAttempts, secondsBetweenAttempts, parseJSONResponse);
		VelrilixRunner.Instance.StartCoroutine(Send(request, silently));
	}

	static IEnumerator Send(Request request, bool silently)
	{
		// A request with no path (an endpoint not known before login) goes to the bare host and fails there as any other.
		string url = JoinUrl(Config.Host, request.path ?? string.Empty);
		byte[] body = null;
		Dictionary<string, string> sendHeaders = new Dictionary<string, string>();
		if (request.headers != null)
		{
			foreach (KeyValuePair<string, string> header in request.headers)
			{
				sendHeaders[header.Key] = header.Value;
			}
		}

		VelrilixRequest.HTTPReqType type = request.requestType == VelrilixRequestType.GET ? VelrilixRequest.HTTPReqType.Get
			: request.requestType == VelrilixRequestType.PUT ? VelrilixRequest.HTTPReqType.Put : VelrilixRequest.HTTPReqType.Post;
		foreach (ParameterHandler handler in parameterHandlers.ToArray())
		{
			handler(new VelrilixRequest(request.path, url, type), ref request.parameters);
		}
		if (type == VelrilixRequest.HTTPReqType.Get)
		{
			url += QueryString(request.parameters, url.Contains("?"));
		}
		else
		{
			body = Encoding.UTF8.GetBytes(VelrilixJson.Serialize(request.parameters ?? new Dictionary<string, object>()));
			sendHeaders["Content-Type"] = "application/json";
			if (type == VelrilixRequest.HTTPReqType.Put)
			{
				sendHeaders["X-HTTP-Method-Override"] = "PUT";
			}
		}

		VelrilixRequest result = new VelrilixRequest(request.path, url, type);
		int attempts = request.maxAttempts ?? Config.MaxAttempts;
		int pause = request.secondsBetweenAttempts ?? Config.SecondsBetweenAttempts;
		for (int attempt = 1; ; attempt++)
		{
			WWW www = body == null ? new WWW(url, null, sendHeaders) : new WWW(url, body, sendHeaders);
			yield return www;
			result.SetResponse(www);
			if (!result.HasError() || attempt >= attempts)
			{
				break;
			}
			yield return new WaitForSeconds(pause);
		}

		if (!result.HasError() && request.parseJSONResponse && result.json == null)
		{
			result.SetError("Response is not JSON: " + result.Www.text);
		}

		foreach (Action<VelrilixRequest> handler in beforeResponseHandlers.ToArray())
		{
			handler(result);
		}

		if (result.HasError())
		{
			if (!silently)
			{
				VelrilixDebug.LogWarning("VelrilixWeb: " + request.requestType + " " + url + " failed: " + result.Error);
			}
			request.fireCallback(Request.CallbackType.Error, result);
		}
		else
		{
			Action<VelrilixRequest> success = Config.Success;
			if (success != null)
			{
				success(result);
			}
			request.fireCallback(Request.CallbackType.Complete, result);
		}

		foreach (Action<VelrilixRequest> handler in afterResponseHandlers.ToArray())
		{
			handler(result);
		}
	}

	static string JoinUrl(string host, string path)
	{
		if (path.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || path.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
		{
			return path;
		}
		return host.TrimEnd('/') + "/" + path.TrimStart('/');
	}

	// "?a=1&b=%7B...%7D": dictionaries and lists JSON-encoded, other values as text.
	static string QueryString(Dictionary<string, object> parameters, bool urlHasQuery)
	{
		if (parameters == null || parameters.Count == 0)
		{
			return string.Empty;
		}
		StringBuilder query = new StringBuilder();
		char separator = urlHasQuery ? '&' : '?';
		foreach (KeyValuePair<string, object> parameter in parameters)
		{
			object value = parameter.Value;
			string text;
			if (value == null)
			{
				text = string.Empty;
			}
			else if (value is string)
			{
				text = (string)value;
			}
			else if (value is IDictionary || value is IList)
			{
				text = VelrilixJson.Serialize(value);
			}
			else
			{
				text = Convert.ToString(value, CultureInfo.InvariantCulture);
			}
			query.Append(separator);
			separator = '&';
			query.Append(Uri.EscapeDataString(parameter.Key)).Append('=').Append(Uri.EscapeDataString(text));
		}
		return query.ToString();
	}
}
