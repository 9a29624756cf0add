/*
 * Scrolls the material's texture sideways at scrollSpeedUV per second, keeping the offset between
 * 0 and 1; SwapUVs shifts the mesh UVs instead.
 */
using System;
using UnityEngine;

public class GhostlyPlane : MonoBehaviour
{
    public float scrollSpeed;

    private bool uVswapping;

    private float initialOffset;

    private float scrollSpeedUV;

    private Mesh mesh;

    private float offset;

    private Material currentMaterial;

    public GhostlyPlane()
    {
        scrollSpeed = 0.01f;
        scrollSpeedUV = 0.01f;
    }

    public virtual void Start()
    {
        // Unity's mesh and material properties return per-object copies, so scrolling here leaves
        // other objects sharing the asset unchanged.
        mesh = ((MeshFilter) ((transform.GetComponent(typeof(MeshFilter))))).mesh;
        currentMaterial = GetComponent<Renderer>().material;
        initialOffset = UnityEngine.Random.Range(0, 1f);
    }

    public virtual void SwapUVs()
    {
        var b = mesh.uv;
        int i;
        for (i = 0; (i < b.Length); i++)
        {
            b[i] = b[i] + new Vector2(scrollSpeedUV * Time.deltaTime, 0);
        }

        mesh.uv = b;
    }

    public virtual void FixedUpdate()
    {
        offset += scrollSpeedUV * Time.deltaTime;
        // At 0.01 per second a full wrap takes 100 s; the modulo returns to 0 after passing 1.
        offset = Mathf.Max(0, Mathf.Min(1, offset % 1f));
        currentMaterial.mainTextureOffset = new Vector2(offset, 0);
    }
}
