/*
 * Runs a step-by-step character creator. A coroutine shows a preview of one body, then one head,
 * then one hair option at the spawn point. It swaps the preview whenever the OnGUI cycle button
 * bumps the current choice, and moves on when the accept button raises the accepted count. The
 * fields accepted, choice and changed carry state between the GUI and the coroutine, and
 * creatingPlayer decides which buttons OnGUI draws. After the third accept, the previews are
 * destroyed and InstantiatePlayer builds the final character from the stored choices.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class PhotoSceneController : MonoBehaviour {
	public GUISkin customSkin;
	public List<Transform> playerBodyList = new List<Transform>(), playerHairList = new List<Transform>(), playerHeadList = new List<Transform>();
	
	public Actor currentTarget;
	
	public Texture2D toggleButton;
	
	/// <summary>
	/// Toggled by the top-right GUI button; it only hides the animation clip list, not the creator
	/// buttons.
	/// </summary>
	bool showGUI = true;
	
	/// <summary>
	/// Creation steps confirmed so far: 0 while choosing a body, 1 for the head, 2 for the hair;
	/// the New button resets it to 0.
	/// </summary>
	int accepted = 0;
	/// <summary>
	/// Selection counters for body, head and hair, indexed by accepted; they only grow, and
	/// Mathf.Repeat wraps them into the list size, so a count of 5 over a 3-item list picks index
	/// 2.
	/// </summary>
	int[] choice = new int[3];
	
	/// <summary>
	/// Set by the GUI when a selection moves and cleared by the coroutine once it replaces the
	/// preview, so each change rebuilds the preview once.
	/// </summary>
	bool changed = true;
	
	bool creatingPlayer = false;
	
	Transform player;
	
	public virtual void Start () {
		StartCoroutine(GeneratePlayer());
	}
	
	public virtual IEnumerator GeneratePlayer () {
		creatingPlayer = true;
		Transform body = null;
		Transform head = null;
		Transform hair = null;
		Transform headAttach = null;
		
		//Get the default spawn
		Vector3 spawnPoint = new Vector3();
		Quaternion rotPoint = new Quaternion();
		Transform spawner = GameObject.FindWithTag("Respawn").transform;
		spawner.GetComponent<Renderer>().enabled = false;

		spawnPoint = spawner.transform.position;
		rotPoint = spawner.transform.rotation;

		choice[0] = 0;
		// Each pass yields one frame so OnGUI can update accepted and choice between passes.
		while (accepted < 1){
			if(changed){
				if (body != null){
					Destroy(body.gameObject);
				}
				body = (Transform)Instantiate(playerBodyList[(int)Mathf.Repeat(choice[0], playerBodyList.Count)], spawnPoint, Quaternion.identity);
				changed = false;
			}
			yield return null;
		}
		//Sets the head
		choice[1] = 0;
		changed = true;
		// The head attachment is read from the accepted body preview and reused for the head and
		// hair previews, so it is found before the body is destroyed.
		headAttach = body.Find("Player/Pelvis/Spine/Neck/Head_Attach");
		while(accepted < 2){
			if(changed){
				if (head != null){
					Destroy(head.gameObject);
				}
				head = (Transform)Instantiate(playerHeadList[(int)Mathf.Repeat(choice[1], playerHeadList.Count)], headAttach.position, headAttach.rotation);
				changed = false;
			}
			yield return null;
		}

		//Sets the hair
		choice[2] = 0;
		changed = true;
	
		while(accepted < 3){
			if(changed){
				if (hair != null){
					Destroy(hair.gameObject);
				}
				hair = (Transform)Instantiate(playerHairList[(int)Mathf.Repeat(choice[2], playerHairList.Count)], headAttach.position, headAttach.rotation);
				changed = false;
			}
			yield return null;
		}
		
		// The preview parts are separate unparented objects, so each is destroyed on its own
		// before the final character is built.
		Destroy(body.gameObject);
		Destroy(head.gameObject);
		Destroy(hair.gameObject);
			
		player = InstantiatePlayer();
		player.gameObject.layer = 0; //Make visible to all cameras
		player.gameObject.AddComponent<Actor>();
		creatingPlayer = false;
	}
	
	public virtual Transform InstantiatePlayer(){
		
		Transform player = null; 
		Transform head = null;
		Transform hair = null;
		Transform headAttach = null;
		
		//Get the default spawn
		Vector3 spawnPoint = new Vector3();
		Quaternion rotPoint = new Quaternion();
		Transform spawner = GameObject.FindWithTag("Respawn").transform;
		spawner.GetComponent<Renderer>().enabled = false;

		spawnPoint = spawner.transform.position;
		rotPoint = spawner.transform.rotation;
		// Rebuilds every part from choice instead of reusing previews; unlike the preview, the
		// body takes the spawner's rotation.
		player = (Transform)Instantiate(playerBodyList[(int)Mathf.Repeat(choice[0], playerBodyList.Count)], spawnPoint, rotPoint);
		//Sets the head
		headAttach = player.Find("Player/Pelvis/Spine/Neck/Head_Attach");
		head = (Transform)Instantiate(playerHeadList[(int)Mathf.Repeat(choice[1], playerHeadList.Count)], headAttach.position, headAttach.rotation);
		// Parenting to the attachment makes head and hair follow the body's neck.
		head.parent = headAttach;
		//Sets the hair
		hair = (Transform)Instantiate(playerHairList[(int)Mathf.Repeat(choice[2], playerHairList.Count)], headAttach.position, headAttach.rotation);
		hair.parent = headAttach;
		
		Debug.Log("Player Spawned");
		
		return player;
	}
	
	/*
	* GUI
	*/
	public virtual void OnGUI () {
		GUI.skin = customSkin;
		
		showGUI = GUI.Toggle(new Rect(StaticController.ScreenWidth()-140, 0, 140, 70), showGUI, "GUI", GUI.skin.GetStyle("greenButton"));
		
		//Custom Character Controller
		if (creatingPlayer){
			if (GUI.Button(new Rect(StaticController.ScreenWidth()/2 - 70, 0, 140, 70), string.Empty, GUI.skin.GetStyle("ThumbsUpButton"))){
				// The coroutine notices the new step on its next frame.
				accepted++;
			}
			if (GUI.Button(new Rect(StaticController.ScreenWidth()/2 - 70, 80, 140, 70), ">>", GUI.skin.GetStyle("greenButton"))){
				// Bumps the counter of the step in progress so the coroutine rebuilds that part.
				choice[accepted]++;
				changed = true;
			}
		}
		else {
			//Skapa ny karaktär som visas i menyn	
			if (GUI.Button(new Rect(StaticController.ScreenWidth()/2 - 70, 0, 140, 70), "New", GUI.skin.GetStyle("greenButton"))){
				// Removes the finished character before a fresh run starts from the body step.
				Destroy(player.gameObject);
				accepted = 0;
				changed = true;
				StartCoroutine(GeneratePlayer());
			}
		}

		if (currentTarget != null && showGUI){
			// Buttons are 70 high in columns 560 tall, so 8 fit per column: i = 7 gives x 0, y
			// 490; i = 8 gives 560/560 = 1, so x 200, y 0.
			int screenSplit = 280 * 2;
			for (int i = 0; i < currentTarget.clipList.Length; i++){
				if (GUI.Button(new Rect(Mathf.Floor(i * 70 / screenSplit) * 200, i * 70 - Mathf.Floor(i * 70 / screenSplit) * screenSplit, 200, 70), currentTarget.clipList[i].name, GUI.skin.GetStyle("greenButton"))){
					currentTarget.ChangeAnimation(currentTarget.clipList[i].name);
				}			
			}
		}
	}
	
	public virtual void Main () {
	}
}
