/*
 * Return copies of a Vector3 with one component replaced, so a struct property such as localScale
 * can change one axis in one expression.
 */
using UnityEngine;
public static class Vector3Extensions
{
	//Extends vector3 with extra constructor
	//usage: vector3.withX(x), vector3.withY(y) etc...
	public static Vector3 WithX(this Vector3 original, float x)
	{
		return new Vector3(x, original.y, original.z);    
	}
	public static Vector3 WithY(this Vector3 original, float y)
	{
		return new Vector3(original.x, y, original.z);
	}
	public static Vector3 WithZ(this Vector3 original, float z)
	{
		return new Vector3(original.x, original.y, z);
	}
}
