/*
 * Changes the shop character's appearance for rewards. Each method swaps the renderer's material
 * from the shop asset set chosen in Awake, and the costume methods also spawn props on named
 * bones. Asset selection follows shopVersion the same way as in NPC, so these methods need one of
 * the three known versions.
 */
using UnityEngine;
using System;

[Serializable]
public class NPCHake : MonoBehaviour
{
	GameObject assetsObject;
	AssetScript shopAssets;
	
	public GameObject indianaHat;
	public GameObject pirateHat;
	public GameObject pirateSword;
	
	public virtual void Awake()
	{
		if(StaticController.instance)
		{
			if(StaticController.instance.shopVersion == string.Empty)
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
	}
	
	public virtual void SpecialMaterials()
	{
		//if have special reward that changes his appearnce, do it here
		Renderer rend = (Renderer)GetComponentInChildren( typeof( Renderer ) );
		// Uses the second entry of shopNPCRewardMaterial.
		rend.material = shopAssets.shopNPCRewardMaterial[1];
	}
	
	public virtual void IndianaMaterials()
	{
		Renderer rend = (Renderer)GetComponentInChildren( typeof( Renderer ) );
		rend.material = shopAssets.indianaMaterial;
		
		// The hat is spawned at the head-tip bone's pose and parented to it, so it follows the
		// head; each call adds another hat.
		Transform parent = this.transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject hat = Instantiate(indianaHat, parent.position, parent.rotation);
		hat.transform.parent = parent;
	}
	
	public virtual void PirateMaterials()
	{
		Debug.Log("Set to pirate! Shop version is "+StaticController.instance.shopVersion);
		Renderer rend = (Renderer)GetComponentInChildren( typeof( Renderer ) );
		// The pirate material is used only when the reward at original position 41 is activated;
		// otherwise the ghost material is applied.
		if(StaticController.instance.GetRewardByOriginalPosition(41).m_activated == true)
		{
			rend.material = shopAssets.pirateMaterial;
		}
		else
		{
			rend.material = shopAssets.ghostHakeMaterial;
		}
		
		Transform parent = this.transform.Find("Hake/pelvis/spine1/spine2/neck/head/headtip");
		GameObject hat = Instantiate(pirateHat, parent.position, parent.rotation);
		hat.transform.parent = parent;
		
		// The sword is attached to the pelvis bone in the same way as the hat.
		Transform parentSword = this.transform.Find("Hake/pelvis");
		GameObject sword = Instantiate(pirateSword, parentSword.position, parentSword.rotation);
		sword.transform.parent = parentSword;
	}
	
	public virtual void Main()
	{
	}
}
