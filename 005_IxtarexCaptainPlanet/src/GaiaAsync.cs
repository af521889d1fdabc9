using System;
using System.Runtime.InteropServices;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.CaptainPlanet
{
public class GaiaAsync: IDisposable, INativeReference
{
#if !UNITY_EDITOR
	#region P/invoke methods
	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern void GaiaAsync_Destruct(IntPtr self);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern int GaiaAsync_GetBanMessage_private(IntPtr requestHandle, IntPtr errorResponse);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern int GaiaAsync_GetCredentialList_private(IntPtr requestHandle);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern int GaiaAsync_GetSeshatProfile_private(IntPtr requestHandle);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern int GaiaAsync_GetAndSaveAsset_private(IntPtr requestHandle, IntPtr assetName, IntPtr folderStructure);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr GaiaAsync_GetIrisBaseFolder_private();

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern int GaiaAsync_RequestSecuredMessages_private(IntPtr requestHandle);

	#endregion
#endif

	[TemplateIgnore(true)]
	IntPtr self;
	[TemplateIgnore(true)]
	IntPtr INativeReference.Self { get { return self; } }
	protected event Action Disposing;

	public const string IrisAssetsFolder = "iris";
	internal const string ArchivedContent = "img/splashscreen_portrait.png";

	bool autoDestroy;
	bool disposed;

	protected void InitSelf(IntPtr _self, bool autoDestroy = true)
	{
		if (self == IntPtr.Zero)
			self = _self;
		this.autoDestroy = autoDestroy;
	}

	void CloseHandle()
	{
		if (disposed)
			return;
		if (Disposing != null)
			Disposing();
		disposed = true;
		if (self != IntPtr.Zero)
		{
#if !UNITY_EDITOR
			GaiaAsync_Destruct(self);
#endif
			self = IntPtr.Zero;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose();
	}

	public void Dispose()
	{
		Dispose2(true);
	}

	protected virtual void Dispose2(bool disposing)
	{
		CloseHandle();
	}

}
}
