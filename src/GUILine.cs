using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GUILine {

	//Line data:
	public Texture2D m_texture;		//the texture
	public LineType m_type;					//the type

	public Vector2 m_start;					//the start
	public Vector2 m_end;					//the end
	public float m_length;					//its length

	public int m_pointAmount;				
	public float m_tilt;					//the tilt of the line
	public List<Vector2> m_points;			//the points on the line

	public int m_tier;

	/// <summary>
	/// Grid coordinates, kept so UpdatePos can recompute the ends after a resolution change. Only
	/// the five-argument constructor sets them. With both left at zero, both ends land on the same
	/// spot and the length is 0.
	/// </summary>
	private Vector2 m_initStart;
	private Vector2 m_initEnd;

	//////////////////
	///Constructors///
	//////////////////

	///NON INITIALIZING///
	public GUILine(){

		m_points = new List<Vector2>();

		//set start and end to nothing plz
		this.m_start = new Vector2(0,0);
		this.m_end = new Vector2(10,10);
	}

	/// <summary>
	/// Takes raw pixel positions. It sets no length, tilt, type or points, so Draw has nothing
	/// sized to draw until an Init method or UpdatePos runs. Those methods read
	/// m_initStart/m_initEnd, which stay at zero here.
	/// </summary>
	public GUILine(Texture2D tex, int startX, int startY, int endX, int endY){

		m_points = new List<Vector2>();

		m_texture = tex;

		this.m_start = new Vector2(startX, startY);
		this.m_end = new Vector2(endX, endY);
	}

	/// INITIALIZING///
	public GUILine(Texture2D tex, Vector2 start, Vector2 end, int tier, LineType type){

		m_points = new List<Vector2>();

		m_texture = tex;
			
		m_initStart = start;
		m_initEnd = end;
			
		this.m_tier = tier;
		this.m_type = type;
			
		// The point count is fixed here. UpdatePos only moves existing points, so a later resize
		// changes the spacing, not the number of dots.
		switch(m_type){
		case LineType.Solid:			InitLine();				break;
		case LineType.Dotted:			InitCircles();			break;
		case LineType.Broken:			InitBrokenLine();		break;
		case LineType.Connection:		InitConnection();		break;
		default:																															break;
		}
	}

	/// <summary>
	/// Reference width for the x mapping: x = ScreenWidth / LineScreenW() * Unscale(128 + 128 *
	/// gridX). For example, gridX 1 gives 256 before Unscale. The int cast truncates, so gridX 0.3
	/// gives 166, not 166.4. Subclasses can override the width.
	/// </summary>
	virtual public float LineScreenW(){
		return 1024f;
	}

	//! Dotted lines


	virtual public void InitCircles(){

		//set start and end
		m_start.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initStart.x));
		// y is not scaled by screen size: 64 reference pixels per grid step around 384. For
		// example, gridY -2 gives 256.
		m_start.y = 384 + m_initStart.y * 64;

		m_end.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initEnd.x));
		m_end.y = 384 + m_initEnd.y * 64;

		//get the lentgh of the line
		m_length = Vector2.Distance(m_start, m_end);

		//now get the amount of points from the start to the end
		m_pointAmount = (int)Mathf.Max(1,Mathf.Floor(m_length / 32f));		

		//For each point, lerp from the start to end
		for(int i = 0;i < m_pointAmount; i ++){

			// A count of floor(length / 32), at least 1, with t = i / count. So t lies in [0, 1)
			// and no point sits on m_end. For example, length 100 gives 3 points at t = 0, 1/3 and
			// 2/3.
			float t = (float)i * 1f / ((float)m_pointAmount * 1f)  ;	//get the difference between these two points

			Vector2 p = Vector2.Lerp(m_start, m_end, t);		//lerp it

			//Create a guicircle that draws at "p" with right radius
			m_points.Add(p);

		}
	}

	//! Connection lines

	virtual public void InitConnection(){

		//set start and end
		m_start.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initStart.x));
		m_start.y = 384 + m_initStart.y * 64;
		
		m_end.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initEnd.x));
		m_end.y = 384 + m_initEnd.y * 64;
		
		//get the lentgh of the line
		m_length = Vector2.Distance(m_start, m_end);
		
		//now get the amount of points from the start to the end
		m_pointAmount = (int)Mathf.Max(1,Mathf.Floor(m_length / 32f));		
		
		//For each point, lerp from the start to end
		for(int i = 0;i < m_pointAmount; i ++){
			
			float t = (float)i * 1f / ((float)m_pointAmount * 1f)  ;	//get the difference between these two points
			
			Vector2 p = Vector2.Lerp(m_start, m_end, t);		//lerp it
			
			//Create a guicircle that draws at "p" with right radius
			m_points.Add(p);
			
		}
	}

	//! Broken lines

	virtual public void InitBrokenLine(){
		//set start and end
		m_start.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initStart.x));
		m_start.y = 384 + m_initStart.y * 64;
			
		m_end.x =  StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initEnd.x));
		m_end.y = 384 + m_initEnd.y * 64;
			
		//get the lentgh of the line
		m_length = Vector2.Distance(m_start, m_end);

		//Get the angle of the line for the dotted line
		m_tilt = Mathf.Atan2(m_end.y-m_start.y, m_end.x-m_start.x) * 180 / Mathf.PI;

		//now get the amount of points from the start to the end
		m_pointAmount = (int)Mathf.Floor(m_length / 48f);		
			
		//For each point, lerp from the start to end
		for(int i = 0;i < m_pointAmount; i ++){
				
			// Unlike the dotted and connection counts, this one has no lower bound of 1. A line
			// shorter than 48 px gets no segments and draws nothing.
			float t = (float)i * 1f / ((float)m_pointAmount * 1f)  ;	//get the difference between these two points
				
			// Segments are laid along the horizontal through m_start. Draw rotates them by m_tilt
			// around the pivot.
			Vector2 p = new Vector2(m_end.x,m_start.y);
			
			//Create a guicircle that draws at "p" with right radius
			m_points.Add(Vector2.Lerp(m_start, p, t));
				
		}
	}

	//! Solid lines

	virtual public void InitLine(){
			
		//set start and end
		m_start.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initStart.x));
		// A solid line keeps no points. Draw stretches one texture over m_length and rotates it by
		// m_tilt.
		m_start.y = 384 + m_initStart.y * 64;
			
		m_end.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initEnd.x));
		m_end.y = 384 + m_initEnd.y * 64;
			
		//get the lentgh of the line
		m_length = Vector2.Distance(m_start, m_end);
			

		//Get the angle of the line for the dotted line
		m_tilt = Mathf.Atan2(m_end.y-m_start.y, m_end.x-m_start.x) * 180 / Mathf.PI;

	}

	/// <summary>
	/// Recomputes both ends from the stored grid coordinates. It keeps the existing point count, so
	/// only positions and tilt change.
	/// </summary>
	virtual public void UpdatePos(){
		//set start and end
		m_start.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initStart.x));
		m_start.y = 384 + m_initStart.y * 64;
		
		m_end.x = StaticController.ScreenWidth() / LineScreenW() * StaticController.Unscale((int)(128 + 128 * m_initEnd.x));
		m_end.y = 384 + m_initEnd.y * 64;
		
		//get the lentgh of the line
		m_length = Vector2.Distance(m_start, m_end);
		
		switch(m_type){
		case LineType.Solid: 
			//Get the angle of the line for the dotted line
			m_tilt = Mathf.Atan2(m_end.y-m_start.y, m_end.x-m_start.x) * 180 / Mathf.PI;
			break;
		case LineType.Dotted:
			//For each point, lerp from the start to end
			for(int i = 0;i < m_points.Count; i ++){
				
				// With an empty list the loop never runs, so the division by Count cannot hit
				// zero.
				float t = (float)i * 1f / ((float)m_points.Count * 1f)  ;	//get the difference between these two points
				
				m_points[i] = Vector2.Lerp(m_start, m_end, t);		//lerp it

			}
			break;

		case LineType.Connection:

			for(int i = 0;i < m_points.Count; i ++){
				
				float t = (float)i * 1f / ((float)m_points.Count * 1f)  ;	//get the difference between these two points
				
				m_points[i] = Vector2.Lerp(m_start, m_end, t);		//lerp it
				
			}
			break;

		case LineType.Broken:


			// Atan2 gives radians, and RotateAroundPivot expects degrees, hence * 180 / PI. GUI y
			// grows downward, so a positive angle turns clockwise. For example, dx = dy gives 45.
			m_tilt = Mathf.Atan2(m_end.y-m_start.y, m_end.x-m_start.x) * 180 / Mathf.PI;
			//For each point, lerp from the start to end
			for(int i = 0;i < m_points.Count; i ++){
				
				float t = (float)i * 1f / ((float)m_points.Count * 1f)  ;	//get the difference between these two points
				
				// The horizontal end is m_length to the right of m_start, at m_start's height.
				Vector2 p = new Vector2(m_start.x + m_length,m_start.y);
				
				m_points[i] = Vector2.Lerp(m_start, p, t);
				
			}
			break;
		default:
			break;
		}


	}




	//////////////
	///The Draw///
	//////////////

	virtual public void Draw(int tier, int transitionOffset, bool transitionScreen){

		//If we are the right tier
		if(tier == m_tier){

			// cache some colors
			Color32 tierCol = new Color32(0,0,0,0);
			//Get the color for the line
			switch(tier)
			{
				
			case 1:
				tierCol = new Color32(0,234,234,255);
				break;
			case 2:
				tierCol = new Color32(227,0,96,255);
				break;
			case 3:
				tierCol = new Color32(236,186,0,255);
				break;
			case 4:
				tierCol = new Color32(237,0,0,255);
				break;
			case 5:
				tierCol = new Color32(0,78,236,255);
				break;
			case 6:
				tierCol = new Color32(0,226,63,255);
				break;
			case 7:
				tierCol = new Color32(255,216,0,255);
				break;
			case 8:
				tierCol = new Color32(0,255,204,255);
				break;
			// Tiers outside 1–8 keep Color32(0,0,0,0), so the texture is drawn fully transparent.
			default:
				//none
				break;
				
			}
			
			GUI.color = tierCol;
			
			//get the difference in x/y
			float aspect = (float)StaticController.ScreenWidth() * 1f / (float)StaticController.ScreenHeight() * 1f;
			// Ratio of the current aspect to 4:3. For example, 16:9 gives 1.7778 / 1.33333 ≈
			// 1.333.
			float aspectVs4by3 = aspect/ 1.33333f;
			
			
			// Scale relative to a 768-high layout. For example, 1080 px gives 1.40625.
			float guiScale = (float)StaticController.ScreenHeight() / 768f;
			// offset * (1 - guiScale). For example, offset 100 at scale 1.40625 gives -40.625.
			float offsetTour = (float)transitionOffset - (float)transitionOffset*guiScale;
			// posX/posY are only the rotation pivot. The rects below use the unscaled m_start and
			// m_points.
			float posX = (m_start.x * guiScale - offsetTour * aspectVs4by3);
			float posY = (m_start.y * guiScale + StaticController.LetterBoxHeightDiff());
			
			if(transitionScreen){
				// A shift of 1024 * (1 - guiScale) * aspectVs4by3, with its direction taken from
				// the offset's sign. An offset of 0 counts as positive.
				float LevelOffset = ((1024f - 1024f * guiScale))* aspectVs4by3;
				if (transitionOffset < 0)
					posX -= (LevelOffset);
				else
					posX += (LevelOffset);
			}
			
			
			switch(m_type){
			case LineType.Solid:
				GUIUtility.RotateAroundPivot(m_tilt,new Vector2(posX, posY));
				GUI.DrawTexture(new Rect(m_start.x,m_start.y-8, m_length,16), m_texture, ScaleMode.StretchToFill, true);
				// RotateAroundPivot changes GUI.matrix. Rotating back by -m_tilt around the same
				// pivot restores it for everything drawn afterwards.
				GUIUtility.RotateAroundPivot(-m_tilt,new Vector2(posX, posY));
				break;
			case LineType.Dotted:
				
				for(int i = 0; i < m_points.Count; i++){
					
					GUI.DrawTexture(new Rect(m_points[i].x-8,m_points[i].y-8, 16,16), m_texture, ScaleMode.StretchToFill, true);
				}
				
				break;
			case LineType.Broken:
				
				GUIUtility.RotateAroundPivot(m_tilt,new Vector2(posX, posY));
				for(int i = 0; i < m_points.Count; i++){
					
					// 32-wide segments every 48 px leave 16-px gaps between dashes.
					GUI.DrawTexture(new Rect(m_points[i].x,m_points[i].y-8, 32,16), m_texture, ScaleMode.StretchToFill, true);
					
				}
				GUIUtility.RotateAroundPivot(-m_tilt,new Vector2(posX, posY));
				break;

			case LineType.Connection:
				for(int i = 0; i < m_points.Count; i++){
					
					// 32×32 sprites centred on each point, while dotted points use 16×16.
					GUI.DrawTexture(new Rect(m_points[i].x-16,m_points[i].y-16, 32,32), m_texture, ScaleMode.StretchToFill, true);
					
				}
				
				break;
			default:
				break;
			}
			
			//Reset the GUI color
			GUI.color = Color.white;
			
		}
	}




}
