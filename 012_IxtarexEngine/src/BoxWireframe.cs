/*
 * Draws an axis-aligned box as twelve line segments and resizes it to fit a given extent.
 * UpdateMesh builds a cube of side 1 around the origin from eight corner positions and a line-list
 * index buffer, hands both to a new model and sets Bounds. Min and Max store the negative and
 * positive extents, and UpdateSize then moves each corner to one of them by the sign of its
 * current coordinate. BoundingBoxWireframe fills Min and Max from the merged bounds of the scene
 * nodes under another game object, centres itself there and calls UpdateSize on each editor
 * update.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.Graphics;
using Ixtarex.Templates;
using Ixtarex.Util;
using Text = Ixtarex.Util.Text;
using Utility = Ixtarex.Util.Utility;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Graphics/Geometry/Box Wireframe")]
	public class BoxWireframe : MeshComponent, Aspects.IFastAccess {

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoxWireframe() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoxWireframe(Color32 color)
		{
			Color = color;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateMesh()
		{
			MeshInfo meshInfo = new MeshInfo();
			// Local bounds span ±0.5 on every axis, matching the corner positions set below.
			meshInfo.LocalBounds = new AxisBox3(-Vector3.HalfUnitXYZ, Vector3.HalfUnitXYZ);
			meshInfo.Primitives = new List<PrimitiveInfo>
			{
				new PrimitiveInfo
				{
					// One line-list primitive covers all twelve edges; its count of 24 matches two
					// indices per edge in the index list.
					Type = PrimitiveType.LineList,
					LocalAabbMin = Vector3.Zero,
					LocalAabbMax = Vector3.Zero,
					Count = 12 * 2
				}
			};


			// Corners 0 to 3 form the top face (y = +0.5) and 4 to 7 the bottom face in the same
			// order, so corner k sits above corner k+4 and the side edges pair them.
			List<int> indices = new List<int>
			{
				//Top face
				0, 1,
				1, 2,
				2, 3,
				3, 0,

				//Bottom face
				4, 5,
				5, 6,
				6, 7,
				7, 4,

				//Sides
				0, 4,
				1, 5,
				2, 6,
				3, 7
			};

			RenderUpdateData renderUpdateData = new RenderUpdateData();

			renderUpdateData.Indices = indices.ToArray();

			VertexStreamDeclaration positionStreamDeclaration = new VertexStreamDeclaration()
			{
				Components = new List<VertexStreamComponent>{new VertexStreamComponent{Type = DataType.FLOAT3, Usage = MeshUsage.POSITION}}
			};


			Vector3[] vertices = new Vector3[8];
			vertices[0] = new Vector3(-0.5f, 0.5f, -0.5f);
			vertices[1] = new Vector3(0.5f, 0.5f, -0.5f);
			vertices[2] = new Vector3(0.5f, 0.5f, 0.5f);
			vertices[3] = new Vector3(-0.5f, 0.5f, 0.5f);
			vertices[4] = new Vector3(-0.5f, -0.5f, -0.5f);
			vertices[5] = new Vector3(0.5f, -0.5f, -0.5f);
			vertices[6] = new Vector3(0.5f, -0.5f, 0.5f);
			vertices[7] = new Vector3(-0.5f, -0.5f, 0.5f);


			RenderStream stream = new RenderStream();

			stream.Data = new List<TStruct>();

			// Each corner becomes one TStruct holding only a position, matching the single FLOAT3
			// POSITION component declared above.
			for (int i = 0; i < vertices.Length; i++)
			{
				TStruct streamData = TStruct.Create();
				streamData.Set(MeshUsage.POSITION, vertices[i]);
				stream.Data.Add(streamData);
			}

			stream.Declaration = positionStreamDeclaration;
			renderUpdateData.Stream = stream;

			// A new model is created on every call, replacing the reference held in the model
			// field.
			model = Model.Create(gameObject);
			model.UpdateParams = renderUpdateData;
			model.UpdateMeshInfo = meshInfo;

			Bounds = new AxisBox3(-boundingBoxSizeMeters, boundingBoxSizeMeters);
		}

		/// <summary>
		/// Min and Max are write-only and take effect only when UpdateSize next runs.
		/// </summary>
		public Vector3 Min { set { color[0] = value; } }

		public Vector3 Max { set { color[2] = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void UpdateSize()
		{
			// Corners are mapped by the sign of their current coordinate: a non-negative
			// coordinate becomes half the Max value and a negative one half the Min value.
			// Example: Min (-2,-4,-6) and Max (2,4,6) turn corner (0.5,0.5,-0.5) into (1,2,-3).
			model.UpdateColorParameter<Vector3>(MeshUsage.POSITION, (pos) => {
				if(pos.x >= 0)
					pos.x = 0.5f * color[2].x;
				else
					pos.x = -0.5f * -color[0].x;

				if(pos.y >= 0)
					pos.y = 0.5f * color[2].y;
				else
					pos.y = -0.5f * -color[0].y;

				if(pos.z >= 0)
					pos.z = 0.5f * color[2].z;
				else
					pos.z = -0.5f * -color[0].z;

				return pos;
			});
		}

		public Color32 Color { set { model.SetColorParamter(MeshUsage.COLOR0, value);}}


		/// <summary>
		/// Adds a MaterialColor render parameter on COLOR0; RemoveOverrideColor takes it off by the
		/// same usage and name, so the two must stay in step.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetOverrideColor(Color32 color)
		{
			model.AddRenderParameter(MeshUsage.COLOR0, "MaterialColor", color);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveOverrideColor()
		{
			model.RemoveRenderParameter(MeshUsage.COLOR0, "MaterialColor");
		}

		//--------------------------------------------
		#region FastAccess

		private static Dictionary<FastTokenKey, int> __FastAccessMap = Pooled<FastAccess.TypeCache.FastTokensMapsGeneratorClass>.Access<Dictionary<FastTokenKey, int>>(
			tokenGenerator => new Dictionary<FastTokenKey, int>
			{

			});

		/// <summary>
		/// The access map has no entries and this method ignores its arguments, so no property is
		/// reachable through the fast-access path.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
		}

		#endregion
		//--------------------------------------------
	}


	/// <summary>
	/// Keeps a box wireframe around all scene nodes found below another game object, drawn in a
	/// fixed override colour.
	/// </summary>
	public class BoundingBoxWireframe : BoxWireframe, Aspects.IFastAccess
	{
		GameObject BoundingBoxGameObject;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BoundingBoxWireframe(Color32 color, GameObject boundingBoxGameObject) : base()
		{
			BoundingBoxGameObject = boundingBoxGameObject;
			SetOverrideColor(color);
			DepthUsage = DepthUsage.NONE;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateBoundingBox()
		{
			AxisBox3 boundingBox = new AxisBox3();

			// The list comes from a pool and goes back when the using block ends, so it must not
			// be kept past the block.
			using ( var boundingBoxesList = ObjectPool.Request<Collections.List<AxisBox3>>() ) {
				// Bounds of every SceneNodeComponent found recursively under each direct child are
				// gathered; components on the target object itself are not included.
				foreach( var sceneNode in BoundingBoxGameObject.children.SelectMany( go => go.GetComponentsRecursive<SceneNodeComponent>() ) )
					boundingBoxesList.AddLast( sceneNode.Bounds );

				boundingBox = AxisBox3.Merge( boundingBoxesList );
			}

			// Min and Max receive the full size, negative and positive; UpdateSize halves them, so
			// the box spans the centre ± half the size. Example: bounds (0,0,0) to (2,4,6) give
			// Max (2,4,6) and corners at ±(1,2,3) around centre (1,2,3).
			Min = boundingBox.Min - boundingBox.Max;
			Max = boundingBox.Max - boundingBox.Min;
			transform.position = boundingBox.Center;
			UpdateSize();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
			// Errors are logged as ExceptionOnUpdate instead of thrown, so a failing update does
			// not escape the editor update.
			try
			{
				UpdateBoundingBox();
			}
			catch(System.Exception exc)
			{
				Log(ComponentEventType.ExceptionOnUpdate, exc);
			}

		}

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
