/*
 * Serializable avatar choice of hair, head and body indices, all 0 by default.
 */
using UnityEngine;

[System.Serializable]
public class ZAvatar
{
	public int m_hair;
	public int m_head;
	public int m_body;
	public ZAvatar ()
	{
		m_hair = 0;
		m_head = 0;
		m_body = 0;

	}
	public ZAvatar ( int hair, int head, int body )
	{
		m_hair = hair;
		m_head = head;
		m_body = body;

	}
}
