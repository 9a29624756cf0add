/*
 * Declares an empty serializable MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using System;

[System.Serializable]
public class AdWordsReporter : MonoBehaviour
{


}
