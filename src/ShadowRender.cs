/*
 * Draws this object's renderer with mat into a temporary screen-sized texture named _ShadowTexture
 * before the camera draws opaque objects, so shaders can sample it later in that frame. Each time
 * the object is about to render, Cleanup detaches the previous buffers from the camera so they do
 * not pile up. A second buffer then releases the texture after the camera finishes.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class ShadowRender : MonoBehaviour
{
	public Material mat;
    [SerializeField]
    private Camera cam;
	private CommandBuffer commandBuffer;
	private CommandBuffer releaseBuffer;
	private MeshRenderer tubeRenderer;
	private int shadowTextureId;

	void Awake()
	{
        tubeRenderer = GetComponent<MeshRenderer>();
		// Caching the property ID lets both buffers name the texture without a string lookup.
		shadowTextureId = Shader.PropertyToID("_ShadowTexture");
	}

	void Cleanup()
	{
		if (commandBuffer != null && cam != null)
			cam.RemoveCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
		if (releaseBuffer != null && cam != null)
			cam.RemoveCommandBuffer(CameraEvent.AfterEverything, releaseBuffer);
	}

	void OnEnable()
	{
		Cleanup();
	}

	void OnDisable()
	{
		Cleanup();
	}

	void OnWillRenderObject()
	{
		bool act = gameObject.activeInHierarchy && enabled;
		if (!act)
		{
			Cleanup();
			return;
		}

		Cleanup();

        commandBuffer = new CommandBuffer();
		commandBuffer.name = "Shadow Render";

		// Create temporary shadow texture
		commandBuffer.GetTemporaryRT(shadowTextureId, -1, -1, 16, FilterMode.Bilinear, RenderTextureFormat.RGB565);
		commandBuffer.SetRenderTarget(shadowTextureId);
		commandBuffer.ClearRenderTarget(true, true, Color.black);

		commandBuffer.DrawRenderer(tubeRenderer, mat);

		// cleanup, once the camera has rendered all that samples the texture
		releaseBuffer = new CommandBuffer();
		releaseBuffer.ReleaseTemporaryRT(shadowTextureId);
		cam.AddCommandBuffer(CameraEvent.AfterEverything, releaseBuffer);

        cam.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
	}
}
