/*
 * Serializable record pairing a numeric id with a school name and district.
 */
using UnityEngine;

[System.Serializable]
public class School {
	public int id;
	public string name;
	public string district;
	
	public School(int id, string name, string district) {
		this.id = id;
		this.name = name;
		this.district = district;
	}
}
