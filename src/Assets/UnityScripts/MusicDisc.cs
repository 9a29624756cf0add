using UnityEngine;

public class MusicDisc : MonoBehaviour
{
	// The gramophone took the disc and shows its own, so this one goes
	public virtual void KillMe()
	{
		Destroy(gameObject);
	}
}
