namespace Game.Utils.Triangulator
{
	/// <summary>
	/// One triangle of a triangulation: the three vertices of an ear that the triangulator clips.
	/// </summary>
	internal struct Triangle
	{
		public readonly Vertex A;
		public readonly Vertex B;
		public readonly Vertex C;

		public Triangle(Vertex a, Vertex b, Vertex c)
		{
			A = a;
			B = b;
			C = c;
		}
	}
}
