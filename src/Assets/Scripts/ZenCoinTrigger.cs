using UnityEngine;

public class ZenCoinTrigger : MonoBehaviour
{
	// The player walked into the coin (MainChar sends it upwards): the coin is picked up
	public virtual void Collected()
	{
		Destroy(transform.root.gameObject);
	}
}
