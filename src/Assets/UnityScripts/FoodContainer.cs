/*
 * Holds a prefab set through SetFood and clones it at a given position with SpawnFood. On start,
 * after a 0.75 second pause, it eases the object's height down toward y = 0.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FoodContainer : MonoBehaviour
{
	private GameObject food;

	public bool open = false;

	public virtual void Start()
	{
		StartCoroutine(SpawnSettle());
	}

	public virtual IEnumerator SpawnSettle()
	{
		yield return new WaitForSeconds(0.75f);
		// Each frame Lerp closes a fraction (deltaTime × 15) of the remaining gap, so the descent
		// slows as it nears zero. The loop ends once the height is within 0.05 of zero.
		while (Mathf.Abs(transform.position.y - 0) > 0.05f)
		{
			float height = Mathf.Lerp(transform.position.y, 0, Time.deltaTime * 15);
			Vector3 position = transform.position;
			position.y = height;
			transform.position = position;
			yield return null;
		}
	}

	public virtual GameObject SpawnFood(Vector3 pos)
	{
		return Instantiate(food, pos, Quaternion.identity);
	}

	public virtual void SetFood(GameObject obj)
	{
		food = obj;
	}

	public virtual GameObject GetFood()
	{
		return food;
	}

	public virtual void Main()
	{
	}
}
