/*
 * Inspector-filled tables of farm prefabs and materials, nine slots each, reached through a static
 * instance set in Awake.
 */
using UnityEngine;

// Prefabs and materials of the farm, one entry per animal type
[System.Serializable]
public class FarmList : MonoBehaviour
{
	/// <summary>
	/// Overwritten by each Awake, so with several FarmList objects the last one to wake is the one
	/// used.
	/// </summary>
	public static FarmList instance;

	public GameObject[] pen_list_standard = new GameObject[9];
	public GameObject[] pen_list_upg1 = new GameObject[9];
	public GameObject[] pen_list_upg2 = new GameObject[9];
	public GameObject[] fence_list = new GameObject[9];
	public GameObject[] animal_list = new GameObject[9];
	public GameObject[] food_list = new GameObject[9];

	public Material[] animal_mat_1 = new Material[9];
	public Material[] animal_mat_2 = new Material[9];
	public Material[] animal_mat_3 = new Material[9];

	public virtual void Awake()
	{
		instance = this;
	}
}
