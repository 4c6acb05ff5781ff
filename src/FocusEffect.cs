/*
 * Camera post-process that blits through mat, passing it the dragon head's normalized screen
 * position, the screen aspect ratio and an intensity. The intensity's time value rises while
 * gameManager.velCurve is below 1 and falls three times as fast otherwise.
 */
using Test;
using UnityEngine;

public class FocusEffect : MonoBehaviour
{

    public Material mat;
    public Transform dragonHead;
    private float time = 0f;
    public float maxTime;
    public float maxIntensity;
    public AnimationCurve animIntensity;

    public GameManager gameManager;

    void OnRenderImage(RenderTexture src, RenderTexture dst)
    {
        Vector4 headInScreenPosition = GetComponent<Camera>().WorldToScreenPoint(dragonHead.position);
        // Dividing by the screen size maps x and y to 0–1; z keeps the depth value from
        // WorldToScreenPoint.
        headInScreenPosition.x /= Screen.width;
        headInScreenPosition.y /= Screen.height;
        if(gameManager.velCurve < 1f)
        {
            time += Time.deltaTime / maxTime;
        }
        else
        {
            time -= 3 * Time.deltaTime / maxTime;
        }
        // The curve is sampled before the clamp below, so for one frame it can see a time slightly
        // outside 0–1.
        mat.SetFloat("_Intensity", maxIntensity * animIntensity.Evaluate(time));
        time = Mathf.Clamp01(time);
        mat.SetVector("_HeadInScreen", headInScreenPosition);
        mat.SetFloat("_ScreenRatio", 1f * Screen.width / Screen.height);
        Graphics.Blit(src, dst, mat);
    }
}
