/*
 * Runs a thrown item that spins, rises and expires, and gives its effect to the pet that catches
 * it. Awake picks the shop asset set by StaticController's shop version, SetModel swaps mesh,
 * material, scale and the item kind from that set, and Fetched acts on the kind SetModel last
 * chose, defaulting to "Fetch". Start schedules KillMe after 20 seconds, and the physics callbacks
 * push the rigidbody upward until Update sees it above height 3.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class FetchObject : MonoBehaviour
{
	private GameObject assetsObject;
	private AssetScript shopAssets;
	public Vector3 destination;
	public bool goUp = true;
	private string type = "Fetch";

	/// <summary>
	/// An empty shop version selects the first shop's assets, and "2" and "3" select the others;
	/// any other value leaves shopAssets unset, and SetModel reads it.
	/// </summary>
	public virtual void Awake () {
		if (StaticController.instance.shopVersion == string.Empty) {
			assetsObject = GameObject.Find("Shop1Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if (StaticController.instance.shopVersion == "2") {
			assetsObject = GameObject.Find("Shop2Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
		else if (StaticController.instance.shopVersion == "3") {
			assetsObject = GameObject.Find("Shop3Assets");
			shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
		}
	}

	public virtual void Start () {
		Invoke("KillMe", 20);
		GetComponent<Rigidbody>().AddTorque(Vector3.up * 60);
	}
	
	/// <summary>
	/// Once the item passes y = 3 this turns off the upward force; nothing here sets goUp back to
	/// true.
	/// </summary>
	public virtual void Update () {
		if (transform.position.y > 3) {
			goUp = false;
		}
	}
	
	public virtual void KillMe () {
		Destroy(gameObject);
	}
	
	public virtual void FixedUpdate () {
		GetComponent<Rigidbody>().AddTorque(Vector3.up * 5);
		if (goUp) {
			GetComponent<Rigidbody>().AddForce(Vector3.up * 30);
		}
	}
	
	/// <summary>
	/// Eases x and z toward destination, moving each by deltaTime of the remaining gap per frame;
	/// at 60 fps about 1.7% of the gap. It ends once both axes are within 0.3, and y is left to
	/// physics.
	/// </summary>
	public virtual IEnumerator Dest () {
		while (
			Mathf.Abs(transform.position.x - destination.x) > 0.3f ||
			Mathf.Abs(transform.position.z - destination.z) > 0.3f
		) {
			var posX = transform.position;
			posX.x = Mathf.Lerp(transform.position.x, destination.x, 1*Time.deltaTime);
			transform.position = posX;
			var posZ = transform.position;
			posZ.z = Mathf.Lerp(transform.position.z, destination.z, 1*Time.deltaTime);
			transform.position = posZ;
			yield return null;
		}
	}
	
	/// <summary>
	/// The kind comes from the last SetModel call. "Fetch" keeps the item and attaches it; every
	/// other kind starts the pet's effect and then destroys the item.
	/// </summary>
	public virtual void Fetched (PlayerPet script) {
		switch(type) {
			case "Fetch":
				// Parented at zero offset under the pet's head bone, and made kinematic and a
				// trigger, so physics stops moving it and it no longer pushes other bodies while
				// carried.
				transform.parent = script.transform.Find("pelvis/neck/head");
				transform.localPosition = new Vector3(0,0,0);
				transform.localRotation = Quaternion.identity;
				GetComponent<Rigidbody>().isKinematic = true;
				GetComponent<Collider>().isTrigger = true;
				script.myFetch = gameObject;
				break;
			case "SizeUp":
				script.StartCoroutine(script.SizeUp());
				Destroy(gameObject);
				break;
			case "Fire":
				script.Fire();
				Destroy(gameObject);
				break;
			case "Flatten":
				script.StartCoroutine(script.Flatten());
				Destroy(gameObject);
				break;
		}
	}
	
	/// <summary>
	/// An argument with no matching case leaves the mesh, material, scale and kind as they were,
	/// and the log then shows null for both.
	/// </summary>
	public virtual void SetModel (string arg) {
		Mesh newMesh = null;
		Material newMat = null;
		Mesh myetMesh = (GetComponentInChildren(typeof (MeshFilter)) as MeshFilter).mesh;
		switch (arg) {
			case "carrot":
				newMesh = shopAssets.meshCarrot;
				newMat = shopAssets.matCarrot;
				(GetComponentInChildren(typeof (MeshFilter)) as MeshFilter).mesh = newMesh;
				(GetComponentInChildren(typeof (Renderer)) as Renderer).material = newMat;
				// Each case scales the child named "morot" to its own size: 0.3, 0.3, 1 or 0.7.
				transform.Find("morot").localScale = new Vector3(0.3f,0.3f,0.3f);
				type = "Fetch";
				break;
			case "muffin":
				newMesh = shopAssets.meshMuffin;
				newMat = shopAssets.matMuffin;
				(GetComponentInChildren(typeof (MeshFilter)) as MeshFilter).mesh = newMesh;
				(GetComponentInChildren(typeof (Renderer)) as Renderer).material = newMat;
				transform.Find("morot").localScale = new Vector3(0.3f,0.3f,0.3f);
				type = "SizeUp";
				break;
			case "banana":
				newMesh = shopAssets.meshBanana;
				newMat = shopAssets.matBanana;
				(GetComponentInChildren(typeof (MeshFilter)) as MeshFilter).mesh = newMesh;
				(GetComponentInChildren(typeof (Renderer)) as Renderer).material = newMat;
				transform.Find("morot").localScale = new Vector3(1,1,1);
				type = "Flatten";
				break;
			case "cheese":
				newMesh = shopAssets.meshCheese;
				newMat = shopAssets.matCheese;
				(GetComponentInChildren(typeof (MeshFilter)) as MeshFilter).mesh = newMesh;
				(GetComponentInChildren(typeof (Renderer)) as Renderer).material = newMat;
				transform.Find("morot").localScale = new Vector3(0.7f,0.7f,0.7f);
				type = "Fire";
				break;
		}
		Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Model was set to: ", newMesh), ", and Mat was set to: "), newMat));
	}
}
