using UnityEngine;

[System.Serializable]
public class GuiObject {
	
	public Vector3 m_position;				//The world position of this object
	public Vector2 m_size;					//The size of this object
	
	public Texture2D m_texture;				//The texture from this object (text is default)
	public string m_text;					//The given text in the GUI
	
	public Texture2D m_bubble_texture;		//The texture of the bubble
	
	public Transform m_target;				//The target from this object
	
	public float m_life;					//How long can the popup be visible
	public float m_duration;				//The remaining duration on this gui object
	
	public Vector3 m_position_screen;		//pos on screen
	public Vector2 m_max_size;				//how big it becomes
	public float m_height = 5f;				//height above the object

	public bool m_dead;						//are we visible
	
	public FarmGameController m_controller;	//the main controller 	
	public DigController m_controller_hamster; // generic dig controller.

	public GuiObject(Vector3 pos, Texture2D tex, Texture2D bubble_tex, Vector2 size, Transform target, float life, FarmGameController controller){
		
		
		m_position = pos;
		m_texture = tex;
		m_bubble_texture = bubble_tex;
		
		m_max_size = size;
		m_size = new Vector2(1,1);
		m_target = target;
		m_life = life;
		m_duration = 0;
		m_dead = false;
		m_controller = controller;
	}


	/// <summary>
	/// Constructor for the text version
	/// </summary>
	public GuiObject(Vector3 pos, string text, Texture2D bubble_tex, Vector2 size, Transform target, float life, FarmGameController controller){

		m_position = pos;
		m_text = text;
		
		m_bubble_texture = bubble_tex;
		
		m_max_size = size;
		m_size = new Vector2(1,1);
		m_target = target;
		m_life = life;
		m_duration = 0;
		m_dead = false;
		m_controller = controller;
	}

	/// <summary>
	/// Construtor for the Dig generic Version
	/// </summary>
	public GuiObject(Vector3 pos, Texture2D tex, Texture2D bubble_tex, Vector2 size, Transform target, float life, DigController controller)
	{
		// The dig popup floats 1 unit above its target instead of 5.
		m_height = 1f;
		m_position = pos;
		m_texture = tex;
		m_text = string.Empty;
		
		m_bubble_texture = bubble_tex;
		
		m_max_size = size;
		m_size = new Vector2(1,1);
		m_target = target;
		m_life = life;
		m_duration = 0;
		m_dead = false;
		m_controller_hamster = controller;
	}

	//! Texture

	virtual public void Update(){
		
		//if our target is not null
		if(m_target != null){
			m_position = m_target.position + new Vector3(0, m_height, 0);
		}
		
		//Set our local screen position (for efficiency through many Draws of the GUI
		if(Camera.main != null)
			m_position_screen = Camera.main.WorldToScreenPoint(m_position);
		
		//Grow us eh
		if(m_size.x < m_max_size.x)
			m_size.x = Mathf.Lerp (m_size.x, m_max_size.x + 1, 8* Time.deltaTime);
		if(m_size.y < m_max_size.y)
			m_size.y = Mathf.Lerp (m_size.y, m_max_size.y + 1, 8* Time.deltaTime);
		
		//if our duration isn't 0
		if(m_life > -1){
			//increment our duration
			m_duration += 1 * Time.deltaTime;
			
			//if our duration is higher, kill us!!
			if(m_duration >= m_life)
				m_dead = true;
		}
		
	}

	virtual public void CheckDead(){
		//if we are dead remove us from the list!!
		if(m_dead){

			// The Dig constructor sets only m_controller_hamster, so one of the two controllers
			// must be set or this branch throws.
			if (m_controller != null)
				m_controller.gui_objects.Remove(this);
			else
				m_controller_hamster.RemoveGUIObject (this);
		}

	}

	//! Draw
	
	virtual public void Draw(){
		
		//The distance of the objet
		float distance;
		
		//If we have a camera (no camera = crashed game haha)
		if(Camera.main != null)
			distance = Vector3.Distance(m_position, Camera.main.transform.position);
		else
			distance = 1;
		
		// Sizes are authored for a 768 px tall screen; at 1080 px the scale is 1.40625.
		float artScale = StaticController.ScreenHeight ()/768f;

		//Improve the bubble size with 20%
		//Calcuate how much we will draw of the bubble
		float w = Mathf.Max(m_size.x * 1.2f - distance * m_size.x/100, 1)*artScale;
		float h = Mathf.Max(m_size.y * 1.2f - distance * m_size.y/100, 1)*artScale;

		float x = m_position_screen.x - w/2;
		// GUI coordinates run top-down while screen points run bottom-up, so y is flipped against
		// the screen height.
		float y = StaticController.ScreenHeight() - m_position_screen.y - h/2 +  StaticController.LetterBoxHeightDiff();

		//Draw the bubble
		if(m_bubble_texture){
			GUI.DrawTexture(StaticController.Unscale(new Rect(x,y,w,h)), m_bubble_texture, ScaleMode.StretchToFill);
		}
		
		//Calcuate how much we will draw of the content
		w = Mathf.Max(m_size.x * 0.75f - distance * m_size.x/100, 1)*artScale;
		h = Mathf.Max(m_size.y * 0.75f - distance * m_size.y/100, 1)*artScale;

		x = m_position_screen.x - w/2;
		// The content is offset by 0.65 of its height instead of half, so it sits higher inside
		// the bubble.
		y = StaticController.ScreenHeight() - m_position_screen.y - h*0.65f + StaticController.LetterBoxHeightDiff();
		
		// A texture takes precedence and the text is ignored.
		if(m_texture != null){
			GUI.DrawTexture(StaticController.Unscale(new Rect(x,y,w,h)), m_texture, ScaleMode.StretchToFill);
		}
		else if (m_text != null &&m_text != ""){
			//And the text
			w = m_size.x;
			
			GUI.Label(StaticController.Unscale(new Rect(x,y,w,h)), m_text);
		}
		
		
		
	}
	
	
}
