/*
 * Coroutines that fill a batch of hamsters and move the GUI between the dig game and the
 * progression map. NewBatch prepares the batch, then builds and shuffles numberList according to
 * the game mode. It then starts NewHamsters, which spawns one hamster per spawn point from the
 * matching list entry. ResetGuiHamsters respawns from the same list, so numberList must hold at
 * least spawns.Count numbers before either of them runs.
 */
using UnityEngine;
using System.Collections;

public partial class DigController : UnityEngine.MonoBehaviour {
	public IEnumerator NewHamsters()
	{
		hamstersReady = false;
		int z = 0;
		while ( z < spawns.Count ) {
			yield return new WaitForSeconds( Random.Range( 0, 0.1f ) );
			Transform hammy = SpawnHamster( numberList[ z ] );
			// Only a spawned transform is kept, so a failed spawn leaves hamsters shorter than
			// spawns.
			if ( hammy ) {
				hamsters.Add( hammy );
			}
			z++;
		}
		hamstersReady = true;
	}


	public IEnumerator NewBatch()
	{
		yield return StartCoroutine( PrepareNewBatch( 0 ) );

		//Destroy old hamsters
		hamsters.Clear();
		SetupHamsterSpawns();
		numberText[ 0 ] = string.Empty;
		numberText[ 1 ] = string.Empty;
		for ( int s = 0; s < hamsters.Count; s++ ) {
			DigHamster hammo = (hamsters[ s ].GetComponent( "DigHamster" ) as DigHamster);
			hammo.InstantDestroy();
		}

		//Setup numbers depending on gamemode
		switch ( gameMode ) {
			case DigGameMode.Mission:
				{
					numberList.Clear();
					SetupNumbers( missionContent );
					ShuffleNumberList( numberList );
					//Spawn new hamsters 
					yield return new WaitForSeconds( 1 );
					StartCoroutine( NewHamsters() );
				}
				break;

			case DigGameMode.Normal:
				{
					numberList.Clear();
					SetupNumbers( currentProgItem.m_content );
					ShuffleNumberList( numberList );

					//Spawn new hamsters 
					yield return new WaitForSeconds( 1 );

					// After the pause, spawning also waits for as long as the progression screen
					// is showing.
					while ( GUIState == DigGUIState.Progression ) {
						yield return null;
					}
					StartCoroutine( NewHamsters() );
					if ( StaticController.tutorialStage == TutorialStage.HighscoreMode && tutorialTimer <= 0 && !tutorialUserCanceled ) {
						ShowTutorialMessage( StaticController.tutorialStage );
					}
				}
				break;

			case DigGameMode.Practice:
				{
					int addValue = practiceNumber[ 0 ];
					int trueValue = 0;
					int shownValue = 0;

					//Setup multipliers and start new guigame
					multipliers = new int[ 10 ];
					for ( int s = 1; s < 11; s++ ) {
						multipliers[ s - 1 ] = ( s * addValue );
					}
					numberList.Clear();

					int randInt = Random.Range( 0, multipliers.Length );
					// parse number for "normal" and "multi" 
					trueValue = multipliers[ randInt ];
					// Example with addValue 3 and randInt 3: multipliers[3] is 12. Outside Multi
					// the answer is 4 and the texts are "12" and "3". In Multi the answer is 12
					// and the texts are "4" and "3".
					correctAnswer = (digCountMode != DigCountMode.Multi) ? ( trueValue / addValue ) : ( trueValue );

					trueValue = (digCountMode != DigCountMode.Multi) ? ( trueValue ) : ( correctAnswer / addValue );

					shownValue = addValue;
					numberText[ 0 ] = trueValue.ToString();
					numberText[ 1 ] = shownValue.ToString();

					numberList.Add( correctAnswer );
					while ( numberList.Count < spawns.Count ) {
						// Distractors take the same form as correctAnswer: 1 to 9 outside Multi,
						// and those values times addValue in Multi. Duplicates are skipped, so
						// drawing continues until each spawn point has a distinct number.
						randInt = (digCountMode != DigCountMode.Multi) ? ( Random.Range( 1, 10 ) ) : ( Random.Range( 1, 10 ) * addValue );

						if ( !numberList.Contains( randInt ) ) {
							numberList.Add( randInt );
						}
					}
					ShuffleNumberList( numberList );

					yield return new WaitForSeconds( 1.0f );

					StartCoroutine( NewHamsters() );
				}
				break;
		}
	}

	public IEnumerator ResetGuiHamsters( float wait )
	{
		yield return new WaitForSeconds( wait );

		// The old hamsters leave, and after one second the same numbers are reshuffled and
		// respawned with the same stagger as NewHamsters.
		for ( int h = 0; h < hamsters.Count; h++ ) {
			DigHamster hammy = (hamsters[ h ].GetComponent( "DigHamster" ) as DigHamster);
			hammy.Leave();
		}
		hamsters.Clear();
		yield return new WaitForSeconds( 1 );

		ShuffleNumberList( numberList );

		//Move new hamsters
		int s = 0;
		while ( s < spawns.Count ) {
			yield return new WaitForSeconds( Random.Range( 0, 0.1f ) );
			Transform hammy = SpawnHamster( numberList[ s ] );
			if ( hammy ) {
				hamsters.Add( hammy );
			}
			s++;
		}
		yield return new WaitForSeconds( 2 );
	}

	public IEnumerator ReturnToProgression( bool cleared )
	{
		ServerZenUpload();

		gameInProgress = false;
		guiAlphaStart = true;

		// Only a cleared level outside missions and practice is marked cleared in the progression.
		if ( cleared && !MissionManager.IsMissionMode() && gameMode != DigGameMode.Practice ) {
			// Checkpoint
			currentProgItem.m_cleared = true;
			UpdateProgressionItems( true, currentProgItem.m_id );
		}

		// A segment result is sent only after at least three attempts, and both counters then
		// restart at zero.
		if ( GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" && missionAttempts >= 3 ) {
			GameDataManager.AddSegmentResult( GetSegmentNameFromId( currentProgItem.m_id ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
			missionAttempts = 0;
			missionCorrects = 0;
		}

		// guiAlphaStart is true only during the fade-out. The fade-in is not awaited, so EndGame
		// and the menu switch run while it plays.
		yield return StartCoroutine( cameraScript.FadeOut() );
		guiAlphaStart = false;
		StartCoroutine( cameraScript.FadeIn( 1 ) );
		EndGame();
		SwitchMenu( DigGUIState.Progression );


		startLevel = 0;
	}


	//*************** Launching from dig game in the progression map
	public IEnumerator FadeToGame( float delay, DigProgressionItem progItem )
	{
		Debug.Log( "fade to game. GUIState = " + GUIState + ", Stage =  " + StaticController.instance );
		// progressionHamsterMoving holds three quarters of the delay while waiting, for example
		// 1.5 for a delay of 2.
		progressionHamsterMoving = delay * 0.75f;
		yield return new WaitForSeconds( delay );
		progressionHamsterMoving = 0;
		// The game starts only if the GUI is still on the progression map when the delay ends.
		if ( GUIState == DigGUIState.Progression ) {
			GUIState = DigGUIState.Game;
			prevProgItem = progItem;

			AudioClip music1 = null;
			AudioClip music2 = null;
			soundDictionary.TryGetValue( "BG1", out music1 );
			soundDictionary.TryGetValue( "BG2", out music2 );
			StartCoroutine( musicScript.Play( new AudioClip[] { music1, music2 }, true, true ) );

			if ( StaticController.tutorialStage == TutorialStage.Init ) {
				ShowTutorialMessage( StaticController.tutorialStage );
			}
		}
	}

}
