/*
 * Runs three chapter-three cutscenes as Unity coroutines, each of which starts a matching Finish
 * coroutine when it ends. Each main coroutine stores the previous cinematic stage in
 * cinematicCheck, sets a new stage and saves it, hides the HUD, player, hakeNPC and qMark, fades
 * in and fixes a stationary camera, then spawns temporary actors and sequences animations, voice
 * clips and camera offsets with timed waits. The Finish coroutine fades out, removes or re-shows
 * those actors, puts the camera back in Standard mode on the player, re-enables the player and
 * HUD, and destroys this GameObject. Fields such as retardosScript, oldRetardo, npcTransScript and
 * transParts carry objects from each main coroutine to its Finish, so a Finish coroutine must only
 * run after its main coroutine.
 */
using System;
using UnityEngine;
using System.Collections;

 public partial class HakeCinematic : MonoBehaviour
{
	public virtual IEnumerator Chapter3Transform()
{
// Keeps the stage that was current before this cinematic overwrites it, so SaveProgress below
// already stores Chapter3.
cinematicCheck = StaticController.cinematicStage;
StaticController.cinematicStage = CinematicStage.Chapter3;
SaveProgress();
shopScript.GhostSettings(true);
StaticController.instance.SetLighting("GhostLit");
// Find returns null when no object named GhostChest exists, and chest is used below without a
// check, so the scene must contain it.
GameObject chest = GameObject.Find("GhostChest");
GhostChest chestScript = (GhostChest)chest.GetComponent("GhostChest");
chestScript.SetModel(chestState);
// Both props are looked up by full path under the spawned clone of this cinematic and removed
// before filming.
GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
UnityEngine.Object.Destroy(broom);
GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
UnityEngine.Object.Destroy(ballon);
SceneController.instance.HUDActive = false;
SceneController.instance.PlayerEnabled(false);
SceneController.instance.CloseProgressionChart();
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, false);
// FadeIn is started on the camera's own component and not awaited, so the setup below runs while
// the screen fades in.
cameraScript.StartCoroutine("FadeIn", 3.0f);
SceneController.instance.CloseProgressionChart();
cameraScript.SetCamera(CameraMode.Stationary, chest.transform);
// Camera sits at a fixed offset from the chest, for example a chest at (0,0,0) gives a camera at
// (15,7,0).
cameraScript.SetCameraStationaryPosition(new Vector3(chest.transform.position.x + 15, chest.transform.position.y + 7, chest.transform.position.z + 0));
SceneController.instance.ToggleRendererInHierarchy(gameObject, false);


// An existing instance is only hidden, not destroyed, so Chapter3TransformFinish can show it
// again; a separate copy is spawned for the scene.
oldRetardo = GameObject.Find("Retardo(Clone)");
if(oldRetardo != null)
	SceneController.instance.ToggleRendererInHierarchy(oldRetardo, false);
retardo = (Transform)UnityEngine.Object.Instantiate(shopAssets.retardoPrefab, new Vector3(chest.transform.position.x, chest.transform.position.y + 1, chest.transform.position.z + 3), Quaternion.Euler(0, 135, 0));
retardosScript = (Retardo)retardo.GetComponent("Retardo");

// The player copy stands at chest + (12,0,-6) and is driven by a CinematicPlayer added at runtime,
// which receives cursedGold.
player = (Transform)SceneController.instance.InstantiatePlayer(false, chest.transform.position + new Vector3(12, 0, -6), Quaternion.identity, false);
playerScript = (CinematicPlayer)player.gameObject.AddComponent<CinematicPlayer>();
playerScript.cursedGold = cursedGold;
// Started on this component and not awaited, so the turn runs alongside the steps below and stops
// when this GameObject is destroyed.
StartCoroutine(playerScript.LookAt(chest.transform));

// transformState picks which customer is spawned, each 2 units along +x from the chest at 135
// degrees yaw; any value outside 0 to 5 takes the default branch, which spawns the same customer
// as case 0, and case 1 also applies PirateHakeMaterials and hides this object's renderers again.
switch(transformState)
{
case 0:
	gunnart = (Transform)UnityEngine.Object.Instantiate(talkingGunnart, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)gunnart.GetComponent("AnimSingle");
	break;
case 1:
	hake = (Transform)UnityEngine.Object.Instantiate(talkingHake, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)hake.GetComponent("AnimSingle");
	npcTransScript.PirateHakeMaterials();
	SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
	break;
case 2:
	plagneta = (Transform)UnityEngine.Object.Instantiate(talkingPlagneta, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)plagneta.GetComponent("AnimSingle");
	break;
case 3:
	ostrich = (Transform)UnityEngine.Object.Instantiate(dancingOstrich, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)ostrich.GetComponent("AnimSingle");
	break;
case 4:
	malte = (Transform)UnityEngine.Object.Instantiate(dancingMalte, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)malte.GetComponent("AnimSingle");
	break;
case 5:
	josanna = (Transform)UnityEngine.Object.Instantiate(dancingJosanna, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)josanna.GetComponent("AnimSingle");
	break;
default:
	gunnart = (Transform)UnityEngine.Object.Instantiate(talkingGunnart, new Vector3(chest.transform.position.x + 2, chest.transform.position.y, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	npcTransScript = (AnimSingle)gunnart.GetComponent("AnimSingle");
	break;
}

// Called with true before the transformation effect and again with false once the effect has
// played, using the same transformState index.
ChangeCustomerMaterials(true, npcTransScript.transform, transformState);

yield return new WaitForSeconds (3.0f);

npcTransScript.ChangeAnimation("shopidle");
StartCoroutine(npcTransScript.LookAt(cameraScript.transform));
StartCoroutine(retardosScript.LookAt(cameraScript.transform));
state = "idle";
StartCoroutine(LookAt(cameraScript.transform));


yield return new WaitForSeconds (1.0f);

// Awaited, so the gold is only spawned once the player has reached chest + (3.5,0,-5.5).
yield return StartCoroutine(playerScript.MoveTo(chest.transform.position + new Vector3(3.5f, 0, -5.5f), chest.transform));
StartCoroutine(npcTransScript.LookAt(playerScript.transform));

yield return new WaitForSeconds (1.0f);
// Not awaited; the 4-second wait below gives the gold time to appear before DoVolt.
StartCoroutine(playerScript.SpawnGold(chest.transform));

yield return new WaitForSeconds (4.0f);

retardosScript.DoVolt();

yield return new WaitForSeconds (1.0f);



StartCoroutine(npcTransScript.LookAt(cameraScript.transform));
cameraScript.SetTargetOffset(new Vector3(-6, -2.5f, 0));
StartCoroutine(npcTransScript.LookAt (cameraScript.transform));
StartCoroutine(LookAt(npcTransScript.transform));
state = "idle";
// Kept in a field so Chapter3TransformFinish can destroy the effect after the fade-out.
transParts = (Transform)UnityEngine.Object.Instantiate(transformationSystem, npcTransScript.transform.position, Quaternion.identity);
yield return new WaitForSeconds (1.5f);
ChangeCustomerMaterials(false, npcTransScript.transform, transformState);
npcTransScript.ChangeAnimation("shophappy");
// The clip array is indexed directly by transformState, so it needs an entry for every value the
// switch receives.
GetComponent<AudioSource>().clip = shopAssets.shop3TransformHappy[transformState];
GetComponent<AudioSource>().Play();

yield return StartCoroutine(playerScript.MoveTo(npcTransScript.transform.position + new Vector3(0, 0, -2), npcTransScript.transform));
StartCoroutine(playerScript.LookAt(cameraScript.transform));
StartCoroutine(playerScript.Victory());

yield return new WaitForSeconds (2.0f);
npcTransScript.ChangeAnimation("shopidle");
retardosScript.DoDisappear();
yield return new WaitForSeconds (0.5f);

// Lowers the volume by 0.005 each frame; from 1.0 that takes 200 frames, about 3.3 seconds at 60
// fps.
while(GetComponent<AudioSource>().volume > 0)
{
	GetComponent<AudioSource>().volume -= 0.005f;
	yield return null;
}
// Started as a separate coroutine and not awaited, so this coroutine ends here.
StartCoroutine(Chapter3TransformFinish());
}

public virtual IEnumerator Chapter3TransformFinish()
{
// The fade loop can stop just below zero, so the volume is set to exactly 0 before the fade-out.
GetComponent<AudioSource>().volume = 0;
// Yielding on StartCoroutine waits for the camera fade-out to finish before anything is destroyed,
// so the removal is not seen.
yield return cameraScript.StartCoroutine("FadeOut");
UnityEngine.Object.Destroy(playerScript.gameObject);
UnityEngine.Object.Destroy(npcTransScript.gameObject);
if(retardosScript != null)
	UnityEngine.Object.Destroy(retardosScript.gameObject);
if(oldRetardo != null)
	SceneController.instance.ToggleRendererInHierarchy(oldRetardo, true);
// Ghost lighting is restored only in shop version "3" while reward 40 is not activated; otherwise
// the lighting set at the start is left as it is.
if((StaticController.instance.shopVersion == "3") && !StaticController.instance.GetRewardByOriginalPosition(40).m_activated)
	StaticController.instance.SetLighting("Ghost");
yield return new WaitForSeconds (0.5f);
cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, true);
// Renderers stay hidden because the GameObject itself is destroyed at the end of this method.
SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
SceneController.instance.PlayerEnabled(true);
yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
SceneController.instance.HUDActive = true;
if(transParts != null)
	UnityEngine.Object.Destroy(transParts.gameObject);
// Destroying this GameObject also stops any LookAt coroutines still running on it.
UnityEngine.Object.Destroy(gameObject);
}

public virtual IEnumerator Chapter3Start()
{
cinematicCheck = StaticController.cinematicStage;
// A stored stage other than Start is restored; otherwise the enum moves one member past the
// current stage.
if(oldCinematicStage != CinematicStage.Start)
	StaticController.cinematicStage = oldCinematicStage;
else
	StaticController.cinematicStage++;
SaveProgress();

shopScript.GhostSettings(true);

oldRetardo = GameObject.Find("Retardo(Clone)");
if(oldRetardo != null)
	SceneController.instance.ToggleRendererInHierarchy(oldRetardo, false);

GameObject chest = GameObject.Find("GhostChest");
GhostChest chestScript = (GhostChest)chest.GetComponent("GhostChest");
chestScript.SetModel(chestState);

GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
UnityEngine.Object.Destroy(broom);
GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
UnityEngine.Object.Destroy(ballon);
SceneController.instance.HUDActive = false;
SceneController.instance.PlayerEnabled(false);
SceneController.instance.CloseProgressionChart();
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, false);
cameraScript.StartCoroutine("FadeIn", 3.0f);
SceneController.instance.CloseProgressionChart();
// Applies index 1 to this object, the same index transformState case 1 uses for the Hake customer.
PirateHakeMaterials();
cameraScript.SetCamera(CameraMode.Stationary, transform);		
// Camera is placed at this object's position + (10,13,0) rather than near the chest.
cameraScript.SetCameraStationaryPosition(new Vector3(transform.position.x + 10, transform.position.y + 13, transform.position.z + 0));
ChangeCustomerMaterials(true, transform, 1);
yield return new WaitForSeconds (3.0f);

state = "GhostAppear";
// Awaited, so the camera offset changes only after the ghost has fully appeared.
yield return StartCoroutine(GhostAppear());

cameraScript.SetTargetOffset(new Vector3(0, -2, 0));
yield return StartCoroutine(LookAt(cameraScript.transform));

// Waits for whatever clip is still playing on this AudioSource before the next line starts.
while(GetComponent<AudioSource>().isPlaying)
	yield return null;

state = "talk";
GetComponent<AudioSource>().clip = shopAssets.hakeShop3Intro2;
GetComponent<AudioSource>().Play();
// Waits half the clip, for example 4 seconds of an 8-second line, then moves the camera offset
// while the line keeps playing.
yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length/2);
cameraScript.SetTargetOffset(new Vector3(-6, -3, 0));

while(GetComponent<AudioSource>().isPlaying)
	yield return null;
state = "idle";
cameraScript.SetCamera(CameraMode.Stationary, chest.transform);
cameraScript.SetCameraStationaryPosition(new Vector3(chest.transform.position.x + 15, chest.transform.position.y + 7, chest.transform.position.z + 0));
cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
GetComponent<AudioSource>().clip = shopAssets.hakeShop3Intro3;
GetComponent<AudioSource>().Play();

while(GetComponent<AudioSource>().isPlaying)
	yield return null;

cameraScript.SetTargetOffset(new Vector3(-6, -3, 0));

// Spawned 5 units below the chest so that Rise can lift it into view during the next voice line.
retardo = (Transform)UnityEngine.Object.Instantiate(shopAssets.retardoPrefab, new Vector3(chest.transform.position.x + 0.2f, chest.transform.position.y - 5, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
retardosScript = (Retardo)retardo.GetComponent("Retardo");

GetComponent<AudioSource>().clip = shopAssets.hakeShop3Intro4;
GetComponent<AudioSource>().Play();

// Not awaited; the rise runs while the clip plays, and the loop below waits only for the audio.
StartCoroutine(retardosScript.Rise(cameraScript.transform));
while(GetComponent<AudioSource>().isPlaying)
	yield return null;
retardosScript.DoDisappear();
yield return new WaitForSeconds (3.0f);
StartCoroutine(Chapter3StartFinish());
}

public virtual IEnumerator Chapter3StartFinish()
{
// Compared with m_activated below; ghost settings are switched off only when reward 40 is already
// activated, otherwise they stay on from Chapter3Start.
bool activated = true;

GetComponent<AudioSource>().volume = 0;
yield return cameraScript.StartCoroutine("FadeOut");
if(retardosScript != null)
	UnityEngine.Object.Destroy(retardosScript.gameObject);
if(oldRetardo != null)
	SceneController.instance.ToggleRendererInHierarchy(oldRetardo, true);

yield return new WaitForSeconds (0.5f);

if(StaticController.instance.GetRewardByOriginalPosition(40).m_activated == activated)
	shopScript.GhostSettings(false);

// The tutorial is started at Interact only if it has never run, so replaying this cinematic does
// not reset it.
if(StaticController.tutorialStage == TutorialStage.Inactive)
{
	StaticController.tutorialStage = TutorialStage.Interact;
	SceneController.instance.NextTutorialStage(StaticController.tutorialStage, true);
}

cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, true);
SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
SceneController.instance.PlayerEnabled(true);
yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
SceneController.instance.HUDActive = true;
if(transParts != null)
	UnityEngine.Object.Destroy(transParts.gameObject);
UnityEngine.Object.Destroy(gameObject);
Debug.Log("Stage: "+StaticController.cinematicStage);
}public virtual IEnumerator Chapter3End()
{
// Plays the chapter-three ending: stage set to Chapter3End and saved, a party song started, five
// transformed customers placed around this object and Hake's closing lines played before
// Chapter3EndFinish.
SceneController.instance.HUDActive = false;
SceneController.instance.PlayerEnabled(false);
cinematicCheck = StaticController.cinematicStage;
StaticController.cinematicStage = CinematicStage.Chapter3End;
SaveProgress();

AudioController.instance.PlaySong(partySong, 0.05f);
cameraScript.StartCoroutine("FadeIn", 3.0f);
SceneController.instance.CloseProgressionChart();
GameObject broom = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/broom");
UnityEngine.Object.Destroy(broom);
GameObject ballon = GameObject.Find("HakeCinematic(Clone)/Hake/pelvis/spine1/spine2/neck/l_clavice/l_shoulder/l_elbow/l_wrist/l_hand/BallonHake");
UnityEngine.Object.Destroy(ballon);
shopScript.GhostSettings(false);
PirateHakeMaterials();
GameObject chest = GameObject.Find("GhostChest");
GhostChest chestScript = (GhostChest)chest.GetComponent("GhostChest");
// Uses a fixed model 7 here instead of chestState.
chestScript.SetModel(7);
			
// Each customer is placed at its own offset from this object and given false materials with the
// index its transformState case uses: Plagneta 2, Malte 4, Josanna 5, Gunnart 0, Ostrich 3.
plagneta = (Transform)UnityEngine.Object.Instantiate(talkingPlagneta, new Vector3(transform.position.x + 1, transform.position.y, transform.position.z - 7), Quaternion.Euler(0, 135, 0));
AnimSingle plagnetaScript = (AnimSingle)plagneta.GetComponent("AnimSingle");
ChangeCustomerMaterials(false, plagnetaScript.transform, 2);
			
malte = (Transform)UnityEngine.Object.Instantiate(dancingMalte, new Vector3(transform.position.x + 4, transform.position.y, transform.position.z - 6), Quaternion.Euler(0, 315, 0));
AnimSingle malteScript = (AnimSingle)malte.GetComponent("AnimSingle");
ChangeCustomerMaterials(false, malteScript.transform, 4);

josanna = (Transform)UnityEngine.Object.Instantiate(dancingJosanna, new Vector3(transform.position.x + 5, transform.position.y, transform.position.z - 3), Quaternion.Euler(0, 45, 0));
AnimSingle josannaScript = (AnimSingle)josanna.GetComponent("AnimSingle");
ChangeCustomerMaterials(false, josannaScript.transform, 5);
			
gunnart = (Transform)UnityEngine.Object.Instantiate(talkingGunnart, new Vector3(transform.position.x + 2, transform.position.y, transform.position.z + 4), Quaternion.Euler(0, 315, 0));
AnimSingle gunnartScript = (AnimSingle)gunnart.GetComponent("AnimSingle");
ChangeCustomerMaterials(false, gunnartScript.transform, 0);

ostrich = (Transform)UnityEngine.Object.Instantiate(dancingOstrich, new Vector3(transform.position.x + 5, transform.position.y, transform.position.z + 3), Quaternion.Euler(0, 90, 0));
AnimSingle ostrichScript = (AnimSingle)ostrich.GetComponent("AnimSingle");
ChangeCustomerMaterials(false, ostrichScript.transform, 3);

// This local shadows the field; a found instance is reused instead of spawning a new one, and
// Chapter3EndFinish does not destroy either, so it stays in the scene.
GameObject oldRetardo = GameObject.Find("Retardo(Clone)");
if(oldRetardo != null)
	retardosScript = (Retardo)oldRetardo.GetComponent("Retardo");
else
{
	retardo = (Transform)UnityEngine.Object.Instantiate(shopAssets.retardoPrefab, new Vector3(chest.transform.position.x + 0.2f, chest.transform.position.y + 1.0f, chest.transform.position.z), Quaternion.Euler(0, 135, 0));
	retardosScript = (Retardo)retardo.GetComponent("Retardo");
}

cameraScript.SetCamera(CameraMode.Stationary, chest.transform);
cameraScript.SetCameraStationaryPosition(new Vector3(chest.transform.position.x + 15, chest.transform.position.y + 10, chest.transform.position.z + 0));
yield return new WaitForSeconds(3.0f);

StartCoroutine(retardosScript.LookAt(cameraScript.transform));
plagnetaScript.ChangeAnimation("shopidle");
StartCoroutine(plagnetaScript.LookAt(transform));
malteScript.ChangeAnimation("shopidle");
StartCoroutine(malteScript.LookAt(transform));
josannaScript.ChangeAnimation("shopidle");
StartCoroutine(josannaScript.LookAt(transform));
gunnartScript.ChangeAnimation("shopidle");
StartCoroutine(gunnartScript.LookAt(transform));
ostrichScript.ChangeAnimation("shopidle");
StartCoroutine(ostrichScript.LookAt(transform));

// Index 1 finishes the set, applied to this object as the sixth customer.
ChangeCustomerMaterials(false, transform, 1);
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, false);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, false);
state = "idle";

StartCoroutine(LookAt(cameraScript.transform));
yield return new WaitForSeconds (1.5f);
state = "talk";
GetComponent<AudioSource>().clip = shopAssets.hakeShop3Outro1;
GetComponent<AudioSource>().Play();
// Waits half of the clip length before moving the camera, so the offset changes while the line is
// still playing.
yield return new WaitForSeconds(GetComponent<AudioSource>().clip.length/2);

cameraScript.SetTargetOffset(new Vector3(-7, -4, 0));

while(GetComponent<AudioSource>().isPlaying)
	yield return null;

StartCoroutine(LookAt(cameraScript.transform));
state = "idle";
yield return new WaitForSeconds (1.0f);
// Awaited, so the second voice line starts only after this animation has finished.
yield return StartCoroutine(retardosScript.DoHappy());
yield return new WaitForSeconds (1.0f);

state = "talk";
GetComponent<AudioSource>().clip = shopAssets.hakeShop3Outro2;
GetComponent<AudioSource>().Play();

while(GetComponent<AudioSource>().isPlaying)
	yield return null;
state = "idle";
cameraScript.SetTargetOffset(new Vector3(-3, -2, -7));
yield return new WaitForSeconds(1);
gunnartScript.ChangeAnimation("shophappy");
StartCoroutine(LookAt(gunnartScript.transform));
GetComponent<AudioSource>().clip = shopAssets.gunnartShop3Outro1;
GetComponent<AudioSource>().Play();
// Waits the clip's own length instead of polling isPlaying, so the next step follows the line
// directly.
yield return new WaitForSeconds(shopAssets.gunnartShop3Outro1.length);

gunnartScript.ChangeAnimation("shopidle");

cameraScript.SetTargetOffset(new Vector3(0, 0, 0));
plagnetaScript.ChangeAnimation("shophappy");
malteScript.ChangeAnimation("dancing");
StartCoroutine(malteScript.LookAt(transform));
josannaScript.ChangeAnimation("dancing");
StartCoroutine(josannaScript.LookAt(transform));
gunnartScript.ChangeAnimation("shophappy");
StartCoroutine(gunnartScript.LookAt(transform));
ostrichScript.ChangeAnimation("dancing");
StartCoroutine(ostrichScript.LookAt(transform));
yield return new WaitForSeconds(3.0f);
// Camera offset moves after 3 seconds of dancing and holds for 5 more before the finish starts.
cameraScript.SetTargetOffset(new Vector3(10, 3, 0));
yield return new WaitForSeconds(5.0f);
StartCoroutine(Chapter3EndFinish());
}

public virtual IEnumerator Chapter3EndFinish()
{
// Only this object's voice source is muted here; the music on AudioController is faded separately
// below.
GetComponent<AudioSource>().volume = 0;
yield return cameraScript.StartCoroutine("FadeOut");

// Music fades at 0.005 per frame, then is stopped and reset to 0.3 so the next song does not start
// silent.
while(AudioController.instance.GetComponent<AudioSource>().volume > 0)
{
	AudioController.instance.GetComponent<AudioSource>().volume -= 0.005f;
	yield return null;
}
AudioController.instance.GetComponent<AudioSource>().Stop();
AudioController.instance.GetComponent<AudioSource>().volume = 0.3f;
		
cameraScript.SetCamera(CameraMode.Standard, SceneController.instance.player);
SceneController.instance.ToggleRendererInHierarchy(hakeNPC, true);
if(qMark)
	SceneController.instance.ToggleRendererInHierarchy(qMark, true);
SceneController.instance.ToggleRendererInHierarchy(gameObject, false);
SceneController.instance.PlayerEnabled(true);

// The five customers are destroyed while the screen is still faded out; the 0.5 second wait and
// FadeIn follow.
UnityEngine.Object.Destroy(plagneta.gameObject);
UnityEngine.Object.Destroy(gunnart.gameObject);
UnityEngine.Object.Destroy(josanna.gameObject);
UnityEngine.Object.Destroy(malte.gameObject);
UnityEngine.Object.Destroy(ostrich.gameObject);
yield return new WaitForSeconds (0.5f);
yield return cameraScript.StartCoroutine("FadeIn", 0.0f);
SceneController.instance.HUDActive = true;
// Destroying this GameObject ends the cinematic and any coroutines still running on it.
UnityEngine.Object.Destroy(gameObject);
}
}
