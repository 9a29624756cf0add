/*
 * Plays a three-stroke dig animation for a spawned tool model and then removes it. SpawnTool must
 * run before Start, because Start launches Dig at once and Dig reads the tool's position. After
 * each stroke a dig effect is spawned, and Kill finally destroys both the tool and this object.
 */
using UnityEngine;
using System.Collections;

public class DigTool : MonoBehaviour
{	
	Transform myTransform;
	Transform toolTransform;
	int toolID;
	
	public GameObject killEffect;
	public GameObject digEffect;
	public Transform[] toolList;
	
	public void Start()
	{
		myTransform = transform;
		StartCoroutine(Dig());
	}
	
	public void SpawnTool(int val)
	{
		toolTransform = Instantiate(toolList[val], transform.position, Quaternion.identity);
		toolID = val;
	}
	
	public IEnumerator Dig()
	{
		var startY = toolTransform.position.y;
		for(int i=0; i<3; i++)
		{
			while(Vector3.Distance(toolTransform.position,new Vector3(toolTransform.position.x, startY,toolTransform.position.z))<0.3f)
			{
				var upPos = toolTransform.position;
				// Each frame closes deltaTime*12 of the gap to 0.5 above the rest height. At 60
				// fps that is 20%, giving 0.1, 0.18, 0.244, 0.295 and 0.336, so the rise ends
				// after five frames.
				upPos.y = Mathf.Lerp(toolTransform.position.y, startY+0.5f, Time.deltaTime*12);
				toolTransform.position = upPos;
				yield return null; 
			}
			while(Vector3.Distance(toolTransform.position,new Vector3(toolTransform.position.x, startY,toolTransform.position.z))>0.1f)
			{
				var downPos = toolTransform.position;
				downPos.y = Mathf.Lerp(toolTransform.position.y, startY, Time.deltaTime*12);
				toolTransform.position = downPos;
				yield return null;
			}
			
			var effect = Instantiate(digEffect, toolTransform.position, Quaternion.identity);
			var effectScript = effect.GetComponent("DigEffect") as DigEffect;
			effectScript.Emit(toolID);
		}
		Kill();
	}
	
	public void Kill()
	{
		Instantiate(killEffect, toolTransform.position, Quaternion.identity);
		Destroy(toolTransform.gameObject);
		Destroy(gameObject);
	}
	
	public void Main(){}
}
