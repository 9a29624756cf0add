/*
 * Pairs an integer id with a name; the constructor sets both fields.
 */
using System;

[System.Serializable]
public class Group {
	
	public int id;
	public string name;
	
	public Group(int id, string name) {
		this.id = id;
		this.name = name;
	}
	
}
