/*
 * Plays scripted story cutscenes in the shop scene with a cinematic copy of Hake. Start reads
 * StaticController.cinematicStage and launches the matching coroutine by name, or destroys the
 * object in practice or mission mode or for a stage it does not handle. Each cinematic hides the
 * regular NPC and its props, takes over the camera and player, and steps through fixed waits and
 * audio clip lengths. Meanwhile Update turns the `state` string set by the coroutine into an
 * animation crossfade. The shown cinematics save the new stage first and end in a Finish coroutine
 * that fades out, restores camera, player, HUD and hidden objects, then destroys this object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public partial class HakeCinematic : MonoBehaviour
{
	/// <summary>
	/// Taken from StaticController in Start; the cinematics pull their subtitle lines from it by
	/// text key.
	/// </summary>
	private TextManager textManager;
	private CameraControl cameraScript;
	private Animation animator;
	/// <summary>
	/// Read by Update every frame to pick an animation; any value not in its switch leaves the
	/// current animation playing. "broomwalk" also moves the character.
	/// </summary>
	private string state = "talk";
	private CharacterController controller;
	/// <summary>
	/// Holds the subtitle text built at the start of a cinematic; it is reset to an empty string
	/// once the spoken part begins.
	/// </summary>
	private string printText = "";

	private GameObject assetsObject;
	private AssetScript shopAssets;
	private DinoPitCtrl dinoPitCtrlScript;
	
	private bool showingStopButton;
	/// <summary>
	/// Reset to false in Start.
	/// </summary>
	private bool cinematicStopped;

	/// <summary>
	/// Public so it can be set in the Inspector. When it is not Start, IntroCinematic jumps the
	/// global stage to this value instead of advancing it by one.
	/// </summary>
	public CinematicStage oldCinematicStage = CinematicStage.Start;
	/// <summary>
	/// Records the global stage as it was on entering a cinematic, before the cinematic overwrites
	/// it.
	/// </summary>
	private CinematicStage cinematicCheck;
	
	private Transform transParts;
	private AnimSingle npcTransScript;
	private Retardo retardosScript;
	private GameObject oldRetardo;
	
	private Transform player;
	private CinematicPlayer playerScript;
	
	public Transform dancingOstrich;
	public Transform dancingJosanna;
	public Transform dancingMalte;
	public Transform talkingGunnart;
	public Transform talkingPlagneta;
	public Transform talkingHake;
	public Transform dancingHamster;
	public Transform dancingLemure;
	public Transform radioParty;
	public AudioClip partySong;
	public GameObject indianaHat;
	public GameObject ghost;
	public Transform transformationSystem;
	public Transform cursedGold;
	public int chestState = 0;
	public GameObject pirateHat;
	public GameObject pirateSword;
	
	public AudioClip malteCheer;
	public AudioClip josannaCheer;
	public AudioClip ostrichCheer;
	public AudioClip gunnartCheer;

	private Transform retardo;
	/// <summary>
	/// Written only through SetTransformState.
	/// </summary>
	private int transformState = 0;
	
	private GameObject hakeNPC;
	private GameObject broom;
	private GameObject qMark;
	private GameObject hakeBroom;
	
	/// <summary>
	/// Separate audio source created by AudioController.AddAudio in Chapter1End; Chapter1End fades
	/// it out and Chapter1EndFinish zeroes it.
	/// </summary>
	private AudioSource music;
	
	/// <summary>
	/// Instances spawned for the Chapter 1 party; Chapter1EndFinish destroys each of them together
	/// with the floor and radio.
	/// </summary>
	private Transform ostrich;
	private Transform malte;
	private Transform josanna;
	private Transform gunnart;
	private Transform plagneta;
	private Transform hake;
	private Transform hamster;
	private Transform lemure;
	private Transform radio;
	private Transform partyFloorInstance;
	
	//Shop game
	private GameObject shopGame;
	private ShopGameController shopScript;
	
	//Party
	public GameObject[] partyDrapes;
	public PartydrapesScript partyDrapesScript;
	public Color defaultColor;
	public GameObject hakeIntroPlatform;
	public GameObject hakeIntroPlatformSecond;
	public GameObject hakeIntroPlatformThird;
	public GameObject hakeCleanerIntroPlatform;
	
	/// <summary>
	/// Collects every object tagged "Partydrapes"; Start runs the same lookup again, so the array
	/// also picks up drapes that appear between Awake and Start.
	/// </summary>
	void Awake() {
		GameObject control = GameObject.Find("SceneController");
		partyDrapes = GameObject.FindGameObjectsWithTag("Partydrapes");
	}
	
	public virtual void Start ()
	{
		SceneController.instance.CloseProgressionChart();
	
		// The string form of GetComponent with `as` yields null rather than throwing when the
		// camera has no CameraControl.
		cameraScript = Camera.main.GetComponent("CameraControl") as CameraControl;
		controller = (CharacterController)GetComponent(typeof(CharacterController));
		cinematicStopped = false;
		// asset declarations
		textManager = StaticController.instance.textManager;

		hakeNPC = GameObject.Find("NPCHake");
		broom = GameObject.Find("Broom");
		qMark = GameObject.Find("QuestExclamationMark (Instance)");
		// Full bone path to the broom in this cinematic instance's left hand; Chapter1End destroys
		// it so Hake appears without the broom.
		hakeBroom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
		
		// initialize shop game
		shopGame = GameObject.Find("ShopGame Controller(Clone)");
		shopScript = shopGame.GetComponent("ShopGameController") as ShopGameController;

		//Party
		partyDrapes = GameObject.FindGameObjectsWithTag("Partydrapes");
		
		// The shop version picks the asset holder: "" is the first shop, "2" also provides the
		// dino pit controller, "3" the third shop. Any other value leaves shopAssets unassigned,
		// and every later read of shopAssets depends on it.
		if (StaticController.instance.shopVersion == "")	
		{		
			assetsObject = GameObject.Find("Shop1Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if(StaticController.instance.shopVersion == "2")	
		{
			assetsObject = GameObject.Find("Shop2Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			dinoPitCtrlScript = assetsObject.GetComponent("DinoPitCtrl") as DinoPitCtrl;
		}
		else if(StaticController.instance.shopVersion == "3")	
		{
			assetsObject = GameObject.Find("Shop3Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		
		// Stops whatever the radio in the scene is playing, so it does not overlap the cinematic's
		// own music.
		GameObject radioObject = GameObject.FindGameObjectWithTag("Radio");
		Radio radioComponent = radioObject.GetComponent("Radio") as Radio;
		if (radioComponent)
			StartCoroutine(radioComponent.StopSong());
		
		// Cinematics are skipped in practice and mission modes. Otherwise the stage picks a
		// coroutine by its string name: for example, stage Chapter3 runs "Chapter3Transform". Any
		// stage not listed destroys this object without playing anything.
		if(StaticController.instance.gameType == GameType.Practice || MissionManager.IsMissionMode())
			Destroy(this.gameObject);
		else 
			if(StaticController.cinematicStage == CinematicStage.Start)
				StartCoroutine("IntroCinematic");
			else if(StaticController.cinematicStage == CinematicStage.Chapter1End)
				StartCoroutine("Chapter1End");
			else if(StaticController.cinematicStage == CinematicStage.Chapter2Start)
				StartCoroutine("Chapter2Start");
			else if(StaticController.cinematicStage == CinematicStage.Chapter2End)
				StartCoroutine("Chapter2End");
			else if(StaticController.cinematicStage == CinematicStage.Chapter2Final)
				StartCoroutine("Chapter2Final");
			else if(StaticController.cinematicStage == CinematicStage.Chapter3Start)
				StartCoroutine("Chapter3Start");
			else if(StaticController.cinematicStage == CinematicStage.Chapter3)
				StartCoroutine("Chapter3Transform");
			else if(StaticController.cinematicStage == CinematicStage.Chapter3End)
				StartCoroutine("Chapter3End");
			else
				Destroy(this.gameObject);
		
	}
	
	/// <summary>
	/// Flattens the target to this object's height so only yaw changes. Each frame it slerps by
	/// deltaTime*10 and stops once within 10 degrees. At 60 fps the factor is about 0.167, so a 90
	/// degree turn shrinks to 90*(5/6)^13 ≈ 8.4 degrees after 13 frames.
	/// </summary>
	public virtual IEnumerator LookAt(Transform target)
	{
		Vector3 lookPosition = target.position;
        lookPosition.y = transform.position.y;
        Quaternion rotation = Quaternion.LookRotation(lookPosition - transform.position);
        while (Quaternion.Angle(transform.rotation, rotation) > 10) {
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation,Time.deltaTime * 10);
         yield return null;
        }
	}
	
	public virtual void Update ()
	{
		// Runs every frame, so a new `state` value takes effect on the next frame with a 0.2 s
		// blend.
		switch (state) {
		case "idle":
			animator.CrossFade("shopidle",0.2f);
			break;
		case "swoop":
			animator.CrossFade("tidying",0.2f);
			break;
		case "talk":
			animator.CrossFade("talk",0.2f);
			break;
		case "broomtalk":
			animator.CrossFade("broomtalk",0.2f);
			break;
		case "broomwalk":
			animator.CrossFade("broomwalk",0.2f);
			// Takes local forward in world space scaled to 2; times deltaTime that is 2 units per
			// second, about 0.033 units per frame at 60 fps. CharacterController.Move applies
			// collisions along the way.
			Vector3 forward;
			forward = Vector3.forward;
			forward =transform.TransformDirection(forward);
			forward *= 2;

			controller.Move(forward * Time.deltaTime);
			break;
		case "sit_idle":
			animator.CrossFade("sittingonflooridle",0.2f);
			break;
		case "sit_look":
			animator.CrossFade("sittingonfloorlookingaround",0.2f);
			break;
		case "sit_talk1":
			animator.CrossFade("sittingonfloortalk1",0.2f);
			break;
		case "sit_talk2":
			animator.CrossFade("sittingonfloortalk2",0.2f);
			break;
		case "GhostAppear":
			animator.CrossFade("ghostappear",0.2f);
			break;
		default:	
			break;
		}
	}

	// camera settings
	public virtual void SetCamera (float cameraDistance, float cameraHeight, Vector3 targetOffset, Vector3 cameraRotation ) {
		// Hides the HUD and locks the camera in Static mode on this NPC with the given distance,
		// height, offset and rotation.
		SceneController.instance.HUDActive = false;
		cameraScript.SetCamera(CameraMode.Static, this.transform); // target npc sprite
		cameraScript.SetCameraDist(cameraDistance);
		cameraScript.SetCameraHeight(cameraHeight);
		cameraScript.SetTargetOffset(targetOffset);
		cameraScript.SetStaticRotation(cameraRotation);
	}
	
	// UPDATE PLAYER PREFS
	public virtual void SaveProgress()
	{
		// Stores the current global stage as an int both per player in player prefs and in
		// GameDataManager. It must run after cinematicStage has been updated, so that the saved
		// value is the new stage.
		PlayerPrefsHandle.SaveShopStoryProgress(StaticController.instance.GetPlayerID () , (int) StaticController.cinematicStage );
		GameDataManager.ShopStoryProgressUpdate((int) StaticController.cinematicStage );
	}
	
	public virtual void SpecialMaterials()
	{
		// GetComponentInChildren also searches this object itself. The first renderer found gets
		// reward material 1.
		Renderer meshToChange = (Renderer) GetComponentInChildren(typeof(Renderer));
		meshToChange.material = shopAssets.shopNPCRewardMaterial[1];
	}
	
	public virtual void IndianalMaterials()
	{
		// Same lookup as SpecialMaterials, but it applies the Indiana material.
		Renderer meshToChange = (Renderer) GetComponentInChildren(typeof(Renderer));
		meshToChange.material = shopAssets.indianaMaterial;
	}
	
	public virtual void SetTransformState(int val)
	{
		// Stores the transformation step that the cinematics read back from transformState.
		transformState = val;
	}
	
	/// <summary>
	/// Switches an NPC between its default and reward materials, indexed by shopNPCNr. NPCs 4 and 5
	/// use two materials each, matched by name. All other NPCs only have slot 0 replaced. The
	/// reward branch also matches the ghost variants, so an NPC shown as a ghost can be switched
	/// back.
	/// </summary>
	public virtual void ChangeCustomerMaterials(bool useDefault, Transform npc, int shopNPCNr)
	{
		Renderer meshToChange = (Renderer) npc.GetComponentInChildren(typeof(Renderer));
		Material[] newMaterials = null;
		
		// Renderer.materials returns a copy of instanced materials, which is why the names carry
		// the " (Instance)" suffix. Changes take effect only when the array is assigned back at
		// the end.
		newMaterials = meshToChange.materials;
		
		if(useDefault)
		{
			if(shopNPCNr == 4)
			{
				for(int i = 0; i < newMaterials.Length; i++)
				{
					if(newMaterials[i].name == "maltemat (Instance)")
						newMaterials[i] = shopAssets.shopNPCDefaultMaterial[shopNPCNr];
					else if(newMaterials[i].name == "Maltefish (Instance)")
						newMaterials[i] = shopAssets.shopNPCDefaultMaterialExtra[shopNPCNr];
				}
			}
			else if(shopNPCNr == 5)
			{
				for(int i = 0; i < newMaterials.Length; i++)
				{
					if(newMaterials[i].name == "josanna (Instance)")
						newMaterials[i] = shopAssets.shopNPCDefaultMaterial[shopNPCNr];
					else if(newMaterials[i].name == "josanna_ds (Instance)")
						newMaterials[i] = shopAssets.shopNPCDefaultMaterialExtra[shopNPCNr];
				}
			}
			else
				newMaterials[0] = shopAssets.shopNPCDefaultMaterial[shopNPCNr];
		}
		else
		{
			if(shopNPCNr == 4)
			{
				for(int i = 0; i < newMaterials.Length; i++)
				{
					if(newMaterials[i].name == "maltemat (Instance)" || newMaterials[i].name == "maltemat_ghost (Instance)")
						newMaterials[i] = shopAssets.shopNPCRewardMaterial[shopNPCNr];
					else if(newMaterials[i].name == "Maltefish (Instance)" || newMaterials[i].name == "Maltefish_ghost (Instance)")
						newMaterials[i] = shopAssets.shopNPCRewardMaterialExtra[shopNPCNr];
				}
			}
			else if(shopNPCNr == 5)
			{
				for(int i = 0; i < newMaterials.Length; i++)
				{
					if(newMaterials[i].name == "josanna (Instance)" || newMaterials[i].name == "josanna_ghost (Instance)")
						newMaterials[i] = shopAssets.shopNPCRewardMaterial[shopNPCNr];
					else if(newMaterials[i].name == "josanna_ds (Instance)" || newMaterials[i].name == "josanna_ds_ghost (Instance)")
						newMaterials[i] = shopAssets.shopNPCRewardMaterialExtra[shopNPCNr];
				}
			}
			else
				newMaterials[0] = shopAssets.shopNPCRewardMaterial[shopNPCNr];
		}
		
		meshToChange.materials = newMaterials;
	}
	
	/// <summary>
	/// Raises the object at 0.8 units per second until y reaches 0.1, turning to face the camera on
	/// every frame. It starts the intro clip when y is between -2.5 and -2 and the source is idle.
	/// Starting from y = -3, for example, the clip begins after about 0.63 s and the rise lasts
	/// about 3.9 s.
	/// </summary>
	public virtual IEnumerator GhostAppear()
	{
		Debug.Log("Rise");
		while(transform.position.y < 0.1f)
		{
			if(!GetComponent<AudioSource>().isPlaying)
			if(transform.position.y > -2.5f)
			if(transform.position.y < -2)
			{
				GetComponent<AudioSource>().clip = shopAssets.hakeShop3Intro1;
				GetComponent<AudioSource>().Play();
			}
			
			float dt = Time.deltaTime;
			transform.position = new Vector3(transform.position.x , transform.position.y + dt * 0.8f , transform.position.z);
			transform.LookAt(cameraScript.transform.position); 
			
			yield return null;
		}
	}
	
	public virtual void PirateHakeMaterials()
	{
		// Looks up the third shop's assets directly, whatever shopVersion is. These locals hide
		// the fields of the same name.
		GameObject assetsObject = GameObject.Find("Shop3Assets");
		AssetScript shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		
		Renderer meshToChange = (Renderer) GetComponentInChildren(typeof(Renderer));
		meshToChange.material = shopAssets.ghostHakeMaterial;
		
		// The hat is parented to the head-tip bone and the sword to the pelvis, so both follow the
		// animated skeleton.
		Transform transParts = this.transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject part = (GameObject) Instantiate(pirateHat, transParts.position, transParts.rotation);
		part.transform.parent = transParts;
		
		transParts = this.transform.Find("Hake/pelvis");
		part = (GameObject) Instantiate(pirateSword, transParts.position, transParts.rotation);
		part.transform.parent = transParts;
	}
	
	/* CINEMATICS START HERE*/
	
	public virtual IEnumerator IntroCinematic()
	{
		// Either advances the stage by one or jumps to oldCinematicStage, and saves that new value
		// before anything plays.
		cinematicCheck = StaticController.cinematicStage;
		if(oldCinematicStage != CinematicStage.Start)
			StaticController.cinematicStage = oldCinematicStage;
		else
			StaticController.cinematicStage++;
		
		SaveProgress();
		
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerEnabled(false);
		cameraScript.StartCoroutine("FadeIn", 3.0f);

		AudioController.instance.PlaySong( partySong , 0.05f );
		
		SceneController.instance.CloseProgressionChart();
		
		printText = textManager.GetText("CINEMATIC_STORE_START") ;
		
		// Removes the balloon from Hake's hand for the cinematic.
		GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		
		// Hides the regular NPC, the broom and the quest marker while the cinematic copy stands
		// in. IntroCinematicFinish shows them again.
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		SceneController.instance.ToggleRendererInHierarchy(broom, false);
		if(qMark)
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
		
		GameObject shelf = GameObject.Find("BaseShelf");
		// The camera stays at a fixed point 5 up-right and 7 above Hake. Later changes to the
		// target offset pan the view without moving the camera.
		cameraScript.SetCamera(CameraMode.Stationary, this.transform);
		cameraScript.SetCameraStationaryPosition(this.transform.position + new Vector3(5, 7, 5));
		cameraScript.SetTargetOffset(new Vector3(2,0,-2));
		
		state = "swoop";
		yield return new WaitForSeconds(2.5f);
		
		GetComponent<AudioSource>().clip = shopAssets.soundStoryIntroa;
		GetComponent<AudioSource>().Play();
		
		yield return new WaitForSeconds(0.5f);
		
		printText = "";
		
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		yield return new WaitForSeconds(1.5f);
		
		yield return StartCoroutine(LookAt(shelf.transform));
		
		cameraScript.SetTargetOffset(new Vector3(-5,-1,0));
		// Six seconds of broomwalk at 2 units per second move Hake about 12 units toward the
		// shelf, less if he collides with something.
		state = "broomwalk";
		yield return new WaitForSeconds(6);

		cameraScript.SetTargetOffset(new Vector3(-5,-2,2));
		
		state = "swoop";
		
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		yield return new WaitForSeconds(0.5f);
		
		state = "swoop";
		cameraScript.SetTargetOffset(new Vector3(-14,-2,9.5f));

		yield return new WaitForSeconds(5);
		
		// After the fixed waits, it also waits for the first intro clip to end, so the second clip
		// never cuts it off.
		yield return new WaitForSeconds(1.5f);
		while(GetComponent<AudioSource>().isPlaying)
			yield return null;
		
		yield return StartCoroutine(LookAt(cameraScript.transform));
		
		state = "broomtalk";
		
		GetComponent<AudioSource>().clip = shopAssets.soundStoryIntrob;
		GetComponent<AudioSource>().Play();
		
		while(GetComponent<AudioSource>().isPlaying)
			yield return null;
		
		// Lowers the music by 0.005 per frame, so the fade depends on frame rate: a volume of 0.3
		// would take 60 frames.
		while(AudioController.instance.GetComponent<AudioSource>().volume > 0)
		{
			AudioController.instance.GetComponent<AudioSource>().volume -= 0.005f;
			yield return null;
		}

		// Starts the finish without waiting for it; IntroCinematic ends here.
		StartCoroutine(IntroCinematicFinish());
		
	}

	public virtual IEnumerator IntroCinematicFinish()
	{
		AudioController.instance.GetComponent<AudioSource>().volume = 0;
		GetComponent<AudioSource>().Stop();
		AudioController.instance.GetComponent<AudioSource>().Stop();
		
		// Yielding on the Coroutine returned by the camera waits until its fade-out has finished.
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		Debug.Log("ending cinematic");
		
		// Returns the camera to standard mode following the player.
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		SceneController.instance.ToggleRendererInHierarchy(broom, true);
		if(qMark)
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		SceneController.instance.ToggleRendererInHierarchy(this.gameObject, false);
		SceneController.instance.PlayerEnabled(true);
		yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
		// Music had been faded to zero; 0.3 restores it for normal play.
		AudioController.instance.GetComponent<AudioSource>().volume = 0.3f;
		// The tutorial starts at the Interact stage only if it has not been started yet.
		if(StaticController.tutorialStage == TutorialStage.Inactive)
		{
			StaticController.tutorialStage = TutorialStage.Interact;
			SceneController.instance.NextTutorialStage(StaticController.tutorialStage, true);
		}
		SceneController.instance.HUDActive = true;
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Sets the stage explicitly to Chapter1End and saves it. It then places Hake at (-15, 0.1, 20)
	/// and the player 3 units further along z, facing him.
	/// </summary>
	public virtual IEnumerator Chapter1End()
	{
		cinematicCheck = StaticController.cinematicStage;
		StaticController.cinematicStage = CinematicStage.Chapter1End;
		SaveProgress();
		transform.position = new Vector3(-15 , 0.1f , 20);
		
		SceneController.instance.HUDActive = false;
		SceneController.instance.PlayerMoveable(false);
		SceneController.instance.player.position = new Vector3(-15 , 0.1f , 23);
		SceneController.instance.player.LookAt(transform);
		
		MainChar playerScript = SceneController.instance.player.GetComponent("MainChar") as MainChar;
		// Keeps the player character quiet during the party; it is cleared again before the
		// fade-out.
		playerScript.pauseTalking = true;
		
		printText = textManager.GetText("CINEMATIC_STORE_PARTY_1") + "\n" + textManager.GetText("CINEMATIC_STORE_PARTY_2") + "\n" + textManager.GetText("CINEMATIC_STORE_PARTY_3");
		
		SpecialMaterials();
		
		SceneController.instance.CloseProgressionChart();
		// The fade-in receives the summed length of the three clips that play one after another
		// before Hake speaks.
		cameraScript.StartCoroutine("FadeIn", gunnartCheer.length + shopAssets.gunnartCongratulations.length + shopAssets.malteBadCake.length);
		
		Destroy(hakeBroom);
		
		GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
		Destroy(ballon);
		
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
		if(qMark)
			SceneController.instance.ToggleRendererInHierarchy(qMark, false);
	
		// The radio is placed 2.8 above and 14.2 behind Hake and turned 180 degrees. It is started
		// by string name so that StopCoroutine("Grooving") can end it later.
		radio = (Transform) Instantiate(radioParty, new Vector3(transform.position.x, transform.position.y + 2.8f, transform.position.z - 14.2f), Quaternion.Euler(0,180,0));
		StartCoroutine("Grooving", radio);
	
		music = AudioController.instance.AddAudio( partySong , 0.3f);
		music.Play();
		
		// The party floor sits 0.3 above Hake. Its Rotate coroutine is started by name for the
		// same reason as Grooving.
		partyFloorInstance = (Transform) Instantiate(shopAssets.partyFloor, new Vector3(transform.position.x, transform.position.y + 0.3f, transform.position.z), Quaternion.identity);
		StartCoroutine("Rotate", partyFloorInstance);
		ostrich = (Transform) Instantiate(dancingOstrich, new Vector3(transform.position.x, transform.position.y, transform.position.z - 5), Quaternion.Euler(0,90,0));
		malte = (Transform) Instantiate(dancingMalte, new Vector3(transform.position.x + 7, transform.position.y, transform.position.z - 1), Quaternion.Euler(0,315,0));
		josanna = (Transform) Instantiate(dancingJosanna, new Vector3(transform.position.x + 4, transform.position.y, transform.position.z - 1), Quaternion.Euler(0 , 45 , 0));
		gunnart = (Transform) Instantiate(talkingGunnart, new Vector3(transform.position.x - 4, transform.position.y, transform.position.z - 1), Quaternion.Euler(0,315,0));
		plagneta = (Transform) Instantiate(talkingPlagneta, new Vector3(transform.position.x - 6, transform.position.y, transform.position.z + 2), Quaternion.Euler(0,135,0));
		
		cameraScript.SetCamera(CameraMode.Stationary, this.transform);
		cameraScript.SetCameraStationaryPosition(this.transform.position + new Vector3(2, 0, 2));
		
		// PlayOneShot calls overlap, so all four cheers sound at once. Only Gunnart's clip length
		// is waited for.
		GetComponent<AudioSource>().PlayOneShot(malteCheer);
		GetComponent<AudioSource>().PlayOneShot(josannaCheer);
		GetComponent<AudioSource>().PlayOneShot(ostrichCheer, 0.5f);
		GetComponent<AudioSource>().PlayOneShot(gunnartCheer);
		
		yield return new WaitForSeconds(gunnartCheer.length);
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.gunnartCongratulations);
		
		yield return new WaitForSeconds(shopAssets.gunnartCongratulations.length);
		
		GetComponent<AudioSource>().PlayOneShot(shopAssets.malteBadCake);
		
		yield return new WaitForSeconds(shopAssets.malteBadCake.length);
		
		printText = "";
		GetComponent<AudioSource>().PlayOneShot(shopAssets.hakeThanks);
		state = "talk";
		
		yield return StartCoroutine(LookAt(SceneController.instance.player));
			
		cameraScript.SetTargetOffset(new Vector3(5,7,5));
		
		// Pans during Hake's thanks. With a 6 s clip, the offset changes after 2.5 s and holds for
		// the remaining 3.5 s.
		yield return new WaitForSeconds(2.5f);
		cameraScript.SetTargetOffset(new Vector3(0,7,5));
		yield return new WaitForSeconds(shopAssets.hakeThanks.length - 2.5f);
		
		cameraScript.SetTargetOffset(new Vector3(-9,7,5));
		state = "sit_talk1";
		
		playerScript.pauseTalking = false;
		
		yield return new WaitForSeconds(2f);
		// Same per-frame fade as in the intro, applied to the party's own audio source.
		while(music.volume > 0)
		{
			music.volume -= 0.005f;
			yield return null;
		}
		StartCoroutine(Chapter1EndFinish());
	}
	
	public virtual IEnumerator Chapter1EndFinish()
	{
		music.volume = 0;
		yield return cameraScript.StartCoroutine("FadeOut");
		yield return new WaitForSeconds(0.5f);
		
		cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
		
		SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
		if(qMark)
			SceneController.instance.ToggleRendererInHierarchy(qMark, true);
		SceneController.instance.ToggleRendererInHierarchy(this.gameObject, false);
		SceneController.instance.PlayerEnabled(true);
		Debug.Log(partyFloorInstance);
		// Name-based StopCoroutine only stops coroutines that were started with the same string,
		// which matches how Grooving and Rotate were started.
		StopCoroutine("Grooving");
		StopCoroutine("Rotate");
		// Removes every object spawned for the party before the view fades back in.
		Destroy(plagneta.gameObject);
		Destroy(gunnart.gameObject);
		Destroy(josanna.gameObject);
		Destroy(malte.gameObject);
		Destroy(ostrich.gameObject);
		Destroy(partyFloorInstance.gameObject);
		Destroy(radio.gameObject);
	
		yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
		SceneController.instance.HUDActive = true;
		// Removing the cinematic object ends the sequence.
		Destroy(this.gameObject);
	}
	
}
