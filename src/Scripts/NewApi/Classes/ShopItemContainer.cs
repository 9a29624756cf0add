/*
 * Pairs a shop GameObject with a value, an amount and a wanted amount.
 */
using UnityEngine;

[System.Serializable]
public class ShopItemContainer
{
	
	public GameObject m_item;

	public int m_itemValue;
	public int m_itemAmount = -1;
	public int m_itemWantAmount;
	
	public ShopItemContainer ()
	{
		m_item = null;
		m_itemValue = 0;
		m_itemAmount = -1;
		m_itemWantAmount = 0;
	}
	public ShopItemContainer ( GameObject item, int wantAmount ,int amount, int val )
	{
		
		m_item = item;
		
		m_itemValue = val;

		// An amount of -1 passed here becomes 10; the default constructor keeps -1.
		if ( amount == -1)
			m_itemAmount = 10;
		else
			m_itemAmount = amount;
		m_itemWantAmount = wantAmount;

	}

	public virtual void SetValue ( int val)
	{

		m_itemValue = val;
	}
}
