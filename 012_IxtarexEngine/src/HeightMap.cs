namespace Ixtarex.Engine
{
	/// <summary>
	/// A class that holds the 2D heights of a terrain structure.
	/// </summary>
	public class HeightMap
	{
		private int size;
		private float[,] heights;
		private float[,] divergences;

		/// <summary>
		/// Initializes a new instance of the <see cref="HeightMap"/> class.
		/// </summary>
		public HeightMap()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="HeightMap"/> class.
		/// </summary>
		public HeightMap(int size)
		{
			// Only the size is stored. heights stays null until Clear allocates it, so calling
			// SetHeight before Clear throws.
			this.size = size;
		}

		/// <summary>
		/// Loads data from a .raw file.
		/// </summary>
		/// <param name="fileName"></param>
		public void LoadRawFile(string fileName)
		{
			
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		public void Clear()
		{
			// Allocates a Size × Size grid of zeros and discards any previous heights; gradients
			// and divergences are derived after it.
			heights = new float[Size, Size];
			GenerateGradients();
			GenerateDivergences();
		}

		/// <summary>
		/// Generates the gradients.
		/// </summary>
		private void GenerateGradients()
		{
		}

		/// <summary>
		/// Generates the divergences.
		/// </summary>
		private void GenerateDivergences()
		{
		}

		/// <summary>
		/// Sets a height point in the height map.
		/// </summary>
		/// <param name="x">The x coordinate of the point.</param>
		/// <param name="y">The y coordinate of the point.</param>
		/// <param name="height">The height of the point.</param>
		public void SetHeight(int x, int y, float height)
		{
			// x and y must lie in 0..Size-1; outside that range the array access throws
			// IndexOutOfRangeException.
			heights[x, y] = height;
		}

		/// <summary>
		/// Gets or sets the size of the height matrix.
		/// </summary>
		/// <value>The size of the map.</value>
		public int Size
		{
			get
			{
				return size;
			}

			private set
			{
				size = value;
			}
		}
	}
}
