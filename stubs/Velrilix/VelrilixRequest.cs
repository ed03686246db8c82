// Replaces the maker's framework: one web request as sent, and its response.
using System;
using System.Collections.Generic;
using UnityEngine;

public class VelrilixRequest
{
	public enum HTTPReqType
	{
		Get,
		Post,
		Put
	}

	public HTTPReqType requestType;

	// Response headers, keys upper-cased as the engine gives them.
	public Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

	string path;
	string url;
	WWW www;
	string error;
	object parsedJson;
	bool jsonRead;

	internal VelrilixRequest(string path, string url, HTTPReqType requestType)
	{
		this.path = path;
		this.url = url;
		this.requestType = requestType;
	}

	// The path as the caller gave it.
	public string Path
	{
		get { return path; }
	}

	// The full URL sent.
	public string Url
	{
		get { return url; }
	}

	// The last attempt's transfer.
	public WWW Www
	{
		get { return www; }
	}

	// Null or empty on success; the transport or HTTP error, or a reply that is not JSON where JSON was asked.
	public string Error
	{
		get { return error; }
	}

	public bool HasError()
	{
		return !string.IsNullOrEmpty(error);
	}

	// The reply parsed (Dictionary<string, object> / List<object>, numbers as long or double), or what a caller set.
	public object json
	{
		get
		{
			if (!jsonRead)
			{
				parsedJson = www == null ? null : VelrilixJson.Parse(www.text);
				jsonRead = true;
			}
			return parsedJson;
		}
		set
		{
			parsedJson = value;
			jsonRead = true;
		}
	}

	public VelrilixRequest Clone()
	{
		return (VelrilixRequest)MemberwiseClone();
	}

	// Takes in a finished attempt.
	internal void SetResponse(WWW finished)
	{
		www = finished;
		error = finished.error;
		jsonRead = false;
		responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		foreach (KeyValuePair<string, string> header in finished.responseHeaders)
		{
			responseHeaders[header.Key.ToUpperInvariant()] = header.Value;
		}
	}

	internal void SetError(string message)
	{
		error = message;
	}
}
