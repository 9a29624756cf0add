/*
 * Holds one minigame quest's setup (the game transform, the NPC that gives it, mode, level,
 * dialogue and dependency indices) and its progress through QuestState. UpdateStatus drives
 * progress: on acceptance it replaces the scene's visible trigger with one bound to this quest,
 * and it also shows or clears the NPC's quest marker and repeating call. m_unlocked moves 0 → 1 →
 * 2 and gates Clicked. GetQuestByName finds quests by the key built into m_metaName.
 */
using System;
using UnityEngine;
[System.Serializable]
public class Quest
{
	public Transform m_game;

	public NPC m_questGiverScript;

	public MiniGameMode m_gameMode;

	public int m_gameLevel;

	public QuestState m_state;

	public string[] m_dialogue;

	public int[] m_speech;

	public int m_unlocked;

	public int[] m_dependencies;

	public int m_reward_depend;

	public int m_max_rounds;

	public float m_icon;

	public Transform m_trigger;

	public int m_digMode;

	public DigController m_digScript;

	public int m_farmMode;

	public FarmGameController m_farmScript;

	private int m_listNumber;

	private string m_metaName;

	private int m_highscore;

	/// <summary>
	/// The inline defaults are overwritten by SetBaseValues, which leaves m_dialogue null and every
	/// dependency at -1.
	/// </summary>
	public Quest()
	{
		m_gameMode = MiniGameMode.None;
		m_state = QuestState.Locked;
		m_dialogue = new string[5];
		m_speech = new int[5];
		m_dependencies = new int[3];
		m_reward_depend = -1;
		m_max_rounds = -1;
		m_listNumber = -1;
		m_metaName = String.Empty;
		SetBaseValues();
	}

	/// <summary>
	/// This constructor does not call SetBaseValues, so the passed dependency and dialogue arrays
	/// are used as given. m_game must carry a MiniGame component, because its object name picks the
	/// icon, with unknown names falling back to 0.1.
	/// </summary>
	public Quest(Transform game, NPC questGiverScript, MiniGameMode mode, int level, string[] dialogue, int[] speech, int[] dependencies, int reward_depend, int max_rounds)
	{
		m_gameMode = MiniGameMode.None;
		m_state = QuestState.Locked;
		m_dialogue = new string[5];
		m_speech = new int[5];
		m_dependencies = new int[3];
		m_reward_depend = -1;
		m_max_rounds = -1;
		m_listNumber = -1;
		m_metaName = String.Empty;
		m_game = game;
		m_questGiverScript = questGiverScript;
		m_gameMode = mode;
		m_gameLevel = level;
		m_state = QuestState.Locked;
		m_dialogue = dialogue;
		m_speech = speech;
		m_dependencies = dependencies;
		m_reward_depend = reward_depend;
		m_max_rounds = max_rounds;
		// Builds the lookup key used by GetQuestByName. Example: a game-name entry N at level 2
		// gives "math_N2".
		m_metaName = "math_" + StaticController.gameNames[m_gameMode] + m_gameLevel;
		m_highscore = 0;
		MiniGame mini = null;
		mini = m_game.GetComponent("MiniGame") as MiniGame;
		string name;
		name = mini.name;
		if (name == "RegisterGame Controller")
		{
			m_icon = 0.1f;
		}
		else if (name == "HamsterSmash Controller")
		{
			m_icon = 0.2f;
		}
		else if (name == "ShelfGame Controller")
		{
			m_icon = 0.3f;
		}
		else if (name == "PuzzleGame Controller")
		{
			m_icon = 0.4f;
		}
		else
		{
			m_icon = 0.1f;
		}
	}

	public Quest(DigController questGiverScript)
	{
		m_gameMode = MiniGameMode.None;
		m_state = QuestState.Locked;
		m_dialogue = new string[5];
		m_speech = new int[5];
		m_dependencies = new int[3];
		m_reward_depend = -1;
		m_max_rounds = -1;
		m_listNumber = -1;
		m_metaName = String.Empty;
		SetBaseValues();
		// m_game stays null here, so SetIcon(), Clicked and UpdateStatus(Accepted) need it
		// assigned first. Every quest made this way shares the key "math_", so GetQuestByName
		// returns the first of them.
		m_digScript = questGiverScript;
		m_metaName = "math_";
		Debug.Log("Quest created for NPC: " + questGiverScript);
	}

	public Quest(FarmGameController questGiverScript)
	{
		m_gameMode = MiniGameMode.None;
		m_state = QuestState.Locked;
		m_dialogue = new string[5];
		m_speech = new int[5];
		m_dependencies = new int[3];
		m_reward_depend = -1;
		m_max_rounds = -1;
		m_listNumber = -1;
		m_metaName = String.Empty;
		SetBaseValues();
		// This constructor has the same null m_game and shared "math_" key as the DigController
		// one.
		m_farmScript = questGiverScript;
		m_metaName = "math_";
		Debug.Log("Quest created for NPC: " + questGiverScript);
	}

	public virtual void SetBaseValues()
	{
		m_game = null;
		m_questGiverScript = null;
		m_gameMode = MiniGameMode.None;
		m_gameLevel = 0;
		m_state = QuestState.Locked;
		m_dialogue = null;
		m_speech = new int[5];
		m_dependencies = new int[] { -1, -1, -1 };
		m_reward_depend = -1;
		m_max_rounds = -1;
		m_highscore = 0;
		m_icon = 0.1f;
	}

	public virtual void SetIcon()
	{
		MiniGame mini = null;
		mini = m_game.GetComponent("MiniGame") as MiniGame;
		string name;
		name = mini.name;
		if (name == "RegisterGame Controller")
		{
			m_icon = 0.1f;
		}
		else if (name == "HamsterSmash Controller")
		{
			m_icon = 0.2f;
		}
		else if (name == "ShelfGame Controller")
		{
			m_icon = 0.3f;
		}
		else if (name == "PuzzleGame Controller")
		{
			m_icon = 0.4f;
		}
		else
		{
			m_icon = 0.1f;
		}
	}

	/// <summary>
	/// Maps 0 through 5 to 0.1 through 0.6 in steps of 0.1; any other value falls back to 0.1.
	/// </summary>
	public virtual void SetIcon(int val)
	{
		int num;
		num = val;
		if (num == 0)
		{
			m_icon = 0.1f;
		}
		else if (num == 1)
		{
			m_icon = 0.2f;
		}
		else if (num == 2)
		{
			m_icon = 0.3f;
		}
		else if (num == 3)
		{
			m_icon = 0.4f;
		}
		else if (num == 4)
		{
			m_icon = 0.5f;
		}
		else if (num == 5)
		{
			m_icon = 0.6f;
		}
		else
		{
			m_icon = 0.1f;
		}
	}

	public virtual void SetListNumber(int nr)
	{
		m_listNumber = nr;
	}

	public virtual string GetName()
	{
		return m_metaName;
	}

	public virtual int GetListNumber()
	{
		return m_listNumber;
	}

	public virtual int GetMaxRounds()
	{
		return m_max_rounds;
	}

	public virtual void SetHighscore(int score)
	{
		m_highscore = score;
	}

	public virtual int GetHighscore()
	{
		return m_highscore;
	}

	public static Quest GetQuestByName(System.Collections.Generic.List<Quest> questList, string name)
	{
		for (int i = 0; i < questList.Count; i++)
		{
			Quest q = questList[i];
			if (q.GetName() == name)
			{
				return q;
			}
		}
		return null;
	}

	public virtual void SetAvailable()
	{
		m_state = QuestState.Available;
	}

	public virtual string Clicked()
	{
		// A locked quest (m_unlocked 0) returns an empty name, and so does an unrecognised game
		// name.
		if (m_unlocked == 0)
		{
			return String.Empty;
		}
		string fileName = String.Empty;
		string name;
		name = m_game.name;
		if (name == "RegisterGame Controller")
		{
			fileName = "prog_quest_register";
		}
		else if (name == "ShelfGame Controller")
		{
			fileName = "prog_quest_shelf";
		}
		else if (name == "PuzzleGame Controller")
		{
			fileName = "prog_quest_puzzle";
		}
		else if (name == "HamsterSmash Controller")
		{
			fileName = "prog_quest_hamster";
		}
		return fileName;
	}

	/// <summary>
	/// Once Rewarded, the stored state never changes, but the branches below still act on the
	/// requested state. The method always returns true.
	/// </summary>
	public virtual bool UpdateStatus(QuestState state)
	{
		if (m_state != QuestState.Rewarded)
		{
			m_state = state;
		}
		Transform t = null;
		Transform spawnPos = null;
		if (state == QuestState.Available)
		{
			m_unlocked = 1;
		}
		else if (state == QuestState.Accepted)
		{
			// For acceptance, m_game's name must be one of the four machines, because t stays null
			// otherwise and its triggerSpawn lookup fails.
			string name;
			name = m_game.name;
			if (name == "RegisterGame Controller")
			{
				t = GameObject.Find("ShopTable").transform;
			}
			else if (name == "ShelfGame Controller")
			{
				t = GameObject.Find("BaseShelf").transform;
			}
			else if (name == "PuzzleGame Controller")
			{
				t = GameObject.Find("PuzzleStart").transform;
			}
			else if (name == "HamsterSmash Controller")
			{
				t = GameObject.Find("Hamstermachine").transform;
			}
			Transform shop = GameObject.Find("ShopTable").transform;
			Transform shelf = GameObject.Find("BaseShelf").transform;
			Transform puzzle = GameObject.Find("PuzzleStart").transform;
			Transform hamster = GameObject.Find("Hamstermachine").transform;
			Transform[] gameMachines = new Transform[]
			{
				shop,
				shelf,
				puzzle,
				hamster
			};
			for (int i = 0; i < 4; i++)
			{
				Transform trigger = gameMachines[i].Find("triggerSpawn");
				for (int j = 0; j < trigger.childCount; j++)
				{
					trigger.GetChild(j).gameObject.SetActive(false);
				}
			}
			// Earlier visible triggers are torn down through their OnDestroy before the new one is
			// made, leaving a single active trigger.
			GameObject[] triggers = GameObject.FindGameObjectsWithTag("Trigger");
			for (int k = 0; k < triggers.Length; k++)
			{
				GameObject go = triggers[k];
				if (go.name == "VisibleTrigger(Clone)")
				{
					TriggerScript s = go.GetComponent("TriggerScript") as TriggerScript;
					s.OnDestroy();
				}
			}
			spawnPos = t.Find("triggerSpawn");
			m_trigger = UnityEngine.Object.Instantiate(StaticController.instance.visibleTriggerPrefab, spawnPos.position, spawnPos.rotation);
			// The trigger is parented to the machine rather than to spawnPos, so the reactivation
			// loop below does not include it.
			m_trigger.parent = t;
			TriggerScript trigScript = m_trigger.GetComponent("TriggerScript") as TriggerScript;
			trigScript.MiniGameSettings(GameEvent.MiniGame, m_game, m_gameMode, m_gameLevel, m_max_rounds, this);
			Transform effect = UnityEngine.Object.Instantiate(m_questGiverScript.triggerEffect, spawnPos.position, spawnPos.rotation);
			effect.parent = trigScript.transform;
			for (int l = 0; l < spawnPos.childCount; l++)
			{
				spawnPos.GetChild(l).gameObject.SetActive(true);
			}
			if (m_questGiverScript)
			{
				m_questGiverScript.CancelInvoke();
			}
		}
		else if (state == QuestState.Completed)
		{
			if (m_trigger)
			{
				UnityEngine.Object.Destroy(m_trigger.gameObject);
			}
			m_unlocked = 2;
		}
		else if (state == QuestState.Rewarded)
		{
			m_unlocked = 2;
			GameObject radio = null;
			radio = GameObject.FindGameObjectWithTag("Radio");
			Radio radioScript = radio.GetComponent("Radio") as Radio;
			// The radio only shakes when it is neither playing nor already shaking.
			if (radioScript && !radioScript.songPlaying && !radioScript.shaking)
			{
				radioScript.DoShake();
			}
			if (StaticController.tutorialStage == TutorialStage.Reward)
			{
				SceneController.instance.NextTutorialStage(StaticController.tutorialStage + 1, true);
			}
		}
		// For these states the NPC calls the player every 20 seconds, starting after 5. It gains
		// an exclamation mark only in Adventure mode and only if it has none yet.
		if (state == QuestState.Available || state == QuestState.Completed || state == QuestState.Rewarded)
		{
			if ((bool)m_questGiverScript)
			{
				m_questGiverScript.CancelInvoke();
				m_questGiverScript.InvokeRepeating("CallPlayer", 5f, 20f);
				if (!m_questGiverScript.myQmark)
				{
					if (StaticController.instance.gameType == GameType.Adventure)
					{
						m_questGiverScript.myQmark = UnityEngine.Object.Instantiate(m_questGiverScript.questExclamationMark, m_questGiverScript.transform.position + new Vector3(0, 5, 0), Quaternion.identity);
						m_questGiverScript.myQmark.transform.parent = m_questGiverScript.transform;
					}
				}
			}
		}
		else
		{
			// Any other state (for example Locked or Accepted) removes the marker effect and the
			// exclamation mark from the NPC.
			Transform effectTransform = null;
			effectTransform = m_questGiverScript.transform.Find("QuestMarkerEffect(Clone)");
			if ((bool)effectTransform)
			{
				UnityEngine.Object.Destroy(effectTransform.gameObject);
			}
			if ((bool)m_questGiverScript.myQmark)
			{
				UnityEngine.Object.Destroy(m_questGiverScript.myQmark.gameObject);
			}
		}
		return true;
	}
}
