using System;
using System.Runtime.InteropServices;

namespace PhysicsBox2D.Script
{
	/// <summary>
	/// One contact as the native world reports it (PhysicsBox2D_GetContacts*Data): the native
	/// handles of the two colliders that touch.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct ContactData2D
	{
		public IntPtr colliderA;
		public IntPtr colliderB;
	}
}
