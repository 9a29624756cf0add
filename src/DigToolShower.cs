/*
 * Shows one tool model at a time and plays a short pop-up motion. Use ignores calls while using_
 * is set, and SetTool waits for it to clear before changing which tool renderer is visible.
 */
using UnityEngine;
using System.Collections;

public class DigToolShower : MonoBehaviour
{	
	public Transform[] toolList;
	
	bool using_ = false;
	
	public void Start()
	{}
	
	public IEnumerator SetTool(int val)
	{
		while(using_)
			yield return null;
		
		for(int i=0; i<toolList.Length; i++)
			((Renderer)toolList[i].GetComponentInChildren(typeof(Renderer))).enabled = false;
		
		// Passing -1 leaves every tool hidden.
		if(val>-1)
			((Renderer)toolList[val].GetComponentInChildren(typeof(Renderer))).enabled = true;
	}
	
	public IEnumerator Use()
	{
		if(using_) yield break;
		
		using_ = true;
		float counter = 0;
		var defaultPos = transform.position;
		var defaultRot = transform.localRotation;
		
		var startPos = transform.position;
		startPos.y = transform.position.y - 10;
		transform.position = startPos;
		
		while(counter<360)
		{
			// At 600 per second the loop lasts 0.6 s. After counter passes 270 (0.45 s) the object
			// rises at 50 units per second, covering only about 7.5 of the 10 units, so the
			// assignment after the loop snaps it home.
			counter += 600*Time.deltaTime;
			var pos = transform.position;
			if(counter<270)
				pos.y = Mathf.MoveTowards(transform.position.y, defaultPos.y-10, Time.deltaTime*50);
			else
				pos.y = Mathf.MoveTowards(transform.position.y, defaultPos.y, Time.deltaTime*50);
			transform.position = pos;
			
			yield return null;
		}
		transform.position = defaultPos;
		transform.localRotation = defaultRot;
		using_ = false;
	}
	
	public void Main(){}
}
