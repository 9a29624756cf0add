/*
 * Maps numeric progression ids to "hamster_" segment names and back, resolves a name to its
 * progression content, and builds names for practice levels. It also holds hand-written iterator
 * classes that the controller runs as coroutines: clearing the finished level and paying out
 * coins, playing the intro cinematic and then its ending, and waiting out a batch change. The
 * iterators share state only through fields of the owning DigController, such as clearingBlocks,
 * levelCreated, playerClickToBreak, introMapPos, introMapRot and coinList. IntroGenerator must run
 * before EndIntroGenerator, because the ending restores the map pose that the intro saved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public partial class DigController : MonoBehaviour
{
	// Overriding
	public virtual void DoMissionResults (int windowID)
	{
		// MissionManager draws the results window for this id with the given text manager and
		// skin. The mission ends, through the EndMission coroutine, only when that call returns
		// true.
		if(MissionManager.DoMissionResults(windowID, textManager, obranorGuiSkin))
			StartCoroutine(EndMission());
	}
	
	/// <summary>
	/// Builds a segment name by appending a fixed suffix to "hamster_". Ids 7, 12, 20, 28, 32, 39,
	/// 42, 47, 50, 55 and 57, and any id outside 1–59, all give "hamster_N/A", so callers cannot
	/// tell these apart. For example, id 3 gives "hamster_divi01".
	/// </summary>
	public virtual string GetSegmentNameFromId(int id)
	{
		// GetProgressionContentFromSegmentName strips this prefix by its length, so both methods
		// must keep the same prefix.
		String res = "hamster_";
		
		// The suffixes do not follow id order, because multi and divi names are interleaved. The
		// reverse chain in GetProgressionContentFromSegmentName has to be kept in step with this
		// table by hand.
		switch (id) {
			case 1:
				res += "multi00";
				break;
			case 2:
				res += "multi01";
				break;
			case 3:
				res += "divi01";
				break;
			case 4:
				res += "multi02";
				break;
			case 5:
				res += "multi03";
				break;
			case 6:
				res += "divi03";
				break;
			case 7:
				res += "N/A";
				break;
			case 8:
				res += "divi02";
				break;
			case 9:
				res += "multi_combo03";
				break;
			case 10:
				res += "divi_combo04";
				break;
			case 11:
				res += "multi_combo07";
				break;
			case 12:
				res += "N/A";
				break;
			case 13:
				res += "multi04";
				break;
			case 14:
				res += "divi04";
				break;
			case 15:
				res += "multi06";
				break;
			case 16:
				res += "divi06";
				break;
			case 17:
				res += "multi_combo06";
				break;
			case 18:
				res += "divi_combo05";
				break;
			case 19:
				res += "divi_combo09";
				break;
			case 20:
				res += "N/A";
				break;
			case 21:
				res += "multi05";
				break;
			case 22:
				res += "divi05";
				break;
			case 23:
				res += "multi_combo10";
				break;
			case 24:
				res += "divi_combo12";
				break;
			case 25:
				res += "divi_combo08";
				break;
			case 26:
				res += "multi_combo05";
				break;
			case 27:
				res += "multi_combo02";
				break;
			case 28:
				res += "N/A";
				break;
			case 29:
				res += "divi_combo02";
				break;
			case 30:
				res += "multi_combo04";
				break;
			case 31:
				res += "divi_combo03";
				break;
			case 32:
				res += "N/A";
				break;
			case 33:
				res += "multi07";
				break;
			case 34:
				res += "divi07";
				break;
			case 35:
				res += "divi_combo06";
				break;
			case 36:
				res += "divi_combo06";
				break;
			case 37:
				res += "multi08";
				break;
			case 38:
				res += "divi08";
				break;
			case 39:
				res += "N/A";
				break;
			case 40:
				res += "divi_combo11";
				break;
			case 41:
				res += "multi_combo09";
				break;
			case 42:
				res += "N/A";
				break;
			case 43:
				res += "multi09";
				break;
			case 44:
				res += "divi09";
				break;
			case 45:
				res += "multi_combo11";
				break;
			case 46:
				res += "divi_combo10";
				break;
			case 47:
				res += "N/A";
				break;
			case 48:
				res += "divi_combo13";
				break;
			case 49:
				res += "multi_combo08";
				break;
			case 50:
				res += "N/A";
				break;
			case 51:
				res += "divi_combo07";
				break;
			case 52:
				res += "divi10";
				break;
			case 53:
				res += "multi10";
				break;
			case 54:
				res += "divi11";
				break;
			case 55:
				res += "N/A";
				break;
			case 56:
				res += "multi11";
				break;
			case 57:
				res += "N/A";
				break;
			case 58:
				res += "multi_combo01";
				break;
			case 59:
				res += "divi_combo01";
				break;
			default:
				res += "N/A";
				break;
		}
		
		return res;
	}
	
	/// <summary>
	/// This is the reverse of GetSegmentNameFromId: it turns the suffix back into an id, then looks
	/// that id up in progressionItems. It returns null when no item has the resolved id.
	/// </summary>
	public virtual DigNodeContent GetProgressionContentFromSegmentName(string name)
	{
		DigNodeContent content = null;
		int itemId = 0;
		
		string prefix = "hamster_";		
		// Drops the first eight characters without checking that they are "hamster_". A name
		// shorter than the prefix makes Substring throw ArgumentOutOfRangeException. For example,
		// "hamster_multi03" becomes "multi03", which gives itemId 5.
		string sub = name.Substring(prefix.Length);
		
		// "hamster_N/A" and any unknown suffix fall through to itemId 0, so they find content only
		// if some item has m_id 0.
		if(sub == "multi00")
			itemId = 1;
		else if(sub == "multi01")
			itemId = 2;
		else if(sub == "divi01")
			itemId = 3;
		else if(sub == "multi02")
			itemId = 4;
		else if(sub == "multi03")
			itemId = 5;
		else if(sub == "divi03")
			itemId = 6;
		else if(sub == "divi02")
			itemId = 8;
		else if(sub == "multi_combo03")
			itemId = 9;
		else if(sub == "divi_combo04")
			itemId = 10;
		else if(sub == "multi_combo07")
			itemId = 11;
		else if(sub == "multi04")
			itemId = 13;
		else if(sub == "divi04")
			itemId = 14;
		else if(sub == "multi06")
			itemId = 15;
		else if(sub == "divi06")
			itemId = 16;
		else if(sub == "multi_combo06")
			itemId = 17;
		else if(sub == "divi_combo05")
			itemId = 18;
		else if(sub == "divi_combo09")
			itemId = 19;
		else if(sub == "multi05")
			itemId = 21;
		else if(sub == "divi05")
			itemId = 22;
		else if(sub == "multi_combo10")
			itemId = 23;
		else if(sub == "divi_combo12")
			itemId = 24;
		else if(sub == "divi_combo08")
			itemId = 25;
		else if(sub == "multi_combo05")
			itemId = 26;
		else if(sub == "multi_combo02")
			itemId = 27;
		else if(sub == "divi_combo02")
			itemId = 29;
		else if(sub == "multi_combo04")
			itemId = 30;
		else if(sub == "divi_combo03")
			itemId = 31;
		else if(sub == "multi07")
			itemId = 33;
		else if(sub == "divi07")
			itemId = 34;
		else if(sub == "divi_combo06")
			itemId = 35;
		else if(sub == "divi_combo06")
			itemId = 36;
		else if(sub == "multi08")
			itemId = 37;
		else if(sub == "divi08")
			itemId = 38;
		else if(sub == "divi_combo11")
			itemId = 40;
		else if(sub == "multi_combo09")
			itemId = 41;
		else if(sub == "multi09")
			itemId = 43;
		else if(sub == "divi09")
			itemId = 44;
		else if(sub == "multi_combo11")
			itemId = 45;
		else if(sub == "divi_combo10")
			itemId = 46;
		else if(sub == "divi_combo13")
			itemId = 48;
		else if(sub == "multi_combo08")
			itemId = 49;
		else if(sub == "divi_combo07")
			itemId = 51;
		else if(sub == "divi10")
			itemId = 52;
		else if(sub == "multi10")
			itemId = 53;
		else if(sub == "divi11")
			itemId = 54;
		else if(sub == "multi11")
			itemId = 56;
		else if(sub == "multi_combo01")
			itemId = 58;
		else if(sub == "divi_combo01")
			itemId = 59;
		else
			itemId = 0;
			
		// A linear scan in which the first item whose m_id matches wins, so duplicate ids in
		// progressionItems resolve to the earliest entry.
		for(int i = 0; i < progressionItems.Count; i++)
			if(progressionItems[i].m_id == itemId)
			{
				content = progressionItems[i].m_content;
				break;
			}
		
		return content;
	}
	
	/// <summary>
	/// Builds the name for a zero-based practice level, with the number padded to two digits. For
	/// example, Multi with lvl 2 gives "hamster_multi03", and Divi with lvl 9 gives
	/// "hamster_divi10".
	/// </summary>
	public virtual string GetSegmentNameFromPracticeLevel(DigCountMode mode, int lvl)
	{
		string name = "hamster_";
		object temp = null;
		
		if(mode == DigCountMode.Multi)
		{
			// The +1 turns the zero-based level into the one-based number in the name, so lvl 0
			// yields "multi01" and never "multi00".
			temp = (lvl + 1);
			name += "multi";
		}
		else if(mode == DigCountMode.Divi)
		{
			temp = (lvl + 1);
			name += "divi";
		}
		
		string suffix = temp.ToString();
		
		// Only single-digit numbers get a leading zero. A value of 3 becomes "03", while 10 and
		// higher stay as they are.
		if(suffix.Length < 2)
			suffix = "0" + suffix;
		
		name += suffix;
		
		return name;
	}

    /// <summary>
    /// Coroutine body that clears the current level. It hides the holes, optionally makes the
    /// player break four placed blocks, destroys the inner blocks in waves, optionally drops coins,
    /// and then removes the surrounding level geometry. clearingBlocks is reset at each exit.
    /// </summary>
    [Serializable]
    internal sealed class ClearBlocksGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal bool[] args;
        internal DigController controller;

        public ClearBlocksGenerator(bool[] arg, DigController owner)
        {
            this.args = arg;
            this.controller = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            // args needs at least two entries. Index 0 grants the coins and the level-complete
            // sound. Index 1 skips the block-breaking step and every wait, so the whole clear runs
            // within a single step of the enumerator.
            bool giveReward = this.args[0];
            bool skipAnimation = this.args[1];

            // With no level there is nothing to clear, but clearingBlocks is still reset so the
            // flag does not stay set.
            if (!this.controller.levelCreated)
            {
                this.controller.clearingBlocks = false;
                yield break;
            }

            for (int i = 0; i < this.controller.holeList.Count; i++)
            {
                // The cast to UnityEngine.Object uses Unity's overloaded truth test, so entries
                // whose objects were destroyed are skipped. Only the first child Renderer is
                // disabled; the object itself is kept.
                if ((UnityEngine.Object)this.controller.holeList[i])
                    ((Renderer)((Component)this.controller.holeList[i]).GetComponentInChildren(typeof(Renderer))).enabled = false;
            }
            this.controller.holeList.Clear();

            if (!skipAnimation)
            {
                int[] rows = new int[4];
                int[] columns = new int[4];
                this.controller.targetDigBlocks = new GameObject[4];

                // Rejection sampling: each pick draws a row from 0–4 and a column from 0–3 (the
                // int Range excludes its maximum). It redraws until the pair differs from every
                // earlier pick, giving four distinct cells out of 20.
                for (int i = 0; i < 4; i++)
                {
                    bool unique;
                    do
                    {
                        unique = true;
                        rows[i] = UnityEngine.Random.Range(0, 5);
                        columns[i] = UnityEngine.Random.Range(0, 4);
                        for (int j = 0; j < i; j++)
                        {
                            if (rows[i] == rows[j] && columns[i] == columns[j])
                                unique = false;
                        }
                    }
                    while (!unique);
                }

                for (int i = 0; i < 4; i++)
                {
                    // The block is raised 0.02 above its inner cell.
                    Vector3 position = this.controller.innerLevelArray[rows[i], columns[i]].position + new Vector3(0f, 0.02f, 0f);
                    GameObject block = UnityEngine.Object.Instantiate<GameObject>(this.controller.digBlock, position, Quaternion.identity);
                    this.controller.targetDigBlocks[i] = block.gameObject;
                }

                // The counter equals the number of blocks placed. The loop below yields one frame
                // at a time until other code brings it to zero or below, so the clear does not
                // continue while it stays positive.
                this.controller.playerClickToBreak = 4;
                this.controller.StartCoroutine(this.controller.digToolShower.SetTool((int)this.controller.digMaterial));

                while (this.controller.playerClickToBreak > 0)
                    yield return null;

                // Passing -1 to SetTool is the call made once breaking is finished, after the
                // material's tool was shown above.
                this.controller.StartCoroutine(this.controller.digToolShower.SetTool(-1));
            }

            if (StaticController.tutorialStage == TutorialStage.Quest2)
                this.controller.NextTutorialStage(TutorialStage.HighscoreMode, false);
            if (!skipAnimation && giveReward)
                this.controller.PlayRegularAudio("LevelComplete", false, 0.2f);

            // Walks column by column (dimension 1) and waits a random 0.1–0.25 s after each
            // column, so blocks break in waves. Null cells are skipped. Each effect is emitted
            // with the dig material's index before its block is destroyed.
            for (int column = 0; column < this.controller.innerLevelArray.GetLength(1); column++)
            {
                for (int row = 0; row < this.controller.innerLevelArray.GetLength(0); row++)
                {
                    if (this.controller.innerLevelArray[row, column] != null)
                    {
                        GameObject effectObject = UnityEngine.Object.Instantiate<GameObject>(this.controller.blockDestroyEffect, this.controller.innerLevelArray[row, column].transform.position, Quaternion.identity);
                        DigEffect effect = effectObject.GetComponent("DigEffect") as DigEffect;
                        effect.Emit((int)this.controller.digMaterial);
                        UnityEngine.Object.Destroy(this.controller.innerLevelArray[row, column].gameObject);
                    }
                }

                if (!skipAnimation)
                    yield return new WaitForSeconds(UnityEngine.Random.Range(0.1f, 0.25f));

                // Cracks are removed once, right after the first column breaks, so they go with
                // the first wave and not at the end.
                if (column == 0)
                {
                    for (int i = 0; i < this.controller.crackList.Count; i++)
                        UnityEngine.Object.Destroy(this.controller.crackList[i]);
                    this.controller.crackList.Clear();
                }
            }

            if (giveReward)
            {
                // rewardAmount is indexed by difficulty. The prefab index is 0–3, so coinPrefab
                // needs at least four entries. Height is 3.5 − (level + 1): level 0 gives 2.5 and
                // level 2 gives 0.5, with x and z each within ±0.8. Every coin goes into coinList,
                // which PrepareNewBatchGenerator waits to see empty.
                for (int i = 0; i < this.controller.rewardAmount[this.controller.difficulty]; i++)
                {
                    Transform coin = UnityEngine.Object.Instantiate<Transform>(this.controller.coinPrefab[UnityEngine.Random.Range(0, 4)], new Vector3(UnityEngine.Random.Range(-0.8f, 0.8f), 3.5f - (this.controller.level + 1), UnityEngine.Random.Range(-0.8f, 0.8f)), Quaternion.identity);
                    DigCoin coinScript = coin.GetComponent("DigCoin") as DigCoin;
                    coinScript.onTimer = true;
                    // Unity runs a started coroutine up to its first yield at once, so Init begins
                    // before digControllerScript is set on the next line.
                    coinScript.StartCoroutine("Init", 0f);
                    coinScript.digControllerScript = this.controller;
                    this.controller.coinList.Add(coin.gameObject);
                }
            }

            if (!skipAnimation)
                yield return new WaitForSeconds(1f);

            // Only border cells of the outer array are destroyed and the interior is left in
            // place. A 7×7 array, for example, loses its 24 edge cells.
            if (this.controller.outerLevelCreated)
            {
                for (int x = 0; x < this.controller.outerLevelArray.GetLength(0); x++)
                {
                    for (int y = 0; y < this.controller.outerLevelArray.GetLength(1); y++)
                    {
                        if (x == 0 || x == this.controller.outerLevelArray.GetLength(0) - 1 || y == 0 || y == this.controller.outerLevelArray.GetLength(1) - 1)
                            UnityEngine.Object.Destroy(this.controller.outerLevelArray[x, y].gameObject);
                    }
                }
                this.controller.outerLevelCreated = false;
            }

            // Every cell of nextLevelArray is destroyed with no null check and no guarding flag,
            // so the array must be fully populated whenever a level exists.
            for (int x = 0; x < this.controller.nextLevelArray.GetLength(0); x++)
            {
                for (int y = 0; y < this.controller.nextLevelArray.GetLength(1); y++)
                    UnityEngine.Object.Destroy(this.controller.nextLevelArray[x, y].gameObject);
            }

            if (this.controller.prevLevelCreated)
            {
                for (int x = 0; x < this.controller.prevLevelArray.GetLength(0); x++)
                {
                    for (int y = 0; y < this.controller.prevLevelArray.GetLength(1); y++)
                    {
                        for (int z = 0; z < this.controller.prevLevelArray.GetLength(2); z++)
                        {
                            // The border test uses only x and y, so every z layer under a border
                            // column is destroyed.
                            if (x == 0 || x == this.controller.prevLevelArray.GetLength(0) - 1 || y == 0 || y == this.controller.prevLevelArray.GetLength(1) - 1)
                                UnityEngine.Object.Destroy(this.controller.prevLevelArray[x, y, z].gameObject);
                        }
                    }
                }
                this.controller.prevLevelCreated = false;
            }

            // Both flags are cleared last, after all destruction has been issued, which marks the
            // clear as finished.
            this.controller.levelCreated = false;
            this.controller.clearingBlocks = false;
        }
    }

    /// <summary>
    /// Coroutine body for the intro cinematic. It saves the map pose, points the camera at the
    /// intro scene and plays the voice clips in order. Each clip drives one hamster's animation for
    /// its length, and at the end the coroutine hands off to EndIntro.
    /// </summary>
    [Serializable]
    internal sealed class IntroGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal bool firstRun;
        internal DigController controller;

        public IntroGenerator(bool firstRun, DigController owner)
        {
            this.firstRun = firstRun;
            this.controller = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            // firstRun is stored on the controller because EndIntroGenerator reads it to choose
            // where play resumes.
            this.controller.introObjectsParent.SetActive(true);
            this.controller.introFirstTime = this.firstRun;
            this.controller.cinematicPlaying = "Intro";

            // Objects are found by name, so the scene must contain IntroObject, PirateHamster,
            // map, Hamster2, Hamster3 and Hamster4, with an IntroHamster component on those used.
            // Otherwise these lookups dereference null.
            GameObject introObject = GameObject.Find("IntroObject");
            GameObject pirate = GameObject.Find("PirateHamster");
            IntroHamster pirateScript = pirate.GetComponent("IntroHamster") as IntroHamster;
            GameObject map = GameObject.Find("map");
            // Saves the map's pose so EndIntroGenerator can restore it after the map is moved onto
            // the pirate below.
            this.controller.introMapPos = map.transform.position;
            this.controller.introMapRot = map.transform.rotation.eulerAngles;
            int soundIndex = 0;
            GameObject hamster2 = GameObject.Find("Hamster2");
            IntroHamster hamster2Script = hamster2.GetComponent("IntroHamster") as IntroHamster;
            GameObject hamster3 = GameObject.Find("Hamster3");
            IntroHamster hamster3Script = hamster3.GetComponent("IntroHamster") as IntroHamster;
            GameObject hamster4 = GameObject.Find("Hamster4");
            IntroHamster hamster4Script = hamster4.GetComponent("IntroHamster") as IntroHamster;

            this.controller.cameraScript.SetCamera(CameraMode.Static, introObject.transform);
            this.controller.cameraScript.SetCameraDist(0f);
            this.controller.cameraScript.SetCameraHeight(0.15f);
            this.controller.cameraScript.SetStaticRotation(new Vector3(90f, 180f, 0f));
            // FadeIn is started without being awaited, and the fixed 1-second wait matches its 1f
            // duration.
            this.controller.StartCoroutine(this.controller.cameraScript.FadeIn(1f));
            yield return new WaitForSeconds(1f);

            this.controller.StartCoroutine(this.controller.musicScript.FadeOut(true));
            yield return new WaitForSeconds(1f);

            this.controller.cameraScript.SetTargetOffset(new Vector3(0f, 1.2f, 0f));
            // Clip 0 is spoken by the pirate. Both the animation length and the wait equal the
            // clip's length, so speech and motion end together.
            this.controller.GetComponent<AudioSource>().PlayOneShot(this.controller.introSounds[soundIndex]);
            pirateScript.SetAnimation("digidle5", this.controller.introSounds[soundIndex].length);
            yield return new WaitForSeconds(this.controller.introSounds[soundIndex].length);

            soundIndex++;
            Transform pelvis = pirate.transform.Find("pelvis");
            // The map is posed once relative to the pelvis and is not parented, so it does not
            // follow if the pirate moves afterwards.
            map.transform.position = pelvis.position + new Vector3(0f, 0.4f, 0.5f);
            map.transform.localRotation = Quaternion.Euler(0f, 270f, 90f);
            this.controller.cameraScript.SetCameraDist(1.8f);
            this.controller.cameraScript.SetCameraHeight(1.2f);
            this.controller.cameraScript.SetStaticRotation(this.controller.cameraRotation + new Vector3(-10f, 0f, 0f));
            this.controller.cameraScript.SetTargetOffset(new Vector3(0f, 0f, 0f));

            for (int line = 1; line < this.controller.introSounds.Length - 1; line++)
            {
                this.controller.GetComponent<AudioSource>().PlayOneShot(this.controller.introSounds[line]);
                if (line == 1 || line == 4)
                    hamster3Script.SetAnimation("digidle3", this.controller.introSounds[line].length);
                else if (line == 2)
                    hamster2Script.SetAnimation("digidle2", this.controller.introSounds[line].length);
                else if (line == 6)
                {
                    this.controller.GetComponent<AudioSource>().PlayOneShot(this.controller.introSounds[line + 1]);
                    hamster2Script.SetAnimation("digidle5", this.controller.introSounds[line].length);
                    hamster3Script.SetAnimation("digidle5", this.controller.introSounds[line].length);
                }
                else
                    pirateScript.SetAnimation("digidle5", this.controller.introSounds[line].length);

                yield return new WaitForSeconds(this.controller.introSounds[line].length);
            }

            // EndIntro is started, not awaited, so this coroutine finishes right after starting
            // it.
            this.controller.StartCoroutine(this.controller.EndIntro());
        }
    }

    /// <summary>
    /// Coroutine body for leaving the intro. It fades the music in and the camera out, restores the
    /// map, then either starts the first level or returns to the progression menu, before fading
    /// back in and hiding the intro objects.
    /// </summary>
    [Serializable]
    internal sealed class EndIntroGenerator : Boo.Lang.GenericGenerator<Coroutine>
    {
        internal DigController controller;

        public EndIntroGenerator(DigController owner)
        {
            this.controller = owner;
        }

        public override IEnumerator<Coroutine> GetEnumerator()
        {
            // The map is looked up before the fades and is null-checked below, so a missing map
            // only skips the restore.
            GameObject map = GameObject.Find("map");
            this.controller.StartCoroutine(this.controller.musicScript.FadeIn());
            this.controller.guiAlphaStart = true;
            // Waits for the camera fade-out to finish before restoring the map and switching
            // state.
            yield return this.controller.StartCoroutine(this.controller.cameraScript.FadeOut());

            if (map != null)
            {
                map.transform.position = this.controller.introMapPos;
                map.transform.localRotation = Quaternion.Euler(this.controller.introMapRot.x, this.controller.introMapRot.y, this.controller.introMapRot.z);
            }

            // The introFirstTime flag set by IntroGenerator decides the branch. A first run starts
            // currentProgItem with background music and, during the Intro tutorial stage, its
            // message; a later run goes to the Progression menu.
            if (this.controller.introFirstTime)
            {
                this.controller.StartLevel(this.controller.currentProgItem);
                AudioClip firstClip = null;
                AudioClip secondClip = null;
                // TryGetValue leaves a clip null when its key is absent, and the array is passed
                // to Play either way.
                this.controller.soundDictionary.TryGetValue("BG1", out firstClip);
                this.controller.soundDictionary.TryGetValue("BG2", out secondClip);
                this.controller.StartCoroutine(this.controller.musicScript.Play(new AudioClip[] { firstClip, secondClip }, true, true));
                if (StaticController.tutorialStage == TutorialStage.Intro)
                    this.controller.ShowTutorialMessage(StaticController.tutorialStage);
            }
            else
                this.controller.SwitchMenu(DigGUIState.Progression);

            yield return this.controller.StartCoroutine(this.controller.cameraScript.FadeIn(2f));

            // The intro objects are hidden only after the fade-in completes, and guiAlphaStart is
            // cleared at the very end.
            this.controller.introObjectsParent.SetActive(false);
            this.controller.guiAlphaStart = false;
        }
    }

    /// <summary>
    /// Coroutine body run between batches. It starts each hamster's LastFurballStanding, clears
    /// gui_objects, then waits a fixed time and after that for every coin to be gone.
    /// </summary>
    [Serializable]
    internal sealed class PrepareNewBatchGenerator : Boo.Lang.GenericGenerator<UnityEngine.WaitForSeconds>
    {
        internal float wait;
        internal DigController controller;

        public PrepareNewBatchGenerator(float wait, DigController owner)
        {
            this.wait = wait;
            this.controller = owner;
        }

        public override IEnumerator<WaitForSeconds> GetEnumerator()
        {
            // Each hamster's coroutine is started without being awaited, so they all run
            // concurrently with the waits below.
            for (int i = 0; i < this.controller.hamsters.Count; i++)
            {
                DigHamster hamster = ((Component)this.controller.hamsters[i]).GetComponent("DigHamster") as DigHamster;
                this.controller.StartCoroutine(hamster.LastFurballStanding());
            }
            this.controller.gui_objects.Clear();
            // The total wait is at least `wait` seconds. It runs longer, one frame at a time,
            // while coinList still holds entries that other code has not removed; with an empty
            // coinList it ends right after the fixed wait.
            yield return new WaitForSeconds(this.wait);

            while (this.controller.coinList.Count > 0)
                yield return null;
        }
    }
}
