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
	private int rtInt;

	void Awake()
	{
        tubeRenderer = GetComponent<MeshRenderer>();
		rtInt = Shader.PropertyToID("_ShadowTexture");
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
		commandBuffer.GetTemporaryRT(rtInt, -1, -1, 16, FilterMode.Bilinear, RenderTextureFormat.RGB565);
		commandBuffer.SetRenderTarget(rtInt);
		commandBuffer.ClearRenderTarget(true, true, Color.black);

		commandBuffer.DrawRenderer(tubeRenderer, mat);

		// cleanup, once the camera has rendered all that samples the texture
		releaseBuffer = new CommandBuffer();
		releaseBuffer.ReleaseTemporaryRT(rtInt);
		cam.AddCommandBuffer(CameraEvent.AfterEverything, releaseBuffer);

        cam.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
	}
}
