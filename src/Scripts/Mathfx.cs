using UnityEngine;

public static class Mathfx
{
	// Eased interpolation, slow at both ends
	public static float Hermite(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		return Mathf.Lerp(start, end, value * value * (3f - 2f * value));
	}

	// Springy interpolation: overshoots the end value and settles on it
	public static float Berp(float start, float end, float value)
	{
		value = Mathf.Clamp01(value);
		float spring = 1f - Mathf.Pow(1f - value, 2f) * Mathf.Cos(value * Mathf.PI * 2.5f);
		return start + (end - start) * spring;
	}

	// Bouncing height over 0..1: three hops, each lower than the last, ending at rest
	public static float Bounce(float value)
	{
		value = Mathf.Clamp01(value);
		return Mathf.Abs(Mathf.Sin(value * Mathf.PI * 3f)) * (1f - value);
	}
}
