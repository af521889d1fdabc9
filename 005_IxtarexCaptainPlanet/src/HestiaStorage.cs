using System;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Ixtarex.CaptainPlanet
{
internal partial class HestiaStorage: IDisposable, INativeReference
{
	bool isStarted;

	const string BackupFilePath = "backupconfig.json";
	const string PreconfigFilePath = "preconfig.json";

	const string k_Version = "version";

	public Newtonsoft.Json.Linq.JObject Stash { get; private set; }

	/// <summary>
	/// Number of the slot that is used by default.
	/// All operations by default are applied on this slot.
	/// </summary>
	public int CurrentSlot { get; private set; }

	public event EventHandler StashChanged;

	#region Construction / destruction

	public HestiaStorage()
	{
	}

	public void Init()
	{
	}

	#endregion

	#region P/invoke methods

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern void HestiaStorage_Destruct(IntPtr self);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr HestiaStorage_Construct();

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	static extern IntPtr HestiaStorage_LoadDecryptedData_private(IntPtr self, IntPtr filename, [MarshalAs(UnmanagedType.U1)] bool fallbackOnFail);

	[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	[return:MarshalAs(UnmanagedType.U1)]
	static extern bool HestiaStorage_EncryptAndSaveData_private(IntPtr self, IntPtr filename, IntPtr jsonStr);

	#endregion

	#region INativeReference and IDisposable stuff

	[TemplateIgnore(true)]
	IntPtr self;
	[TemplateIgnore(true)]
	IntPtr INativeReference.Self { get { return self; } }
	protected event Action Disposing;

	protected void InitSelf(IntPtr _self, bool autoDestroy = true)
	{
		if (self == IntPtr.Zero)
			self = _self;
		this.autoDestroy = autoDestroy;
	}

	bool autoDestroy;
	bool disposed;

	void CloseHandle()
	{
		if (disposed)
			return;
		if (Disposing != null)
			Disposing();
		disposed = true;
		if (self != IntPtr.Zero)
		{
			HestiaStorage_Destruct(self);
			self = IntPtr.Zero;
		}
	}

	void IDisposable.Dispose()
	{
		Dispose();
#if !UNITY_STANDALONE_WIN
		GC.SuppressFinalize(this);
#endif
	}

	public void Dispose()
	{
		if (Loom.LoomThread != System.Threading.Thread.CurrentThread)
		{
			Loom.QueueOnMainThread(delegate { Dispose(); });
			return;
		}
		OnDestroy();
		Dispose2(true);
	}

	protected virtual void Dispose2(bool disposing)
	{
		CloseHandle();
	}
	#endregion

	protected virtual void ConstructNative()
	{
		if(autoDestroy)
			InitSelf(HestiaStorage_Construct());
	}

	internal void SetStash(Newtonsoft.Json.Linq.JObject hestiaJson)
	{
		Stash = hestiaJson;
	}
}
}
