/*
 * Swaps the lamp's renderer between lit and unlit materials and, separately, switches its Light,
 * so the lamp can glow without casting light.
 */
using UnityEngine;

[System.Serializable]
public class Streetlamp : MonoBehaviour
{
	public Material lampOn;
	public Material lampOff;

	// lit: glowing lamp material, lightOn: the lamp's light
	public virtual void ToggleMaterial(bool lit, bool lightOn)
	{
		Renderer lamp = GetComponentInChildren(typeof(Renderer)) as Renderer;
		lamp.material = lit ? lampOn : lampOff;

		Light lampLight = GetComponentInChildren(typeof(Light)) as Light;
		if (lampLight != null)
			lampLight.enabled = lightOn;
	}
}
