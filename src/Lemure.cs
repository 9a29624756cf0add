/*
 * Sets up the legacy animation clips of an NPC character. Main finds the Animation component on
 * this object or a child and configures idle, talk and call_for_attention. Start cross-fades to
 * idle on whatever the animator field holds at that point.
 */
using UnityEngine;

public class Lemure : MonoBehaviour
{
	public Animation animator;
	public NPC npcScript;
	
	public void Awake()
	{
		npcScript = GetComponent("NPC") as NPC;
	}
	
	public void Start()
	{
		animator.CrossFade("idle", 0.2f);
	}
	
	public void InitQuests()
	{}
	
	public void Main()
	{
		if( GetComponent<Animation>() == null )
			animator = (Animation)gameObject.GetComponentInChildren( typeof(Animation) );
		else
			animator = GetComponent<Animation>();

		animator.GetComponent<Animation>()["idle"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["idle"].speed = 1.0f;
	    animator.GetComponent<Animation>()["idle"].layer = 0;    
		
		animator.GetComponent<Animation>()["talk"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["talk"].speed = 1.0f;
	    // Talk and call_for_attention are on layer 1 so they override the layer 0 idle while they
	    // play.
	    animator.GetComponent<Animation>()["talk"].layer = 1;  
		
		animator.GetComponent<Animation>()["call_for_attention"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["call_for_attention"].speed = 1.0f;
	    animator.GetComponent<Animation>()["call_for_attention"].layer = 1;  
	}
}
