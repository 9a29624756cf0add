/*
 * Spins and bobs a quest mark, showing the coin mesh and material while the scene controller
 * reports that the NPC has a reward, and the exclamation look otherwise. Start can switch to the
 * coin look once, Update switches back once the reward is gone, and a repeating invoke flips the
 * bob direction.
 */
using UnityEngine;

[System.Serializable]
public class QuestExMark : MonoBehaviour {
    public Mesh meshCoin;
    public Material matCoin;
    public Mesh meshEx;
    public Material matEx;
    
    public MarkType markType = MarkType.Exclamation;
    
    public bool floatingUp = true;
    private Transform myTransform = null;
    
    public void Start() {
        // Every 1.3 s StartFloat flips floatingUp, so at 0.2 units/s the mark rises and falls
        // about 0.26 units each way.
        InvokeRepeating("StartFloat", 1.3f, 1.3f);
        
        myTransform = transform;
        if (SceneController.instance.NPCHasReward) {
            markType = MarkType.Coin;
            
            Mesh mesh = null;
            Material mat = null;
            mesh = meshCoin;
            mat = matCoin;
            
            MeshFilter meshFilter = (MeshFilter)GetComponentInChildren(typeof(MeshFilter));
            meshFilter.mesh = mesh;
            Renderer renderer = (Renderer)GetComponentInChildren(typeof(Renderer));
            renderer.material = mat;
        }
    }
    
    public virtual void Update() {
        myTransform.Rotate(Vector3.up, Time.deltaTime * 25);
        if (floatingUp) myTransform.Translate(Vector3.up * Time.deltaTime * 0.2f, Space.World);
        else myTransform.Translate(Vector3.down * Time.deltaTime * 0.2f, Space.World);
        
        // Update only switches from coin to exclamation, and the markType check makes that swap
        // happen once rather than on every frame.
        if (markType == MarkType.Coin && !SceneController.instance.NPCHasReward) {
            markType = MarkType.Exclamation;
            
            Mesh mesh = null;
            Material mat = null;
            mesh = meshEx;
            mat = matEx;
            
            MeshFilter meshFilter = (MeshFilter)GetComponentInChildren(typeof(MeshFilter));
            meshFilter.mesh = mesh;
            Renderer renderer = (Renderer)GetComponentInChildren(typeof(Renderer));
            renderer.material = mat;
        }
    }
    
    public virtual void StartFloat() {
        if (floatingUp) floatingUp = false;
        else floatingUp = true;
    }
}
