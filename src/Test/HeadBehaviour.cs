/*
 * While a run is playing, places the head each frame at the first curve vertex, pushed half a unit
 * along the direction of travel and turned to face it.
 */
using UnityEngine;

namespace Test
{
    public class HeadBehaviour : MonoBehaviour
    {
        public CurveManager curveManager;

        void Update()
        {
            if(GameManager.Instance.Playing)
            {
                // The tangent is multiplied by minus the vertex orientation, so its sign follows
                // that orientation.
                Vector3 vel = -curveManager.vertices[0].orientation * MathHelper.DerivateCurve(curveManager.vertices[0].localTime);
                transform.up = vel;
                transform.position = MathHelper.CurveOffset(
                    curveManager.vertices[0].localTime,
                    curveManager.vertices[0].currentDepth,
                    -1f,
                    curveManager.vertices[0].radius) +
                    curveManager.vertices[0].center + vel*0.5f;
            }
        }
    }
}
