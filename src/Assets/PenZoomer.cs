/*
 * Stores a Pen passed to SetPen for GetPen to return, and shows or hides the first Renderer in its
 * hierarchy.
 */
using UnityEngine;

[System.Serializable]
public class PenZoomer : MonoBehaviour
{
	Pen myPen;


	public virtual void Start()
	{
	
	}
  

  	public virtual void Update ()
  	{
  	}
  	
  	public virtual void SetPen( Pen pen )
  	{
  		myPen = pen;
  	}
  	
  	public virtual Pen GetPen()
  	{
  		return myPen;
  	}
  	
  	public virtual void Visibility( bool state )
  	{
  		// Only the first Renderer found is toggled.
  		Renderer c = GetComponentInChildren(typeof(Renderer)) as Renderer;
  		c.enabled = state;
  	}
  	
  	public virtual void Main()
  	{}
}
