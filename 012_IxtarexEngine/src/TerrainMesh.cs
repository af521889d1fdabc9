/*
 * Builds and maintains a one-patch grid mesh on a TerrainComponent's model. The grid has
 * terrain.Size vertices per side, laid on integer X and Z, with UVs spanning 0 to 1 and upward
 * normals, plus two triangles per cell. The constructor and Rebuild both run BuildVertices, which
 * prepares the model, adds one Mesh whose LOD 0 holds the vertex and index buffers, registers the
 * terrain's render callback and loads the grid texture. SetHeight and UpdateVertices change vertex
 * heights after that, and Dispose empties the model.
 */
using System;
using System.Runtime.CompilerServices;
using glitch.math;
using glitch.video;
using System.IO;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
	internal class TerrainMesh : IDisposable
	{
		/// <summary>
		/// Vertices per side. It is copied from terrain.Size once in the constructor and never
		/// re-read, so Rebuild keeps the size the mesh was created with.
		/// </summary>
		private int vertexSize;
		/// <summary>
		/// Cells per side, one fewer than vertices. For size 64 there are 63 cells, and dividing by
		/// 63 maps the last vertex row and column to UV 1.
		/// </summary>
		private int cellSize;
		private int patchCount;
		/// <summary>
		/// BuildVertices first holds vertexSize here, for requesting vertex arrays. It then sets it
		/// to 1 while building indices, so the value stays 1 afterwards.
		/// </summary>
		private int patchSize;
		private Texture2D gridTexture;
		private TerrainComponent terrain;

		/// <summary>
		/// Initializes a new instance of the <see cref="TerrainMesh"/> class.
		/// </summary>
		/// <param name="terrain">Terrain.</param>
		public TerrainMesh(TerrainComponent terrain)
		{
			this.terrain = terrain;
			// A Size of 1 makes cellSize 0, and the UV division then gives 0/0, which is NaN.
			vertexSize = terrain.Size;
			cellSize = vertexSize - 1;

			BuildVertices();
		}

		/// <summary>
		/// Rebuilds the mesh.
		/// </summary>
		public void Rebuild()
		{
			BuildVertices();
		}

		/// <summary>
		/// Updates the vertices of the grid.
		/// </summary>
		public void UpdateVertices()
		{
			// Clears the model caches and detaches LOD 0 vertex buffers, then fills and attaches a new
			// dynamic buffer. Each position keeps its grid X and Z and the height from the old buffer.
			VertexFormat vf = new VertexFormat();

			// Model is null until BuildVertices creates it. When there is no model, there is no
			// old buffer and every height starts at 0.
			Model mesh = terrain.Model;
			VertexBuffer oldBuff = null;

			if ( mesh != null )
			{
				mesh.RenderCache.ClearArrays();

				for( int i = 0; i < mesh.Count; i++ )
				{
					Mesh m = mesh[i] as Mesh;

					if( m != null )
					{
						// Only the first Mesh's buffer is kept as the source of heights. Every
						// Mesh receives the new buffer later.
						if ( oldBuff == null )
							oldBuff = m.LOD[0].vertexBuffer;
						m.LOD[0].vertexBuffer = null;
					}
				}
			}

			vf.AddElement(new VertexElement(VertexElement.USAGE_POSITION, 3, VertexElement.TYPE_FLOAT, 0));
			vf.AddElement(new VertexElement(VertexElement.USAGE_TEXCOORD, 2, VertexElement.TYPE_FLOAT, 0));
			vf.AddElement(new VertexElement(VertexElement.USAGE_NORMAL, 3, VertexElement.TYPE_FLOAT, 0));

			VertexStreams vertexStream = new VertexStreams(vf);
			// A dynamic hint here, unlike the static one used when the grid is first built.
			VertexBuffer vbuff = new VertexBuffer(vertexStream, vertexSize * vertexSize, VertexBuffer.HINT_DYNAMIC);
			VertexIterator vIterator = new VertexIterator(vbuff);
			// When there is no old buffer this stays default and is never read, because the loop
			// checks oldBuff first.
			VertexIterator oldIterator = oldBuff != null ? new VertexIterator(oldBuff) : default(VertexIterator);

			for( var row = 0; row < vertexSize; row++ )
			{
				for( var col = 0; col < vertexSize; col++ )
				{
					var pos = vIterator;
					// Vertices are stored row by row. With size 64, row 2, column 5 is vertex 2 ×
					// 64 + 5 = 133.
					pos.move(row * vertexSize + col);

					pos.getVector3f(0, out vector3df position);
					position.X = (float)col;
					position.Y = 0f;
					if ( oldBuff != null )
					{
						var oldPos = oldIterator;
						oldPos.move(row * vertexSize + col);
						oldPos.getVector3f(0, out vector3df oldPosition);
						position.Y = oldPosition.Y;
					}
					position.Z = (float)row;
					pos.setVector3f(0, position);

					//Position on terrain
					pos.getVector2f(1, out vector2df uvCoords);
					uvCoords.X = col / (float)cellSize;
					uvCoords.Y = row / (float)cellSize;
					pos.setVector2f(1, uvCoords);

					pos.getVector3f(2, out vector3df normal);
					normal.X = 0;
					normal.Y = 1;
					normal.Z = 0;
					pos.setVector3f(2, normal);
				}
			}

			vbuff.setDirty();
			if ( mesh != null )
			{
				for( int i = 0; i < mesh.Count; i++ )
				{
					Mesh m = mesh[i] as Mesh;

					if( m != null )
						m.LOD[0].vertexBuffer = vbuff;
				}
			}
			// Copies the finished buffer into vertexSize² arrays of the default render cache.
			RenderCache.Default.getArrays(vertexStream, vertexSize * vertexSize).fillVertexBufferRegion(vbuff, 0, vbuff.size);
		}

		/// <summary>
		/// Prepares the model, fills a static vertex buffer and an index buffer, wraps them in one
		/// Mesh with a SubMesh, registers the render callback and applies the grid texture.
		/// </summary>
		private void BuildVertices()
		{
			// There are three cases. With no model, one is created. A model without a cache gets a
			// local one. Otherwise the old objects, arrays and render callback are removed first, so the
			// callback added at the end is not registered twice.
			if ( terrain.Model == null )
				terrain.Model = new Model();
			else if ( terrain.Model.RenderCache == null )
				terrain.Model.RenderCache = new RenderCache(RenderCache.CACHE_TYPE_LOCAL, true);
			else
			{
				terrain.Model.DeleteObjects();
				terrain.Model.RenderCache.ClearArrays();
				terrain.Model.RemoveRenderCallback(terrain.TerrainMeshRenderer);
			}

			VertexFormat vf = new VertexFormat();
			vf.AddElement(new VertexElement(VertexElement.USAGE_POSITION, 3, VertexElement.TYPE_FLOAT, 0));
			vf.AddElement(new VertexElement(VertexElement.USAGE_TEXCOORD, 2, VertexElement.TYPE_FLOAT, 0));
			vf.AddElement(new VertexElement(VertexElement.USAGE_NORMAL, 3, VertexElement.TYPE_FLOAT, 0));

			VertexStreams vertexStream = new VertexStreams(vf);
			// Static load hint for both buffers. UpdateVertices later swaps in a dynamic vertex
			// buffer.
			int loadMethod = glitch.video.VertexBuffer.HINT_STATIC;
			VertexBuffer vbuff = new glitch.video.VertexBuffer(vertexStream, vertexSize * vertexSize, loadMethod);
			VertexIterator vIterator = new VertexIterator(vbuff);

			for( var row = 0; row < vertexSize; row++ )
			{
				for( var col = 0; col < vertexSize; col++ )
				{
					var pos = vIterator;
					pos.move(row * vertexSize + col);

					pos.getVector3f(0, out vector3df position);
					position.X = (float)col;
					position.Y = 0f;
					position.Z = (float)row;
					pos.setVector3f(0, position);

					//Position on terrain
					pos.getVector2f(1, out vector2df uvCoords);
					uvCoords.X = (col / (float)cellSize);
					uvCoords.Y = (row / (float)cellSize);
					pos.setVector2f(1, uvCoords);

					pos.getVector3f(2, out vector3df normal);
					normal.X = 0;
					normal.Y = 1;
					normal.Z = 0;
					pos.setVector3f(2, normal);
				}
			}

			patchCount = 1;
			// While this equals vertexSize, the array requests cover the whole grid as one patch.
			patchSize = vertexSize;

			vbuff.setDirty();
			// patchSize is still vertexSize here, so the default cache is filled with all
			// vertexSize² vertices.
			RenderCache.Default.getArrays(vertexStream, patchSize * patchSize).fillVertexBufferRegion(vbuff, 0, vbuff.size);
			
			int offset = 0;

			Mesh mesh = new Mesh();
			mesh.RenderCache = new RenderCache(RenderCache.CACHE_TYPE_LOCAL, true);
			mesh.Material = new Material();
			// The mesh's own local cache supplies its starting arrays for the same vertex count.
			mesh.Start = mesh.RenderCache.getArrays( vertexStream, patchSize * patchSize);

			LevelOfDetail levelOfDetail = new LevelOfDetail
			{
				vertexBuffer = vbuff,
				primitiveType = VertexPrimitive.TRIANGLES
			};

			// Inserted at index 0 because UpdateVertices reads and replaces LOD[0].
			mesh.LOD.Insert( 0, levelOfDetail );

			// From here on patchSize is 1, so indexPerPatch = 3 × 2 × 1 × 1 = 6. The index buffer
			// holds that many indices for each cell.
			patchSize = 1;
			int indexPerPatch = 3 * 2 * patchSize * patchSize;
			// Six 16-bit indices per cell. Size 64 gives 6 × 63 × 63 = 23814 indices, and vertex
			// numbers must stay within 65535, which allows at most 256 vertices per side.
			IndexBuffer ibuff = new IndexBuffer(loadMethod, indexPerPatch * cellSize * cellSize, IndexBuffer.INDEX_TYPE_UINT16);
			IndexIterator idxIterator = new IndexIterator(ibuff);
			offset = 0;

			// With patchSize at 1, each iteration emits the two triangles of one cell.
			for( var row = 0; row < cellSize; row+=patchSize )
			{
				for( var col = 0; col < cellSize; col+=patchSize )
				{
					var pos = idxIterator; 
					// Each cell starts from the base iterator moved to offset, which advances by 6
					// per cell.
					pos.move(offset);

					// First triangle: this vertex, its right neighbour, and the vertex below. At
					// row 0, column 0 with size 64 this gives 0, 1, 64.
					pos.set( vertexSize * row + col );
					pos.move(1);
					pos.set( vertexSize * row + col + 1);
					pos.move(1);

					pos.set( vertexSize * ( row + 1 ) + col);
					pos.move(1);

					// Second triangle: right neighbour, the vertex diagonally below it, and the
					// vertex below. With the same example this gives 1, 65, 64.
					pos.set( vertexSize * row + col + 1 );
					pos.move(1);
					pos.set( vertexSize * ( row + 1 ) + col + 1 );
					pos.move(1);

					pos.set( vertexSize * ( row + 1 ) + col );
					pos.move(1);
					offset += 6;
				}
			}

			ibuff.setDirty();

			SubMesh subMesh = new SubMesh();
			subMesh.RenderCache = new RenderCache(RenderCache.CACHE_TYPE_LOCAL, true);
			subMesh.Material = new Material();
			// patchSize is 1 at this point, so the submesh requests arrays for a single vertex.
			subMesh.Start = subMesh.RenderCache.getArrays(vertexStream, patchSize * patchSize);

			levelOfDetail.indexBuffer = ibuff;
			levelOfDetail.indexOffset = 0;
			// The index range covers the whole index buffer: every cell is drawn.
			levelOfDetail.indexCount = indexPerPatch * cellSize * cellSize;

			mesh.AddSubMesh(subMesh);
			terrain.Model.AddObject(mesh);
			// This is the callback that the rebuild branch removes before a new one is added.
			terrain.Model.AddRenderCallback(terrain.TerrainMeshRenderer);

			InitGridTexture();
		}

		private void InitGridTexture()
		{
			// The texture path is rooted three directories above the application base directory.
			string rootPath = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"..\..\..\"));

			gridTexture = TextureFactoryUtil.CreateFromFile( rootPath + "/Assets/Resources/Textures/Diffuse/Diff_grid.png", EngineUtil.Video);
			// The model's first object is taken as the mesh that receives the texture.
			Mesh mesh = terrain.Model[0] as Mesh;
			mesh.Material.Texture0 = gridTexture;
		}

		public void SetHeight(int x, int y, float h)
		{
			// The vertex buffer is reached through the first submesh's render cache at LOD [0, 0].
			Mesh mesh = terrain.Model.subMeshes[0] as Mesh;
			VertexBuffer vbuff = mesh.RenderCache.LOD[0, 0].vertexBuffer;

			VertexFormat vf = new VertexFormat();
			vf.AddElement(new VertexElement(VertexElement.USAGE_POSITION, 3, VertexElement.TYPE_FLOAT, 0));
			VertexStreams vertexStream = new VertexStreams(vf);
			VertexIterator vIterator = new VertexIterator(vbuff);

			var pos = vIterator;

			// x is the column and y the row. With size 64, (3, 53) is vertex 3 + 53 × 64 = 3395.
			pos.move(x + y * vertexSize);

			pos.getVector3f(0, out vector3df position);
			position.Y = h;
			pos.setVector3f(0, position);

			vbuff.setDirty();
			// After one vertex changes, the default cache is refilled across the whole buffer.
			RenderCache.Default.getArrays(vertexStream, vertexSize * vertexSize).fillVertexBufferRegion(vbuff, 0, vbuff.size);
		}

		public void Dispose()
		{
			// Deleting the model's objects releases the mesh built by BuildVertices. The texture
			// reference is then dropped.
			terrain.Model.DeleteObjects();
			terrain.Model.RenderCache.ClearArrays();

			if ( gridTexture != null )
				gridTexture = null;
		}
	}

    public static class TerrainUtil
    {
        /// <summary>
        /// A single Random shared by all users of TerrainUtil.
        /// </summary>
        private static Random random = new Random();
    }
}
