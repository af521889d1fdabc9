/*
 * Draws a wireframe sphere of radius 0.5 plus a cross of three axis lines, and sizes it.
 * UpdateMesh builds two line-list streams: stream 0 holds a 25 by 25 grid of points on the sphere
 * with ring and meridian indices, and stream 1 holds six segments from the centre along ±X, ±Y and
 * ±Z. Radius scales the transform, and each editor update scales the positions of both streams by
 * boundingBoxSizeMeters through UpdateSize.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Ixtarex.Aspects;
using Ixtarex.Engine.Graphics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Text = Ixtarex.Util.Text;
using Utility = Ixtarex.Util.Utility;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{

	[Component("Graphics/Geometry/Sphere Wireframe")]
	public class SphereWireframe : MeshComponent, Aspects.IFastAccess
	{
		float radius = 1.0f;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SphereWireframe() : base()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public SphereWireframe(Color32 color) : base()
		{
			Color = color;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMesh()
		{
			Ixtarex.Engine.Vector3 BoundingSize = this.boundingBoxSizeMeters;

			// A zero-length bounding size falls back to BoundingSizeAsVectorIfEmpty for the local
			// bounds.
			if (BoundingSize.sqrlen() == 0.0f)
				BoundingSize = Ixtarex.Engine.Vector3.BoundingSizeAsVectorIfEmpty;

			MeshInfo meshInfo = new MeshInfo();
			meshInfo.LocalBounds = new AxisBox3(-BoundingSize, BoundingSize);
			meshInfo.Primitives = new List<PrimitiveInfo>
			{
				new PrimitiveInfo
				{
					Type = PrimitiveType.LineList,
					LocalAabbMin = Vector3.Zero,
					LocalAabbMax = Vector3.Zero,
					StreamIndex = 0
				},
				new PrimitiveInfo
				{
					Type = PrimitiveType.LineList,
					LocalAabbMin = Vector3.Zero,
					LocalAabbMax = Vector3.Zero,
					StreamIndex = 1
				}
			};

			int vertexCount = 25;

			// The array holds 635 entries; the loops below fill the first 625, and the rest keep
			// their default value but are still written to the stream.
			Vector3[] positions = new Vector3[vertexCount  * vertexCount + 10]; //result vertex array

			Vector3 center = Vector3.Zero;
			// With 25 points the vertical step is 3.14/24 ≈ 0.131 and the horizontal step 6.28/24
			// ≈ 0.262 radians, so i runs from the top pole to near the bottom and j once around.
			float vSliceAngle = (3.14f) / (vertexCount - 1);
			float hSliceAngle = (2 * 3.14f) / (vertexCount - 1);

			for ( int i = 0; i < vertexCount; ++i) { //for each vertical line
				for ( int j = 0; j < vertexCount;++j) //for each horizontal line
				{
					// Point (i, j) lands at index j + 25i. For i = 0 every j gives (0, 0.5, 0),
					// the top pole, and i = 12, j = 0 gives about (0.5, 0, 0).
					positions[j + i * vertexCount] = new Vector3( (float) (System.Math.Cos(hSliceAngle * j) * System.Math.Sin(vSliceAngle * i) * 0.5f),
						(float) (System.Math.Cos(vSliceAngle * i) *0.5f), (float) (System.Math.Sin(hSliceAngle * j) * System.Math.Sin(vSliceAngle * i)) * 0.5f );
				}
			}


			RenderUpdateData renderUpdateData = new RenderUpdateData();
			List<int> indices = new List<int>();


			for ( int i = 0; i < vertexCount; ++i) //for each vertical line
			{
				// Joins neighbours j and j+1 in every ring: 24 segments per ring, so 1200 indices
				// for the 25 rings.
				for ( int j = 0; j < vertexCount - 1;++j) //for each horizontal line
				{
					int nIndex = i * vertexCount + j;
					indices.Add( nIndex );
					indices.Add( nIndex + 1 );
				}
			}


			// Joins the j = 0 point of ring i to that of ring i+1, forming one meridian; for i =
			// 24 the second index is 625, one of the extra entries past the grid.
			for ( int i = 0; i < vertexCount; ++i) //for each vertical line
			{
				indices.Add( i * vertexCount );
				indices.Add( (i + 1) * vertexCount );
			}



			renderUpdateData.Indices = indices.ToArray();
			VertexStreamDeclaration positionStreamDeclaration = new VertexStreamDeclaration()
			{
				Components = new List<VertexStreamComponent>{new VertexStreamComponent{Type = DataType.FLOAT3, Usage = MeshUsage.POSITION}}
			};

			RenderStream stream = new RenderStream();
			stream.Data = new List<TStruct>();

			foreach(Vector3 position in positions)
			{
				TStruct posData = TStruct.Create();
				posData[0] = position;
				stream.Data.Add(posData);
			}

			stream.Declaration = positionStreamDeclaration;
			renderUpdateData.Stream = stream;

			RenderStream stream2 = new RenderStream();

			// One TStruct carries all twelve positions by index, giving six segments from the
			// centre, each 0.5 long.
			TStruct posData2 = TStruct.Create();


			posData2[0] = Vector3.Zero;
			posData2[1] = Vector3.UnitY * 0.5f;

			posData2[2] = Vector3.Zero;
			posData2[3] = -Vector3.UnitY * 0.5f;

			posData2[4] = Vector3.Zero;
			posData2[5] = Vector3.UnitX * 0.5f;

			posData2[6] = Vector3.Zero;
			posData2[7] = -Vector3.UnitX * 0.5f;

			posData2[8] = Vector3.Zero;
			posData2[9] = Vector3.UnitZ * 0.5f;

			posData2[10] = Vector3.Zero;
			posData2[11] = -Vector3.UnitZ * 0.5f;

			stream2.Data = new List<TStruct>{posData2};
			stream2.Declaration = positionStreamDeclaration;
			renderUpdateData.Stream2 = stream2;

			fillColor = new Color32(0.5f, 0.5f, 0.5f, 0.4f);

			model = Model.Create(gameObject);
			model.UpdateParams = renderUpdateData;
			model.UpdateMeshInfo = meshInfo;

			// Bounds stay ±Vector3.Half whatever BoundingSize was.
			Bounds = new AxisBox3(-Vector3.Half, Vector3.Half);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowInnerSphere(bool visible)
		{
			// Sets the Visible flag of the mesh info entry keyed "xyz".
			model.UpdateMeshInfo["xyz"].Visible = visible;
		}

		public float Radius
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				radius = value;
				// Scale is twice the radius because the mesh has radius 0.5: Radius 3 gives scale
				// 6 and a sphere of radius 3.
				transform.localScale = Vector3.One * radius * 2.0f;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
			UpdateSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSize()
		{
			// The last argument picks the stream, so both the sphere grid (0) and the axis cross
			// (1) are scaled.
			foreach (int i in new int[] { 0, 1 })
				model.UpdateColorParameter<Vector3>(MeshUsage.POSITION, (pos) => pos.scale(boundingBoxSizeMeters), i);

		}

		public Color32 Color { set { model.SetColorParamter(MeshUsage.COLOR0, value); } }



		//--------------------------------------------
		#region FastAccess

		new private static Dictionary<FastTokenKey, int> __FastAccessMap = Pooled<FastAccess.TypeCache.FastTokensMapsGeneratorClass>.Access<Dictionary<FastTokenKey, int>>(
			tokenGenerator => new Dictionary<FastTokenKey, int>
			{

			});

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
		}

		#endregion
		//--------------------------------------------
	}
}
