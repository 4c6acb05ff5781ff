/*
 * Circle helpers where t is measured in turns, so t = 0.25 is a quarter circle.
 */
using UnityEngine;

namespace Test
{
    public static class MathHelper
    {
        /// <summary>
        /// Point on a circle of this radius around the origin in the XY plane; t = 0.5 with radius
        /// 2 gives (-2, 0, 0).
        /// </summary>
        public static Vector3 Curve(float t, float radius)
        {
            Vector3 p = new Vector3(Mathf.Cos(t * 2f * Mathf.PI), Mathf.Sin(t * 2 * Mathf.PI), 0f);
            return radius * p;
        }

        /// <summary>
        /// Same circle, with z equal to radius times cos(depthAngle·π) plus depthOffset; depthAngle
        /// 0 with offset -1 gives z = 0.
        /// </summary>
        public static Vector3 CurveOffset(float t, float depthAngle, float depthOffset, float radius)
        {
            Vector3 p = new Vector3(Mathf.Cos(t * 2f * Mathf.PI), Mathf.Sin(t * 2 * Mathf.PI), 1.0f * Mathf.Cos(depthAngle * Mathf.PI) + depthOffset);
            return radius * p;
        }
        
        /// <summary>
        /// Unit tangent in the direction of growing t, without the 2π and radius factors of the
        /// true derivative.
        /// </summary>
        public static Vector3 DerivateCurve(float t)
        {
            return new Vector3(-Mathf.Sin(t * 2f * Mathf.PI), Mathf.Cos(t * 2f * Mathf.PI), 0f);
        }
    }
}
