/*
 * Wraps a native sound engine behind static C# calls. Managed code calls the engine through
 * P/Invoke entry points. The engine calls back into managed delegates for logging, file access and
 * TCP sockets, and those delegates map nint handles to FileStream, TcpListener and TcpClient
 * objects. Label/GUID tables and parameter definitions are rebuilt from a JSON TextAsset each time
 * a bank's editor info is loaded, and action labels are then turned into GUIDs before actions
 * start. Audio context components are tracked by id, so CleanShutdown can destroy each one before
 * the engine shuts down.
 */
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
namespace Ixtarex.VSS
{
	public partial class VoxSoundSystemFramework : IDisposable, INativeReference
	{
		/// <summary>
		/// Equals ulong.MaxValue. DestroyListener checks for this same value and treats such an id
		/// as having nothing to destroy.
		/// </summary>
		public const ulong invalidComponentId = 18446744073709551615uL;

		/// <summary>
		/// The file delegates form the table passed to
		/// VoxSoundSystemFramework_RegisterFileSystemCallbacks. Each one except the open callback
		/// takes the nint that the open callback returned, and CloseFile reads that nint as a
		/// GCHandle whose target is a FileStream.
		/// </summary>
		public delegate int FileGetSizeFunc(nint file);

		public delegate int FileReadFunc(nint file, nint outBuffer, uint readSize);

		public delegate int FileSeekFunc(nint file, int offset, int seekMode);

		public delegate void FileSystemCloseFileFunc(nint file);

		/// <summary>
		/// The returned nint is the file handle that native code hands back to the other file
		/// callbacks. CloseFile ignores a handle of 0.
		/// </summary>
		public delegate nint FileSystemOpenFileFunc(string filename, int openMode);

		public delegate int FileTellFunc(nint file);

		public delegate int FileWriteFunc(nint file, nint inBuffer, uint writeSize);

		/// <summary>
		/// Invalid is -1, so Debug through None take the values 0 to 5. Native code passes these as
		/// plain ints, and NativeLog maps them onto the program's own log levels.
		/// </summary>
		public enum LogLevel
		{
			Invalid = -1,
			Debug,
			Info,
			Warning,
			Error,
			Fatal,
			None
		}

		/// <summary>
		/// The signature native code calls for each message: a tag, a level and the text. NativeLog
		/// implements it and drops messages below the current threshold.
		/// </summary>
		public delegate void LogFunc(string tag, LogLevel errorLevel, string message);

		/// <summary>
		/// The TCP delegates pass nint handles that are keys into s_tcpClientInstances and
		/// s_tcpListenerInstances, never raw socket pointers.
		/// </summary>
		public delegate void TcpClientCloseFunc(nint tcpClient);

		/// <summary>
		/// The bool return is marshalled as a single byte. The native side has to read it with that
		/// width.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool TcpClientIsConnectedFunc(nint tcpClient);

		public delegate int TcpClientReadFunc(nint tcpClient, nint outBuffer, uint readSize);

		public delegate int TcpClientWriteFunc(nint tcpClient, nint inBuffer, uint writeSize);

		/// <summary>
		/// Returns the handle of the newly accepted client, which native code later passes to the
		/// read, write, connected and close callbacks.
		/// </summary>
		public delegate nint TcpListenerAcceptFunc(nint tcpListener);

		public delegate nint TcpListenerCreateFunc();

		public delegate void TcpListenerDestroyFunc(nint tcpListener);

		[return: MarshalAs(UnmanagedType.U1)]
		public delegate bool TcpListenerListenFunc(nint tcpListener, string host, int port);

		/// <summary>
		/// Each table has a partner running the other way, for example actorTemplateLabeltoGUID and
		/// actorTemplateGUIDtoLabel. The Fill methods clear and rebuild both tables of a pair
		/// together.
		/// </summary>
		private static ConcurrentDictionary<string, string> actorTemplateLabeltoGUID = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> actorTemplateGUIDtoLabel = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> actionLabeltoGUID = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> actionGUIDtoLabel = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> containerLabeltoGUID = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> containerGUIDtoLabel = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> platformProfilesLabeltoGUID = new ConcurrentDictionary<string, string>();

		private static ConcurrentDictionary<string, string> platformProfilesGUIDtoLabel = new ConcurrentDictionary<string, string>();

		/// <summary>
		/// Keyed by label. Only "Game Parameters" entries whose type is "VssGameParameter" are
		/// added, by FillGameParameterDictionaries.
		/// </summary>
		private static ConcurrentDictionary<string, AudioVariableDefinition> variableDefinitions = new ConcurrentDictionary<string, AudioVariableDefinition>();

		/// <summary>
		/// Keyed by label and holds only "State Sets" entries whose type is "VssStateSet". Each
		/// definition keeps the entry's "states" list, which is null when the JSON has no "states"
		/// key.
		/// </summary>
		private static ConcurrentDictionary<string, AudioStateSetDefinition> stateSetDefinitions = new ConcurrentDictionary<string, AudioStateSetDefinition>();

		/// <summary>
		/// Keyed by AudioContextComponent.Id and filled through AddContext. CleanShutdown walks
		/// these keys to destroy every registered context.
		/// </summary>
		private static ConcurrentDictionary<ulong, AudioContextComponent> audioContextComponents = new ConcurrentDictionary<ulong, AudioContextComponent>();

		/// <summary>
		/// One shared lock. It serializes StartVssAction, the FileStream close in CloseFile and the
		/// map updates in the TCP close and destroy callbacks.
		/// </summary>
		private static readonly object m_locker = new object();

		/// <summary>
		/// Holding each callback delegate in a static field keeps it reachable for the life of the
		/// process. Native code keeps calling through the function pointer after registration, so
		/// the delegate must not be collected.
		/// </summary>
		private static LogFunc NativeLogDelegate = NativeLog;

		private static FileSystemOpenFileFunc OpenFileDelegate = OpenFile;

		private static FileSystemCloseFileFunc CloseFileDelegate = CloseFile;

		private static FileReadFunc FileReadDelegate = FileRead;

		private static FileWriteFunc FileWriteDelegate = FileWrite;

		private static FileSeekFunc FileSeekDelegate = FileSeek;

		private static FileTellFunc FileTellDelegate = FileTell;

		private static FileGetSizeFunc FileGetSizeDelegate = FileGetSize;

		private static TcpListenerCreateFunc TcpListenerCreateDelegate = TcpListenerCreate;

		private static TcpListenerDestroyFunc TcpListenerDestroyDelegate = TcpListenerDestroy;

		private static TcpListenerListenFunc TcpListenerListenDelegate = TcpListenerListen;

		private static TcpListenerAcceptFunc TcpListenerAcceptDelegate = TcpListenerAccept;

		private static TcpClientCloseFunc TcpClientCloseDelegate = TcpClientClose;

		private static TcpClientIsConnectedFunc TcpClientIsConnectedDelegate = TcpClientIsConnected;

		private static TcpClientReadFunc TcpClientReadDelegate = TcpClientRead;

		private static TcpClientWriteFunc TcpClientWriteDelegate = TcpClientWrite;

		/// <summary>
		/// The handle counters start at 1 so that 0 is never a valid handle. The TCP close and
		/// destroy callbacks return at once when given 0.
		/// </summary>
		private static nint s_tcpClientIdx = 1;

		private static nint s_tcpListnerIdx = 1;

		/// <summary>
		/// These are plain Dictionary instances, not concurrent ones. The removals in
		/// TcpClientClose and TcpListenerDestroy run inside m_locker.
		/// </summary>
		private static Dictionary<nint, TcpClient> s_tcpClientInstances = new Dictionary<nint, TcpClient>();

		private static Dictionary<nint, System.Net.Sockets.TcpListener> s_tcpListenerInstances = new Dictionary<nint, System.Net.Sockets.TcpListener>();

		/// <summary>
		/// The threshold NativeLog compares each mapped level against. It defaults to Info and is
		/// changed through SetLogLevel.
		/// </summary>
		private static Ixtarex.Logs.LogLevel s_currentLogLevel = Ixtarex.Logs.LogLevel.Info;

		/// <summary>
		/// The sound system's level for each level of the program's log (Assert has none).
		/// </summary>
		public static readonly IReadOnlyDictionary<Ixtarex.Logs.LogLevel, LogLevel> LogLevelMap = new Dictionary<Ixtarex.Logs.LogLevel, LogLevel>
		{
			{ Ixtarex.Logs.LogLevel.Invalid, LogLevel.Invalid },
			{ Ixtarex.Logs.LogLevel.Debug, LogLevel.Debug },
			{ Ixtarex.Logs.LogLevel.Info, LogLevel.Info },
			{ Ixtarex.Logs.LogLevel.Warning, LogLevel.Warning },
			{ Ixtarex.Logs.LogLevel.Error, LogLevel.Error },
			{ Ixtarex.Logs.LogLevel.Fatal, LogLevel.Fatal },
			{ Ixtarex.Logs.LogLevel.None, LogLevel.None },
		};

		/// <summary>
		/// The native object this instance stands for. A value of 0 means there is none or it has
		/// already been destroyed, which CloseHandle checks before calling
		/// VoxSoundSystemFramework_Destruct.
		/// </summary>
		[TemplateIgnore(true)]
		private nint self;

		/// <summary>
		/// Run once by Dispose2 just before the native object is destroyed. CloseHandle then clears
		/// it.
		/// </summary>
		private Action disposingHandler;

		private bool autoDestroy;

		/// <summary>
		/// Set at the end of Dispose2 so that later Dispose calls return straight away.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// "__Internal" makes the runtime resolve the symbol in the running executable rather than
		/// in a separately loaded library.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_Destruct(nint self);

		/// <summary>
		/// These getters return the same dictionary instances the Fill methods mutate, typed as
		/// read-only. Callers therefore see each rebuild as it happens, not a snapshot.
		/// </summary>
		public static IReadOnlyDictionary<string, string> ActorTemplateLabeltoGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return actorTemplateLabeltoGUID;
			}
		}

		public static IReadOnlyDictionary<string, string> ActorTemplateGUIDtoLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return actorTemplateGUIDtoLabel;
			}
		}

		public static IReadOnlyDictionary<string, string> ActionLabeltoGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return actionLabeltoGUID;
			}
		}

		public static IReadOnlyDictionary<string, string> ActionGUIDtoLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return actionGUIDtoLabel;
			}
		}

		public static IReadOnlyDictionary<string, string> ContainerLabeltoGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return containerLabeltoGUID;
			}
		}

		public static IReadOnlyDictionary<string, string> ContainerGUIDtoLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return containerGUIDtoLabel;
			}
		}

		public static IReadOnlyDictionary<string, string> PlatformProfilesLabeltoGUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return platformProfilesLabeltoGUID;
			}
		}

		public static IReadOnlyDictionary<string, string> PlatformProfilesGUIDtoLabel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return platformProfilesGUIDtoLabel;
			}
		}

		public static IReadOnlyDictionary<string, AudioVariableDefinition> VariableDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return variableDefinitions;
			}
		}

		public static IReadOnlyDictionary<string, AudioStateSetDefinition> StateSetDefinitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return stateSetDefinitions;
			}
		}

		public static IReadOnlyDictionary<ulong, AudioContextComponent> AudioContextComponents
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return audioContextComponents;
			}
		}

		/// <summary>
		/// The Cdecl entry points below are wrapped by public or internal methods further down, and
		/// most of those wrappers add a Thread.Yield after the call.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_Commit();

		/// <summary>
		/// Takes the delegate to call for each native log line. NativeLogDelegate is the static
		/// field meant to be passed here so the delegate stays alive.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_RegisterLogCallbacks(LogFunc logFunc);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_RegisterFileSystemCallbacks(FileSystemOpenFileFunc fileSystemOpenFileFunc, FileSystemCloseFileFunc fileSystemCloseFileFunc, FileReadFunc fileReadFunc, FileWriteFunc fileWriteFunc, FileSeekFunc fileSeekFunc, FileTellFunc fileTellFunc, FileGetSizeFunc fileGetSizeFunc);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_RegisterTcpSocketCallbacks(TcpListenerCreateFunc tcpListenerCreateFunc, TcpListenerDestroyFunc tcpListenerDestroyFunc, TcpListenerListenFunc tcpListenerListenFunc, TcpListenerAcceptFunc tcpListenerAcceptFunc, TcpClientCloseFunc tcpClientCloseFunc, TcpClientIsConnectedFunc tcpClientIsConnectedFunc, TcpClientReadFunc tcpClientReadFunc, TcpClientWriteFunc tcpClientWriteFunc);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetEnabled([MarshalAs(UnmanagedType.U1)] bool enabled);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_Initialize();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_InitializeVss();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_Shutdown();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetAndroidJavaVM(nint javaVM);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetAndroidMainActivity(nint androidMainActivity);

		/// <summary>
		/// Takes a pointer to an ANSI file path and returns a bank id. LoadEditorBankInfo treats an
		/// id of 0 as a failed load.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern uint VoxSoundSystemFramework_LoadDataBank(nint inBankFilePath);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_UnloadDataBank(uint inDataBankId);

		/// <summary>
		/// Writes the new context id and global actor id through the two pointers. The int result
		/// is the only status the caller gets.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_CreateContext_private(nint outContextID, nint outGlobalActorID);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_DestroyContext_private(ulong inContextID);

		/// <summary>
		/// StartAction targets an existing actor. StartAction0 instead plays at the x, y, z
		/// position inside the given context. Both take a pointer to a braced ANSI GUID string.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_StartAction(nint inActionGUID, ulong inActorID);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_StartAction0(nint inActionGUID, float x, float y, float z, ulong inContextID);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_CreateActor(ulong inContextID);

		/// <summary>
		/// The CreateActor overloads differ only in whether they take an actor template GUID, an
		/// actor label, or both. Each returns the new actor id.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_CreateActor0(nint inActorTemplateGUID, ulong inContextID);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_CreateActor1(ulong inContextID, nint inActorLabel);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_CreateActor2(nint inActorTemplateGUID, ulong inContextID, nint inActorLabel);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_DestroyActor(ulong inActorId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetActorPosition(ulong inActorID, float x, float y, float z);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetActorDirection(ulong inActorID, float x, float y, float z);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetActorVelocity(ulong inActorID, float x, float y, float z);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_CreateListener_private(nint outListenerID, ulong inContextId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_DestroyListener_private(ulong inListenerId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetListenerPosition(ulong inListenerID, float x, float y, float z);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetListenerOrientation(ulong inListenerID, float front_x, float front_y, float front_z, float up_x, float up_y, float up_z);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetListenerVelocity(ulong inListenerID, float x, float y, float z);

		/// <summary>
		/// Three overloads, one per value type: int, float and ANSI string. All of them take the
		/// variable label as an ANSI pointer plus the target object id.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetVariable(nint inVariableLabel, int inIntValue, ulong objectId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetVariable0(nint inVariableLabel, float inFloatValue, ulong objectId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetVariable1(nint inVariableLabel, nint inStringValue, ulong objectId);

		/// <summary>
		/// inParametersMask selects which internal parameters of the exposed object are added or
		/// removed for the given id.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_AddExposedInternalParameters(ulong inContactID, nint inExposedObjectGUID, ulong inParametersMask);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_RemoveExposedInternalParameters(ulong inContactID, nint inExposedObjectGUID, ulong inParametersMask);

		/// <summary>
		/// Writes the value for one parameter id through outValue. The bool result reports whether
		/// the write happened.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_GetExposedInternalParameterValue(ulong inContactID, nint inExposedObjectGUID, ulong inParameterId, nint outValue);

		/// <summary>
		/// User parameters are addressed by index from 0 up to the count this returns. Type,
		/// definition and value are each read separately per index.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_GetUserParametersCount();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_GetUserParameterType(int index);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_GetUserParameterDefinition(int index);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern nint VoxSoundSystemFramework_GetUserParameterValue(int index);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetUserParameter(int definition, int type, nint value);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_SuspendEngine();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_ResumeEngine();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_ResetDriver();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern int VoxSoundSystemFramework_AllowAudioRecording([MarshalAs(UnmanagedType.U1)] bool isAudioRecordingAllowed);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_SetSoundWhileUnfocused([MarshalAs(UnmanagedType.U1)] bool isAllowed);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_GetSoundWhileUnfocused();

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern ulong VoxSoundSystemFramework_AudioSyncReferenceCreate(nint inActionGUID, ulong inActorID);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_AudioSyncReferenceStart(ulong audioSyncReferenceId);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_AudioSyncReferencePause(ulong audioSyncReferenceId);

		/// <summary>
		/// Fills both the cursor position and the status through the two pointers. The bool result
		/// reports success.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern bool VoxSoundSystemFramework_AudioSyncReferenceGetCursorPosition(ulong audioSyncReferenceId, nint outCursorPosition, nint outStatus);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static extern void VoxSoundSystemFramework_AudioSyncReferenceDestroy(ulong audioSyncReferenceId);

		/// <summary>
		/// Tears down every tracked context and then shuts the engine down. Shutdown runs last so
		/// that each context is destroyed while the engine is still up.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CleanShutdown()
		{
			// The default context is destroyed first, even when it was never registered through
			// AddContext, because DestroyContext still calls the native destroy for that id.
			DestroyContext(AudioContextComponent.DefaultContextId);
			// ConcurrentDictionary.Keys returns a snapshot copy, so changes made to the dictionary
			// while a context is destroyed do not affect which keys this loop visits.
			foreach (ulong key in audioContextComponents.Keys)
			{
				DestroyContext(key);
			}
			Shutdown();
		}

		/// <summary>
		/// Destroys the managed component first, when one is registered under this id and is not
		/// null. It then destroys the native context in every case, including when no component is
		/// registered.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyContext(ulong contextID)
		{
			if (audioContextComponents.TryGetValue(contextID, out AudioContextComponent value) && value != null)
			{
				value.Destroy();
			}
			DestroyContext_private(contextID);
		}

		/// <summary>
		/// A null argument is ignored. If a component with the same Id already exists, the existing
		/// entry is kept, the new one is dropped and a warning is logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddContext(AudioContextComponent audioContextComponent)
		{
			if (audioContextComponent != null && !audioContextComponents.TryAdd(audioContextComponent.Id, audioContextComponent))
			{
				Log.Warning($"AudioContextComponent with contextId {audioContextComponent.Id} already exists!");
			}
		}

		/// <summary>
		/// Removes the entry by id. A missing id changes nothing beyond a logged warning.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RemoveContext(ulong audioContextComponentId)
		{
			if (!audioContextComponents.TryRemove(audioContextComponentId, out AudioContextComponent _))
			{
				Log.Warning($"AudioContextComponent with contextId {audioContextComponentId} not found in audioContextComponents!");
			}
		}

		/// <summary>
		/// Removes the listener from the default context only, then destroys the native listener. A
		/// listener that is not in the default context is still destroyed natively, after a
		/// warning.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyListener(ulong listenerID)
		{
			if (listenerID != ulong.MaxValue)
			{
				// The warning appears only when the default context exists and is not null but
				// TryRemoveListener returns false. With no default context, nothing is logged.
				if (AudioContextComponents.TryGetValue(AudioContextComponent.DefaultContextId, out AudioContextComponent value) && value != null && !value.TryRemoveListener(listenerID))
				{
					Log.Warning($"Listener with ID '{listenerID}' not found in default audio context");
				}
				DestroyListener_private(listenerID);
			}
		}

		/// <summary>
		/// Loads the setup bank into the engine and keeps it loaded. Then it rebuilds every label
		/// table from the matching JSON asset.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadEditorSetupInfo(string setupBankFileName)
		{
			// Bank id 0 is unloaded before the setup bank is loaded.
			UnloadDataBank(0u);
			VoxSoundSystemFramework_LoadDataBank(Marshal.StringToHGlobalAnsi(setupBankFileName));
			// The label tables come from a JSON TextAsset under Resources named after the bank
			// without its extension, e.g. "Init.bnk" is read from "Ixtarex/VoxSoundSystem/Init".
			TextAsset textAsset = Resources.Load<TextAsset>("Ixtarex/VoxSoundSystem/" + Path.GetFileNameWithoutExtension(setupBankFileName));
			// A Unity Object converts to false when it is null or destroyed, so a missing asset
			// goes to the error branch.
			if ((bool)textAsset)
			{
				Log.Debug("Parsing setupBank JSON data...");
				// The JSON must contain all six arrays the Fill methods read. A missing key makes
				// that method iterate over null and throw.
				JObject jObject = JObject.Parse(textAsset.text);
				FillActorTemplateDictionaries(jObject);
				FillActionDictionaries(jObject);
				FillContainerDictionaries(jObject);
				FillStateSetDictionaries(jObject);
				FillGameParameterDictionaries(jObject);
				FillPlatformDictionaries(jObject);
			}
			else
			{
				Log.Error("Failed to load JSON from file: " + setupBankFileName);
			}
		}

		/// <summary>
		/// Loads a bank only long enough to confirm it loads, then refreshes the label tables from
		/// its JSON and unloads it again. The tables are rebuilt from this bank alone, not merged
		/// with earlier ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LoadEditorBankInfo(string bankFileName)
		{
			uint bankId = VoxSoundSystemFramework_LoadDataBank(Marshal.StringToHGlobalAnsi(bankFileName));
			// A bank id of 0 means the load failed. The method returns before touching the tables
			// or unloading anything.
			if (bankId == 0)
			{
				return;
			}
			TextAsset textAsset = Resources.Load<TextAsset>("Ixtarex/VoxSoundSystem/" + Path.GetFileNameWithoutExtension(bankFileName));
			if ((bool)textAsset)
			{
				Log.Debug("Parsing " + bankFileName + " JSON data...");
				JObject jObject = JObject.Parse(textAsset.text);
				FillActorTemplateDictionaries(jObject);
				FillActionDictionaries(jObject);
				FillContainerDictionaries(jObject);
				FillStateSetDictionaries(jObject);
				FillGameParameterDictionaries(jObject);
				FillPlatformDictionaries(jObject);
			}
			else
			{
				Log.Error("Failed to load JSON from file: " + bankFileName);
			}
			// The bank is unloaded whether or not the JSON asset was found.
			UnloadDataBank(bankId);
		}

		/// <summary>
		/// Unlike the other Fill methods, this one adds every "Platform Profiles" entry without
		/// checking its "type" field.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillPlatformDictionaries(JObject data)
		{
			platformProfilesLabeltoGUID.Clear();
			platformProfilesGUIDtoLabel.Clear();
			JArray jArray = (JArray)data["Platform Profiles"];
			foreach (JToken item in jArray)
			{
				string text = (string)item["label"];
				// On a duplicate label the first GUID stays and a warning is logged. The reverse
				// map is still attempted on its own, so the two tables can end up holding
				// different sets of pairs.
				if (!platformProfilesLabeltoGUID.TryAdd(text, (string)item["GUID"]))
				{
					Log.Warning("Conversion of " + text + " to GUID already exists!");
				}
				if (!platformProfilesGUIDtoLabel.TryAdd((string)item["GUID"], text))
				{
					Log.Warning("Conversion of " + (string)item["GUID"] + " to label already exists!");
				}
			}
		}

		/// <summary>
		/// Clears and rebuilds variableDefinitions from the "Game Parameters" array. Numeric and
		/// bool fields are converted with explicit JToken casts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillGameParameterDictionaries(JObject data)
		{
			variableDefinitions.Clear();
			JArray jArray = (JArray)data["Game Parameters"];
			foreach (JToken item in jArray)
			{
				// Entries whose type is anything other than "VssGameParameter" are skipped.
				if ((string)item["type"] == "VssGameParameter")
				{
					string text = (string)item["label"];
					// A duplicate label keeps the first definition. The new object is built but
					// discarded, and a warning is logged.
					if (!variableDefinitions.TryAdd(text, new AudioVariableDefinition
					{
						label = text,
						@continue = (bool)item["bContinue"],
						defaultValue = (float)item["defaultValue"],
						id = (ulong)item["id"],
						isGlobal = (bool)item["isGlobal"],
						max = (float)item["max"],
						min = (float)item["min"],
						platformGuid = (string)item["platformGUID"],
						profileGuid = (string)item["profileGUID"],
					}))
					{
						Log.Warning("Game Parameter with label '" + text + "' already exists!");
					}
				}
			}
		}

		/// <summary>
		/// Clears and rebuilds stateSetDefinitions, keeping only "VssStateSet" entries and keyed by
		/// label.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillStateSetDictionaries(JObject data)
		{
			stateSetDefinitions.Clear();
			JArray jArray = (JArray)data["State Sets"];
			foreach (JToken item in jArray)
			{
				if ((string)item["type"] == "VssStateSet")
				{
					string text = (string)item["label"];
					if (!stateSetDefinitions.TryAdd(text, new AudioStateSetDefinition
					{
						label = text,
						States = item["states"]?.ToObject<List<string>>(),
						guid = (string)item["GUID"],
						platformGuid = (string)item["platformGUID"],
						profileGuid = (string)item["profileGUID"],
					}))
					{
						Log.Warning("State Set with label '" + text + "' already exists!");
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both container maps from "Containers" entries whose type is "VssContainer". As
		/// in the other Fill methods, the first pair wins on a duplicate.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillContainerDictionaries(JObject data)
		{
			containerLabeltoGUID.Clear();
			containerGUIDtoLabel.Clear();
			JArray jArray = (JArray)data["Containers"];
			foreach (JToken item in jArray)
			{
				if ((string)item["type"] == "VssContainer")
				{
					string text = (string)item["label"];
					if (!containerLabeltoGUID.TryAdd(text, (string)item["GUID"]))
					{
						Log.Warning("Conversion of " + text + " to GUID already exists!");
					}
					if (!containerGUIDtoLabel.TryAdd((string)item["GUID"], text))
					{
						Log.Warning("Conversion of " + (string)item["GUID"] + " to label already exists!");
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both action maps from "Actions". Only entries of type "VssCue" are included, so
		/// any other action type cannot be started by label.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillActionDictionaries(JObject data)
		{
			actionLabeltoGUID.Clear();
			actionGUIDtoLabel.Clear();
			JArray jArray = (JArray)data["Actions"];
			foreach (JToken item in jArray)
			{
				// The type filter uses ordinal string equality, so a type differing only in case
				// is skipped.
				if ((string)item["type"] == "VssCue")
				{
					string text = (string)item["label"];
					if (!actionLabeltoGUID.TryAdd(text, (string)item["GUID"]))
					{
						Log.Warning("Conversion of " + text + " to GUID already exists!");
					}
					if (!actionGUIDtoLabel.TryAdd((string)item["GUID"], text))
					{
						Log.Warning("Conversion of " + (string)item["GUID"] + " to label already exists!");
					}
				}
			}
		}

		/// <summary>
		/// Rebuilds both actor template maps from "Actor Templates" entries whose type is
		/// "VssActorTemplate".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void FillActorTemplateDictionaries(JObject data)
		{
			actorTemplateLabeltoGUID.Clear();
			actorTemplateGUIDtoLabel.Clear();
			JArray jArray = (JArray)data["Actor Templates"];
			foreach (JToken item in jArray)
			{
				if ((string)item["type"] == "VssActorTemplate")
				{
					string text = (string)item["label"];
					if (!actorTemplateLabeltoGUID.TryAdd(text, (string)item["GUID"]))
					{
						Log.Warning("Conversion of " + text + " to GUID already exists!");
					}
					if (!actorTemplateGUIDtoLabel.TryAdd((string)item["GUID"], text))
					{
						Log.Warning("Conversion of " + (string)item["GUID"] + " to label already exists!");
					}
				}
			}
		}

		/// <summary>
		/// Starts an action by label at a world position inside a context. The whole lookup and
		/// native call runs under m_locker.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartVssAction(string actionLabel, float x, float y, float z, ulong contextId)
		{
			lock (m_locker)
			{
				string value = null;
				// A null or empty label falls back to the "VSS_Initial" action rather than
				// failing.
				if (string.IsNullOrEmpty(actionLabel))
				{
					actionLabel = "VSS_Initial";
				}
				if (!actionLabeltoGUID.TryGetValue(actionLabel, out value))
				{
					Log.Error("Failed to convert from Action label '" + actionLabel + "'to Action GUID");
					return;
				}
				// GUIDs beginning with "Action 0" are refused with a warning, and nothing is
				// started.
				if (value.StartsWith("Action 0"))
				{
					Log.Warning("Empathy attempted to start Action 0");
					return;
				}
				// The GUID is wrapped in braces before it is passed to the engine, so "ABC"
				// becomes "{ABC}". The unmanaged copy is freed right after the native call
				// returns.
				nint inActionGUID = Marshal.StringToHGlobalAnsi("{" + value + "}");
				VoxSoundSystemFramework_StartAction0(inActionGUID, x, y, z, contextId);
				Marshal.FreeHGlobal(inActionGUID);
			}
		}

		/// <summary>
		/// Starts two fixed actions, by label, on the given actor. Each label must exist in
		/// actionLabeltoGUID, or StartActionFromLabel logs an error and that action is skipped.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StopAllContainers(ulong actorId)
		{
			StartActionFromLabel("Actions \\Miscellaneous\\Dialog Settings\\SetBusesVolume where DialogSettings is Interior (Or Exterior)", actorId);
			StartActionFromLabel("Actions_1\\Miscellaneous\\Mission_1\\SetBusesVolume where Mission_1 is MissionStop (StopSound)", actorId);
		}

		/// <summary>
		/// Starts the fixed pause action on the given actor. ResumeMasterBus below starts the
		/// matching resume action.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PauseMasterBus(ulong actorId)
		{
			StartActionFromLabel("Actions \\Playback\\All Containers\\Pause", actorId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ResumeMasterBus(ulong actorId)
		{
			StartActionFromLabel("Actions \\Playback\\All Containers\\Resume", actorId);
		}

		/// <summary>
		/// Looks up the action's GUID by label and starts it on an actor. A null or unknown label
		/// is logged as an error and nothing is started.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void StartActionFromLabel(string actionLabel, ulong actorId)
		{
			if (actionLabel == null)
			{
				Log.Error("actionLabel cannot be null");
				return;
			}
			string value = null;
			if (!actionLabeltoGUID.TryGetValue(actionLabel, out value))
			{
				Log.Error("Failed to convert from Action label '" + actionLabel + "'to Action GUID");
				return;
			}
			// Same brace wrapping as in StartVssAction, but StartAction takes an actor id instead
			// of a position and context.
			nint inActionGUID = Marshal.StringToHGlobalAnsi("{" + value + "}");
			VoxSoundSystemFramework_StartAction(inActionGUID, actorId);
		}

		/// <summary>
		/// The log callback the engine calls. It maps the engine's level onto the program's level
		/// and forwards the message only when it reaches the threshold.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(LogFunc))]
		private static void NativeLog(string category, LogLevel errorLevel, string log)
		{
			// Any value outside Invalid through Fatal, including None, maps to None.
			Ixtarex.Logs.LogLevel logLevel = errorLevel switch
			{
				LogLevel.Invalid => Ixtarex.Logs.LogLevel.Invalid,
				LogLevel.Debug => Ixtarex.Logs.LogLevel.Debug,
				LogLevel.Info => Ixtarex.Logs.LogLevel.Info,
				LogLevel.Warning => Ixtarex.Logs.LogLevel.Warning,
				LogLevel.Error => Ixtarex.Logs.LogLevel.Error,
				LogLevel.Fatal => Ixtarex.Logs.LogLevel.Fatal,
				_ => Ixtarex.Logs.LogLevel.None,
			};
			// The comparison uses the program's LogLevel enum values. The default threshold of
			// Info passes only levels whose value is at least Info's.
			if (logLevel >= s_currentLogLevel)
			{
				Log.LogFormat(category, logLevel, log);
			}
		}

		/// <summary>
		/// Only the threshold changes here. The native side is not told about the new level.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetLogLevel(Ixtarex.Logs.LogLevel errorLevel)
		{
			if (s_currentLogLevel != errorLevel)
			{
				s_currentLogLevel = errorLevel;
			}
		}

		/// <summary>
		/// Closes a file that native code opened through the open callback. The handle is a
		/// GCHandle converted to a pointer, and 0 means no file.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileSystemCloseFileFunc))]
		private static void CloseFile(nint file)
		{
			if (file == 0)
			{
				return;
			}
			// FromIntPtr restores the GCHandle that the pointer stands for. Free is called only
			// when the handle still has a target.
			GCHandle gCHandle = GCHandle.FromIntPtr(file);
			if (gCHandle.Target != null)
			{
				// The close runs under m_locker so it is serialized with the other work that uses
				// the same lock.
				lock (m_locker)
				{
					FileStream fileStream = gCHandle.Target as FileStream;
					fileStream.Close();
					fileStream.Dispose();
				}
				gCHandle.Free();
			}
		}

		/// <summary>
		/// Stops a listener and forgets its handle. A handle of 0, an unknown handle or a null
		/// instance returns without doing anything.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpListenerDestroyFunc))]
		private static void TcpListenerDestroy(nint tcpListener)
		{
			if (tcpListener == 0 || !s_tcpListenerInstances.TryGetValue(tcpListener, out System.Net.Sockets.TcpListener value) || value == null)
			{
				return;
			}
			lock (m_locker)
			{
				// Stop is called only while the listener's Server socket exists. The handle entry
				// is removed either way.
				if (value.Server != null)
				{
					value.Stop();
				}
				s_tcpListenerInstances.Remove(tcpListener);
			}
		}

		/// <summary>
		/// Removes the client's handle from the map and then closes and disposes the client. A
		/// handle of 0 or an unknown handle does nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpClientCloseFunc))]
		private static void TcpClientClose(nint tcpClient)
		{
			if (tcpClient == 0 || !s_tcpClientInstances.TryGetValue(tcpClient, out TcpClient value) || value == null)
			{
				return;
			}
			lock (m_locker)
			{
				s_tcpClientInstances.Remove(tcpClient);
				value.Close();
				value.Dispose();
			}
		}

		/// <summary>
		/// Exposes the native pointer through INativeReference only, not as a public member of the
		/// class.
		/// </summary>
		[TemplateIgnore(true)]
		nint INativeReference.Self
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		/// <summary>
		/// Subscribers run once, from Dispose2, before the native object is destroyed. CloseHandle
		/// then drops every subscriber.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				disposingHandler += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				disposingHandler -= value;
			}
		}

		/// <summary>
		/// Binds this instance to a native pointer. This must be called before Dispose is expected
		/// to destroy anything, because a self of 0 makes CloseHandle skip the native destruct.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		/// <summary>
		/// Drops all Disposing subscribers and destroys the native object once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			disposingHandler = null;
			if (!(self == 0))
			{
				Log.Debug($"Destroying INativeReference [{self:X}]");
				// self is zeroed before VoxSoundSystemFramework_Destruct runs. Any later or
				// re-entrant call then sees 0 and skips destruction, so the same pointer is never
				// destructed twice.
				nint pointer = self;
				self = 0;
				VoxSoundSystemFramework_Destruct(pointer);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			Dispose();
		}

		/// <summary>
		/// Suppresses finalization first and then runs the disposing path, so managed cleanup
		/// happens on the caller's thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			GC.SuppressFinalize(this);
			Dispose2(disposing: true);
		}

		/// <summary>
		/// Only the disposing path runs the handler and destroys the native object. A call with
		/// disposing false just sets the flag.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			if (disposed)
			{
				return;
			}
			if (disposing)
			{
				try
				{
					// The handler runs before CloseHandle, so subscribers can still use the native
					// object. An exception from the handler skips CloseHandle and is only logged.
					if (disposingHandler != null)
					{
						disposingHandler();
					}
					CloseHandle();
				}
				catch (Exception value)
				{
					Log.Error(value.ToString());
				}
			}
			// The flag is set even when cleanup threw. A second Dispose therefore never retries
			// the native destruct.
			disposed = true;
		}

		/// <summary>
		/// Like every wrapper from here down, this forwards to its native entry point and then
		/// calls Thread.Yield, offering the rest of the time slice to another ready thread.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Commit()
		{
			VoxSoundSystemFramework_Commit();
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetEnabled([MarshalAs(UnmanagedType.U1)] bool enabled)
		{
			VoxSoundSystemFramework_SetEnabled(enabled);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Initialize()
		{
			VoxSoundSystemFramework_Initialize();
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Shutdown()
		{
			VoxSoundSystemFramework_Shutdown();
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAndroidJavaVM(nint javaVM)
		{
			VoxSoundSystemFramework_SetAndroidJavaVM(javaVM);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetAndroidMainActivity(nint androidMainActivity)
		{
			VoxSoundSystemFramework_SetAndroidMainActivity(androidMainActivity);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UnloadDataBank(uint inDataBankId)
		{
			VoxSoundSystemFramework_UnloadDataBank(inDataBankId);
			Thread.Yield();
		}

		/// <summary>
		/// Only the native context is destroyed here. The public DestroyContext also destroys the
		/// managed component.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void DestroyContext_private(ulong inContextID)
		{
			VoxSoundSystemFramework_DestroyContext_private(inContextID);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DestroyActor(ulong inActorId)
		{
			VoxSoundSystemFramework_DestroyActor(inActorId);
			Thread.Yield();
		}

		/// <summary>
		/// Sets the position of an actor by id. The direction and velocity setters below take the
		/// same actor id and x, y, z arguments.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetActorPosition(ulong inActorID, float x, float y, float z)
		{
			VoxSoundSystemFramework_SetActorPosition(inActorID, x, y, z);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetActorDirection(ulong inActorID, float x, float y, float z)
		{
			VoxSoundSystemFramework_SetActorDirection(inActorID, x, y, z);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetActorVelocity(ulong inActorID, float x, float y, float z)
		{
			VoxSoundSystemFramework_SetActorVelocity(inActorID, x, y, z);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected static void DestroyListener_private(ulong inListenerId)
		{
			VoxSoundSystemFramework_DestroyListener_private(inListenerId);
			Thread.Yield();
		}

		/// <summary>
		/// The listener setters mirror the actor ones. Orientation takes a front vector followed by
		/// an up vector.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetListenerPosition(ulong inListenerID, float x, float y, float z)
		{
			VoxSoundSystemFramework_SetListenerPosition(inListenerID, x, y, z);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetListenerOrientation(ulong inListenerID, float front_x, float front_y, float front_z, float up_x, float up_y, float up_z)
		{
			VoxSoundSystemFramework_SetListenerOrientation(inListenerID, front_x, front_y, front_z, up_x, up_y, up_z);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetListenerVelocity(ulong inListenerID, float x, float y, float z)
		{
			VoxSoundSystemFramework_SetListenerVelocity(inListenerID, x, y, z);
			Thread.Yield();
		}

		/// <summary>
		/// The label is copied into unmanaged ANSI memory for the call and freed once the native
		/// call returns. The float and string overloads below follow the same pattern.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetVariable(string inVariableLabel, int inIntValue, ulong objectId)
		{
			nint variableLabel = Marshal.StringToHGlobalAnsi(inVariableLabel);
			VoxSoundSystemFramework_SetVariable(variableLabel, inIntValue, objectId);
			Marshal.FreeHGlobal(variableLabel);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetVariable(string inVariableLabel, float inFloatValue, ulong objectId)
		{
			nint variableLabel = Marshal.StringToHGlobalAnsi(inVariableLabel);
			VoxSoundSystemFramework_SetVariable0(variableLabel, inFloatValue, objectId);
			Marshal.FreeHGlobal(variableLabel);
			Thread.Yield();
		}

		/// <summary>
		/// Both strings are copied separately and freed after the call, in the same order they were
		/// allocated.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetVariable(string inVariableLabel, string inStringValue, ulong objectId)
		{
			nint inVariableLabel2 = Marshal.StringToHGlobalAnsi(inVariableLabel);
			nint inStringValue2 = Marshal.StringToHGlobalAnsi(inStringValue);
			VoxSoundSystemFramework_SetVariable1(inVariableLabel2, inStringValue2, objectId);
			Marshal.FreeHGlobal(inVariableLabel2);
			Marshal.FreeHGlobal(inStringValue2);
			Thread.Yield();
		}

		/// <summary>
		/// The value string is passed as an unmanaged ANSI copy. definition and type go through
		/// unchanged, as the int codes the native side uses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetUserParameter(int definition, int type, string value)
		{
			nint value2 = Marshal.StringToHGlobalAnsi(value);
			VoxSoundSystemFramework_SetUserParameter(definition, type, value2);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetSoundWhileUnfocused([MarshalAs(UnmanagedType.U1)] bool isAllowed)
		{
			VoxSoundSystemFramework_SetSoundWhileUnfocused(isAllowed);
			Thread.Yield();
		}

		/// <summary>
		/// The audio sync wrappers take the id that
		/// VoxSoundSystemFramework_AudioSyncReferenceCreate returned. After Destroy, that id should
		/// not be passed to Start or Pause.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AudioSyncReferenceStart(ulong audioSyncReferenceId)
		{
			VoxSoundSystemFramework_AudioSyncReferenceStart(audioSyncReferenceId);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AudioSyncReferencePause(ulong audioSyncReferenceId)
		{
			VoxSoundSystemFramework_AudioSyncReferencePause(audioSyncReferenceId);
			Thread.Yield();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void AudioSyncReferenceDestroy(ulong audioSyncReferenceId)
		{
			VoxSoundSystemFramework_AudioSyncReferenceDestroy(audioSyncReferenceId);
			Thread.Yield();
		}
	}
}
