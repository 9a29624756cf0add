// Stand-in for the web sign-in view plug-in: a plain sign-in form that signs in at the school backend and calls LoginManager's callbacks on its own GameObject.
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.Json;
using UnityEngine;

public class WebLogin : MonoBehaviour
{
	enum Form { Closed, Pupil, Parent, Skolon, Child }

	Form form = Form.Closed;
	bool paused;
	bool sending;
	bool focusFirst;
	string api = "Production";
	string metaName = string.Empty;
	string userName = string.Empty;
	string password = string.Empty;
	string message = string.Empty;
	// a signed-in parent's children: group id, first name, PIN
	List<string[]> children = new List<string[]>();

	// Sent by LoginManager with metaName, userID, api, language and serverRegion
	public void DoWebLogin(Dictionary<string, string> settings)
	{
		settings.TryGetValue("metaName", out metaName);
		settings.TryGetValue("api", out api);
		Open(form == Form.Closed ? Form.Pupil : form);
	}

	public void SkolonWebViewLogin()
	{
		Open(Form.Skolon);
	}

	public void ApplicationPause(bool isPaused)
	{
		paused = isPaused;
	}

	void Open(Form kind)
	{
		if (kind != form)
		{
			userName = string.Empty;
		}
		form = kind;
		password = string.Empty;
		focusFirst = true;
	}

	void OnGUI()
	{
		if (form == Form.Closed || paused)
		{
			return;
		}
		float x = Screen.width / 2 - 160, y = Screen.height / 2 - 170;
		GUI.Label(new Rect(x, y, 320, 340), string.Empty, GUI.skin.GetStyle("box"));
		GUI.Label(new Rect(x + 20, y + 10, 280, 30), form == Form.Skolon ? "Skolon" : "Obranor");
		// a web view can be closed, showing the game's own menu behind it
		if (GUI.Button(new Rect(x + 240, y + 300, 60, 30), "Close"))
		{
			form = Form.Closed;
			return;
		}
		if (form == Form.Child)
		{
			GUI.Label(new Rect(x + 20, y + 45, 280, 30), "Who is playing?");
			for (int i = 0; i < children.Count; i++)
			{
				if (GUI.Button(new Rect(x + 90, y + 85 + i * 45, 140, 40), children[i][1]) && !sending)
				{
					StartCoroutine(SignInChild(children[i]));
				}
			}
			return;
		}
		if (form != Form.Skolon)
		{
			if (GUI.Button(new Rect(x + 20, y + 45, 135, 30), "Pupil"))
			{
				Open(Form.Pupil);
			}
			if (GUI.Button(new Rect(x + 165, y + 45, 135, 30), "Parent"))
			{
				Open(Form.Parent);
			}
		}
		GUI.Label(new Rect(x + 20, y + 85, 280, 20), form == Form.Pupil ? "Class code" : "User name");
		GUI.SetNextControlName("WebLoginUser");
		userName = GUI.TextField(new Rect(x + 20, y + 105, 280, 30), userName);
		GUI.Label(new Rect(x + 20, y + 145, 280, 20), form == Form.Pupil ? "PIN" : "Password");
		GUI.SetNextControlName("WebLoginPassword");
		password = GUI.PasswordField(new Rect(x + 20, y + 165, 280, 30), password, '*');
		if (focusFirst)
		{
			GUI.FocusControl("WebLoginUser");
			focusFirst = false;
		}
		if (GUI.Button(new Rect(x + 90, y + 215, 140, 40), "Sign in") && !sending)
		{
			StartCoroutine(SignIn());
		}
		GUI.Label(new Rect(x + 20, y + 270, 280, 50), message);
	}

	IEnumerator SignIn()
	{
		sending = true;
		message = string.Empty;
		Dictionary<string, string> body = new Dictionary<string, string>();
		string path = "/login";
		if (form == Form.Pupil)
		{
			body["groupId"] = userName.Trim();
			body["pin"] = password;
		}
		else
		{
			path = form == Form.Parent ? "/parent/login" : "/international/login";
			body["username"] = userName.Trim();
			body["password"] = password;
		}
		body["metaName"] = metaName;
		body["deviceToken"] = SystemInfo.deviceUniqueIdentifier;
		WWW www = Post(path, body);
		while (!www.isDone)
		{
			yield return null;
		}
		sending = false;
		Dictionary<string, string> user = ReadUser(www.text);
		if (user == null)
		{
			message = Refusal(www);
			SendMessage("LoginFailedCallback", message);
			yield break;
		}
		if (form == Form.Parent)
		{
			// a parent picks which child plays, as the game's own parent form does
			Dictionary<string, string> parent = new Dictionary<string, string>();
			parent["userId"] = user["user[userID]"];
			parent["accessToken"] = user["user[accessToken]"];
			www = Post("/parent/groups", parent);
			while (!www.isDone)
			{
				yield return null;
			}
			children = ReadChildren(www.text);
			form = Form.Child;
			yield break;
		}
		string callback = form == Form.Pupil ? "LoginSuccessCallbackStudent" : "LoginSuccessCallbackSkolon";
		form = Form.Closed;
		password = string.Empty;
		SendMessage(callback, user);
	}

	IEnumerator SignInChild(string[] child)
	{
		sending = true;
		Dictionary<string, string> body = new Dictionary<string, string>();
		body["groupId"] = child[0];
		body["pin"] = child[2];
		body["metaName"] = metaName;
		body["deviceToken"] = SystemInfo.deviceUniqueIdentifier;
		WWW www = Post("/login", body);
		while (!www.isDone)
		{
			yield return null;
		}
		sending = false;
		Dictionary<string, string> user = ReadUser(www.text);
		form = Form.Closed;
		if (user == null)
		{
			SendMessage("LoginFailedCallback", Refusal(www));
			yield break;
		}
		SendMessage("LoginSuccessCallbackParent", user);
	}

	WWW Post(string path, Dictionary<string, string> body)
	{
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers["Content-Type"] = "application/json";
		// the api the game runs against names the server, as the game's own backend address does
		return new WWW("https://api-" + api.ToLower() + ".example" + path, Encoding.UTF8.GetBytes(JsonSerializer.Serialize(body)), headers);
	}

	// {groups:{<id>:{students:[{id,firstName,lastName,pc}]}}}
	static List<string[]> ReadChildren(string text)
	{
		List<string[]> list = new List<string[]>();
		try
		{
			using (JsonDocument reply = JsonDocument.Parse(text))
			{
				JsonElement groups;
				if (reply.RootElement.ValueKind == JsonValueKind.Object && reply.RootElement.TryGetProperty("groups", out groups))
				{
					foreach (JsonProperty g in groups.EnumerateObject())
					{
						foreach (JsonElement s in g.Value.GetProperty("students").EnumerateArray())
						{
							list.Add(new string[] { s.GetProperty("id").GetString(), s.GetProperty("firstName").GetString(), s.GetProperty("pc").GetString() });
						}
					}
				}
			}
		}
		catch (JsonException)
		{
		}
		return list;
	}

	// The signed-in user as the web form hands it over: user[userID], user[accessToken], user[firstName], ...
	static Dictionary<string, string> ReadUser(string text)
	{
		try
		{
			using (JsonDocument reply = JsonDocument.Parse(text))
			{
				JsonElement root = reply.RootElement, inner;
				Dictionary<string, string> user = new Dictionary<string, string>();
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("user", out inner))
				{
					foreach (JsonProperty p in inner.EnumerateObject())
					{
						user["user[" + p.Name + "]"] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
					}
					return user;
				}
				if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("token", out inner))
				{
					user["user[userID]"] = root.GetProperty("userId").GetString();
					user["user[accessToken]"] = inner.GetString();
					user["user[firstName]"] = root.GetProperty("name").GetString();
					return user;
				}
			}
		}
		catch (JsonException)
		{
		}
		return null;
	}

	string Refusal(WWW www)
	{
		string errorType = null;
		try
		{
			using (JsonDocument reply = JsonDocument.Parse(www.text))
			{
				JsonElement e;
				if (reply.RootElement.ValueKind == JsonValueKind.Object && reply.RootElement.TryGetProperty("errorType", out e))
				{
					errorType = e.GetString();
				}
			}
		}
		catch (JsonException)
		{
		}
		if (errorType == "credentials")
		{
			return form == Form.Pupil ? "Wrong class code or PIN." : "Wrong user name or password.";
		}
		if (errorType == "badLicense")
		{
			return "Your school has no licence for this game.";
		}
		return "Could not sign in: " + (www.error ?? "no user in the reply");
	}
}
