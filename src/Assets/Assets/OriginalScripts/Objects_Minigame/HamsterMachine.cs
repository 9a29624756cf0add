/*
 * Reskins the machine model with shop materials chosen by activated rewards. Awake picks one of
 * three shop asset containers from the shop version string. SpecialMaterials then puts that
 * container's body, logo and border materials for an activated skin onto fixed material slots, or
 * puts the default set back when no skin is activated. DefaultMaterials always puts the defaults
 * back. Both material methods need Awake to have found the assets.
 */
using UnityEngine;

[System.Serializable]
public class HamsterMachine : MonoBehaviour {
	private GameObject assetsObject;
	private AssetScript shopAssets;
	
	private int skins = 3; 							// How many skins does the game contain?
	public Material myRewardMaterial;	// Special material to add to the hamster machine
	public int[] myRewardID;	// ID used to check for activation
	
	
	public HamsterMachine() {
		myRewardID = new int[skins];
	}
	
	public void Awake () {
		// Get the correct shop version
		if(StaticController.instance){
			// An empty version means the first shop; "2" and "3" choose the others, and any other
			// value leaves shopAssets unset.
			if( StaticController.instance.shopVersion == string.Empty ){
				assetsObject = GameObject.Find ("Shop1Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}else if( StaticController.instance.shopVersion == "2"){
				assetsObject = GameObject.Find ("Shop2Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}else if( StaticController.instance.shopVersion == "3"){
				assetsObject = GameObject.Find ("Shop3Assets");
				shopAssets = assetsObject.GetComponent("AssetScript") as AssetScript;
			}	
		}

	}
	
	public void Start () {
	}
	
	public void SpecialMaterials(){
		bool materialActivated = true;
		bool materialExists = false;
		
		for (int i = 0; i< skins; i++){
			// Every activated skin is applied in turn, so the highest activated index decides the
			// final look.
			if(StaticController.instance.GetRewardByOriginalPosition(myRewardID[i]).m_activated == materialActivated){
				Material[] rendMaterials = null;
				GameObject objContainer = null;
				
				objContainer = gameObject;
				// Renderer.materials returns a copy, so the array is edited and then assigned
				// back. The renderer needs at least five material slots, because slots 2 and 4
				// hold the body and logo.
				rendMaterials = objContainer.GetComponent<Renderer>().materials;
				
				rendMaterials[2] = shopAssets.machineBody[i];
				rendMaterials[4] = shopAssets.machineLogo[i];
				
				objContainer.GetComponent<Renderer>().materials	= rendMaterials;
				
				// The loop below uses entries 1 and 2 of this array, so the object and its
				// children must have at least three renderers.
				Renderer[] machineRend = GetComponentsInChildren<Renderer>();

				// Only top and side picture
				for(int j = 1; j < 3; j++){
					Material[] mats = machineRend[j].materials;
					mats[0] =  shopAssets.machineBorder[i];
					machineRend[j].materials = mats;		
				} 

				materialExists = true;
			}

		}
		
		// No material activated, reset everything
		if(!materialExists){
			GameObject objContainer = null;
			
			Material[] rendMaterials = null;
			objContainer = gameObject;
			rendMaterials = objContainer.GetComponent<Renderer>().materials;
			
			rendMaterials[2] = shopAssets.machineBodyDefault;
			rendMaterials[4] = shopAssets.machineLogoDefault;
			objContainer.GetComponent<Renderer>().materials	= rendMaterials;
			
			Renderer[] machineRend = GetComponentsInChildren<Renderer>();
			
			// Only top and side picture
			for(int j = 1; j < 3; j++){
				Material[] mats = machineRend[j].materials;
				mats[0] =  shopAssets.machineBorderDefault;
				machineRend[j].materials = mats;		
			} 
		}
		
		
	}
	
	/// <summary>
	/// Puts back the default body, logo and border in the same slots that SpecialMaterials uses,
	/// whatever the reward state.
	/// </summary>
	public void DefaultMaterials(){
		Material[] rendMaterials = null;
		GameObject objContainer = null;
		
		objContainer = gameObject;
		rendMaterials = objContainer.GetComponent<Renderer>().materials;
		
		rendMaterials[2] = shopAssets.machineBodyDefault;
		rendMaterials[4] = shopAssets.machineLogoDefault;
		objContainer.GetComponent<Renderer>().materials	= rendMaterials;
		
		Renderer[] machineRend = GetComponentsInChildren<Renderer>();
		
		// Only top and side picture
		for(int j = 1; j < 3; j++){
			Material[] mats = machineRend[j].materials;
			mats[0] =  shopAssets.machineBorderDefault;
			machineRend[j].materials = mats;		
		} 
		
		
	}
	
	
}
