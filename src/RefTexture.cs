/*
 * Holds one serializable Texture2D reference, set through a constructor or SetImage and read back
 * through GetImage.
 */
using UnityEngine;

[System.Serializable]
public class RefTexture
{
    private Texture2D image;

    private bool initialized;

    public RefTexture()
    {

        if (!initialized)
            initialized = true;

        image = null;
    }

    public RefTexture(Texture2D image)
    {

        if (!initialized)
            initialized = true;

        this.image = image;
    }

    public virtual void SetImage(Texture2D image)
    {
        this.image = image;
    }

    public virtual Texture2D GetImage()
    {
        // Unity's overloaded equality treats a destroyed texture as null, so GetImage then returns
        // a true null reference.
        if (image != null)
            return image;
        return null;
    }
}
