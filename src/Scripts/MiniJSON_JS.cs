/*
 * Empty component: its one method, Main, does nothing when called.
 */
using UnityEngine;
using System;

[Serializable]
public class MiniJSON_JS : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
