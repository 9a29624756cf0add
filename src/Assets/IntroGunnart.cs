/*
 * Drives an animated character through a string state: callers such as SetState, Wander, Chat,
 * Think and Harlem set the state, and Update cross-fades the matching clip each frame. Wander
 * walks the character through waypoints and keeps inPosition false until it finishes. ThrowFood
 * spawns and launches a food object, then reports where it landed to a Pen. Main must run before
 * Update, because it fills animator.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class IntroGunnart : MonoBehaviour
{
	//GENERAL
	Transform myTransform;
	Rigidbody myBody;
	string state;
	/// <summary>
	/// Starts true so GetInPosition reports ready before any Wander runs.
	/// </summary>
	bool inPosition=true;
	Vector3 startPos;
	
	
	//FARM TRUCK SPECIFIC
	public GameObject foodObj;
	
	
	//Anim
	public Animation animator = null;
			
	
	public virtual void Start ()
	{
		myTransform = transform;
		// Captured once so Reset can put the character back here.
		startPos = myTransform.position;
		
		myBody = myTransform.GetComponent< Rigidbody >();
		state = "idle";
	}
	
	
	
	public virtual void Update()
	{

		// A state matching no case, such as "none" set by ThrowFood, starts no cross-fade, so a
		// queued clip keeps playing.
		switch( state )
		{
			case("idle"):
				animator.CrossFade("shopidle",0.2f);
				break;
				
			case("walk"):
				animator.CrossFade("walk",0.2f);
				break;
			
			case("talk"):
				animator.CrossFade("shoptalk",0.2f);
				break;
				
			case("harlem"):
				animator.CrossFade("harlem",0.2f);
				break;
				
			case("throw"):
				animator.CrossFade("kastarmat",0.2f);
				break;
				
			case("think"):
				animator.CrossFade("boardthink",0.2f);
				break;
			
		}
	}
	
	public virtual bool GetInPosition()
	{
		return inPosition;
	}
	
		
	public virtual void Reset()
	{
		myTransform.position = new Vector3( startPos.x, startPos.y, startPos.z );
	}
	
	
	
	
	
	public virtual IEnumerator LookAt( Transform target )
	{	Vector3 lookPosition = target.position;
		// Flattening the target's height limits the turn to the vertical axis only.
		lookPosition.y = myTransform.position.y;
		if( lookPosition != myTransform.position )
		{
			Quaternion rotation = Quaternion.LookRotation(  lookPosition - myTransform.position );
			// Each Slerp covers a deltaTime-scaled fraction of the remaining angle, so the loop
			// ends once within 2 degrees rather than exactly on target.
			while( Quaternion.Angle( myTransform.rotation, rotation ) > 2 )
			{
				myTransform.rotation = Quaternion.Slerp( myTransform.rotation, rotation, Time.deltaTime * 10 );
				yield return null;
			}
		}
	}
	
	
	
	
	
	
	public virtual void SetState( string val )
	{
		state = val;
	}
	
	
	public virtual IEnumerator Wander( Transform[] target )
	{
		int pts = target.Length;
		int i;
		
		state = "walk";
		inPosition = false;
		 
		for(i=0;i<pts;i++)
		{
			// Waypoints are reached in array order; MoveTowards moves at most 4 units per second,
			// so a point 2 units away takes about half a second.
			while( Vector3.Distance( myTransform.position, target[i].position ) > 0.1f)
			{
				myTransform.position = Vector3.MoveTowards( myTransform.position, target[i].position, Time.deltaTime * 4 );
				StartCoroutine( LookAt( target[i] ) );
				yield return null;
			}
		}
		
		inPosition = true;
		state = "idle";
	}
	
	public virtual void Harlem()
	{
		state = "harlem";
	}
	
	public virtual IEnumerator ThrowFood( Vector3 dir, Pen pen )
	{
		// The offset is 2 units up plus 0.5 along world forward, not the character's facing.
		GameObject food = Instantiate( foodObj, myTransform.position + new Vector3(0,2,0) + Vector3.forward*0.5f, Quaternion.identity );
		Food foodScr = food.GetComponent( "Food" ) as Food;
		foodScr.SetHeld(false); //not held, the silly goose threw it away
		// VelocityChange ignores mass, so the food gets 10 along dir plus 10 upward whatever dir's
		// length.
		food.transform.GetComponent<Rigidbody>().AddForce( dir.normalized * 10 + Vector3.up * 10, ForceMode.VelocityChange );
		state = "none";
		
		animator.PlayQueued( "kastarmat", QueueMode.PlayNow );
		
		// State "none" holds for 0.75 seconds while the throw clip plays; the later 1-second wait
		// lets the food land first.
		yield return new WaitForSeconds( 0.75f );
		state = "idle";
		
		yield return new WaitForSeconds( 1f );
		pen.FoodDropped( food.transform.position, 0, foodScr );
	}
	
	public virtual void Think()
	{
		state = "think";
	}
	
	public virtual void Chat()
	{
		state = "talk";
	}
	
	
	
	public virtual void Main()
	{
		// Prefers an Animation on this object, otherwise the first one found in children.
		if( GetComponent<Animation>() == null )
			animator = GetComponentInChildren( typeof( Animation ) ) as Animation;
		else
			animator = GetComponent<Animation>();
		
		animator.GetComponent<Animation>()[ "walk" ].speed = 1.5f;
		animator.GetComponent<Animation>()[ "kastarmat" ].wrapMode = WrapMode.Once;
	}
}
