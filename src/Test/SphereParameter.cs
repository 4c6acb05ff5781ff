namespace Test
{
	/// <summary>
	/// One arc of a level: the radius of its circle and the curve time it lasts.
	/// </summary>
	[System.Serializable]
	public struct SphereParameter {
		public float radius;
		public float time;
	}
}
