/*
 * Plain serializable record of a student's group id, first and last name, and pin.
 */
using UnityEngine;

[System.Serializable]
public class Student
{
	public int groupID;
	public string firstName;
	public string lastName;
	public string pin;
	
	public Student ( int groupID, string firstName, string lastName, string pin )
	{
		this.groupID = groupID;
		this.firstName = firstName;
		this.lastName = lastName;
		this.pin = pin;
	}
	
}
