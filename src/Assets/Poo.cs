/*
 * Grows from zero scale toward its original scale times a per-model modifier, counts down a timer,
 * and when it expires or Die is called removes itself from its Pen's m_poo_list and is destroyed,
 * optionally leaving a splat. SetMaster has to be called before Die can run.
 */
using UnityEngine;



[System.Serializable]
public class Poo : MonoBehaviour
{
	public Mesh[] pooList = new Mesh[7];
	
	public GameObject pooSplat;
	
	Pen master;
	float timer;
	Vector3 scale;
	Transform myTransform;
	float scaleMod = 1;
	
	//special-case scaling modifier for pooliet, who is way too big
	float[] scaleList = new float[] {1,1,1,1,1,0.5f,1,1,1};
	

	public virtual void Awake()
	{
		myTransform = transform;
		scale = myTransform.localScale;
		// Starts at zero size; Update grows it toward the saved scale.
		myTransform.localScale = Vector3.zero;
	}
	
	public virtual void SetModel( int val )
	{
		(GetComponent( typeof(MeshFilter) ) as MeshFilter).mesh = pooList[ val ];
		// val indexes both pooList and scaleList, so it must be within pooList's range.
		scaleMod = scaleList[ val ];
	}
	
	public virtual void SetMaster( Pen pen )
	{
		master = pen;
	}
	
	public virtual void SetTimer( float val )
	{
		timer = val;
	}
	
	
	
	public virtual void Update()
	{
		timer -= Time.deltaTime;
		if( timer <= 0 )
			Die( false );
		
		// Lerp closes part of the remaining gap each frame; growth stops once within 0.1 of the
		// target.
		if( Vector3.Distance( myTransform.localScale, scale*scaleMod ) > 0.1f )
			myTransform.localScale = Vector3.Lerp( myTransform.localScale, scale*scaleMod, Time.deltaTime * 5 );
	}
	
	
	
	public virtual void Die( bool splat )
	{
		master.m_poo_list.Remove( this.gameObject );
		
		if (splat)
		{
			Instantiate( pooSplat, transform.position, Quaternion.identity );
		}
		Destroy( this.gameObject );
	}
	
	public virtual void Main()
	{}
}
