using UnityEngine;

[System.Serializable]
public class TriggerScript : MonoBehaviour
{
	public bool ready = true;

	public Transform miniGameController;
	public MiniGameMode defaultGameMode = MiniGameMode.None;
	public int defaultLevel = 1;

	private GameEvent triggerEvent = GameEvent.None;
	private int maxRounds = -1;
	private Quest quest;

	// Set up by the quest that was accepted
	public virtual void MiniGameSettings(GameEvent newEvent, Transform controller, MiniGameMode mode, int level, int rounds, Quest newQuest)
	{
		triggerEvent = newEvent;
		miniGameController = controller;
		defaultGameMode = mode;
		defaultLevel = level;
		maxRounds = rounds;
		quest = newQuest;
		ready = true;
	}

	public virtual void StartEvent()
	{
		switch (triggerEvent)
		{
			case GameEvent.MiniGame:
				StartMiniGame(miniGameController, defaultGameMode, defaultLevel);
				break;
			default:
				break;
		}
	}

	// Starts the minigame straight into its mode and level; the trigger hides until the game is over
	public virtual void StartMiniGame(Transform controller, MiniGameMode mode, int level)
	{
		if (quest != null)
		{
			SceneController.instance.SetCurrentNPC(quest.m_questGiverScript);
			quest.m_questGiverScript.SetQuestCurrent(quest.GetListNumber());
		}

		SceneController.instance.PlayerMoveable(false);
		SceneController.instance.ToggleRendererInHierarchy(gameObject, false);

		if (StaticController.tutorialStage == TutorialStage.MoveTo)
			SceneController.instance.NextTutorialStage(TutorialStage.ClickToHear, false);

		Transform game = (Transform)Instantiate(controller);
		MiniGame script = game.GetComponent(typeof(MiniGame)) as MiniGame;
		script.gameType = StaticController.instance.gameType;
		script.InstantStart(mode, level, maxRounds);
	}

	// Also called by hand, to take the trigger away
	public virtual void OnDestroy()
	{
		Destroy(gameObject);
	}
}
