/*
 * Holds no logic: an inspector-filled bundle of materials, textures, meshes, prefabs and audio
 * clips that other scripts read. HakeCinematic, for example, reads a retardoPrefab and a
 * shop3TransformHappy array through its shopAssets.
 */
using UnityEngine;

[System.Serializable]
public class AssetScript : MonoBehaviour
{
	// Shop decor (rewards), one of each for every skin
	public Material[] shopCounterSideMaterial;
	public Material[] shopCounterBodyMaterial;
	public Material[] shopCounterRegisterMaterial;
	public Material[] shopCarpetMaterial;
	public Material[] shopArt;
	public Material[] shopCamel;
	/// <summary>
	/// The counter side, body and register each fall back to one material, while the carpet, art
	/// and camel keep default arrays.
	/// </summary>
	public Material shopCounterSideMaterialDefault;
	public Material shopCounterBodyMaterialDefault;
	public Material shopCounterRegisterMaterialDefault;
	public Material[] shopCarpetMaterialDefault;
	public Material[] shopArtDefault;
	public Material[] shopCamelDefault;

	// Hamster machine skins
	public Material[] machineBody;
	public Material[] machineLogo;
	public Material[] machineBorder;
	public Material machineBodyDefault;
	public Material machineLogoDefault;
	public Material machineBorderDefault;

	// Hake and the customers
	public Material[] shopNPCDefaultMaterial;
	public Material[] shopNPCDefaultMaterialExtra;
	public Material[] shopNPCRewardMaterial;
	public Material[] shopNPCRewardMaterialExtra;
	public Material indianaMaterial;
	public Material ghostHakeMaterial;
	public Material pirateMaterial;

	// Minigames
	public GameObject registerLever;
	public Register compartmentScript;
	public Texture2D[] tutImageAddition;
	public Texture2D[] tutImageSubtraction;
	public Material[] puzzleMatPickup;
	public Material[] puzzleMatHappy;
	public Material[] puzzleMatSleep;
	public Material[] puzzleMatAngry;
	public Material[] puzzleMatAwake;

	// Food the player throws for the pet
	public Mesh meshCarrot;
	public Mesh meshMuffin;
	public Mesh meshBanana;
	public Mesh meshCheese;
	public Material matCarrot;
	public Material matMuffin;
	public Material matBanana;
	public Material matCheese;

	// Story
	public Transform retardoPrefab;
	public Transform partyFloor;
	public GameObject playerIndianaHat;
	public GameObject[] dinoPit;
	public AudioClip[] dinoFacts;
	public AudioClip ghostSinisterLaugh;
	public AudioClip soundStoryIntroa;
	public AudioClip soundStoryIntrob;
	public AudioClip hakeIntro;
	public AudioClip hakeOutroStart;
	public AudioClip hakeOutroThank;
	public AudioClip hakeThanks;
	public AudioClip plagnetaOutroTalk;
	public AudioClip malteOutroCheer;
	public AudioClip malteBadCake;
	public AudioClip gunnartOutroCheer;
	public AudioClip gunnartCongratulations;
	public AudioClip hakeShop3Intro1;
	public AudioClip hakeShop3Intro2;
	public AudioClip hakeShop3Intro3;
	public AudioClip hakeShop3Intro4;
	public AudioClip hakeShop3Outro1;
	public AudioClip hakeShop3Outro2;
	public AudioClip gunnartShop3Outro1;
	/// <summary>
	/// HakeCinematic's eighth beat plays shop3TransformHappy[transformState], so this array is
	/// indexed by the same transformState value that picks the transformed NPC.
	/// </summary>
	public AudioClip[] shop3TransformHappy;
}
