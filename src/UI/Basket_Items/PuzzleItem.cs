/*
 * Drives one draggable puzzle piece from spawn to placement. On startup it picks the shop asset
 * set and face skin, shows a sleeping face and turns to face the camera. While held it is
 * kinematic and grows as it is pulled toward the camera. When released, Dropped either sends it
 * back to its start pose or slides it onto the board, where OnTriggerEnter has already claimed the
 * nearest free PuzzleSpot for it. A piece whose spot id differs from its piece type turns angry,
 * frees the spot and goes home; the spot fields and the controller's alreadyPuzzling flag are
 * shared state written here.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class PuzzleItem : MonoBehaviour 
{
	private GameObject assetsObject;
	private AssetScript shopAssets;
	
	public bool		pickedUp				=   false;
	public bool		falling					=	false;
	public int		myValue;
	
	public Collider	itemCollider;
	public GameObject pSpot2;
	public Transform basket;
	
	public PuzzleSpotScript mySpot;
	public int		mySpotId;
	/// <summary>
	/// zStart, posStart and rotStart form the home pose: GoHome returns to posStart and rotStart,
	/// and zStart is the reference for how far the piece has been pulled in Update and Dropped.
	/// </summary>
	public int		zStart;
	public Vector3	posStart;
	public Quaternion rotStart;
	public bool		stuckAtWall				=	false;
	public bool		hasBeenPickedUp			=	false;
	
	public TextMesh valueText;
	public PuzzleGameController masterScript;
	
	public bool		spotFound				=	false;
	public PuzzlePart puzzlePosition;
	public bool		insidePuzzle			=	false;
	
	public float	hooverY					=	0;
	
	public bool		preplaced				=	false;
	
	public int		myPieceType;
	
	public bool		cantPickup				=	false;
	public bool		goingHome				=	false;
	
	private int skin;
	
	public virtual void Awake()
	{
		// masterScript must be set before Add3DText runs, because Add3DText reads the game level
		// from it.
		GameObject findPuzzleGameController = GameObject.Find("PuzzleGame Controller(Clone)");
		masterScript = findPuzzleGameController.gameObject.GetComponent("PuzzleGameController") as PuzzleGameController;
		
		valueText = Add3DText(transform.position);
				
		// An empty version selects Shop1Assets, while "2" and "3" select their own sets; any other
		// value leaves shopAssets unset, and ChangeFace reads its materials from it.
		if(StaticController.instance.shopVersion == "")
		{
			assetsObject = GameObject.Find("Shop1Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if(StaticController.instance.shopVersion == "2")
		{
			assetsObject = GameObject.Find("Shop2Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if(StaticController.instance.shopVersion == "3")
		{
			assetsObject = GameObject.Find("Shop3Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
	}
	
	public virtual void Start () 
	{
		// The collider may sit on this object or on a child; the first child collider found is
		// used.
		if(GetComponent<Collider>() == null)
			itemCollider	=	GetComponentInChildren(typeof(Collider)) as Collider;
		else
			itemCollider	=	GetComponent<Collider>();
			
		// && binds tighter than ||, so skin 1 is used only for reward 28 in shop 2 or reward 46 in
		// shop 3; skin indexes every face material array.
		if(StaticController.instance.GetRewardByOriginalPosition(28).m_activated && StaticController.instance.shopVersion == "2"
			|| StaticController.instance.GetRewardByOriginalPosition(46).m_activated && StaticController.instance.shopVersion == "3")
			skin = 1;
		else
			skin = 0;
			
		// Preplaced pieces skip the sleep face and the turn toward the camera.
		if(!preplaced)
		{
			ChangeFace("Sleep");
			
			StartCoroutine(Freeze());
		}
		else
			ChangeFace("Pickup");
	}
		
	public TextMesh Add3DText (Vector3 pos) 
	{
		GameObject go=new GameObject();
		go.transform.position =	pos;
		// The label is turned 180 degrees about Y relative to the piece.
		go.transform.rotation =	transform.rotation * Quaternion.Euler(0, 180, 0);
		go.transform.parent	 =	transform;
		
		TextMesh textMesh =	go.AddComponent<TextMesh>();
		MeshRenderer meshRenderer = null;
		meshRenderer = go.GetComponent("MeshRenderer") as MeshRenderer;
		if(meshRenderer == null)
			meshRenderer = go.AddComponent<MeshRenderer>();
		
		textMesh.font =	StaticController.instance.fontLarge;
		
		// The level is capped at 4 and taken as hundredths, so level 2 gives characterSize 0.07
		// and level 4 or higher gives 0.05.
		float scale = Mathf.Min(4, masterScript.GetGameLevel());
		scale/=100;
		
		textMesh.characterSize = 0.09f - scale;
		
		textMesh.anchor = TextAnchor.MiddleCenter;
		textMesh.alignment = TextAlignment.Center;
		textMesh.offsetZ =	-(0.01f);
		textMesh.lineSpacing =	1.2f;
		textMesh.text =	"";
		
		meshRenderer.material =	StaticController.instance.fontMaterialLarge;
		meshRenderer.material.SetColor("_Color", Color.white);		
		return	textMesh;
	}
	
	public virtual void Update () 
	{
		if(pickedUp == true)
		{
			// While held, the tray height is sampled into hooverY every frame, and physics is kept
			// off.
			Transform tray = GameObject.Find("Tray(Clone)").transform;
			hooverY = tray.transform.position.y;
			GetComponent<Rigidbody>().isKinematic = true;

			transform.rotation = Quaternion.identity;
			
			// Scale grows with the distance pulled toward the camera and never drops below 1; for
			// example, zStart 10 and z 7.4 give 2.6 / 1.3 = 2.
			float scale = Mathf.Max(1, (zStart - transform.position.z)/1.3f);
			transform.localScale = new Vector3(scale, scale, scale);
		
		}	
	}
	
	
	public virtual 	void ChangeFace (string mode) 
	{	
		
		// If several children carry the tag, the last one found gets the material; an unknown mode
		// changes nothing.
		Transform faceChild = null;
		Transform child = null;
		int numChildren = transform.childCount;
		for(int i = 0; i < numChildren; ++i)
		{
			child = transform.GetChild(i) as Transform;
			if(child.gameObject.tag == "PuzzlePieceChild")
			{
				faceChild = child;
			}
		}
		switch(mode)
		{
			case "Pickup":
				faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatPickup[skin];
				break;
			case "Happy":
				faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatHappy[skin];
				break;
			case "Sleep":
				faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatSleep[skin];
				break;
			case "Angry":
				faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatAngry[skin];
				break;
			case "Awake":
				faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatAwake[skin];
				break;
		}
		
		
		
	}
	
	public virtual void DoChangeToNeutral()
	{
		StartCoroutine(ChangeToNeutral());
	}
	
	public virtual IEnumerator ChangeToNeutral()
	{
		yield return new WaitForSeconds(	2);
			
		// After two seconds the face returns to Pickup, but only if the piece is still stuck on
		// the board.
		if(transform != null && stuckAtWall == true)
		{
			Transform faceChild = null;
			Transform child = null;
			int numChildren = transform.childCount;
			for(int i = 0; i < numChildren; ++i)
			{
				child = transform.GetChild(i) as Transform;
				if(child.gameObject.tag == "PuzzlePieceChild")
				{
					faceChild = child;
					faceChild.GetComponent<Renderer>().material = shopAssets.puzzleMatPickup[skin];
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Spots are ignored while the piece is held or once it has claimed one.
		if(other.gameObject.tag == "PuzzleSpot" && spotFound == false 
			&& pickedUp == false)
		{
			insidePuzzle = true;
			
			GameObject testObj = other.gameObject;
			GameObject[] gos = GameObject.FindGameObjectsWithTag("PuzzleSpot");
						
			// Starts from the spot actually entered and swaps in any tagged spot that is strictly
			// closer, so on a tie the earlier candidate is kept.
			for(int i = 0; i < gos.Length; ++i)
				if(Vector3.Distance(transform.position, gos[i].transform.position) < 
					Vector3.Distance(transform.position, testObj.transform.position))
					testObj = gos[i];
					
				mySpot = testObj.gameObject.GetComponent("PuzzleSpotScript") as PuzzleSpotScript;								
				
				// A value other than -1 means the spot is taken, so the pending drop is cancelled
				// and the piece returns home.
				if(mySpot.myValue != -1)
				{
					StopCoroutine("Dropped");
					StartCoroutine("GoHome");
				}
				else if(goingHome == false)
				{
					// Claims the spot by writing this piece's value and type into it, and aligns
					// the rotation with it.
					mySpot.myValue = myValue;
					mySpotId = mySpot.myId;
					mySpot.myHeldPieceType = myPieceType;
					
					transform.rotation = mySpot.transform.rotation;
				
					spotFound = true;
				}
		}
	}
	
	public virtual void DoDropped()
	{
		StartCoroutine("Dropped");
	}
	
	public virtual IEnumerator Dropped()
	{
		cantPickup = true;
								
		//Check if this piece is being "pulled out of the shelf",
		//by calculating how far it has traveled on the Z axis.
		//If it has not traveled far enough, do NOT put it inside the puzzle;
		//but go home.
		if(zStart - transform.position.z < 1.5f)
			StartCoroutine("GoHome"); 
		else
		{	
			// The piece is released at double scale before it slides onto the board.
			transform.localScale = new Vector3(2, 2, 2);
			pickedUp = false;
					
			Transform puzzleBoard = GameObject.Find("PuzzleStart").transform;
			float gotoY = puzzleBoard.transform.position.y;

			// Find the position of the mouse in the puzzle scene
			Ray ray = Camera.main.ScreenPointToRay (StaticController.InputMousePosition());
			Vector3 targetPoint = new Vector3();
			float hitdist = 0.0f;
			// The mouse ray is cast onto a plane facing along Z through the board; if it misses,
			// targetPoint stays at the origin for x.
			Plane plane = new Plane (Vector3.forward, puzzleBoard.position);
			if (plane.Raycast (ray, out hitdist)) {
				//Get the point along the ray that hits the calculated distance.
				targetPoint = ray.GetPoint(hitdist);
			 }
			
	
			// Eases toward the board each frame until it is within 0.1 of pSpot2 in z, then snaps
			// z exactly.
			while(transform.position.z - pSpot2.transform.position.z > 0.1f)
			{
				transform.position = Vector3.Lerp(transform.position, new Vector3(targetPoint.x, gotoY ,pSpot2.transform.position.z ), Time.deltaTime * 10.0f);
				yield return null;
			}
					
			Vector3 v = transform.position;
			v.z = pSpot2.transform.position.z;
			transform.position = v;
			
			// Placement needs both trigger results: the piece must be inside the puzzle and must
			// have claimed a spot.
			if(insidePuzzle == false || spotFound == false)
				StartCoroutine("GoHome");
			else
			{
				stuckAtWall = true;
				
				// Adjust X
				v = transform.position;
				// x is snapped to the controller's origin for the claimed spot id.
				v.x = masterScript.spotOriginX[mySpotId];
				transform.position = v;
				
				masterScript.alreadyPuzzling = false;
				
				AudioController.instance.PlaySoundEffect("ItemStuck");
				
				// A piece is correctly placed when the spot id equals its piece type; only then
				// can it be picked up again.
				if(mySpot.myId != myPieceType)
				{
					cantPickup = true;
					StartCoroutine(InWrongSpot());
				}
				else
					cantPickup = false;
				
			}
		}
	}
	
	public virtual IEnumerator InWrongSpot()
	{
		ChangeFace("Angry");
		
		yield return new WaitForSeconds(1);
		
		// Resets the spot to the empty marker -1 so another piece can claim it.
		mySpot.myValue = -1;
		mySpotId = -1;
		mySpot.myHeldPieceType = -1;
		
		StartCoroutine("GoHome");
	}
	
	public virtual void StopGoHome()
	{
		// Stops a return started by name and restores the held scale of 2.
		transform.localScale = new Vector3(2, 2, 2);
		StopCoroutine("GoHome");
	}
	
	public virtual IEnumerator GoHome()
	{
		// Eases position and rotation at rate 5 until within 0.1 of posStart and matching
		// rotStart, then clears the flags and wakes the face.
		transform.localScale = new Vector3(1, 1, 1);
		
		pickedUp = false;
		goingHome = true;
		
		while(Vector3.Distance(transform.position, posStart) > 0.1f
				|| transform.rotation != rotStart)
		{
			transform.position = Vector3.Lerp(transform.position, posStart, Time.deltaTime * 5.0f);
			transform.rotation = Quaternion.Lerp(transform.rotation, rotStart, Time.deltaTime * 5.0f);
				
			yield return null;
		}
		
		goingHome = false;
		stuckAtWall = false;
		cantPickup = false;
		
		masterScript.alreadyPuzzling = false;
		
		ChangeFace("Awake");
	}
		
	public virtual IEnumerator Freeze() 
	{
		// After half a second, turns to face the camera flipped 180 degrees with physics off, and
		// stops early if the piece is picked up.
		yield return new WaitForSeconds(0.5f);
		
		Vector3 offRot = new Vector3(30, 0, 0);
		while(Quaternion.Angle(transform.rotation, Camera.main.transform.rotation * Quaternion.Euler(0, 180, 0)) > 0.1f)
		{
			transform.rotation = Quaternion.Lerp (transform.rotation, Camera.main.transform.rotation * Quaternion.Euler(0, 180, 0), Time.deltaTime * 5.0f);
			GetComponent<Rigidbody>().isKinematic = true;
			GetComponent<Rigidbody>().useGravity = false;
			if(pickedUp == true)
			{
				break;
			}
			yield return null;
		}
	}
		
}
