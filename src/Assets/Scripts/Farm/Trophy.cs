/*
 * Waits until the trophy's quest entry in the controller's quest_list has m_unlocked equal to 2,
 * then makes it visible and grows it from zero scale. Poked plays a one-off hop and spin, and
 * Deactivate hides it and stops both animations.
 */
using UnityEngine;
using System.Collections;

// Trophy on the farm, shown once its quest (index in the farm's quest list) is completed
[System.Serializable]
public class Trophy : MonoBehaviour
{
	public int quest;

	private Transform myTransform;
	private Vector3 scale;
	private FarmGameController controller;
	private bool active = false;
	private bool poked = false;

	public virtual void Awake()
	{
		myTransform = transform;
		scale = myTransform.localScale;
	}

	public virtual void Start()
	{
		controller = GameObject.Find("FarmGameController").GetComponent("FarmGameController") as FarmGameController;
	}

	public virtual void Update()
	{
		// Polled every frame; the bounds check keeps a quest index past the end of the list from
		// throwing.
		if (!active && controller != null && quest < controller.quest_list.Count && controller.quest_list[quest].m_unlocked == 2)
			Activate();
	}

	public virtual void Activate()
	{
		active = true;
		SetVisible(true);
		StartCoroutine("Emerge");
	}

	public virtual void Deactivate()
	{
		active = false;
		poked = false;
		// Stops Emerge and Poked alike, which is why poked is cleared here too.
		StopAllCoroutines();
		SetVisible(false);
	}

	public virtual void SetVisible(bool state)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
			renderers[i].enabled = state;

		Collider col = GetComponent<Collider>();
		if (col != null)
			col.enabled = state;
	}

	public virtual IEnumerator Emerge()
	{
		myTransform.localScale = Vector3.zero;
		while (Vector3.Distance(myTransform.localScale, scale) > 0.01f)
		{
			myTransform.localScale = Vector3.Lerp(myTransform.localScale, scale, Time.deltaTime * 8);
			yield return null;
		}
		myTransform.localScale = scale;
	}

	// Poked on the progression chart: hops and spins once around
	public virtual IEnumerator Poked()
	{
		if (!active || poked) yield break;
		poked = true;

		Vector3 startPos = myTransform.position;
		float t = 0;
		while (t < 1)
		{
			// t reaches 1 after about 0.67 s; the sine arc peaks at 0.5 units when t is 0.5, and
			// 540 degrees per second over that time gives one full turn.
			t = Mathf.Min(1, t + Time.deltaTime * 1.5f);
			myTransform.position = startPos + new Vector3(0, Mathf.Sin(t * Mathf.PI) * 0.5f, 0);
			myTransform.Rotate(0, 360 * Time.deltaTime * 1.5f, 0);
			yield return null;
		}
		myTransform.position = startPos;

		poked = false;
	}
}
