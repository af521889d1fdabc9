/*
 * Fixed offsets pin an 8-byte layout, bounciness first and friction second, for interop.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit)]
public struct PhysicsMaterial
{
    [FieldOffset(0)]
    public float bounciness;
    [FieldOffset(4)]
    public float friction;
}
