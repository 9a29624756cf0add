using UnityEngine;
using System.Collections;

public class Fire : MonoBehaviour
{
	// The bonfire caught the fire: it flies into the bonfire and goes out there
	public virtual void KillMe(Vector3 position)
	{
		StartCoroutine(FlyInto(position));
	}

	private IEnumerator FlyInto(Vector3 position)
	{
		Vector3 start = transform.position;
		Vector3 startScale = transform.localScale;
		float time = 0;

		while (time < 0.5f)
		{
			time = Mathf.Min(0.5f, time + Time.deltaTime);
			transform.position = Vector3.Lerp(start, position, time / 0.5f);
			transform.localScale = Vector3.Lerp(startScale, Vector3.zero, time / 0.5f);
			yield return null;
		}

		Destroy(gameObject);
	}
}
