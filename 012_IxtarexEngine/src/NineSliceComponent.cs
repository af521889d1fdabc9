/*
 * Adds nine-slice settings to a sprite: borders, how they are measured and normalized, a scale,
 * and a debug colouring of the generated quads. Setters only store a changed value and set
 * needUpdateQuad; the quad is rebuilt by DoUpdateQuad, which ShowGeometry and HideGeometry call
 * directly. MakePositions and MakeUVPositions turn the borders into column and row coordinates for
 * positions and texture coordinates. Make2DQuad writes the four vertices of one cell into a vertex
 * array.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[KeepInHeadlessMode(false)]
	[ComponentAttribute("Graphics/NineSliceSprite", false)]
	public class NineSliceComponent : SpriteComponent, IFastAccess
	{
		private Vector2 Scale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Vector2.One selects plain Scale; any other value adds ScaleKeepRatio. The
				// rebuild flag is set even when the value is unchanged.
				if (value == Vector2.One)
				{
					this.sizeOption = SpriteComponent.SizeOptions.Scale;
					this.scale = Vector2.One;
				}
				else
				{
					this.sizeOption = SpriteComponent.SizeOptions.Scale | SpriteComponent.SizeOptions.ScaleKeepRatio;
					this.scale = value;
				}
				this.needUpdateQuad = true;
			}
		}

		[Category("Sprite Slicing")]
		public SpriteBordersNormalization BordersNormalizationMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (value != this.bordersNormalizationMode)
				{
					this.bordersNormalizationMode = value;
					this.needUpdateQuad = true;
				}
			}
		}

		[Category("Sprite Slicing")]
		public SpriteBordersType BordersType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.bordersType != value)
				{
					this.bordersType = value;
					// Combined: a pending rebuild stays pending, and one is added if format or
					// type is Pixels.
					this.needUpdateQuad = this.needUpdateQuad || (this.bordersFormat == SpriteBordersFormat.Pixels || this.bordersType == SpriteBordersType.Pixels);
				}
			}
		}

		[Category("Sprite Slicing")]
		public SpriteBordersFormat BordersFormat
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.bordersFormat != value)
				{
					this.bordersFormat = value;
					// E.g. switching format to Pixels sets the flag; switching back to Normalized
					// while type is UVSpace leaves the flag as it was.
					this.needUpdateQuad = this.needUpdateQuad || (this.bordersFormat == SpriteBordersFormat.Pixels || this.bordersType == SpriteBordersType.Pixels);
				}
			}
		}

		[Category("Sprite Slicing")]
		public Borders Borders
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (this.borders != value)
				{
					this.borders = value;
					this.needUpdateQuad = true;
				}
			}
		}

		/// <summary>
		/// Builds four column and four row positions from the x and y of vertices 3 and 12, so
		/// vertices needs at least 13 entries. Each list holds the start, the two border lines and
		/// the far edge. E.g. x from 0 to 100 with left 0.1 and right 0.2 gives 0, 10, 80, 100.
		/// ypos has two extra entries left at zero.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MakePositions(Borders uvBorders, out float[] xpos, out float[] ypos)
		{
			xpos = new float[4];
			ypos = new float[6];
			if (uvBorders == null)
			{
				throw new Exception("UV Borders can not be nulll!!! ");
			}
			float num = this.vertices[3].position.x;
			float num2 = this.vertices[12].position.x;
			float num3 = this.vertices[3].position.y;
			float num4 = this.vertices[12].position.y;
			xpos[0] = num;
			xpos[1] = uvBorders.left * num2 - num;
			xpos[2] = (1f - uvBorders.right) * num2 - num;
			xpos[3] = num2 - num;
			ypos[0] = num3;
			ypos[1] = uvBorders.top * num4 - num3;
			ypos[2] = (1f - uvBorders.bottom) * num4 - num3;
			ypos[3] = num4 - num3;
			ypos[4] = 0f;
			ypos[5] = 0f;
		}

		/// <summary>
		/// Produces 0, left, 1 - right, 1 for columns and 0, top, 1 - bottom, 1 for rows; uvBorders
		/// is read but not changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void MakeUVPositions(ref Borders uvBorders, out float[] xtex, out float[] ytex)
		{
			xtex = new float[4];
			ytex = new float[6];
			float leftU = uvBorders.left;
			float rightU = 1f - uvBorders.right;
			float topV = uvBorders.top;
			float bottomV = 1f - uvBorders.bottom;
			xtex[0] = 0f;
			// A right border above 1 makes 1 - right negative. The overshoot is then taken from
			// the left coordinate and the third column is pinned to 1. E.g. left 0.3, right 1.2
			// give 0, 0.1, 1, 1, while left 0.25, right 0.25 give 0, 0.25, 0.75, 1.
			if (rightU < 0f)
			{
				leftU += rightU;
				xtex[2] = 1f;
				xtex[3] = 1f;
			}
			else
			{
				xtex[2] = rightU;
				xtex[3] = 1f;
			}
			xtex[1] = leftU;
			// Same rule for rows, with top and bottom.
			if (bottomV < 0f)
			{
				topV += bottomV;
				ytex[2] = 1f;
				ytex[3] = 1f;
			}
			else
			{
				ytex[2] = bottomV;
				ytex[3] = 1f;
			}
			ytex[0] = 0f;
			ytex[1] = topV;
			ytex[4] = 0f;
			ytex[5] = 0f;
		}

		/// <summary>
		/// Writes entries index to index + 3 as min, (max.x, min.y), (min.x, max.y) and max, with
		/// matching uv. With showGeometry each corner gets its own debug colour; otherwise all four
		/// take min.color. methodID is 0 for the first and third vertex and 1 for the second and
		/// fourth, plus 128 under a Y-up profile.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Make2DQuad(bool showGeometry, ref SpriteComponent.Vertex min, ref SpriteComponent.Vertex max, ref Color32 color, ref SpriteComponent.Vertex[] vertices, int index)
		{
			vertices[index + 0] = new SpriteComponent.Vertex
			{
				position = min.position,
				uv = min.uv,
				color = (showGeometry ? Color32.Yellow : min.color),
				vertexIndex = 0,
				methodID = 0 + ((Singleton<SystemConfig>.instance.CurrentProfile.YAxisUpOrientation && 0 != 0) ? 128 : 0),
				vertexPosition = 0,
				texcoordMask = 0
			};
			vertices[index + 1] = new SpriteComponent.Vertex
			{
				position = new Vector2(max.position.x, min.position.y),
				uv = new Vector2(max.uv.x, min.uv.y),
				color = (showGeometry ? Color32.Cyan : min.color),
				vertexIndex = 1,
				methodID = 1 + ((Singleton<SystemConfig>.instance.CurrentProfile.YAxisUpOrientation && 1 != 0) ? 128 : 0),
				vertexPosition = 1,
				texcoordMask = 0
			};
			vertices[index + 2] = new SpriteComponent.Vertex
			{
				position = new Vector2(min.position.x, max.position.y),
				uv = new Vector2(min.uv.x, max.uv.y),
				color = (showGeometry ? Color32.Magenta : min.color),
				vertexIndex = 2,
				methodID = 0 + ((Singleton<SystemConfig>.instance.CurrentProfile.YAxisUpOrientation && 0 != 0) ? 128 : 0),
				vertexPosition = 2,
				texcoordMask = 0
			};
			vertices[index + 3] = new SpriteComponent.Vertex
			{
				position = max.position,
				uv = max.uv,
				color = (showGeometry ? Color32.Blue : min.color),
				vertexIndex = 3,
				methodID = 1 + ((Singleton<SystemConfig>.instance.CurrentProfile.YAxisUpOrientation && 1 != 0) ? 128 : 0),
				vertexPosition = 3,
				texcoordMask = 0
			};
		}

		/// <summary>
		/// Debug verbs: set or clear the colouring and rebuild at once rather than on a later
		/// update.
		/// </summary>
		[VerbAttribute]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ShowGeometry()
		{
			this.showGeometry = true;
			this.needUpdateQuad = true;
			this.DoUpdateQuad();
		}

		[VerbAttribute]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void HideGeometry()
		{
			this.showGeometry = false;
			this.needUpdateQuad = true;
			this.DoUpdateQuad();
		}

		/// <summary>
		/// Tokens 4 and 5 set Borders and Scale. Tokens 0 to 3 re-enter this method with another
		/// token and level 0: e.g. 3 becomes 4 and so sets Borders, while 0 becomes 6, which no
		/// case handles.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			IFastAccess fastAccess = this;
			switch (token)
			{
			case 0:
				fastAccess.SetFastValue(6, 0, (Vector2)value);
				break;
			case 1:
				fastAccess.SetFastValue(0, 0, value);
				break;
			case 2:
				fastAccess.SetFastValue(3, 0, value);
				break;
			case 3:
				fastAccess.SetFastValue(4, 0, value);
				break;
			case 4:
				this.Borders = (Borders)value;
				break;
			case 5:
				this.Scale = (Vector2)value;
				break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NineSliceComponent()
		{
		}

		private bool showGeometry;

		/// <summary>
		/// Defaults: no normalization, borders in UV space given as normalized values.
		/// </summary>
		private SpriteBordersNormalization bordersNormalizationMode = SpriteBordersNormalization.None;

		private SpriteBordersType bordersType = SpriteBordersType.UVSpace;

		private SpriteBordersFormat bordersFormat = SpriteBordersFormat.Normalized;

		private Borders borders;

		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{
				new FastTokenKey("SpriteOrigin", "Ixtarex.Engine.Vector2"),
				0
			},
			{
				new FastTokenKey("sprite", typeof(object).FullName),
				1
			},
			{
				new FastTokenKey("selected", "System.Boolean"),
				2
			},
			{
				new FastTokenKey("hovered", "System.Boolean"),
				3
			},
			{
				new FastTokenKey("Borders", "Ixtarex.Engine.UI.Flash.Geom.Borders"),
				4
			},
			{
				new FastTokenKey("Scale", "Ixtarex.Engine.Vector2"),
				5
			},
			{
				new FastTokenKey("updateCallback", typeof(object).FullName),
				6
			}
		};
	}
}
