using UnityEngine;
using UnityEngine.Rendering;

public class ShadowRender : MonoBehaviour
{
	public Material mat;
    [SerializeField]
    private Camera cam;
	private CommandBuffer commandBuffer;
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

		cam.RemoveAllCommandBuffers();

        commandBuffer = new CommandBuffer();
		commandBuffer.name = "Shadow Render";

		// Create temporary shadow texture
		commandBuffer.GetTemporaryRT(rtInt, -1, -1, 16, FilterMode.Bilinear, RenderTextureFormat.RGB565);
		commandBuffer.SetRenderTarget(rtInt);
		commandBuffer.ClearRenderTarget(true, true, Color.black);

		commandBuffer.DrawRenderer(tubeRenderer, mat);

		// cleanup
		commandBuffer.ReleaseTemporaryRT(rtInt);

        cam.AddCommandBuffer(CameraEvent.BeforeForwardOpaque, commandBuffer);
	}
}
