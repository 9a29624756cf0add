/*
 * Samples the left mouse button each frame into three flags (pressed this frame, released this
 * frame, held) and copies the position from StaticController.GUIMousePosition, so other scripts
 * read one per-frame snapshot through the getters.
 */
using UnityEngine;

[System.Serializable]
public class MyInput : MonoBehaviour
{
	
	//whether or not gui pressed
	bool is_down;
	bool is_pressed;
	bool is_released;
	Vector2 position;
	

	public virtual void Initialize()
	{
		position.x = 0;
		position.y = 0;
	}

	public virtual void Update()
	{
		// Pressed and released are true only on the single frame of the change.
		is_pressed = Input.GetMouseButtonDown( 0 );
		is_released = Input.GetMouseButtonUp( 0 );
		is_down = Input.GetMouseButton( 0 );
		
		position.x = StaticController.GUIMousePosition().x;
		position.y = StaticController.GUIMousePosition().y;
	}
		
	public virtual Vector2 GetPosition()
	{
		return position;
	}
	
	public virtual bool GetPressed()
	{
		return is_pressed;
	}
	
	public virtual bool GetReleased()
	{
		return is_released;
	}
	
	public virtual bool GetDown()
	{
		return is_down;
	}
	
	
	
	public virtual void Main()
	{
	}
}
