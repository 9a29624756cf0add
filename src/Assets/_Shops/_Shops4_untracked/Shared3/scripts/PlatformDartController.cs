using UnityEngine;

public class PlatformDartController : MonoBehaviour
{
	// Only held as a field by HakeCinematic (Shared3); nothing is called on it
}
