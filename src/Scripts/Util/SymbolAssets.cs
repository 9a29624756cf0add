/*
 * Exposes UI symbol textures, assigned as fields on a scene component, through static accessors so
 * other code can fetch them without holding a reference to the object. Awake registers the first
 * instance in the static field and destroys the GameObject of any later one, so only the first
 * registered component's textures are served. Each accessor reads straight through that field, so
 * none may be called before an instance has run Awake. A texture left unassigned comes back as
 * null.
 */
using System;
using UnityEngine;
[Serializable]
public class SymbolAssets : MonoBehaviour
{
	/// <summary>
	/// Shared by every static accessor below; it is set only in Awake and is not cleared anywhere
	/// in this class.
	/// </summary>
	[NonSerialized]
	public static SymbolAssets instance;
	/// <summary>
	/// Texture fields are filled in the Unity inspector, and the accessors return whatever is
	/// assigned here, including null.
	/// </summary>
	public Texture2D symbolPlay;
	public Texture2D symbolHome;
	public Texture2D symbolBack;
	public Texture2D symbolDirRight;
	public Texture2D symbolDirLeft;
	public Texture2D symbolThumbUp;
	public Texture2D symbolThumbDown;
	public Texture2D symbolRepeat;
	public Texture2D symbolDoor;
	public Texture2D symbolPlus;
	public Texture2D symbolMinus;
	public Texture2D symbolQuestionmark;
	public Texture2D symbolUpgradePen;
	public Texture2D symbolAddAnimal;
	/// <summary>
	/// Six clock-mode symbols, each with its own accessor below.
	/// </summary>
	public Texture2D symbolClockModeAA;
	public Texture2D symbolClockModeAD;
	public Texture2D symbolClockModeDA;
	public Texture2D symbolClockModeDD;
	public Texture2D symbolClockModeTA;
	public Texture2D symbolClockModeTD;
	public Texture2D symbolOptions;
	/// <summary>
	/// Each toggle comes as an On and an Off texture, and each has its own accessor.
	/// </summary>
	public Texture2D symbolClockToggleOn;
	public Texture2D symbolClockToggleOff;
	public Texture2D symbolAmToggleOn;
	public Texture2D symbolAmToggleOff;
	public Texture2D symbolSoundToggleOn;
	public Texture2D symbolSoundToggleOff;
	public Texture2D symbolMusicToggleOn;
	public Texture2D symbolMusicToggleOff;
	public Texture2D symbolClockPracticeAnalogue;
	public Texture2D symbolClockPracticeDigital;
	public Texture2D symbolClockPracticeCombined;
	public Texture2D symbolClockPracticeTellTime;
	public Texture2D symbolEyeOpen;
	public Texture2D symbolEyeClosed;
	public Texture2D symbolDigShop;
	public Texture2D symbolInfo;
	/// <summary>
	/// Store badge textures; like the rest, they are returned as they are, with no platform check
	/// in this class.
	/// </summary>
	public Texture2D symbolAppStoreBadge;
	public Texture2D symbolGooglePlayBadge;
	public Texture2D symbolWSABadge;
	/// <summary>
	/// If a second SymbolAssets wakes, its whole GameObject is destroyed, not just this component,
	/// so anything else on that object is removed too; the already registered instance keeps
	/// serving textures.
	/// </summary>
	public virtual void Awake()
	{
		if (instance != null)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}
	/// <summary>
	/// Each accessor dereferences instance without a null check, so a call made before any Awake
	/// throws a NullReferenceException.
	/// </summary>
	public static Texture2D SymbolPlay()
	{
		return instance.symbolPlay;
	}
	public static Texture2D SymbolHome()
	{
		return instance.symbolHome;
	}
	public static Texture2D SymbolBack()
	{
		return instance.symbolBack;
	}
	public static Texture2D SymbolDirRight()
	{
		return instance.symbolDirRight;
	}
	public static Texture2D SymbolDirLeft()
	{
		return instance.symbolDirLeft;
	}
	public static Texture2D SymbolThumbUp()
	{
		return instance.symbolThumbUp;
	}
	public static Texture2D SymbolThumbDown()
	{
		return instance.symbolThumbDown;
	}
	public static Texture2D SymbolRepeat()
	{
		return instance.symbolRepeat;
	}
	public static Texture2D SymbolDoor()
	{
		return instance.symbolDoor;
	}
	public static Texture2D SymbolPlus()
	{
		return instance.symbolPlus;
	}
	public static Texture2D SymbolMinus()
	{
		return instance.symbolMinus;
	}
	public static Texture2D SymbolQuestionmark()
	{
		return instance.symbolQuestionmark;
	}
	public static Texture2D SymbolUpgradePen()
	{
		return instance.symbolUpgradePen;
	}
	public static Texture2D SymbolAddAnimal()
	{
		return instance.symbolAddAnimal;
	}
	/// <summary>
	/// The clock-mode accessors map one to one to the six fields with the same suffix.
	/// </summary>
	public static Texture2D SymbolClockModeAA()
	{
		return instance.symbolClockModeAA;
	}
	public static Texture2D SymbolClockModeAD()
	{
		return instance.symbolClockModeAD;
	}
	public static Texture2D SymbolClockModeDA()
	{
		return instance.symbolClockModeDA;
	}
	public static Texture2D SymbolClockModeDD()
	{
		return instance.symbolClockModeDD;
	}
	public static Texture2D SymbolClockModeTA()
	{
		return instance.symbolClockModeTA;
	}
	public static Texture2D SymbolClockModeTD()
	{
		return instance.symbolClockModeTD;
	}
	public static Texture2D SymbolOptions()
	{
		return instance.symbolOptions;
	}
	public static Texture2D SymbolClockToggleOn()
	{
		return instance.symbolClockToggleOn;
	}
	public static Texture2D SymbolClockToggleOff()
	{
		return instance.symbolClockToggleOff;
	}
	public static Texture2D SymbolAmToggleOn()
	{
		return instance.symbolAmToggleOn;
	}
	public static Texture2D SymbolAmToggleOff()
	{
		return instance.symbolAmToggleOff;
	}
	/// <summary>
	/// The music accessors come before the sound ones here, the reverse of the field order; only
	/// the names link each accessor to its field.
	/// </summary>
	public static Texture2D SymbolMusicToggleOn()
	{
		return instance.symbolMusicToggleOn;
	}
	public static Texture2D SymbolMusicToggleOff()
	{
		return instance.symbolMusicToggleOff;
	}
	public static Texture2D SymbolSoundToggleOn()
	{
		return instance.symbolSoundToggleOn;
	}
	public static Texture2D SymbolSoundToggleOff()
	{
		return instance.symbolSoundToggleOff;
	}
	public static Texture2D SymbolClockPracticeAnalogue()
	{
		return instance.symbolClockPracticeAnalogue;
	}
	public static Texture2D SymbolClockPracticeDigital()
	{
		return instance.symbolClockPracticeDigital;
	}
	public static Texture2D SymbolClockPracticeCombined()
	{
		return instance.symbolClockPracticeCombined;
	}
	public static Texture2D SymbolClockPracticeTellTime()
	{
		return instance.symbolClockPracticeTellTime;
	}
	public static Texture2D SymbolEyeOpen()
	{
		return instance.symbolEyeOpen;
	}
	public static Texture2D SymbolEyeClosed()
	{
		return instance.symbolEyeClosed;
	}
	public static Texture2D SymbolDigShop()
	{
		return instance.symbolDigShop;
	}
	public static Texture2D SymbolInfo()
	{
		return instance.symbolInfo;
	}
	public static Texture2D SymbolAppStoreBadge()
	{
		return instance.symbolAppStoreBadge;
	}
	public static Texture2D SymbolGooglePlayBadge()
	{
		return instance.symbolGooglePlayBadge;
	}
	/// <summary>
	/// Last accessor; a new symbol needs both a field above and a matching static method like this
	/// one.
	/// </summary>
	public static Texture2D SymbolWSABadge()
	{
		return instance.symbolWSABadge;
	}
}
