namespace Test
{
    public static class MathHelper
    {
        public static UnityEngine.Vector3 Curve(float t, float radius)
        {
            UnityEngine.Vector3 p = new UnityEngine.Vector3(UnityEngine.Mathf.Cos(t * 2f * UnityEngine.Mathf.PI), UnityEngine.Mathf.Sin(t * 2 * UnityEngine.Mathf.PI), 0f);
            return radius * p;
        }

        public static UnityEngine.Vector3 CurveOffset(float t, float depthAngle, float depthOffset, float radius)
        {
            UnityEngine.Vector3 p = new UnityEngine.Vector3(UnityEngine.Mathf.Cos(t * 2f * UnityEngine.Mathf.PI), UnityEngine.Mathf.Sin(t * 2 * UnityEngine.Mathf.PI), 1.0f * UnityEngine.Mathf.Cos(depthAngle * UnityEngine.Mathf.PI) + depthOffset);
            return radius * p;
        }
        
        public static UnityEngine.Vector3 DerivateCurve(float t)
        {
            return new UnityEngine.Vector3(-UnityEngine.Mathf.Sin(t * 2f * UnityEngine.Mathf.PI), UnityEngine.Mathf.Cos(t * 2f * UnityEngine.Mathf.PI), 0f);
        }
    }
}
