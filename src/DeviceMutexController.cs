/*
 * Keeps an install token in PlayerPrefs and adds it, with the user id, to VelrilixWeb request
 * parameters. It also reads response headers for a new token or a device-mutex violation.
 * Initialize loads the stored token and registers both web handlers, so it must run before
 * requests can carry the token. A violation shows a forced logout once and sets the flag that
 * HasViolatedToken reports.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeviceMutexController : BaseController
{
	private bool bViolatedToken;

	/// <summary>
	/// Used both as the PlayerPrefs key and as the name of the response header that carries a new
	/// token.
	/// </summary>
	private string TokenKey = "BINGO-INSTALL-TOKEN";

	private string CurrentToken = string.Empty;

	public override void Initialize()
	{
		base.Initialize();
		CurrentToken = string.Empty;
		bViolatedToken = false;
		if (PlayerPrefs.HasKey(TokenKey))
		{
			CurrentToken = PlayerPrefs.GetString(TokenKey);
		}

		VelrilixWeb.AddBeforeResponseHandler(new Action<VelrilixRequest>(HandleRequest));
		VelrilixWeb.AddParameterHandler(ConfigureParameters);
	}

	public override void LoadContent()
	{
		base.LoadContent();
	}

	public string GetLoginToken()
	{
		return CurrentToken;
	}

	/// <summary>
	/// Clears only the in-memory token. The PlayerPrefs copy stays, so the next Initialize restores
	/// it.
	/// </summary>
	public void ClearLoginToken()
	{
		CurrentToken = string.Empty;
	}

	public void HandleRequest(VelrilixRequest request)
	{
		ParseHeaders(request.responseHeaders);
	}

	/// <summary>
	/// GET requests get flat bp_header[install_token] and bp_header[user_id] keys, while other
	/// requests get one nested bp_header dictionary. Either value is left out when it is empty.
	/// </summary>
	public void ConfigureParameters(VelrilixRequest request, ref Dictionary<string, object> parameters)
	{
		if (parameters == null)
		{
			parameters = new Dictionary<string, object>();
		}

		if (request.requestType == VelrilixRequest.HTTPReqType.Get)
		{
			if (!string.IsNullOrEmpty(CurrentToken))
			{
				parameters["bp_header[install_token]"] = CurrentToken;
			}

			if (Singleton<BingoPop>.Instance.userController != null && !string.IsNullOrEmpty(Singleton<BingoPop>.Instance.userController.id))
			{
				parameters["bp_header[user_id]"] = Singleton<BingoPop>.Instance.userController.id;
			}
		}
		else
		{
			parameters["bp_header"] = GetBPHeaderDictionary();
		}
	}

	public void ParseHeaders(Dictionary<string, string> headers)
	{
		if (headers.ContainsKey(TokenKey))
		{
			VelrilixDebug.Log("NEW INSTALL TOKEN received");
			UpdateToken(headers[TokenKey]);
		}

		if (headers.ContainsKey("BP-DEVICE-MUTEX-VIOLATION"))
		{
			ReportViolation("Violation detected as true");
		}
	}

	/// <summary>
	/// Reports false while the network is unavailable, even after a violation.
	/// </summary>
	public bool HasViolatedToken()
	{
		if (!Singleton<BingoPop>.Instance.networkStatusCentre.IsNetworkAvailable())
		{
			return false;
		}

		if (bViolatedToken)
		{
			return true;
		}

		return false;
	}

	public void UpdateToken(string newToken)
	{
		CurrentToken = newToken;
		PlayerPrefs.SetString(TokenKey, CurrentToken);
	}

	/// <summary>
	/// Only the first violation shows the forced logout, and later ones are just logged. Only
	/// Initialize resets the flag.
	/// </summary>
	public void ReportViolation(string reason)
	{
		if (!bViolatedToken)
		{
			UpdatesController updatesController = Singleton<BingoPop>.Instance.updatesController;
			string mutexViolationMessage = UpdatesController.mutexViolationMessage;
			updatesController.ShowForcedLogout(LogNames.MutexViolation, mutexViolationMessage);
		}

		VelrilixDebug.Log("DeviceMutexViolation: " + reason);
		bViolatedToken = true;
	}

	private Dictionary<string, object> GetBPHeaderDictionary()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		if (!string.IsNullOrEmpty(CurrentToken))
		{
			parameters.Add("install_token", CurrentToken);
		}

		if (Singleton<BingoPop>.Instance.userController != null && !string.IsNullOrEmpty(Singleton<BingoPop>.Instance.userController.id))
		{
			parameters.Add("user_id", Singleton<BingoPop>.Instance.userController.id);
		}

		return parameters;
	}
}
