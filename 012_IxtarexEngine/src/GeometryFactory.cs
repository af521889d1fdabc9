/*
 * Adds an arrow to a mesh in a single colour: one line for the shaft and a 16-sided cone for the
 * head. A shared Random supplies the vector used to find the cone's cross-section axes, so where
 * the rim starts around the axis varies from call to call.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.Runtime.CompilerServices;

    public static class GeometryFactory
    {
        private static Random random;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static GeometryFactory()
        {
            random = new Random();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateArrow(this MeshComponent mesh, Vector3 start, Vector3 end, Color32 color, Material material=null, float coneLength=0.15f, float coneRadius=0.05f)
        {
            // start and end must differ for the axis to have a direction.
            Vector3 axis = Vector3.Normalize(end - start);
            Vector3 randomVector = new Vector3(((float) random.NextDouble()) - 0.5f, ((float) random.NextDouble()) - 0.5f, ((float) random.NextDouble()) - 0.5f);
            // Crossing the axis with a random vector gives a perpendicular; rimAxisY is
            // perpendicular to both, so together they span the rim's circle.
            Vector3 rimAxisX = Vector3.Normalize(Vector3.Cross(axis, randomVector));
            Vector3 rimAxisY = Vector3.Cross(axis, rimAxisX);
            // The shaft stops coneLength*0.1 short of end, inside the head; with the defaults that
            // is 0.015.
            Vector3[] positions = new Vector3[] { start, end - new Vector3((axis.X * coneLength) * 0.1f, (axis.Y * coneLength) * 0.1f, (axis.Z * coneLength) * 0.1f) };
            Vector3[] normals = new Vector3[] { Vector3.Negate(axis), Vector3.Negate(axis) };
            Vector3[] tangents = new Vector3[] { new Vector3(0f, 1f, 0f), new Vector3(0f, 1f, 0f) };
            Color32[] colorArray = new Color32[] { color, color };
            int[] indices = new int[] { 0, 1 };
            mesh.AddLine(positions, normals, tangents, colorArray, indices);
            positions = new Vector3[0x12];
            normals = new Vector3[0x12];
            tangents = new Vector3[0x12];
            colorArray = new Color32[0x12];
            indices = new int[0x60];
            int indexCount = 0;
            Vector3 coneBase = end - (axis * coneLength);
            for (int rimIndex = 0; rimIndex < 0x10; rimIndex++)
            {
                // Rim vertices lie 2π/16 apart: rimIndex 4 gives angle π/2 and sits along
                // rimAxisY, coneRadius away from coneBase.
                float angle = (rimIndex / 16f) * 6.283185f;
                Vector3 rimDirection = Vector3.Normalize((rimAxisX * ((float) System.Math.Cos(angle))) + (rimAxisY * ((float) System.Math.Sin(angle))));
                positions[rimIndex] = coneBase + (rimDirection * coneRadius);
                normals[rimIndex] = rimDirection;
                tangents[rimIndex] = new Vector3(0f, 1f, 0f);
                colorArray[rimIndex] = color;
            }
            // Vertex 16 is the tip and vertex 17 the centre of the base.
            positions[0x10] = end;
            normals[0x10] = axis;
            tangents[0x10] = new Vector3(0f, 1f, 0f);
            colorArray[0x10] = color;
            positions[0x11] = coneBase;
            normals[0x11] = Vector3.Negate(axis);
            tangents[0x11] = new Vector3(0f, 1f, 0f);
            colorArray[0x11] = color;
            for (int index = 0; index < 0x10; index++)
            {
                // Each segment adds a side triangle to the tip and a base triangle in reversed
                // order so it faces the other way; index 15 wraps to next 0, and 16 segments of 6
                // indices fill all 96 slots.
                int next = (index + 1) % 0x10;
                indices[indexCount++] = index;
                indices[indexCount++] = next;
                indices[indexCount++] = 0x10;
                indices[indexCount++] = next;
                indices[indexCount++] = index;
                indices[indexCount++] = 0x11;
            }
            mesh.AddTriangles(positions, normals, tangents, colorArray, indices);
        }
    }
}
