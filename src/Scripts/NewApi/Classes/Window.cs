using UnityEngine;

[System.Serializable]
public class Window {
	
	public int m_id = -1;
	public string m_name = string.Empty;
	
	public bool m_opened = false;
	public Rect m_rect;
	
	bool m_active;
	
	public bool alwaysFront;
	
	public Window(){
		m_rect = new Rect(0,0,0,0);
	}
	public Window( int id ) 
	{
		
		m_id = id;
		
		// Null when no Windowtypes member has this value.
		m_name = System.Enum.GetName( typeof( Windowtypes ), id );
		
		m_opened = false;
		
		m_rect = new Rect (0,0,0,0);
		
	}
	
	
	public virtual void SetRect ( Rect rect ){
		// Scales from a 768-pixel-high layout: on a 1080-high screen h is 1.40625, so a 100-wide
		// rect becomes 140.625 wide.
		float h = StaticController.ScreenHeight() / 768f;
		m_rect.Set( rect.x * h, rect.y * h, rect.width * h, rect.height* h);
	}
	public virtual void SetRectNoScale( Rect rect)
	{
		m_rect.Set(rect.x, rect.y, rect.width, rect.height);
	}
	/// <summary>
	/// Must be called in every update cycle before DoUpdate, or the next DoUpdate closes the
	/// window.
	/// </summary>
	public virtual void SetActive ( ) 
	{
		m_active = true;
		if ( StaticController.currentWindows.Count > 0 )
		{
			
			int i = StaticController.currentWindows.Count - 1;
			if ( StaticController.currentWindows[i] == m_id && m_opened )
				GUI.BringWindowToFront( m_id );
		}
	}
	public virtual void DoUpdate ( )
	{
		//	if the window was set to active in this update cycle and isn't added to the list of showing windows, it gets added.
		if ( m_active && !m_opened ) 
		{
			m_opened = true;
			StaticController.currentWindows.Add( m_id );
		}
		//	if a window isn't set to active in this update cycle, and the window is set to opened, the window turns to closed.
		if ( m_opened && !m_active )
		{
			
			m_opened = false;
			StaticController.currentWindows.Remove( m_id );
		}
		// Cleared so the window stays open only while SetActive keeps being called.
		m_active = false;
		
		//	if the window is set to be always at the front and isn't last in the list of open windows, it gets moved to the end of that list.
		if ( m_opened && alwaysFront && StaticController.currentWindows.IndexOf( m_id ) != StaticController.currentWindows.Count - 1 )
		{
			StaticController.currentWindows.Remove( m_id );
			
			StaticController.currentWindows.Add( m_id );
			
		}
	}
	
	
	
	
}
