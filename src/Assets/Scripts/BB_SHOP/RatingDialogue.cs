/*
 * Holds a launch count and opens a fixed store rating URL through Application.OpenURL when
 * OpenStoreRatingPage is called.
 */
using UnityEngine;

[System.Serializable]
public class RatingDialogue : MonoBehaviour {
    public int launchCount;
    
    public void Start() {
    }
    
    public void Update() {
    }
    
    public void OnGUI() {
    }
    
    public void OpenStoreRatingPage() {
        Application.OpenURL("itunes.apple.com/app/idYOUR_APP_ID"); 
    }
}
