/*
 * Renders each camera frame through mat by blitting the source into the destination.
 */
using UnityEngine;

public class NGUITextureMask : MonoBehaviour
{
    public Material mat;

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        Graphics.Blit(source, destination, mat);
    }
}
