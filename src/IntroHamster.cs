/*
 * Drives the dig animations of an intro character through the legacy Animation component. Awake
 * sets wrap mode, speed and layer for each clip. SetAnimation starts a clip for a given number of
 * seconds, and Update keeps cross-fading to it while that time counts down, then falls back to the
 * looping digidle1 clip.
 */
using UnityEngine;

public class IntroHamster : MonoBehaviour
{
	/// <summary>
	/// Seconds left for the current clip. It starts at 0, so the first Update already switches to
	/// digidle1.
	/// </summary>
	private float special;
	private string anim;
	private float idleSpecial;
	
	private Animation animator;
	
	public void Awake()
	{
		// The Animation component may sit on a child object, so it is searched for in children.
		animator = (Animation)gameObject.GetComponentInChildren( typeof(Animation) );
		
		animator.GetComponent<Animation>()["digdig1"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["digdig1"].speed = 1.0f;
		
		animator.GetComponent<Animation>()["digidle1"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["digidle1"].speed = 1.0f;
	    // Idle clips go on layer 1, which takes precedence over layer 0 clips such as digdig1 and
	    // digsucces while they play.
	    animator.GetComponent<Animation>()["digidle1"].layer = 1;
		
		// Clips set to Once play a single time. The timer passed to SetAnimation decides how long
		// the character stays on them before Update returns to digidle1.
		animator.GetComponent<Animation>()["digidle2"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle2"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle2"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle3"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle3"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle3"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle4"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle4"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle4"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle5"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["digidle5"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle5"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle6"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle6"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle6"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle7"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle7"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle7"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle8"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle8"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle8"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle9"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle9"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle9"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle10"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle10"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle10"].layer = 1;
		
		animator.GetComponent<Animation>()["digidle11"].clip.wrapMode = WrapMode.Once;
	    animator.GetComponent<Animation>()["digidle11"].speed = 1.0f;
	    animator.GetComponent<Animation>()["digidle11"].layer = 1;
		
		animator.GetComponent<Animation>()["digsucces"].clip.wrapMode = WrapMode.Loop;
	    animator.GetComponent<Animation>()["digsucces"].speed = 1.0f;
		
		idleSpecial = Random.Range(0.1f, 0.2f);
	}
	
	public void Start()
	{}
	
	public void SetAnimation(string ani, float length)
	{
		anim = ani;
		PlayAnimation(length);
	}
	
	public void Update()
	{		
		// Once the timer runs out, digidle1 is restarted and the timer is reset to that clip's
		// length, so the idle loop is re-issued every cycle. For example,
		// SetAnimation("digsucces", 2) holds that clip for about 2 seconds before this branch
		// fires.
		if(special<=0)
		{
			anim = "digidle1";
			PlayAnimation(animator.GetComponent<Animation>()[anim].length);
		}
		else
		{
			animator.GetComponent<Animation>().CrossFade(anim, 0.2f);
			special -= Time.deltaTime;
		}
	}
	
	public void PlayAnimation(float delay)
	{
		animator.GetComponent<Animation>().CrossFade(anim, 0.2f);
		special = delay;
	}
	
	public void Main(){}
} 
