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
					correctAnswer = (digCountMode != DigCountMode.Multi) ? ( trueValue / addValue ) : ( trueValue );

					trueValue = (digCountMode != DigCountMode.Multi) ? ( trueValue ) : ( correctAnswer / addValue );

					shownValue = addValue;
					numberText[ 0 ] = trueValue.ToString();
					numberText[ 1 ] = shownValue.ToString();

					numberList.Add( correctAnswer );
					while ( numberList.Count < spawns.Count ) {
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

	public IEnumerator NextLevel()
	{
		startLevel = startLevel + 1;

		if ( MissionManager.IsMissionMode() ) {
			missionRoundsDone = missionRoundsDone + 1;
		}

		instructionText.text = string.Empty;
		animationManager.DumpAnimationByName( "StarRotate" );

		Vector3 worldPos = Vector3.zero;
		if ( comboStreak > 0 ) //bonus star
		{
			worldPos = Camera.main.ScreenToWorldPoint( new Vector3( ( StaticController.ScreenWidth() / 2 + 100 ), 50, Camera.main.nearClipPlane + 1.1f ) );
			Transform coin = ( Transform )Object.Instantiate( coinPrefab[ 4 ], worldPos, Quaternion.identity );
			DigCoin stateScript = (coin.GetComponent( "DigCoin" ) as DigCoin);
			coinList.Add( coin.gameObject );

			stateScript.type = 1;
			stateScript.onTimer = true;
			stateScript.digControllerScript = this;
			stateScript.StartCoroutine( "Init", 1.5f );

			Transform star = ( Transform )Object.Instantiate( stateScript.starEffect, worldPos, transform.rotation );
			star.parent = coin;

			PlayRegularAudio( "BonusStar" + Random.Range( 1, 4 ), false );
		}

		float delay = 0;
		if ( startLevel > 1 ) {
			delay = 2;
		}
		yield return StartCoroutine( PrepareNewBatch( delay ) );
		StartCoroutine( ResetGuiHamsters( 1f ) );

		if ( StaticController.tutorialStage == TutorialStage.MoveTo ) {
			NextTutorialStage( TutorialStage.Quest2, true );
		}

		if ( missionRoundsDone > missionLevelsPerNode && MissionManager.IsMissionMode() ) {
			StartCoroutine( musicScript.FadeOut( true ) );
			PlayRegularAudio( "FinishLevel" + Random.Range( 1, 6 ), false );
			showingResults = true;
			StaticController.instance.SetWindowJiggle( 750, 500, 9 );
			MissionManager.MissionWasCompleted();
			//Store segment result
			GameDataManager.AddSegmentResult( currentMission.segmentTag, missionCorrects, missionAttempts, currentMission.id );
			missionAttempts = 0;
			missionCorrects = 0;
			while ( showingResults ) {
				yield return null;
			}
			yield break;
		} else if ( startLevel > levelsPerNode && previousGUIState != DigGUIState.Practice ) {

			if ( GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" ) {
				if ( !currentProgItem.m_cleared && GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" && StaticController.instance.useTracking ) {
					TrackingOnLevelCompleted( currentProgItem.m_id, ( missionCorrects * 1f / ( missionAttempts * 1f ) ) );
				}
				GameDataManager.AddSegmentResult( GetSegmentNameFromId( currentProgItem.m_id ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
				missionAttempts = 0;
				missionCorrects = 0;
			}

			StartCoroutine( musicScript.FadeOut( true ) );
			PlayRegularAudio( "FinishLevel" + Random.Range( 1, 6 ), false );
			yield return StartCoroutine( ReturnToProgression( true ) );
			yield break;
		} else {
			bool flag = true;
			bool flag2 = false;
			bool[] array = new bool[] { flag, flag2 };
			clearingBlocks = true;
			InvokeRepeating( "ClearBlockReminder", 10, 10 );
			yield return StartCoroutine( "ClearBlocks", array );
			CancelInvoke( "ClearBlockReminder" );
		}

		depth = level;
		if ( previousGUIState == DigGUIState.Practice && level % 15 == 0 && level > 0 ) {
			digMaterial++;
		}
		if ( level % 5 == 0 ) {
			CreateDoodads();
		}
		animationManager.DumpAnimationByName( "SuperstarBreak" );
		animationManager.DumpAnimationByName( "SuperstarFall" );
		comboStreak = 1;

		//Setup new Level	
		InitPlayField( 5, 5 );
		StartCoroutine( ModLights( level ) );
		StartCoroutine( SpinDepthMeter() );
		float pos;

		pos = instructionText.transform.position.y - 1;

		Vector3 vector = instructionText.transform.position;
		vector.y = pos;
		instructionText.transform.position = vector;

		plane.SetNormalAndPosition( new Vector3( 0, 1, 0.25f ).normalized, worldPos - new Vector3( 0, level, 0 ) );

		if ( currentProgItem.m_style == "ProgressionChest" && !MissionManager.IsMissionMode() && gameMode != DigGameMode.Practice ) {
			//Skip spawning hamsters	
		} else {
			StartCoroutine( "NewBatch" );
		}
	}

	public IEnumerator ResetGuiHamsters( float wait )
	{
		yield return new WaitForSeconds( wait );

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

		if ( cleared && !MissionManager.IsMissionMode() && gameMode != DigGameMode.Practice ) {
			// Checkpoint
			currentProgItem.m_cleared = true;
			UpdateProgressionItems( true, currentProgItem.m_id );
		}

		if ( GetSegmentNameFromId( currentProgItem.m_id ) != "hamster_N/A" && missionAttempts >= 3 ) {
			GameDataManager.AddSegmentResult( GetSegmentNameFromId( currentProgItem.m_id ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
			missionAttempts = 0;
			missionCorrects = 0;
		}

		yield return StartCoroutine( cameraScript.FadeOut() );
		guiAlphaStart = false;
		StartCoroutine( cameraScript.FadeIn( 1 ) );
		EndGame();
		SwitchMenu( DigGUIState.Progression );


		startLevel = 0;
	}

	public IEnumerator AttachAccessory( Transform trans, HamsterItem item, string type, float xRot )
	{
		Transform head = trans.Find( "Hamster/pelvis/neck/head" );
		Object.Instantiate( smokeEffect, trans.position + new Vector3( 0, 0.7f, 0 ), Quaternion.identity );
		Animation anim = ( Animation )trans.GetComponentInChildren( typeof( Animation ) );
		anim.Stop();
		yield return new WaitForEndOfFrame();

		if ( head ) {
			Transform accessory = ( Transform )Object.Instantiate( item.m_model.transform, head.position, Quaternion.identity );
			accessory.parent = head;
			accessory.rotation = accessory.rotation * Quaternion.Euler( xRot, 0, 0 );
			accessory.tag = type;
			accessory.localScale = new Vector3( 1, 1, 1 );
			if ( type == "AccessoryHead" ) {
				ChangeTex( accessory, item.m_texture );
			}
		}
	}


	//*************** Launching from dig game in the progression map
	public IEnumerator FadeToGame( float delay, DigProgressionItem progItem )
	{
		Debug.Log( "fade to game. GUIState = " + GUIState + ", Stage =  " + StaticController.instance );
		progressionHamsterMoving = delay * 0.75f;
		yield return new WaitForSeconds( delay );
		progressionHamsterMoving = 0;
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

	public IEnumerator ExitConfirm()
	{
		PlayRegularAudio( "PressButtonMenu", false, 1f );
		yield return StartCoroutine( StaticController.instance.DisplayQuestion( textManager.GetText( "MENU_EXIT" ), 2 ) );
		if ( StaticController.instance.returnMsg == 1 ) {
			StartCoroutine( musicScript.FadeOut( true ) );

			ServerZenUpload();
			if ( MissionManager.IsMissionMode() ) {
				SwitchMenu( DigGUIState.Menu );				
			}
			else if ( previousGUIState == DigGUIState.Practice ) {
				//Log only when 3 rounds are played and we're inside the 10 levels.
				if ( missionAttempts >= 3 && digPracticeLevel < 11 ) {
					GameDataManager.AddSegmentResult( GetSegmentNameFromPracticeLevel( digCountMode, digPracticeLevel ), missionCorrects, missionAttempts, APIStrings.noMission.ToString() );
					missionAttempts = 0;
					missionCorrects = 0;
				}
				SwitchMenu( previousGUIState );
			}
			else {
				StartCoroutine( ReturnToProgression( false ) );
			}
		}
	}

	public IEnumerator MissionFinished()
	{
		showingResults = false;
		ServerZenUpload();
		gameInProgress = false;
		guiAlphaStart = true;

		yield return StartCoroutine( cameraScript.FadeOut() );
		guiAlphaStart = false;
		StartCoroutine( cameraScript.FadeIn( 1 ) );
		EndGame();
		startLevel = 0;
		// when mission mode run dry, return to mission selection
		if ( !MissionManager.HaveMoreMissions() ) {
			SwitchMenu( DigGUIState.Menu );
		}
		MissionManager.NextMission();
	}
}
