using UnityEngine;

public class FarmQuest {
	public string m_name;
	public int m_day;       // 0, 1, 2, 3, 4, 5, 6 = Mon-Sun
	public int m_starttime;   // 0, 1, 2, 3 = Night,Morning,Noon,Eve
	public int m_duration;    // 0, 1, 2 = 1,2,3 clock turns
	public int m_daytime;    // hour of the day, start
	public int[] m_clocktype;  // 0 = minute, 1 = 1/2 hour, 2 = quarter turn
	public int[] m_preset;     // 0 = fixed, 1 = start + clocktype * quarter * 0/1/2 (0 = half, 1 = three times)
	public int m_clockprecision;	 // 0 = clock turn, 1 = half turn, 2 = quarter turn
	public int m_startprecision; 	// 0 = day, weather... 1 = morning, etc.
	public string m_description;
	
	public int m_unlocked = 0; // not seen = 0, seen=1, complete = 2
	public int[] m_timeSpan;
	public bool m_forwardIsRandom;
	
	/// <summary>
	/// Arrays are kept by reference, so later changes to the caller's arrays show up here.
	/// </summary>
	public FarmQuest (string name, int day, int start, int dur, int daytime, int[] type, int[] preset, 
					  int clockprecision, int startprecision, string desc, int[] timeSpan, bool forwardIsRandom)
	{
		m_name = name;
		m_day = day;
		m_starttime = start;
		m_duration = dur;
		m_daytime = daytime;
		m_clocktype = type;
		m_preset = preset;
		m_clockprecision = clockprecision;
		m_startprecision = startprecision;
		m_description = desc;
		m_timeSpan = timeSpan;
		m_forwardIsRandom = forwardIsRandom;
	}
	
	/// <summary>
	/// Sets 2 whatever the current state.
	/// </summary>
	public virtual void SetCompleted () {
		m_unlocked = 2;
		return;
	}
	
	public virtual void SetUnlocked () {
		// Only moves not seen to seen. A seen or completed quest keeps its state.
		m_unlocked = (m_unlocked != 0) ? m_unlocked : 1;
		return;
	}
	
}
