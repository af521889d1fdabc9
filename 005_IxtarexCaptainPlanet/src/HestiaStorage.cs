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

	/// <summary>
	/// Creates the native storage and reads the stash: the saved backup config, or, when there is
	/// none or the shipped preconfig carries a higher version, the preconfig.
	/// </summary>
	public void Init()
	{
		if (isStarted)
			return;
		ConstructNative();
		Newtonsoft.Json.Linq.JObject backup = LoadDecryptedData(BackupFilePath, false);
		Newtonsoft.Json.Linq.JObject preconfig = LoadDecryptedData(PreconfigFilePath, true);
		Stash = backup;
		if (backup == null || (preconfig != null && GetVersion(preconfig) > GetVersion(backup)))
			Stash = preconfig;
		isStarted = true;
	}

	void OnDestroy()
	{
		isStarted = false;
	}

	/// <summary>
	/// Writes the stash, encrypted, to the backup config and tells the listeners. False when the
	/// native storage could not save it.
	/// </summary>
	internal bool SaveStash()
	{
		bool saved = Stash != null && EncryptAndSaveData(BackupFilePath, Stash.ToString(Newtonsoft.Json.Formatting.None));
		StashChanged?.Invoke(this, EventArgs.Empty);
		return saved;
	}

	static long GetVersion(Newtonsoft.Json.Linq.JObject config)
	{
		long version;
		Newtonsoft.Json.Linq.JToken token = config[k_Version];
		if (token == null || !long.TryParse(token.ToString(), out version))
			return 0;
		return version;
	}

	/// <summary>
	/// The decrypted JSON object of a config file; null when it is missing or not a JSON object.
	/// fallbackOnFail lets the native storage read the file as plain text when it does not decrypt.
	/// </summary>
	Newtonsoft.Json.Linq.JObject LoadDecryptedData(string filename, bool fallbackOnFail)
	{
		IntPtr filenamePtr = Marshal.StringToCoTaskMemUTF8(filename);
		string json;
		try
		{
			json = Marshal.PtrToStringUTF8(HestiaStorage_LoadDecryptedData_private(self, filenamePtr, fallbackOnFail));
		}
		finally
		{
			Marshal.FreeCoTaskMem(filenamePtr);
		}
		if (string.IsNullOrEmpty(json))
			return null;
		try
		{
			return Newtonsoft.Json.Linq.JObject.Parse(json);
		}
		catch (Newtonsoft.Json.JsonReaderException)
		{
			return null;
		}
	}

	bool EncryptAndSaveData(string filename, string json)
	{
		IntPtr filenamePtr = Marshal.StringToCoTaskMemUTF8(filename);
		IntPtr jsonPtr = Marshal.StringToCoTaskMemUTF8(json);
		try
		{
			return HestiaStorage_EncryptAndSaveData_private(self, filenamePtr, jsonPtr);
		}
		finally
		{
			Marshal.FreeCoTaskMem(filenamePtr);
			Marshal.FreeCoTaskMem(jsonPtr);
		}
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

	bool autoDestroy = true;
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
		GameApplication application = GameApplication.Instance;
		if (application != null && application.GameApplicationThread != System.Threading.Thread.CurrentThread)
		{
			application.Context.Post(delegate { Dispose(); }, null);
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
