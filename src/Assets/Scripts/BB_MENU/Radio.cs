/*
 * Animates a radio and plays audio when the player comes near. Awake records the start position
 * and looks up the Player-tagged object after one second. DoShake starts a squash loop, and Update
 * calls PlaySong once the player is within 10 units while that loop runs. PlaySong starts the
 * groove loop and schedules DoStopSong for the clip's length, and the fade-out then ends the
 * groove and resets songPlaying.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Radio : MonoBehaviour {
    public Vector3 startPos;
    public bool shaking = false;
    public bool grooving = false;
    public GameObject player = null;
    public AudioClip[] songs = new AudioClip[2];
    public bool songPlaying = false;
    
    private Transform myTransform = null;
    private Transform playerTransform = null;
    
    public void Awake() {
        // Until the delayed lookup runs, player stays null and Update does nothing.
        Invoke("FindPlayer", 1f);
        myTransform = transform;
        startPos = myTransform.position;
    }
    
    public virtual void FindPlayer() {
        player = GameObject.FindGameObjectWithTag("Player");
        if (player) playerTransform = player.transform;
    }
    
    public void Update() {
        if (!songPlaying && player != null && shaking) {
            float distance = Vector3.Distance(myTransform.position, playerTransform.position);
            if (distance < 10) {
                shaking = false;
                PlaySong();
            }
        }
    }
    
    public virtual void DoShake() {
        StartCoroutine(Shake());
    }
    
    public virtual IEnumerator Shake() {
        shaking = true;
        // Each pass is three 0.45 s bounces: the first half of a bounce stretches y by 0.025 and
        // lifts 0.02 per frame, and the second half undoes it. Scale and height are then reset to
        // absorb uneven frame counts. Clearing shaking ends the loop after the current pass, and
        // while the time scale is zero the bounces are skipped.
        while (shaking) {
            for (int i = 0; i < 3; i++) {
                float time = 0.45f;
                float elapsedTime = 0;
                while(elapsedTime < time && Time.timeScale > 0) {
                    if (elapsedTime > time/2) {
                        myTransform.localScale -= new Vector3(-0.015f, 0.025f, -0.015f);
                        Vector3 position = myTransform.position;
                        position.y -= 0.02f;
                        myTransform.position = position;
                    }
                    else {
                        myTransform.localScale += new Vector3(-0.015f, 0.025f, -0.015f);
                        Vector3 position = myTransform.position;
                        position.y += 0.02f;
                        myTransform.position = position;
                    }
                    
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
            }
            myTransform.localScale = new Vector3(1, 1, 1);
            Vector3 resetPos = myTransform.position;
            resetPos.y = startPos.y;
            myTransform.position = resetPos;
            yield return null;
        }
    }
    
    public virtual IEnumerator Grooving() {
        grooving = true;
        while (grooving) {
            for (int i = 0; i < 2; i++) {
                float time = 0.45f;
                float elapsedTime = 0;
                while(elapsedTime < time && Time.timeScale > 0) {
                    if (elapsedTime > time/2) {
                        myTransform.localScale -= new Vector3(-0.015f, 0.03f, -0.015f);
                        // With i=0 the z step is +0.02 going up and -0.02 coming down, and with
                        // i=1 the Min term flips these, so the two bounces lean opposite ways
                        // along z before startPos restores everything.
                        myTransform.position += new Vector3(0, -0.02f, -0.02f+0.02f*Mathf.Min(2, (i*2)));
                    }
                    else {
                        myTransform.localScale += new Vector3(-0.015f, 0.03f, -0.015f);
                        myTransform.position += new Vector3(0, 0.02f, 0.02f-0.02f*Mathf.Min(2, (i*2)));
                    }
                    
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
            }
            myTransform.localScale = new Vector3(1, 1, 1);
            myTransform.position = startPos;
            yield return null;
        }
    }
    
    public virtual void PlaySong() {
        GetComponent<AudioSource>().volume = 1f;
        songPlaying = true;
        // Cancelling a pending stop keeps an earlier clip's timer from fading this clip out early.
        CancelInvoke("DoStopSong");
        StartCoroutine(Grooving());
        
        int rand = 0;
        // rand stays 0 unless both settings match. In that case 0 plays one of the two songs, and
        // 1 or 2 plays one of four dinoFacts clips from the Shop2Assets object.
        if (StaticController.instance.shopVersion == "2" && StaticController.instance.language == "swe") rand = Random.Range(0, 3);
        
        if (rand == 0) {
            int rand2 = Random.Range(0, 2);
            GetComponent<AudioSource>().PlayOneShot(songs[rand2]);
            Invoke("DoStopSong", songs[rand2].length);
        }
        else {
            GameObject asset = GameObject.Find("Shop2Assets");
            AssetScript assetscript = asset.GetComponent("AssetScript") as AssetScript;
            
            int rand2 = Random.Range(0, 4);
            GetComponent<AudioSource>().PlayOneShot(assetscript.dinoFacts[rand2]);
            Invoke("DoStopSong", assetscript.dinoFacts[rand2].length);
        }
    }
    
    public void DoStopSong() {
        StartCoroutine(StopSong());
    }
    
    public virtual IEnumerator StopSong() {
        if (songPlaying) {
            // The fade drops volume by one unit per second, so it takes about one second from full
            // volume, and a zero time scale stops the clip at once.
            while (!(GetComponent<AudioSource>().volume <= 0) && Time.timeScale > 0) {
                GetComponent<AudioSource>().volume -= 1*Time.deltaTime;
                yield return null;
            }
            GetComponent<AudioSource>().Stop();
            grooving = false;
            songPlaying = false;
        }
    }
}
