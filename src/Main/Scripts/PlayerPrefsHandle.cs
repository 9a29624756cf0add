/*
 * Reads and writes the game's saved state in Unity PlayerPrefs: login and parent details,
 * per-player shop, dig and farm progress, news and app posts, and one-off flags. Each key is built
 * by joining identifiers such as the guest ID, player ID and webPrefix with an enum member name,
 * and most methods read StaticController.instance at call time to get those identifiers. Init has
 * to run first, because it registers the single instance and fills userList, which the Merge
 * methods read through that instance. Those methods fold the data kept under each numbered user
 * key into one target key set. UseMerge gates every merge step, and SetMergeCompleted writes the
 * flag that makes UseMerge return false afterwards.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class PlayerPrefsHandle : MonoBehaviour
{
	/// <summary>
	/// The single registered component, set by Init; the static Merge methods read userList and
	/// call UseMerge through it, so they need Init to have run.
	/// </summary>
	[NonSerialized]
	static PlayerPrefsHandle instance;
	/// <summary>
	/// Cached in Init from the same GameObject and used by FindPlayerPrefsUsers; the other static
	/// methods read StaticController.instance instead.
	/// </summary>
	[NonSerialized]
	static StaticController SC;
	/// <summary>
	/// User indexes above zero that have a saved zen key, in ascending order because the scan
	/// counts upward; built only when UseMerge is true, and the Merge methods read it only after
	/// the same check.
	/// </summary>
	List<int> userList;

	#region debug

	/// <summary>
	/// Empty at declaration and reset to empty in Init, so the keys built below are plain joins of
	/// their other parts, e.g. 5 + webPrefix + "HasViewedMissions" gives "5HasViewedMissions".
	/// </summary>
	[NonSerialized]
	static string webPrefix = string.Empty;
	#endregion

	/// <summary>
	/// Keeps one registered instance: a later Init on another component logs and destroys that
	/// component and leaves the first registration untouched.
	/// </summary>
	public virtual void Init()
	{
		if (instance != null)
		{
			Debug.Log("An instance of PlayerPrefsHandle already exists");
			Destroy(this);
		}
		else
		{
			instance = this;
			// SC must be set before FindPlayerPrefsUsers, whose scan reads SC.obranorGame.
			SC = gameObject.GetComponent("StaticController") as StaticController;
			FindPlayerPrefsUsers();
							webPrefix = string.Empty;
		}
	}

	// check if there are dirty versions of the game installed, so we can merge data into one instance
	public virtual void FindPlayerPrefsUsers()
	{
		// Skips the scan once the merge flag exists or in the edu version, which leaves userList
		// unset.
		if (!UseMerge())
		{
			return;
		}
		Debug.Log("start search");
		userList = new List<int>();
		// Probes indexes 0 to 99999, one HasKey call each, so the scan costs 100000 lookups
		// whenever a merge is still pending.
		for (int i = 0; i < 100000; i++)
		{
			string prefix = string.Empty;
			if (SC.obranorGame == ObranorGame.Hamster)
			{
				prefix = PrefKeyDig.Dig.ToString();
			}
			else if (SC.obranorGame == ObranorGame.Farm)
			{
				prefix = "G1";
			}
			// For Farm the probe for index 5 is "G1" + 5 + "PlayerZen" = "G15PlayerZen", the same
			// prefix UniversalUserID(5) returns, so the Merge methods find the keys this scan
			// detected.
			string test = prefix + i + PrefKeyGeneral.PlayerZen;
			if (PlayerPrefs.HasKey(test))
			{
				// Index 0 is left out because UniversalUserID(0) equals UniversalGuestID() ("G10"
				// or "Dig0"), the merge target, so it is never also read as a source.
				if ((i > 0))
				{
					Debug.Log("found user at " + i);
					userList.Add(i);
				}
			}
		}
	}

	public virtual void Update()
	{
	}

	/// <summary>
	/// True only while the V160DataMerge key is absent and eduVersion is false; after
	/// SetMergeCompleted writes that key, every merge method returns at once.
	/// </summary>
	public virtual bool UseMerge()
	{
		bool mergeDone = false;
		if (PlayerPrefs.HasKey(PrefKeyGeneral.V160DataMerge.ToString()))
		{
			mergeDone = true;
		}
		bool merge = true;
		if (StaticController.instance.eduVersion || mergeDone)
		{
			merge = false;
		}
		return merge;
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	#region CALLS

	/// <summary>
	/// Flag stored per player ID; the matching Load returns 0 when nothing was saved.
	/// </summary>
	public static void SaveHasViewedMissions(int id, int hasViewed)
	{
		PlayerPrefs.SetInt(id + webPrefix + PrefKeyGeneral.HasViewedMissions.ToString(), hasViewed);
		PlayerPrefs.Save();
	}

	public static int LoadHasViewedMissions(int id)
	{
		int returnValue = 0;
		if (PlayerPrefs.HasKey(id + webPrefix + PrefKeyGeneral.HasViewedMissions.ToString()))
		{
			returnValue = PlayerPrefs.GetInt(id + webPrefix + PrefKeyGeneral.HasViewedMissions.ToString());
		}
		return returnValue;
	}

	/// <summary>
	/// The int and string pairs below share one pattern: Save writes and flushes with
	/// PlayerPrefs.Save, and Load returns 0 or an empty string when the key is absent.
	/// </summary>
	public static void SaveUploadOrder(int id, int order)
	{
		PlayerPrefs.SetInt(id + webPrefix + PrefKeyGeneral.GameDataUploadOrder.ToString(), order);
		PlayerPrefs.Save();
	}

	public static int LoadUploadOrder(int id)
	{
		int returnValue = 0;
		if (PlayerPrefs.HasKey(id + webPrefix + PrefKeyGeneral.GameDataUploadOrder.ToString()))
		{
			returnValue = PlayerPrefs.GetInt(id + webPrefix + PrefKeyGeneral.GameDataUploadOrder.ToString());
		}
		return returnValue;
	}

	public static void SaveGameDataRemovalList(int id, string list)
	{
		PlayerPrefs.SetString(id + webPrefix + PrefKeyGeneral.GameDataRemovalList.ToString(), list);
		PlayerPrefs.Save();
	}

	public static string LoadGameDataRemovalList(int id)
	{
		string returnValue = string.Empty;
		if (PlayerPrefs.HasKey(id + webPrefix + PrefKeyGeneral.GameDataRemovalList.ToString()))
		{
			returnValue = PlayerPrefs.GetString(id + webPrefix + PrefKeyGeneral.GameDataRemovalList.ToString());
		}
		return returnValue;
	}

	public static void SaveCurrentGameData(int id, string gameData)
	{
		PlayerPrefs.SetString(id + webPrefix + PrefKeyGeneral.GameDataCurrent.ToString(), gameData);
		PlayerPrefs.Save();
	}

	public static string LoadCurrentGameData(int id)
	{
		string returnValue = string.Empty;
		if (PlayerPrefs.HasKey(id + webPrefix + PrefKeyGeneral.GameDataCurrent.ToString()))
		{
			returnValue = PlayerPrefs.GetString(id + webPrefix + PrefKeyGeneral.GameDataCurrent.ToString());
		}
		return returnValue;
	}

	/// <summary>
	/// The queue key adds the current guest ID in front of the player ID, so a queue saved under
	/// one guest ID is not seen by LoadUploadQueue under another.
	/// </summary>
	public static void SaveUploadQueue(int id, string queue)
	{
		string guestID = StaticController.instance.GetGuestID();
		PlayerPrefs.SetString(guestID + id + webPrefix + PrefKeyGeneral._UploadQueue.ToString(), queue);
		PlayerPrefs.Save();
	}

	public static string LoadUploadQueue(int id)
	{
		string guestID = StaticController.instance.GetGuestID();
		string returnValue = string.Empty;
		if (PlayerPrefs.HasKey(guestID + id + webPrefix + PrefKeyGeneral._UploadQueue.ToString()))
		{
			returnValue = PlayerPrefs.GetString(guestID + id + webPrefix + PrefKeyGeneral._UploadQueue.ToString());
		}
		return returnValue;
	}

	/// <summary>
	/// The four login values are global keys with no player or guest prefix, so each login
	/// overwrites the previous one.
	/// </summary>
	public static void SaveLogin(int id, string guestID, string accessToken, string userFirstName)
	{
		PlayerPrefs.SetInt(PrefKeyGeneral.PlayerID.ToString(), id);
		PlayerPrefs.SetString(PrefKeyGeneral.GuestID.ToString(), guestID);
		PlayerPrefs.SetString(PrefKeyGeneral.AccessToken.ToString(), accessToken);
		PlayerPrefs.SetString(PrefKeyGeneral.UserFirstName.ToString(), userFirstName);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Resets the ID to 0 and the token to DBHandle.EMPTY_ACCESS_TOKEN, but keeps the keys present,
	/// so LoadLogin still finds and loads them; the guest ID key is not touched.
	/// </summary>
	public static void ClearUserLoginDetails()
	{
		PlayerPrefs.SetInt(PrefKeyGeneral.PlayerID.ToString(), 0);
		PlayerPrefs.SetString(PrefKeyGeneral.AccessToken.ToString(), DBHandle.EMPTY_ACCESS_TOKEN);
		PlayerPrefs.SetString(PrefKeyGeneral.UserFirstName.ToString(), string.Empty);
		PlayerPrefs.Save();
	}

	public static void LoadLogin()
	{
		// Player ID, token and first name are loaded only when both the ID and token keys exist; a
		// missing first name then loads as the empty string, PlayerPrefs' default.
		if (PlayerPrefs.HasKey(PrefKeyGeneral.PlayerID.ToString()) && PlayerPrefs.HasKey(PrefKeyGeneral.AccessToken.ToString()))
		{
			StaticController.instance.SetPlayerID(PlayerPrefs.GetInt(PrefKeyGeneral.PlayerID.ToString()));
			StaticController.instance.SetAccessToken(PlayerPrefs.GetString(PrefKeyGeneral.AccessToken.ToString()));
			StaticController.instance.SetUserFirstName(PlayerPrefs.GetString(PrefKeyGeneral.UserFirstName.ToString()));
		}
		if (PlayerPrefs.HasKey(PrefKeyGeneral.GuestID.ToString()))
		{
			string guestID = PlayerPrefs.GetString(PrefKeyGeneral.GuestID.ToString());
			// In Farm the stored guest ID is replaced by "G1", which makes Farm keys built from
			// GetGuestID take the "G1" + id form that FindPlayerPrefsUsers and UniversalUserID
			// use.
			if (StaticController.instance.obranorGame == ObranorGame.Farm)
			{
				guestID = "G1";
			}
			StaticController.instance.SetGuestID(guestID);
		}
	}

	/// <summary>
	/// Stores the enum member name; this method does not call PlayerPrefs.Save itself, so the value
	/// is written to disk by a later Save.
	/// </summary>
	public static void SaveLoggedInUserType(LoggedInUserType type)
	{
		PlayerPrefs.SetString(PrefKeyGeneral.LoggedInUserType.ToString(), type.ToString());
	}

	public static LoggedInUserType LoadLoggedInUserType()
	{
		LoggedInUserType type = default(LoggedInUserType);
		if (PlayerPrefs.HasKey(PrefKeyGeneral.LoggedInUserType.ToString()))
		{
			string value = PlayerPrefs.GetString(PrefKeyGeneral.LoggedInUserType.ToString());
			// A stored string that is not a LoggedInUserType member name makes Enum.Parse throw;
			// with no key the default enum value is returned.
			LoggedInUserType result = (LoggedInUserType)Enum.Parse(typeof(LoggedInUserType), value);
			type = result;
		}
		return type;
	}

	public static void SaveParent(int id, string accessToken, string parentName)
	{
		PlayerPrefs.SetInt(PrefKeyGeneral.ParentID.ToString(), id);
		PlayerPrefs.SetString(PrefKeyGeneral.ParentAccessToken.ToString(), accessToken);
		PlayerPrefs.SetString(PrefKeyGeneral.ParentUserName.ToString(), parentName);
		PlayerPrefs.Save();
		Debug.Log("Parent saved");
	}

	/// <summary>
	/// Returns a JSON object keyed by the three enum names, with the ID stored as a string, or an
	/// empty string when any key is missing or the saved token is "0".
	/// </summary>
	public static string LoadParent()
	{
		if (PlayerPrefs.HasKey(PrefKeyGeneral.ParentID.ToString()) && PlayerPrefs.HasKey(PrefKeyGeneral.ParentAccessToken.ToString()) && PlayerPrefs.HasKey(PrefKeyGeneral.ParentUserName.ToString()))
		{
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add(PrefKeyGeneral.ParentID.ToString(), PlayerPrefs.GetInt(PrefKeyGeneral.ParentID.ToString()).ToString());
			data.Add(PrefKeyGeneral.ParentAccessToken.ToString(), PlayerPrefs.GetString(PrefKeyGeneral.ParentAccessToken.ToString()));
			data.Add(PrefKeyGeneral.ParentUserName.ToString(), PlayerPrefs.GetString(PrefKeyGeneral.ParentUserName.ToString()));
			if (PlayerPrefs.GetString(PrefKeyGeneral.ParentAccessToken.ToString()) == "0")
			{
				return string.Empty;
			}
			return StaticController.SerializeJSON(data);
		}
		else
		{
			return string.Empty;
		}
	}

	// parent view
	public static void SaveParentGroup(int id)
	{
		PlayerPrefs.SetInt(PrefKeyGeneral.ParentSelectedGroupID.ToString(), id);
		PlayerPrefs.Save();
	}

	// parent view
	public static int LoadParentGroup()
	{
		return PlayerPrefs.HasKey(PrefKeyGeneral.ParentSelectedGroupID.ToString()) ? PlayerPrefs.GetInt(PrefKeyGeneral.ParentSelectedGroupID.ToString()) : 0;
	}

	/// <summary>
	/// In Hamster the key gains a "Dig" prefix (the enum member name), e.g. "Dig" + guestID + id +
	/// "PlayerZen"; in other games it starts with the guest ID.
	/// </summary>
	public static void SaveZen(int id, int zen)
	{
		StaticController SC = StaticController.instance;
		string prefix = string.Empty;
		if (SC.obranorGame == ObranorGame.Hamster)
		{
			prefix = PrefKeyDig.Dig.ToString();
		}
		PlayerPrefs.SetInt(prefix + StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerZen.ToString(), zen);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Leaves the current zen on StaticController unchanged when no value was saved for this guest
	/// and player.
	/// </summary>
	public static void LoadZen(int id)
	{
		StaticController SC = StaticController.instance;
		string prefix = string.Empty;
		if (SC.obranorGame == ObranorGame.Hamster)
		{
			prefix = PrefKeyDig.Dig.ToString();
		}
		if (PlayerPrefs.HasKey(prefix + StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerZen.ToString()))
		{
			StaticController.instance.SetCurrentZen(PlayerPrefs.GetInt(prefix + StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerZen.ToString()));
		}
	}

	public static void SaveAvatar(int id, ZAvatar avatar)
	{
		// Saved as four semicolon-separated fields, with a constant 0 in the gender field, e.g.
		// hair 2, head 5, body 1 gives "0;2;5;1".
		string data = "0;" + avatar.m_hair + ";" + avatar.m_head + ";" + avatar.m_body;
		PlayerPrefs.SetString(StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerAvatar.ToString(), data);
		PlayerPrefs.Save();
	}

	public static void LoadAvatar(int id)
	{
		StaticController SC = StaticController.instance;
		if (PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerAvatar.ToString()))
		{
			string[] data = PlayerPrefs.GetString(StaticController.instance.GetGuestID() + id + webPrefix + PrefKeyGeneral.PlayerAvatar.ToString()).Split(';');
			int gender = 0;
			int hair = 0;
			int head = 0;
			int body = 0;
			// Every field must parse as an int before the avatar is applied; the first failing
			// field logs and leaves currentAvatar and the got-avatar flag unchanged. The gender
			// value is parsed but not passed to ZAvatar.
			if (int.TryParse(data[0], out gender))
			{
				if (int.TryParse(data[1], out hair))
				{
					if (int.TryParse(data[2], out head))
					{
						if (int.TryParse(data[3], out body))
						{
							SC.SetPlayerGotAvatar(true);
							SC.currentAvatar = new ZAvatar(hair, head, body);
						}
						else
						{
							Debug.Log("avatar parse failed");
						}
					}
					else
					{
						Debug.Log("avatar parse failed");
					}
				}
				else
				{
					Debug.Log("avatar parse failed");
				}
			}
			else
			{
				Debug.Log("avatar parse failed");
			}
		}
	}

	/// <summary>
	/// The first save of a reward stores 1 whatever m_activated is; once the key exists, it stores
	/// 1 for activated and 0 otherwise.
	/// </summary>
	public static void SaveShopReward(int id, Reward r)
	{
		if (!PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName()))
		{
			PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName(), 1);
		}
		else if (r.m_activated)
		{
			PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName(), 1);
		}
		else
		{
			PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName(), 0);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A reward whose key exists counts as purchased with m_unlocked set to 2; a stored 1 calls
	/// Activate and any other value clears m_activated. Rewards with no key are left as they are.
	/// </summary>
	public static void LoadShopRewards(int id)
	{
		StaticController SC = StaticController.instance;
		for (int i = 0; i < SC.rewardList.Count; i++)
		{
			Reward r = SC.rewardList[i];
			if (PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName()))
			{
				r.m_purchased = true;
				r.m_unlocked = 2;
				if (PlayerPrefs.GetInt(StaticController.instance.GetGuestID() + id + webPrefix + r.GetName()) == 1)
				{
					r.Activate();
				}
				else
				{
					r.m_activated = false;
				}
			}
		}
	}

	public static void SaveShopQuest(int id, Quest q, bool onlyScore) // B_Quest alternative for storage
	{
		// The scene part joins "math_", the game name looked up by m_gameMode and the level, e.g.
		// mode name "Add" and level 3 give "math_Add3".
		string scene = "math_" + StaticController.gameNames[q.m_gameMode] + q.m_gameLevel;
		PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameScore.ToString(), q.GetHighscore());
		if (!onlyScore)
		{
			PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameCleared.ToString(), 1);
		}
		PlayerPrefs.Save();
	}

	// called by the script that has handled updating the new score value, plus existing scores where the player was logged out
	public static void SaveShopQuestUpdate(int id, Quest q, bool newHighScore, bool onlyScore, int score, int correctAnswers, int maxRounds) // B_Quest alternative for storage
	{
		string scene = "math_" + StaticController.gameNames[q.m_gameMode] + q.m_gameLevel;
		// The score is written when no score exists yet or the caller reports a new high score;
		// the caller decides what counts as higher.
		if (PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameScore.ToString()))
		{
			if (newHighScore)
			{
				PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameScore.ToString(), score);
			}
		}
		else
		{
			PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameScore.ToString(), score);
		}

		if (!onlyScore)
		{
			// The cleared flag is set once, when correctAnswers reaches maxRounds (e.g. 10 of 10),
			// and is never cleared here.
			if (correctAnswers >= maxRounds && !PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameCleared.ToString()))
			{
				PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + id + webPrefix + scene + PrefKeyShop._MiniGameCleared.ToString(), 1);
			}

		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Keys here use q.GetName() as the quest part. GetInt returns 0 for a missing key, so a stored
	/// score of 0 is treated the same as no saved score.
	/// </summary>
	public static void LoadShopQuests(int id, List<Quest> questList)
	{
		for (int i = 0; i < questList.Count; i++)
		{
			Quest q = questList[i];
			if (PlayerPrefs.GetInt(StaticController.instance.GetGuestID() + id + webPrefix + q.GetName() + PrefKeyShop._MiniGameScore.ToString()) != 0)
			{
				if (PlayerPrefs.HasKey(StaticController.instance.GetGuestID() + id + webPrefix + q.GetName() + PrefKeyShop._MiniGameCleared.ToString()))
				{
					q.UpdateStatus(QuestState.Rewarded);
				}
				q.SetHighscore(PlayerPrefs.GetInt(StaticController.instance.GetGuestID() + id + webPrefix + q.GetName() + PrefKeyShop._MiniGameScore.ToString()));
			}
		}
	}

	public static void SaveShopStoryProgress(int id, int cinematicStage)
	{
		// The key is built from StaticController's current player ID; the id argument is not used.
		PlayerPrefs.SetInt(StaticController.instance.GetGuestID() + StaticController.instance.GetPlayerID() + webPrefix + PrefKeyShop.StoryProgress.ToString(), cinematicStage);
		PlayerPrefs.Save();
	}

	public static void LoadShopStoryProgress(int id)
	{
		string guestID = StaticController.instance.GetGuestID();
		if (PlayerPrefs.HasKey(guestID + id + webPrefix + PrefKeyShop.StoryProgress.ToString()))
		{
			// The stored int is cast back to CinematicStage; a stored 0 (the enum default) is
			// raised to the chapter start for shop versions "2" and "3".
			StaticController.cinematicStage = (CinematicStage)PlayerPrefs.GetInt(guestID + id + webPrefix + PrefKeyShop.StoryProgress.ToString());
			// always make sure early user will be chapter 2
			if (StaticController.cinematicStage == default(CinematicStage) && StaticController.instance.shopVersion == "2")
			{
				StaticController.cinematicStage = CinematicStage.Chapter2Start;
			}
			if (StaticController.cinematicStage == default(CinematicStage) && StaticController.instance.shopVersion == "3")
			{
				StaticController.cinematicStage = CinematicStage.Chapter3Start;
			}
		}
		else
		{
			// With no saved progress only shop versions "2" and "3" set a start stage; any other
			// version leaves cinematicStage as it was.
			if (StaticController.instance.shopVersion == "2")
			{
				StaticController.cinematicStage = CinematicStage.Chapter2Start;
			}
			if (StaticController.instance.shopVersion == "3")
			{
				StaticController.cinematicStage = CinematicStage.Chapter3Start;
			}
		}
	}

	/// <summary>
	/// Appends the item ID to a semicolon list only if it is not there yet, e.g. "4;7" plus item 9
	/// becomes "4;7;9", and plus item 7 stays "4;7".
	/// </summary>
	public static void SaveDigItem(int id, HamsterItem theItem)
	{
		if (PlayerPrefs.HasKey(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString()))
		{
			string items = PlayerPrefs.GetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString());
			string[] itemsFound = items.Split(';');
			bool addItem = true;
			foreach (string s in itemsFound)
			{
				if (s == theItem.m_id.ToString())
				{
					addItem = false;
				}
			}
			if (addItem)
			{
				if (items.Length > 0)
				{
					items += ";";
				}
				items += theItem.m_id.ToString();
			}
			PlayerPrefs.SetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString(), items);
		}
		else
		{
			PlayerPrefs.SetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString(), theItem.m_id.ToString());
		}
		PlayerPrefs.Save();
	}

	public static string LoadDigItems(int id)
	{
		string returnValue = string.Empty;
		if (PlayerPrefs.HasKey(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString()))
		{
			returnValue = PlayerPrefs.GetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Items.ToString());
		}
		return returnValue;
	}

	/// <summary>
	/// Returns defaultID when nothing was saved under the given type name.
	/// </summary>
	public static int LoadDigHamsterSetup(int id, string type, int defaultID)
	{
		int returnValue = defaultID;
		if (PlayerPrefs.HasKey(PrefKeyDig.Dig.ToString() + id + webPrefix + type))
		{
			returnValue = PlayerPrefs.GetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + type);
		}
		return returnValue;
	}

	public static void SaveDigHamsterSetup(int id, int body, int face, int head)
	{
		PlayerPrefs.SetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.HamsterSetupBody.ToString(), body);
		PlayerPrefs.SetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.HamsterSetupFace.ToString(), face);
		PlayerPrefs.SetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.HamsterSetupHead.ToString(), head);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Returns -1 when no progression list, or an empty one, is saved; otherwise it marks each
	/// listed item as cleared and returns the stored current item, which reads as 0 if that key is
	/// missing.
	/// </summary>
	public static int LoadDigProgression(int id, List<DigProgressionItem> progressionItems)
	{
		int returnValue = -1;
		if (PlayerPrefs.HasKey(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Progression.ToString()))
		{
			string progression = PlayerPrefs.GetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Progression.ToString());
			if (progression.Length > 0)
			{
				int currentItem = PlayerPrefs.GetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.ProgressionCurrent.ToString());
				returnValue = currentItem;
				string[] progressionSplit = progression.Split(';');
				for (int i = 0; i < progressionSplit.Length; i++)
				{
					for (int j = 0; j < progressionItems.Count; j++)
					{
						// Every entry in the saved list has to be an integer, since
						// Convert.ToInt32 throws on any other text.
						if (progressionItems[j].m_id == System.Convert.ToInt32(progressionSplit[i]))
						{
							progressionItems[j].m_cleared = true;
						}
					}
				}
			}
		}
		return returnValue;
	}

	public static void SaveDigProgression(int id, string progressionString, int currentItemID)
	{
		PlayerPrefs.SetString(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.Progression.ToString(), progressionString);
		PlayerPrefs.SetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.ProgressionCurrent.ToString(), currentItemID);
		PlayerPrefs.Save();
	}

	public static int LoadDigTutorialStage(int id)
	{
		int returnValue = 0;
		if (PlayerPrefs.HasKey(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.TutorialStage.ToString()))
		{
			returnValue = PlayerPrefs.GetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.TutorialStage.ToString());
		}
		return returnValue;
	}

	public static void SaveDigTutorialStage(int id, int stage)
	{
		PlayerPrefs.SetInt(PrefKeyDig.Dig.ToString() + id + webPrefix + PrefKeyDig.TutorialStage.ToString(), stage);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The pen array is packed into one int by StaticController.GetPow2Value and stored under the
	/// guest-and-player prefix from PrefID.
	/// </summary>
	public static void SaveFarmPenAmounts(int[] dataPenAmount)
	{
		PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.PenAmounts.ToString(), StaticController.GetPow2Value(dataPenAmount));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// When a value is saved, the passed array is zeroed in place and the result of
	/// SetFromPow2Value with that length is returned; with no saved value the passed array is
	/// returned unchanged.
	/// </summary>
	public static int[] LoadFarmPenAmounts(int[] penAmounts)
	{
		int[] returnArray = penAmounts;
		if (PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.PenAmounts.ToString()))
		{
			for (int i = 0; i < returnArray.Length; i++)
			{
				returnArray[i] = 0;
			}
			int pow2value = PlayerPrefs.GetInt(PrefID() + webPrefix + PrefKeyFarm.PenAmounts.ToString());
			returnArray = StaticController.SetFromPow2Value(pow2value, returnArray.Length);
		}
		return returnArray;
	}

	public static void SaveFarmPenLevels(int[] dataPenLevels)
	{
		PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.PenUpgrades.ToString(), StaticController.GetPow2Value(dataPenLevels));
		PlayerPrefs.Save();
	}

	public static int[] LoadFarmPenLevels(int[] penLevels)
	{
		int[] returnArray = penLevels;
		if (PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.PenUpgrades.ToString()))
		{
			for (int i = 0; i < returnArray.Length; i++)
			{
				returnArray[i] = 0;
			}
			int pow2value = PlayerPrefs.GetInt(PrefID() + webPrefix + PrefKeyFarm.PenUpgrades.ToString());
			returnArray = StaticController.SetFromPow2Value(pow2value, returnArray.Length);
		}
		return returnArray;
	}

	/// <summary>
	/// Stores the index of the last quest with m_unlocked not 0, plus one if the last quest is at
	/// 2; the list must not be empty. E.g. [2,2,1,0,0] stores 2 and [2,2,2,2,2] stores 5.
	/// </summary>
	public static void SaveFarmProgress(List<FarmQuest> quest_list)
	{
		int theValue = 0;
		for (int i = 0; i < quest_list.Count; i++)
		{
			if (quest_list[i].m_unlocked != 0)
			{
				theValue = i;
			}
		}
		if (quest_list[quest_list.Count - 1].m_unlocked == 2)
		{
			theValue++;
		}
		PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.PlayerProgress.ToString(), theValue);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Reverses SaveFarmProgress: quests before the stored index get 2 and the quest at it gets 1;
	/// a stored value equal to the count marks all as 2. E.g. 2 over five quests gives [2,2,1,...].
	/// Expects a value from 0 to Count.
	/// </summary>
	public static void LoadFarmProgress(List<FarmQuest> quest_list)
	{
		if (PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.PlayerProgress.ToString()))
		{
			int theValue = PlayerPrefs.GetInt(PrefID() + webPrefix + PrefKeyFarm.PlayerProgress.ToString());
			for (int i = 0; i < Mathf.Min(theValue, quest_list.Count); i++)
			{
				quest_list[i].m_unlocked = 2;
			}
			if (theValue == quest_list.Count)
			{
				quest_list[theValue - 1].m_unlocked = 2;
			}
			else
			{
				quest_list[theValue].m_unlocked = 1;
			}
		}
	}

	/// <summary>
	/// Only the Tutorial, Oclock and Intro type names are stored, with Oclock reduced to 0 or 1;
	/// any other type writes nothing.
	/// </summary>
	public static void SaveFarmData(string type, int theValue)
	{
		// store in playerprefs general
		string t = type;
		if ((t == PrefKeyFarm.Tutorial.ToString()))
		{
			PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.Tutorial.ToString(), theValue);
		}
		else if ((t == PrefKeyFarm.Oclock.ToString()))
		{
			PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.Oclock.ToString(), (theValue == 0) ? 0 : 1);
		}
		else if ((t == PrefKeyFarm.Intro.ToString()))
		{
			PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.Intro.ToString(), theValue);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Only the presence of the Intro key counts; its stored value is not read.
	/// </summary>
	public static bool LoadFarmIntro()
	{
		return PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.Intro.ToString());
	}

	public static int LoadFarmTutorial()
	{
		int theValue = 0;
		if ((PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.Tutorial.ToString())))
		{
			theValue = PlayerPrefs.GetInt(PrefID() + PrefKeyFarm.Tutorial.ToString());
        } else
        {
			// Writes 0 when the key is absent, so later calls find the key.
			PlayerPrefs.SetInt(PrefID() + webPrefix + PrefKeyFarm.Tutorial.ToString(), 0);
			PlayerPrefs.Save();
        }
		return theValue;
	}

	public static bool LoadFarmOclock()
	{
		int theState = 0;
		if (PlayerPrefs.HasKey(PrefID() + webPrefix + PrefKeyFarm.Oclock.ToString()))
		{
			theState = PlayerPrefs.GetInt(PrefID() + webPrefix + PrefKeyFarm.Oclock.ToString());
		}
		// Only a stored 1 counts as on; a missing key gives false.
		return (theState == 1) ? true : false;
	}

	/// <summary>
	/// Runs only when the target has no avatar yet. Each user's avatar overwrites the target in
	/// turn, so the one from the highest user index in userList is kept.
	/// </summary>
	public static void MergeSavedAvatars()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		string prefKey = PrefKeyGeneral.PlayerAvatar.ToString();
		if (!PlayerPrefs.HasKey(UniversalGuestID() + prefKey))
		{
			for (int i = 0; i < instance.userList.Count; i++)
			{
				string UID = UniversalUserID(instance.userList[i]);
				UnityEngine.Debug.Log("ID: " + UID + " - list entry: " + instance.userList[i]);
				if (PlayerPrefs.HasKey(UID + prefKey))
				{
					string value = PlayerPrefs.GetString(UID + prefKey);
					UnityEngine.Debug.Log("User " + UID + " avatar is :" + value);
					PlayerPrefs.SetString(UniversalGuestID() + prefKey, value);
				}
			}
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Adds each user's zen to the target's, e.g. a target of 10 with users at 5 and 20 saves 35.
	/// </summary>
	public static void MergeSavedZen()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		string prefKey = PrefKeyGeneral.PlayerZen.ToString();
		int zenTotal = 0;
		if (PlayerPrefs.HasKey(UniversalGuestID() + prefKey))
		{
			zenTotal = PlayerPrefs.GetInt(UniversalGuestID() + prefKey);
		}
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			if (PlayerPrefs.HasKey(UID + prefKey))
			{
				zenTotal += PlayerPrefs.GetInt(UID + prefKey);
			}
		}
		UnityEngine.Debug.Log("New zen = " + zenTotal);
		PlayerPrefs.SetInt(UniversalGuestID() + prefKey, zenTotal);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Each merge step checks UseMerge itself, so SetMergeCompleted has to come last; called
	/// earlier, it would make the later steps return at once.
	/// </summary>
	public static void MergeSavedShopData(List<Quest> questList)
	{
		if (!instance.UseMerge())
		{
			return;
		}
		MergeSavedZen();
		MergeShopStoryProgress();
		MergeShopQuestProgress(questList);
		MergeShopRewardProgress();
		PlayerPrefs.Save();
		instance.SetMergeCompleted();
	}

	/// <summary>
	/// Keeps the highest story stage found across the target and all users; the target key is
	/// written even when no user had one.
	/// </summary>
	public static void MergeShopStoryProgress()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		string prefKey = PrefKeyShop.StoryProgress.ToString();
		int storyProgress = 0;
		bool foundUsers = false;
		if (PlayerPrefs.HasKey(UniversalGuestID() + prefKey))
		{
			storyProgress = PlayerPrefs.GetInt(UniversalGuestID() + prefKey);
		}
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			if (PlayerPrefs.HasKey(UID.ToString() + prefKey))
			{
				foundUsers = true;
				if (PlayerPrefs.GetInt(UID.ToString() + prefKey) > storyProgress)
				{
					storyProgress = PlayerPrefs.GetInt(UID.ToString() + prefKey);
				}
			}
		}
		PlayerPrefs.SetInt(UniversalGuestID() + prefKey, storyProgress);
	}

	/// <summary>
	/// Per quest, the target keeps the highest score found and gains the cleared flag if any user
	/// cleared it; the score is written only if at least one user had one.
	/// </summary>
	public static void MergeShopQuestProgress(List<Quest> questList)
	{
		if (!instance.UseMerge())
		{
			return;
		}
		GameObject NPC_Hake = GameObject.Find("NPCHake");
		NPC hake = NPC_Hake.GetComponent("NPC") as NPC;
		for (int i = 0; i < questList.Count; i++)
		{
			Quest q = questList[i];
			int highScore = 0;
			string highScorePref = PrefKeyShop._MiniGameScore.ToString();
			string finishPref = PrefKeyShop._MiniGameCleared.ToString();
			// only update values when we found something in the past
			bool foundScore = false;
			if (PlayerPrefs.HasKey(UniversalGuestID() + q.GetName() + highScorePref))
			{
				highScore = PlayerPrefs.GetInt(UniversalGuestID() + q.GetName() + highScorePref);
			}
			for (int j = 0; j < instance.userList.Count; j++)
			{
				string UID = UniversalUserID(instance.userList[j]);
				if (PlayerPrefs.HasKey(UID + q.GetName() + highScorePref))
				{
					if (PlayerPrefs.GetInt(UID + q.GetName() + highScorePref) > highScore)
					{
						highScore = PlayerPrefs.GetInt(UID + q.GetName() + highScorePref);
					}
					foundScore = true;
				}
				if (PlayerPrefs.HasKey(UID + q.GetName() + finishPref))
				{
					PlayerPrefs.SetInt(UniversalGuestID() + q.GetName() + finishPref, 1);
				}
			}
			if (foundScore)
			{
				PlayerPrefs.SetInt(UniversalGuestID() + q.GetName() + highScorePref, highScore);
			}
		}
	}

	/// <summary>
	/// For each reward, the value of the last user in userList with a key overwrites the target's
	/// value.
	/// </summary>
	public static void MergeShopRewardProgress()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		for (int i = 0; i < StaticController.instance.rewardList.Count; i++)
		{
			Reward r = StaticController.instance.rewardList[i];
			for (int j = 0; j < instance.userList.Count; j++)
			{
				string UID = UniversalUserID(instance.userList[j]);
				if (PlayerPrefs.HasKey(UID + r.GetName()))
				{
					int val = PlayerPrefs.GetInt(UID + r.GetName());
					PlayerPrefs.SetInt(UniversalGuestID() + r.GetName(), val);
				}
			}
		}
	}

	// dig merge data
	public static void MergeSavedDigData()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		MergeSavedZen();
		MergeDigProgression();
		MergeDigItems();
		PlayerPrefs.Save();
		instance.SetMergeCompleted();
	}

	/// <summary>
	/// Picks the longest progression string and its current item, keeping the earlier one on ties,
	/// and writes them only when the result is not empty.
	/// </summary>
	public static void MergeDigProgression()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		string storeProgress = string.Empty;
		int storeCurrent = 0;
		if (PlayerPrefs.HasKey(UniversalGuestID() + PrefKeyDig.Progression.ToString()))
		{
			storeProgress = PlayerPrefs.GetString(UniversalGuestID() + PrefKeyDig.Progression.ToString());
			storeCurrent = PlayerPrefs.GetInt(UniversalGuestID() + PrefKeyDig.ProgressionCurrent.ToString());
		}
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			if (PlayerPrefs.HasKey(UID + PrefKeyDig.Progression.ToString()))
			{
				string storedVar = PlayerPrefs.GetString(UID + PrefKeyDig.Progression.ToString());
				if (storedVar.Length > storeProgress.Length)
				{
					storeProgress = storedVar;
					storeCurrent = PlayerPrefs.GetInt(UID + PrefKeyDig.ProgressionCurrent.ToString());
				}
			}
		}
		if (storeProgress.Length > 0)
		{
			PlayerPrefs.SetString(UniversalGuestID() + PrefKeyDig.Progression.ToString(), storeProgress);
			PlayerPrefs.SetInt(UniversalGuestID() + PrefKeyDig.ProgressionCurrent.ToString(), storeCurrent);
		}
	}

	/// <summary>
	/// Builds the union of item IDs, first the target's and then each user's in order, without
	/// duplicates, e.g. "1;3" and "3;4" give "1;3;4".
	/// </summary>
	public static void MergeDigItems()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		List<string> mergedItems = new List<string>();
		if (PlayerPrefs.HasKey(UniversalGuestID() + PrefKeyDig.Items.ToString()))
		{
			string items = PlayerPrefs.GetString(UniversalGuestID() + PrefKeyDig.Items.ToString());
			string[] itemsFound = items.Split(';');
			foreach (string s in itemsFound)
			{
				if (!mergedItems.Contains(s))
				{
					mergedItems.Add(s);
				}
			}
		}
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			if (PlayerPrefs.HasKey(UID + PrefKeyDig.Items.ToString()))
			{
				string items = PlayerPrefs.GetString(UID + PrefKeyDig.Items.ToString());
				string[] itemsFound = items.Split(';');
				foreach (string s in itemsFound)
				{
					if (!mergedItems.Contains(s))
					{
						mergedItems.Add(s);
					}
				}
			}
		}
		string newItems = string.Empty;
		for (int i = 0; i < mergedItems.Count; i++)
		{
			newItems += mergedItems[i] + ";";
		}
		newItems = newItems.TrimEnd(';');
		PlayerPrefs.SetString(UniversalGuestID() + PrefKeyDig.Items.ToString(), newItems);
	}

	// farm merge data
	public static void MergeSavedFarmData()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		MergeSavedZen();
		MergeFarmProgression();
		MergeFarmPenAmounts();
		MergeFarmPenUpgrades();
		PlayerPrefs.Save();
		instance.SetMergeCompleted();
	}

	public static void MergeFarmProgression()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		int progression = 0;
		if (PlayerPrefs.HasKey(UniversalGuestID() + PrefKeyFarm.PlayerProgress.ToString()))
		{
			progression = PlayerPrefs.GetInt(UniversalGuestID() + PrefKeyFarm.PlayerProgress.ToString());
		}
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			if (PlayerPrefs.HasKey(UID + PrefKeyFarm.PlayerProgress.ToString()))
			{
				int foundProgress = PlayerPrefs.GetInt(UID + PrefKeyFarm.PlayerProgress.ToString());
				if (foundProgress > progression)
				{
					progression = foundProgress;
				}
			}
		}
		PlayerPrefs.SetInt(UniversalGuestID() + PrefKeyFarm.PlayerProgress.ToString(), progression);
	}

	/// <summary>
	/// Each of the nine pen slots keeps the largest value found across the target and all users,
	/// then the array is packed back into one int.
	/// </summary>
	public static void MergeFarmPenAmounts()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		int[] penAmounts = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < penAmounts.Length; i++) penAmounts[i] = 0;
		penAmounts = instance.CompareFarmArray(penAmounts, UniversalGuestID(), PrefKeyFarm.PenAmounts);
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			penAmounts = instance.CompareFarmArray(penAmounts, UID, PrefKeyFarm.PenAmounts);
		}
		PlayerPrefs.SetInt(UniversalGuestID() + PrefKeyFarm.PenAmounts.ToString(), StaticController.GetPow2Value(penAmounts));
	}

	public static void MergeFarmPenUpgrades()
	{
		if (!instance.UseMerge())
		{
			return;
		}
		int[] penUpgrades = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < penUpgrades.Length; i++) penUpgrades[i] = 0;
		penUpgrades = instance.CompareFarmArray(penUpgrades, UniversalGuestID(), PrefKeyFarm.PenUpgrades);
		for (int i = 0; i < instance.userList.Count; i++)
		{
			string UID = UniversalUserID(instance.userList[i]);
			penUpgrades = instance.CompareFarmArray(penUpgrades, UID, PrefKeyFarm.PenUpgrades);
		}
		PlayerPrefs.SetInt(UniversalGuestID() + PrefKeyFarm.PenUpgrades.ToString(), StaticController.GetPow2Value(penUpgrades));
	}

	public static void LocalSaveToGameData()
	{
		int test = PlayerPrefs.GetInt(PrefID() + PrefKeyFarm.PenAmounts.ToString());
	}

	// news section
	public static void SaveNewsPosts(string json)
	{
		// News and app posts are stored as the JSON strings passed in; loading returns an empty
		// string and logs when nothing is stored.
		PlayerPrefs.SetString(PrefKeyNews.NewsPieces.ToString(), json);
		PlayerPrefs.Save();
	}

	// news
	public static string LoadNewsPosts()
	{
		string news = string.Empty;
		if (PlayerPrefs.HasKey(PrefKeyNews.NewsPieces.ToString()))
		{
			news = PlayerPrefs.GetString(PrefKeyNews.NewsPieces.ToString(), string.Empty);
		}
		else
		{
			Debug.Log("No news data stored locally");
		}
		return news;
	}

	public static void SaveAppPosts(string json)
	{
		PlayerPrefs.SetString(PrefKeyNews.Apps.ToString(), json);
		PlayerPrefs.Save();
	}

	// news
	public static string LoadAppPosts()
	{
		string apps = string.Empty;
		if (PlayerPrefs.HasKey(PrefKeyNews.Apps.ToString()))
		{
			apps = PlayerPrefs.GetString(PrefKeyNews.Apps.ToString(), string.Empty);
		}
		else
		{
			Debug.Log("No app data stored locally");
		}
		return apps;
	}

	public static void SaveLaunchCount(int count)
	{
		PlayerPrefs.SetInt(PrefKeyNews.LaunchCount.ToString(), count);
		PlayerPrefs.Save();
	}

	public static int LoadLaunchCount()
	{
		int count = 0;
		if(PlayerPrefs.HasKey(PrefKeyNews.LaunchCount.ToString()))
		{
			count = PlayerPrefs.GetInt(PrefKeyNews.LaunchCount.ToString());
		}
		return count;
	}

	/// <summary>
	/// The bool flags below are stored as 1 or 0, and only a stored 1 loads as true.
	/// </summary>
	public static void SaveHaveRated(bool haveRated)
	{
		int parsedHaveRated = 0;
		if (haveRated)
		{
			parsedHaveRated = 1;
		}
		PlayerPrefs.SetInt(PrefKeyNews.HaveRated.ToString(), parsedHaveRated);
		PlayerPrefs.Save();
	}

	public static bool LoadHaveRated()
	{
		bool haveRated = false;

		if (PlayerPrefs.HasKey(PrefKeyNews.HaveRated.ToString()))
		{
			haveRated = PlayerPrefs.GetInt(PrefKeyNews.HaveRated.ToString()) == 1;
		}
		return haveRated;
	}

	public static void SaveHaveAcknowledgedNewsBounce(bool acknowledged)
	{
		int parsedHaveAcknowledged = 0;
		if (acknowledged)
		{
			parsedHaveAcknowledged = 1;
		}
		PlayerPrefs.SetInt(PrefKeyNews.HaveAcknowledgedNewsBounce.ToString(), parsedHaveAcknowledged);
		PlayerPrefs.Save();
	}

	public static bool LoadHaveAcknowledgedNewsBounce()
	{
		bool haveAcknowledged = false;

		if (PlayerPrefs.HasKey(PrefKeyNews.HaveAcknowledgedNewsBounce.ToString()))
		{
			haveAcknowledged = PlayerPrefs.GetInt(PrefKeyNews.HaveAcknowledgedNewsBounce.ToString()) == 1;
		}
		return haveAcknowledged;
	}

	/// <summary>
	/// Appends with a leading separator, so saving "a" then "b" gives ";a;b". This method does not
	/// call PlayerPrefs.Save itself.
	/// </summary>
	public static void SetAppVersionTimestamp(string timestamp)
	{
		string timestamps = string.Empty;
		if (PlayerPrefs.HasKey(PrefKeyGeneral.AppVersionTimestamp.ToString()))
		{
			timestamps = PlayerPrefs.GetString(PrefKeyGeneral.AppVersionTimestamp.ToString(), string.Empty);
		}
		timestamps += ";" + timestamp;
		PlayerPrefs.SetString(PrefKeyGeneral.AppVersionTimestamp.ToString(), timestamps);
		Debug.Log("Timestamp string saved as " + timestamps);
	}

	/// <summary>
	/// Matches whole entries only, so "a" matches ";a;b" but "ab" does not.
	/// </summary>
	public static bool AppVersionTimestampDisplayed(string timestamp)
	{
		if (PlayerPrefs.HasKey(PrefKeyGeneral.AppVersionTimestamp.ToString()))
		{
			string timestamps = PlayerPrefs.GetString(PrefKeyGeneral.AppVersionTimestamp.ToString(), string.Empty);
			Debug.Log("Timestamp string loaded as " + timestamps);
			string[] timestampList = timestamps.Split(';');
			foreach (string s in timestampList)
			{
				if (s == timestamp)
				{
					Debug.Log("Contained!");
					return true;
				}
			}
		}
		return false;
	}

	#endregion

	#region TOOLS

	/// <summary>
	/// Joins the guest ID and player ID, e.g. "G1" and 12 give "G112", as the prefix for the farm
	/// keys.
	/// </summary>
	static string PrefID()
	{
		string guestID = StaticController.instance.GetGuestID();
		int playerID = StaticController.instance.GetPlayerID();
		return (guestID + playerID);
	}

	// Dig United player prefs for correct file location management
	static string UniversalGuestID()
	{
		// The merge target is user index 0 under the per-game prefix; the fallback "G10" is used
		// for every game other than Hamster.
		string GID = "G10";
		if (StaticController.instance.obranorGame == ObranorGame.Hamster)
		{
			GID = "Dig0";
		}
		return GID;
	}

	/// <summary>
	/// Gives the key prefix for a numbered user, "Dig" + id for Hamster, "G1" + id for Farm, and
	/// the bare number otherwise.
	/// </summary>
	static string UniversalUserID(int id)
	{
		string UID = id.ToString();
		if (StaticController.instance.obranorGame == ObranorGame.Hamster)
		{
			UID = "Dig" + id;
		}
		else if (StaticController.instance.obranorGame == ObranorGame.Farm)
		{
			UID = "G1" + id;
		}
		return UID;
	}

	#endregion

	/// <summary>
	/// Raises each slot of array to the value unpacked from user + type when that is larger,
	/// changing array in place, and returns it; with no stored key it unpacks nothing and array is
	/// left unchanged.
	/// </summary>
	int[] CompareFarmArray(int[] array, string user, PrefKeyFarm type)
	{
		int[] foundValues = new int[9] { 0, 0, 0, 0, 0, 0, 0, 0, 0 };
		for (int i = 0; i < foundValues.Length; i++) foundValues[i] = 0;
		if (PlayerPrefs.HasKey(user + type.ToString()))
		{
			int values = PlayerPrefs.GetInt(user + type.ToString());
			foundValues = StaticController.SetFromPow2Value(values, foundValues.Length);
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (foundValues[i] > array[i])
			{
				array[i] = foundValues[i];
			}
		}
		return array;
	}

	/// <summary>
	/// Writes the flag that makes UseMerge return false. The callers flush before calling this, so
	/// the flag reaches disk at the next PlayerPrefs.Save.
	/// </summary>
	void SetMergeCompleted()
	{
		Debug.Log("MergeCompleted");
		PlayerPrefs.SetInt(PrefKeyGeneral.V160DataMerge.ToString(), 1);
	}

	/// <summary>
	/// The name is stored as Base64 of its UTF-8 bytes, which LoadUserLoginName reverses.
	/// </summary>
	public static void SaveUserLoginName(string name)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);
		string encoded = Convert.ToBase64String(bytes);
		PlayerPrefs.SetString(PrefKeyGeneral.UserLoginName.ToString(), encoded);
		Debug.Log("UserLoginName saved as: " + encoded);
	}

	/// <summary>
	/// Stored as Base64 of the UTF-8 bytes. Base64 is a reversible encoding and the text is
	/// recovered by LoadUserLoginPass, which has no key.
	/// </summary>
	public static void SaveUserLoginPass(string pass)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(pass);
		string encoded = Convert.ToBase64String(bytes);
		PlayerPrefs.SetString(PrefKeyGeneral.UserLoginPass.ToString(), encoded);
		Debug.Log("UserLoginPass saved");
	}

	public static string LoadUserLoginName()
	{
		if (PlayerPrefs.HasKey(PrefKeyGeneral.UserLoginName.ToString()))
		{
			string encoded = PlayerPrefs.GetString(PrefKeyGeneral.UserLoginName.ToString());
			// A stored value that is not valid Base64 makes FromBase64String throw.
			byte[] data = Convert.FromBase64String(encoded);
			string returned = System.Text.Encoding.UTF8.GetString(data);
			return returned;
		}
		return string.Empty;
	}

	public static string LoadUserLoginPass()
	{
		if (PlayerPrefs.HasKey(PrefKeyGeneral.UserLoginPass.ToString()))
		{
			string encoded = PlayerPrefs.GetString(PrefKeyGeneral.UserLoginPass.ToString());
			byte[] data = Convert.FromBase64String(encoded);
			string returned = System.Text.Encoding.UTF8.GetString(data);
			return returned;
		}
		return string.Empty;
	}
}
