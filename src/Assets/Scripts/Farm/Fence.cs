using UnityEngine;

[System.Serializable]
public class Fence : MonoBehaviour
{
	bool front = false;

	public virtual void SetFront(bool val)
	{
		front = val;
	}

	// Only the front fence is hidden, so the camera can look into the pen
	public virtual void Hide(bool state)
	{
		if (!front)
			return;

		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = !state;
	}
}
