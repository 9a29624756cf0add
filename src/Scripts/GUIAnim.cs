/*
 * Plays a frame animation either from a list of textures, one per frame, or from tile maps, square
 * textures each holding a grid of frames. Update advances the frame on a timer; GetImage returns
 * the current texture and GetTile its UV rect on a tile map. StartPlay rewinds, and SetPlayOnce
 * chooses stopping on the last frame over looping.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIAnim
{
	public string m_name;
	public bool m_tileMap = false;
	public int m_images;
	public int[] m_mapSize = new int[1];
	
	public Vector2 m_tileSize;
	
	public List<Texture> m_list = new List<Texture>();
	public int m_id;
	public int m_delay;
	private Texture m_image;
	private float m_counter;
	private int m_frame;
	private bool m_playOnce = false;
	private bool m_playing = true;
	
	private int m_maxImagesOnMap;
	private int m_mapNr;
	private int m_usedFrames;
	
	// normal constructor
	public GUIAnim(string name, bool tileMap, List<Texture>list, int id, int delay)
	{
		m_name = name;
		m_tileMap = tileMap;
		m_list = list;
		m_id = id;
		m_delay = delay;
		// The list must hold at least one texture, because the first is read here.
		m_image = m_list[0];
	}

	// tilemap constructor
	public GUIAnim (string name, bool tileMap, List<Texture>list, int images, int [] mapSize, Vector2 tileSize)
	{
		m_name = name;
		m_tileMap = tileMap;
		m_list = list;
		m_id = 0;
		m_delay = 0;
		m_images = images;
		m_mapSize = mapSize;
		m_tileSize = tileSize;
		m_image = m_list[0];
	}
	
	public virtual bool IsPlaying ()
	{
		return m_playing;
	}
	
	public virtual Texture GetImage () 
	{
		return m_image;
	}

	public virtual Rect GetTile ()
	{
		// A m_mapSize entry is the side length of a square map; 512 with 128-pixel tiles gives 4
		// tiles per row, each 0.25 wide.
		float maxDivX = (m_mapSize[m_mapNr] * 1.0f)/(m_tileSize.x * 1.0f);
		float maxDivY = (m_mapSize[m_mapNr] * 1.0f)/(m_tileSize.y * 1.0f);
		
		// uvs, float
		float newWidth = 1.0f/maxDivX;
		float newHeight = 1.0f/maxDivY;
		
		int frameOnMap = m_frame - m_usedFrames;
		float tileX = (frameOnMap - Mathf.Floor (frameOnMap/maxDivX) * maxDivX) * newWidth; // calculate position for frame, basically a modulus
		// Rows count from the top: frameOnMap 5 on that map is column 1, row 1, giving x 0.25 and
		// y 0.5.
		float tileY =  1.0f - newHeight - (Mathf.Floor (frameOnMap/maxDivX) * newHeight); //row, 0 is bottom row
		
		return new Rect (tileX, tileY, newWidth, newHeight); // position, size, in uv space (0-1)
	}

	public virtual void SetList (List<Texture> list) {
		m_list = list;
	}
	
	public virtual void SetPlayOnce (bool playOnce) {
		m_playOnce = playOnce;
	}
	
	public virtual void StartPlay () {
		m_frame = 0;
		m_mapNr = 0;
		m_usedFrames = 0;
		m_counter = 0;
		m_image = m_list[0];
		m_playing = true;
	}
	
	public virtual void Update ()
	{
		// recalculate every update to allow size changes
		m_maxImagesOnMap = (int)(m_mapSize[m_mapNr] / m_tileSize.x * (m_mapSize[m_mapNr] / m_tileSize.y));
		
		if (!m_tileMap)
			m_image = m_list[m_frame];
		
		if (m_playing)
		{
			// Frame time is delay/50 seconds, e.g. delay 5 gives 0.1 s; the tilemap constructor's
			// delay of 0 divides to infinity, so a frame advances every Update. Leftover time is
			// dropped when the counter resets.
			m_counter += (Time.deltaTime/((float)m_delay*1)*50);
			if (m_counter > 1.0f)
			{
				m_frame++;
				if ((!m_tileMap && (m_frame == m_list.Count)) || ((m_tileMap && (m_frame == m_images))))
					if (m_playOnce) {
						m_playing = false;
						if (m_tileMap)
							m_frame = m_images-1; // last frame
						else
							m_frame = m_list.Count-1; // last frame
					} else {	// run inifinitely
						m_frame = 0;
						m_mapNr = 0;
						m_usedFrames = 0;
					}
				
				if (m_tileMap) {
					// With 16 frames per map, frame 16 switches to the next texture and later
					// frames are counted from there.
					if (m_frame >= m_maxImagesOnMap+m_usedFrames) { // cant show more frames, advance to next map
						m_mapNr++;
						m_usedFrames = m_frame;
					}
					
					if (m_mapNr >= m_mapSize.Length) { // mapNr out of bounds
						m_mapNr = 0;
						m_usedFrames = 0;
					}
					
					m_image = m_list[m_mapNr];
				}
				
				m_counter = 0;
			}
		}
	}
}
