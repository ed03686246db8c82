/*
 * On Awake, loads a render texture from Resources, sizes it to the screen and points the camera at
 * it; after the first render the camera stops clearing, so later frames draw over what is already
 * in the texture.
 */
using UnityEngine;

public class RenderTextureCamera : MonoBehaviour
{
    public static string RenderTexturePath = "Sprites/EndGameRenderTexture";

	public Camera camera;

    void Awake()
    {        
        RenderTexture result = Resources.Load<RenderTexture>(RenderTexturePath);
        result.width = Screen.width;
        result.height = Screen.height;
        camera.targetTexture = result;
    }

    void OnPostRender()
    {
        if(camera.clearFlags != CameraClearFlags.Nothing)
        {
            camera.clearFlags = CameraClearFlags.Nothing;
        }
    }
}
