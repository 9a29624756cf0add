/*
 * Places one dino pit prefab in the scene, chosen by cinematic stage and purchased rewards. Awake
 * schedules SetStartPit half a second later; it picks a pit index and hands it to CreatePit, which
 * replaces any earlier pit.
 */
using UnityEngine;
using System;

[Serializable]
public class DinoPitCtrl : MonoBehaviour
{
	GameObject currentPit;
	float startX = -50;
	float startY = -0.05f;
	float startZ = 12;
	AssetScript assetScript;
	// Use this for initialization
	public virtual void Awake ()
	{
	    // assetScript is set on the next line, before the delayed call runs.
	    Invoke("SetStartPit", 0.5f);
	    assetScript = (AssetScript)GetComponent("AssetScript");
	}
	
	public virtual void SetStartPit (){
		if(StaticController.cinematicStage == CinematicStage.Chapter2)
		{
		    if(StaticController.instance.rewardList[23].m_purchased)
		    {
			    GameObject[] go = GameObject.FindGameObjectsWithTag("Partydrapes");
			    PartydrapesScript drapesScript = null;
			    for (int i1 = 0; i1 < go.Length; i1 ++)
			    {
				    drapesScript = (PartydrapesScript)go[i1].GetComponent("PartydrapesScript");
				    drapesScript.Activate();
			    }		
		    }		
			// Checks from the highest reward down, so reward 21 gives pit 3 even when 17 and 19
			// are also bought; stages not named here create no pit.
			if(StaticController.instance.rewardList[21].m_purchased)
				CreatePit(3);
			else if(StaticController.instance.rewardList[19].m_purchased)
				CreatePit(2);
			else if(StaticController.instance.rewardList[17].m_purchased)
				CreatePit(1);
			else
				CreatePit(0);
		}
		else if(StaticController.cinematicStage == CinematicStage.Chapter2Start)
			CreatePit(0);
		else if(StaticController.cinematicStage == CinematicStage.Chapter2End)
			CreatePit(0);
	}
	
	public virtual void CreatePit (int pit){
			// Keeps at most one pit alive.
			if(currentPit != null)
			Destroy(currentPit);
			currentPit = (GameObject)Instantiate(assetScript.dinoPit[pit],new Vector3(startX,startY,startZ),Quaternion.identity);
	}
	
	public virtual void Main (){}
}
