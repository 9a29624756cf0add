/*
 * Tracks a vertical scroll position from mouse drags in the editor, web and desktop players, or
 * from the first touch on other platforms, and keeps a short fling after release. DoUpdate is
 * meant to run once per frame: it first applies the delta stored on the previous frame, then reads
 * input to store the next one. GUIUpdate sets m_takingInput, which gates the mouse branch and the
 * touch scroll handling. Samples taken while dragging are averaged into a release velocity, and
 * NoInput lets that velocity decay and eases the position toward checkpoint multiples.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]

public class ScrollInput
{

	/// <summary>
	/// Recent per-frame velocities, truncated to int and capped at five entries by AddVelocityList.
	/// </summary>
	protected List<int> m_velocities = new List<int>();
	protected int m_scrollVelocity;
	protected float m_scrollDelta;
	protected bool m_held;
	protected float m_timeTouchPhaseEnded;
	/// <summary>
	/// Snap spacing; 0 or less turns snapping off.
	/// </summary>
	protected int m_checkPoint;
	protected float m_lastY;
	public bool m_scrollStarted = false;
	protected Vector3 m_prevMousePos;

	protected float m_prevMouseMove;


	public Rect m_rect = new Rect(0,0,0,0);
	public bool m_takingInput = true;
	public bool m_ignoreInput = false;

	public Vector2 m_position;
	public float m_setPosition;
	public bool m_repeating;
	public int m_segmentSize = 960;
	/// <summary>
	/// Segment index from the previous wrap check, compared against the current one in DoUpdate.
	/// </summary>
	public float m_prevSegment = 2;


	public ScrollInput ( )
	{
	}
	public ScrollInput ( int segmentSize)
	{
		m_segmentSize = segmentSize;
	}

	public virtual void SetRect ( Rect rect)
	{
		m_rect = rect;
	}
	public virtual void SetCheckPoints ( int p )
	{
		m_checkPoint = p;
	}
	public virtual void StopScrollVelocity ( )
	{
		m_scrollVelocity = 0;
	}
	public virtual void NoInput ( )
	{
		m_scrollStarted = false;
		float amount;
		int snappedY = 0;
		// Rounds to the nearest multiple, e.g. y 130 with checkpoint 100 gives 1.3, rounded to 1,
		// so snappedY is 100.
		if ( m_checkPoint > 0 ) 
		{

			amount =  m_position.y /  m_checkPoint;

			snappedY = Mathf.RoundToInt( amount ) * m_checkPoint;
			m_setPosition = snappedY;
		}

		// Without checkpoints this stays 0, so only the one-second decay below applies.
		float timeToStopScoll = m_checkPoint <= 0 ? 0 : 0.75f ;

		if ( m_scrollVelocity != 0 ) 
		{
			// Seconds since release; the fling fades linearly from the release velocity to 0 over
			// one second, and the delta is applied at the start of the next DoUpdate.
			float timePast = (( Time.time - m_timeTouchPhaseEnded)/1.0f);
			float scrollAmount = Mathf.Lerp( m_scrollVelocity, 0f, timePast);
			m_scrollDelta = scrollAmount * Time.deltaTime;
			if ( timePast >= 1.00f  )
				m_scrollVelocity = 0;
			if ( ( timeToStopScoll > 0 ) && ( timePast >= timeToStopScoll))
				m_scrollVelocity = (int)Mathf.MoveTowards( m_scrollVelocity, 0f, Time.deltaTime * 10);
		}
		else 
		{
			// snappedY is only computed when checkpoints are set, so easing happens only then.
			if(m_checkPoint > 0 )
				m_position.y = Mathf.Lerp(m_position.y, snappedY, Time.deltaTime * 15);
			m_scrollDelta = 0;
		}
	}
	public virtual void GUIUpdate ( )
	{
		float h = StaticController.ScreenHeight () / 768f;
		m_takingInput = true;
		// m_takingInput is true only while the GUI mouse position lies inside m_rect.
		if ( !m_rect.Contains( GUIUtility.ScreenToGUIPoint(new Vector2( StaticController.GUIMousePositionNonDiff().x, StaticController.GUIMousePositionNonDiff().y)))) 
		{
			m_takingInput = false;
		}
	}

	public virtual void DoUpdate ( bool takingInput = true )
	{
		m_held = false;
		// Applies last frame's delta before reading new input, so movement trails input by one
		// frame.
		m_position.y = m_position.y + m_scrollDelta;
		m_scrollDelta = 0;

		if ( m_ignoreInput )
		{
			NoInput ();
		}
		else
		{
			if ( Application.isEditor || Application.isWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer 
				|| Application.platform ==  RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64 || Application.platform == RuntimePlatform.WSAPlayerARM)
			{

				if ( Input.GetMouseButtonDown (0)  && m_takingInput  ) 
				{
					m_held = true;
					// Start point for the 10-pixel threshold that marks a drag as a scroll.
					m_lastY = StaticController.GUIMousePosition().y;
				}
				else if ( Input.GetMouseButton (0)   && m_takingInput ) 
				{
					m_held = true;

					if ( Mathf.Abs ( m_lastY - StaticController.GUIMousePosition().y) > 10  )
					{
						m_scrollStarted = true;
					}
					// m_prevMousePos is refreshed at the end of every frame in this branch, so
					// this is the movement since the last frame.
					m_scrollDelta = m_prevMousePos.y -  StaticController.GUIMousePosition().y;

					AddVelocityList( m_scrollDelta / Time.deltaTime );

					m_prevMouseMove = Time.time;
				} 
				else if ( Input.GetMouseButtonUp (0)  && m_takingInput ) 
				{
					m_held = true;
					// Fling velocity is the mean of the stored samples; clearing them means the
					// next drag starts fresh, and the time stamp drives the decay in NoInput.
					m_scrollVelocity = (int)GetMeanVelocity();
					m_velocities.Clear();

					m_timeTouchPhaseEnded = Time.time;
				} 
				else 
				{
					NoInput();
				}
				m_prevMousePos = StaticController.GUIMousePosition ();
			}
			if ( !Application.isEditor && !Application.isWebPlayer  && Application.platform != RuntimePlatform.WebGLPlayer 
				&& Application.platform !=  RuntimePlatform.OSXPlayer && Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.WSAPlayerX86 && Application.platform != RuntimePlatform.WSAPlayerX64 && Application.platform != RuntimePlatform.WSAPlayerARM)
			{

				if ( Input.touchCount > 0 ) 
				{
					Touch touch = Input.touches[0];
					switch ( touch.phase )
					{
					case TouchPhase.Began:
						m_held = true;
						m_lastY = touch.position.y;
						break;
					case TouchPhase.Stationary:
						m_held = true;
						if ( m_takingInput )
						{
							if ( Mathf.Abs ( m_lastY - touch.position.y) > 10  )
							{
								m_scrollStarted = true;
							}
							m_scrollDelta = FixedDelta(touch).y;
							AddVelocityList( m_scrollDelta / Time.deltaTime );
						}
						break;
					case TouchPhase.Moved:
						m_held = true;
						if ( m_takingInput )
						{
							if ( Mathf.Abs ( m_lastY - touch.position.y) > 10  )
							{
								m_scrollStarted = true;
							}
							m_scrollDelta = FixedDelta(touch).y;

							AddVelocityList( m_scrollDelta / Time.deltaTime );
						}
						break;
					case TouchPhase.Ended:
						m_held = true;
						if ( m_takingInput )
						{
							m_scrollVelocity = (int)GetMeanVelocity();
							m_velocities.Clear();
							m_timeTouchPhaseEnded = Time.time;
						}
						break;
						case TouchPhase.Canceled:
						break;
					default:
						break;
					}
				}
				else 
				{
					NoInput ();
				}
			}
		}
		if ( m_repeating )
		{
			// Keeps the position within one segment: with size 960 and previous segment 2, y 1920
			// gives ceil(1925/960) = 3, so y drops to 960 and the segment becomes ceil(965/960) =
			// 2 again.
			float currentSegment =Mathf.Ceil((m_position.y + 5) / m_segmentSize);

			if ( currentSegment > m_prevSegment )
			{
				m_position.y = m_position.y - m_segmentSize;
			}
			else 
			if ( currentSegment < m_prevSegment )
			{
				m_position.y = m_position.y + m_segmentSize;
			}
			m_prevSegment = Mathf.Ceil((m_position.y + 5) / m_segmentSize);

		}
	}
	public virtual Vector2 FixedDelta ( Touch t)
	{
		// Clamps the touch interval to 30–100% of the frame time and scales the delta by the
		// ratio. For example, 0.008 against a frame of 0.016 scales by 2. A zero frame time gives
		// 0/0, so the scale falls back to 1.
		float time = Mathf.Clamp (t.deltaTime, Time.deltaTime * 0.3f, Time.deltaTime);

		float val = Time.deltaTime / time;

		if ( float.IsNaN( val ) || float.IsInfinity(val) )
			val = 1.0f;

		return t.deltaPosition * val;


	}

	public virtual void AddVelocityList ( float val )
	{
		// Drops the oldest sample once five are stored, so the mean covers at most the last five
		// frames.
		if ( m_velocities.Count > 4 )
			m_velocities.RemoveAt( 0);
		m_velocities.Add( (int)val);
	}
	public virtual float GetMeanVelocity ( )
	{
		float total = 0, returnfloat = 0;
		for ( int  i = 0; i < m_velocities.Count; i++ )
		{
			int j = m_velocities[i];
			total = total + j;
		}

		// Returns 0 when empty; otherwise the plain average, e.g. 100, 200 and 300 give 200.
		if ( m_velocities.Count < 1 )
			returnfloat = 0;
		else 
			returnfloat = total / ( m_velocities.Count * 1f );
		return returnfloat;
	}

	public virtual float GetScrollChange ( )
	{
		return m_scrollDelta;
	}
	public virtual float GetScrollVelocity ( )
	{
		return m_scrollVelocity;
	}
	public virtual bool GetHeld ( )
	{
		return m_held;
	}
}
