/*
 * Holds an int pattern and a unique count; the default is eight zeros and count 0.
 */
using UnityEngine;

[System.Serializable]
public class ShelfGamePattern
{

	public int[] m_pattern;
	public int m_uniqueAmount;

	public ShelfGamePattern ( )
	{
		m_pattern = new int[8];
		m_uniqueAmount = 0;
	}
	public ShelfGamePattern ( int[] pattern, int uniqueAmount )
	{
		m_pattern = pattern;
		m_uniqueAmount = uniqueAmount;
	}
}
