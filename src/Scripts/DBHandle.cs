/*
 * Wraps each backend call in a WData around a UnityWebRequest, either a plain GET or a JSON POST
 * built by PostRequest. Exchange polls the request until it finishes or times out, then
 * ReadResponse sets mIsSuccessful, mErrorType and mResponse. Each caller then checks for success
 * and an expected reply key before calling the matching LoginManager, MenuController or manager
 * callback. Authenticated calls start from UserBody and hand the player id to WData, and
 * CorrectUser is checked before any result is used. The uploadRequests and uploading fields are
 * shared by every DelayedUpload on the same DBHandle instance: they merge bursts of calls and keep
 * only one upload in flight.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

// Talks to the game backend at StaticController.URL. Every call is a coroutine that the caller starts
// on its own MonoBehaviour; the parsed reply goes to the callbacks the menus and managers already have.
public class DBHandle
{
	public const string EMPTY_ACCESS_TOKEN = "0";

	/// <summary>
	/// Seconds, counted by adding up Time.deltaTime in Exchange, so it follows game time rather
	/// than wall-clock time.
	/// </summary>
	const float TIMEOUT = 15f;
	/// <summary>
	/// The quiet period that must follow the last DelayedUpload call before anything is sent.
	/// </summary>
	const float UPLOAD_DELAY = 2f;

	/// <summary>
	/// Each DelayedUpload call takes the next number. Only the call still holding the latest number
	/// after the delay goes on to send.
	/// </summary>
	int uploadRequests;
	/// <summary>
	/// True only while the upload request is waiting in Exchange. A later DelayedUpload waits on it
	/// so the same queue is not posted twice at once.
	/// </summary>
	bool uploading;

	#region Login

	public virtual IEnumerator DownloadSchools(LoginManager loginManager)
	{
		// A plain GET with no body or token, so it works before login.
		WData data = new WData(UnityWebRequest.Get(StaticController.URL + "/schools"));
		yield return Exchange(data);
		if (data.mIsSuccessful && data.mResponse.ContainsKey("schools"))
		{
			loginManager.OnSchoolsLoaded(data.mResponse);
		}
		else
		{
			loginManager.OnFailedToDownloadSchools();
		}
	}

	public virtual IEnumerator DownloadClasses(LoginManager loginManager, int schoolID)
	{
		WData data = new WData(UnityWebRequest.Get(StaticController.URL + "/groups?school=" + schoolID));
		yield return Exchange(data);
		if (data.mIsSuccessful && data.mResponse.ContainsKey("groups"))
		{
			loginManager.OnClassesLoaded(data.mResponse);
		}
		else
		{
			loginManager.OnFailedToDownloadSchools();
		}
	}

	// Student login with class and pin code
	public virtual IEnumerator Login(MenuController menuController, string groupID, string pin, LoginManager loginManager)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["groupId"] = groupID;
		body["pin"] = pin;
		body["metaName"] = StaticController.instance.GetGameMetaName();
		body["deviceToken"] = SystemInfo.deviceUniqueIdentifier;
		WData data = new WData(PostRequest("/login", body));
		yield return Exchange(data);
		// A 200 reply without a "user" key is also treated as a failed login.
		if (data.mIsSuccessful && data.mResponse.ContainsKey("user"))
		{
			menuController.SuccessfulLogin(data.mResponse);
		}
		else
		{
			loginManager.FailedLogin(FailedResponse(data), false);
		}
	}

	public virtual IEnumerator LoginParent(MenuController menuController, string userName, string password, LoginManager loginManager)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["username"] = userName;
		body["password"] = password;
		body["metaName"] = StaticController.instance.GetGameMetaName();
		body["deviceToken"] = SystemInfo.deviceUniqueIdentifier;
		WData data = new WData(PostRequest("/parent/login", body));
		yield return Exchange(data);
		if (data.mIsSuccessful && data.mResponse.ContainsKey("user"))
		{
			loginManager.SuccessfulParentLogin(data.mResponse);
		}
		else
		{
			loginManager.FailedLogin(FailedResponse(data), false);
		}
	}

	// Login against the new (international) backend
	public virtual IEnumerator LoginInternational(MenuController menuController, string userName, string password, LoginManager loginManager, bool skolon)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["username"] = userName;
		body["password"] = password;
		body["metaName"] = StaticController.instance.GetGameMetaName();
		body["deviceToken"] = SystemInfo.deviceUniqueIdentifier;
		WData data = new WData(PostRequest("/international/login", body));
		yield return Exchange(data);
		// The new backend's reply carries a "token" rather than a "user".
		if (data.mIsSuccessful && data.mResponse.ContainsKey("token"))
		{
			menuController.SuccessfulLoginNewBackend(data.mResponse);
		}
		else
		{
			// Only this login passes the skolon flag through; the others pass false.
			loginManager.FailedLogin(FailedResponse(data), skolon);
		}
	}

	public virtual IEnumerator RetrieveParentGroups(MenuController menuController, int parentID, string accessToken, LoginManager loginManager)
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		body["userId"] = parentID;
		body["accessToken"] = accessToken;
		WData data = new WData(PostRequest("/parent/groups", body));
		yield return Exchange(data);
		if (data.mIsSuccessful && data.mResponse.ContainsKey("groups"))
		{
			loginManager.GotParentGroups(data.mResponse);
		}
		else
		{
			loginManager.FailedToGetParentGroups(data.mResponse);
		}
	}

	// New backend: check the saved session at start and take the renewed token
	public virtual IEnumerator AutoLoginOnStartup()
	{
		StaticController sc = StaticController.instance;
		int playerID = sc.GetPlayerID();
		// The player id is read before the request and given to WData so the reply can be checked
		// with CorrectUser after the wait.
		WData data = new WData(PostRequest("/international/session", UserBody()), playerID);
		yield return Exchange(data);
		// This check comes before the success branch, so a reply rejected by CorrectUser neither
		// saves a token nor logs out.
		if (!data.CorrectUser())
		{
			yield break;
		}
		if (data.mIsSuccessful && data.mResponse.ContainsKey("token"))
		{
			string accessToken = data.mResponse["token"] as string;
			// The stored first name is kept unless the reply includes a "name".
			string firstName = sc.GetUserFirstName();
			if (data.mResponse.ContainsKey("name"))
			{
				firstName = data.mResponse["name"] as string;
			}
			sc.SetAccessToken(accessToken);
			sc.SetUserFirstName(firstName);
			// The renewed token is written to PlayerPrefs, and the guest id is saved unchanged.
			PlayerPrefsHandle.SaveLogin(playerID, sc.GetGuestID(), accessToken, firstName);
		}
		else if (data.mErrorType == WDataErrorType.InvalidToken)
		{
			Debug.Log("Saved session is no longer valid, logging out");
			sc.LogOut();
			PlayerPrefsHandle.ClearUserLoginDetails();
		}
	}

	#endregion

	#region Downloads

	public virtual IEnumerator DownloadUserMissions()
	{
		// With useServer off, the download is skipped and no callback runs.
		if (!StaticController.useServer)
		{
			yield break;
		}
		Dictionary<string, object> body = UserBody();
		body["metaName"] = StaticController.instance.GetGameMetaName();
		WData data = new WData(PostRequest("/missions", body), StaticController.instance.GetPlayerID());
		yield return Exchange(data);
		if (data.mIsSuccessful && data.CorrectUser() && data.mResponse.ContainsKey("missions"))
		{
			// If "missions" is not a List<object>, the `as` cast hands the callback null.
			MissionManager.OnMissionsDownloaded(data.mResponse["missions"] as List<object>);
		}
	}

	public virtual IEnumerator DownloadGameData()
	{
		if (!StaticController.useServer)
		{
			yield break;
		}
		Dictionary<string, object> body = UserBody();
		body["metaName"] = StaticController.instance.GetGameMetaName();
		WData data = new WData(PostRequest("/gamedata", body), StaticController.instance.GetPlayerID());
		yield return Exchange(data);
		// Reply keys come from the APIStrings enum names through ToString.
		if (data.mIsSuccessful && data.CorrectUser() && data.mResponse.ContainsKey(APIStrings.gameData.ToString()))
		{
			GameDataManager.OnGameDataDownloaded(data.mResponse[APIStrings.gameData.ToString()] as List<object>);
		}
	}

	public virtual IEnumerator DownloadCurrencies()
	{
		if (!StaticController.useServer)
		{
			yield break;
		}
		WData data = new WData(PostRequest("/currencies", UserBody()), StaticController.instance.GetPlayerID());
		yield return Exchange(data);
		if (data.mIsSuccessful && data.CorrectUser() && data.mResponse.ContainsKey(APIStrings.currencies.ToString()))
		{
			GameDataManager.OnCurrenciesDownloaded(data.mResponse[APIStrings.currencies.ToString()] as List<object>);
		}
	}

	#endregion

	#region Upload

	// Sends the upload queue that GameDataManager fills. Waits a moment first so that results
	// added close together go in one request; only the last call of such a burst sends.
	public virtual IEnumerator DelayedUpload()
	{
		uploadRequests++;
		// Example: three calls within 2 s take numbers 1, 2 and 3. After each one's delay only the
		// call holding 3 still matches, so one request is sent.
		int request = uploadRequests;
		yield return new WaitForSeconds(UPLOAD_DELAY);
		if (request != uploadRequests)
		{
			yield break;
		}
		// The queue is loaded only after any earlier upload ends, so it includes entries added
		// while that upload ran.
		while (uploading)
		{
			yield return null;
		}
		if (!StaticController.useServer)
		{
			yield break;
		}

		int playerID = StaticController.instance.GetPlayerID();
		// The queue is stored per player as a JSON string, and an empty string means nothing is
		// queued.
		string queueString = PlayerPrefsHandle.LoadUploadQueue(playerID);
		if (queueString.Length == 0)
		{
			yield break;
		}
		Dictionary<string, object> queue = StaticController.DeserializeJSON(queueString) as Dictionary<string, object>;
		if (queue == null || queue.Count == 0)
		{
			yield break;
		}

		Dictionary<string, object> body = UserBody();
		body["metaName"] = StaticController.instance.GetGameMetaName();
		body[APIStrings.deviceToken.ToString()] = SystemInfo.deviceUniqueIdentifier;
		// Each queue key becomes a top-level field of the body. A key equal to userId,
		// accessToken, metaName or the device token key replaces that field.
		foreach (KeyValuePair<string, object> entry in queue)
		{
			body[entry.Key] = entry.Value;
		}

		uploading = true;
		WData data = new WData(PostRequest("/upload", body), playerID);
		yield return Exchange(data);
		uploading = false;

		// On failure the stored queue is not touched, so the next DelayedUpload sends it again.
		if (!data.mIsSuccessful || !data.CorrectUser())
		{
			Debug.Log("Upload failed (" + data.mErrorType + "), the queue is kept for the next upload");
			yield break;
		}
		RemoveUploaded(playerID, queue);
	}

	// Takes what was sent out of the stored queue; entries added while the upload ran stay
	void RemoveUploaded(int playerID, Dictionary<string, object> sent)
	{
		// The stored queue is read again instead of cleared, because it may have grown during the
		// upload.
		string queueString = PlayerPrefsHandle.LoadUploadQueue(playerID);
		Dictionary<string, object> queue = new Dictionary<string, object>();
		if (queueString.Length > 0)
		{
			queue = StaticController.DeserializeJSON(queueString) as Dictionary<string, object>;
		}
		// List entries are matched by a transaction id field, and TransactionGuidFormat gives the
		// key name of that field.
		string guidKey = StaticController.instance.TransactionGuidFormat();
		List<string> emptied = new List<string>();
		foreach (KeyValuePair<string, object> entry in sent)
		{
			// Keys that are no longer in the stored queue are skipped.
			if (!queue.ContainsKey(entry.Key))
			{
				continue;
			}
			List<object> sentList = entry.Value as List<object>;
			List<object> queuedList = queue[entry.Key] as List<object>;
			if (sentList != null && queuedList != null)
			{
				List<string> sentIDs = new List<string>();
				for (int i = 0; i < sentList.Count; i++)
				{
					Dictionary<string, object> item = sentList[i] as Dictionary<string, object>;
					if (item != null && item.ContainsKey(guidKey))
					{
						sentIDs.Add(item[guidKey] as string);
					}
				}
				// The loop runs backwards so RemoveAt does not shift items not yet visited.
				// Example: queued A, B, C with A and B sent leaves C, and the key stays.
				for (int i = queuedList.Count - 1; i >= 0; i--)
				{
					Dictionary<string, object> item = queuedList[i] as Dictionary<string, object>;
					if (item != null && item.ContainsKey(guidKey) && sentIDs.Contains(item[guidKey] as string))
					{
						queuedList.RemoveAt(i);
					}
				}
				// A list key is dropped only once all its items were sent.
				if (queuedList.Count == 0)
				{
					emptied.Add(entry.Key);
				}
			}
			else if (StaticController.SerializeJSON(queue[entry.Key]) == StaticController.SerializeJSON(entry.Value))
			{
				// A non-list value is removed only if its JSON still equals what was sent, so a
				// value changed during the upload stays queued.
				emptied.Add(entry.Key);
			}
		}
		for (int i = 0; i < emptied.Count; i++)
		{
			queue.Remove(emptied[i]);
		}
		// An empty queue is saved as an empty string, which DelayedUpload reads as nothing to
		// send.
		PlayerPrefsHandle.SaveUploadQueue(playerID, queue.Count > 0 ? StaticController.SerializeJSON(queue) : string.Empty);
	}

	#endregion

	#region Requests

	Dictionary<string, object> UserBody()
	{
		Dictionary<string, object> body = new Dictionary<string, object>();
		// The player id and access token are read from StaticController when the body is built.
		body["userId"] = StaticController.instance.GetPlayerID();
		body["accessToken"] = StaticController.instance.GetAccessToken();
		return body;
	}

	UnityWebRequest PostRequest(string path, Dictionary<string, object> body)
	{
		UnityWebRequest request = new UnityWebRequest(StaticController.URL + path, "POST");
		// The whole body is sent as UTF-8 JSON, and the reply is buffered so ReadResponse can read
		// its text.
		request.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(StaticController.SerializeJSON(body)));
		request.downloadHandler = new DownloadHandlerBuffer();
		request.SetRequestHeader("Content-Type", "application/json");
		return request;
	}

	// Sends the request and waits for its answer (or the time-out), then reads it into the WData
	IEnumerator Exchange(WData data)
	{
		// Send only starts the request. The loop below checks it once per frame.
		data.webRequest.Send();
		float time = 0;
		while (!data.webRequest.isDone && time < TIMEOUT)
		{
			yield return null;
			time += Time.deltaTime;
		}
		ReadResponse(data);
	}

	// Fills in the WData from its finished (or timed out) request
	void ReadResponse(WData data)
	{
		UnityWebRequest request = data.webRequest;
		// A request still unfinished after the loop counts as a timeout.
		if (!request.isDone)
		{
			data.mErrorType = WDataErrorType.Timeout;
			Debug.Log("Backend request timed out: " + request.url);
			return;
		}
		if (request.isError)
		{
			data.mErrorType = WDataErrorType.WebError;
			Debug.Log("Backend request failed: " + request.url + " " + request.error);
			return;
		}
		string text = request.downloadHandler.text;
		// A finished request with an empty body gets NoDataTimeout, not Deserialization.
		if (string.IsNullOrEmpty(text))
		{
			data.mErrorType = WDataErrorType.NoDataTimeout;
			return;
		}
		Dictionary<string, object> response = StaticController.DeserializeJSON(text) as Dictionary<string, object>;
		if (response == null)
		{
			data.mErrorType = WDataErrorType.Deserialization;
			Debug.Log("Could not read the backend reply from " + request.url);
			return;
		}
		// mResponse is set before the status checks, so 401 and other error replies still carry
		// the server's body to callers such as FailedResponse.
		data.mResponse = response;
		if (request.responseCode == 401)
		{
			data.mErrorType = WDataErrorType.InvalidToken;
			return;
		}
		// Any status other than 200 or 401 is a FunctionCall error.
		if (request.responseCode != 200)
		{
			data.mErrorType = WDataErrorType.FunctionCall;
			return;
		}
		// This is the only place mIsSuccessful becomes true.
		data.mIsSuccessful = true;
		data.mErrorType = WDataErrorType.None;
	}

	// What LoginManager.FailedLogin gets: the reply (with its errorType) when the server answered,
	// an empty reply when it could not be reached, nothing when the reply could not be read
	Dictionary<string, object> FailedResponse(WData data)
	{
		if (data.mErrorType == WDataErrorType.Deserialization)
		{
			return null;
		}
		return data.mResponse;
	}

	#endregion
}
