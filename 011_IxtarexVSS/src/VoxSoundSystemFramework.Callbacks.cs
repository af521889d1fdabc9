using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Logs;

namespace Ixtarex.VSS
{
	/// <summary>
	/// The sound system as one of the engine's systems: started with the others (native callbacks
	/// handed over, the native system started, the setup bank's tables read), committed each
	/// frame, shut down at the end. Also the callbacks through which the native sound system reads
	/// its banks and talks to the authoring tool, and the calls that hand the native system's ids
	/// back to managed code.
	/// </summary>
	public partial class VoxSoundSystemFramework : ISystem
	{
		void ISystem.OnCreate()
		{
			Initialize();
			InitializeVss();
			IVssUserParameter setupBankPath;
			if (GetUserParameters().TryGetValue(VssUserParameterDefinition.SetupBankPath.ToString(), out setupBankPath) && !string.IsNullOrEmpty(setupBankPath.GetParameterValue() as string))
			{
				LoadEditorSetupInfo((string)setupBankPath.GetParameterValue());
			}
		}

		void ISystem.OnUpdate(double dt)
		{
			Commit();
		}

		void ISystem.OnDestroy()
		{
			CleanShutdown();
		}

		/// <summary>
		/// Hands the log, file and socket callbacks to the native system, then starts it. The
		/// result is the native system's (0 for success).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static int InitializeVss()
		{
			VoxSoundSystemFramework_RegisterLogCallbacks(NativeLogDelegate);
			VoxSoundSystemFramework_RegisterFileSystemCallbacks(OpenFileDelegate, CloseFileDelegate, FileReadDelegate, FileWriteDelegate, FileSeekDelegate, FileTellDelegate, FileGetSizeDelegate);
			VoxSoundSystemFramework_RegisterTcpSocketCallbacks(TcpListenerCreateDelegate, TcpListenerDestroyDelegate, TcpListenerListenDelegate, TcpListenerAcceptDelegate, TcpClientCloseDelegate, TcpClientIsConnectedDelegate, TcpClientReadDelegate, TcpClientWriteDelegate);
			int result = VoxSoundSystemFramework_InitializeVss();
			Thread.Yield();
			return result;
		}

		/// <summary>
		/// The bank's id, or 0 when it could not be loaded.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint LoadDataBank(string bankFilePath)
		{
			uint result = VoxSoundSystemFramework_LoadDataBank(Marshal.StringToHGlobalAnsi(bankFilePath));
			Thread.Yield();
			return result;
		}

		/// <summary>
		/// A new context and its global actor; 0 for both when the native system refuses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong CreateContext(out ulong globalActorId)
		{
			ulong[] ids = new ulong[2];
			GCHandle handle = GCHandle.Alloc(ids, GCHandleType.Pinned);
			int result;
			try
			{
				result = VoxSoundSystemFramework_CreateContext_private(handle.AddrOfPinnedObject(), handle.AddrOfPinnedObject() + sizeof(ulong));
			}
			finally
			{
				handle.Free();
			}
			Thread.Yield();
			globalActorId = result == 0 ? ids[1] : 0;
			return result == 0 ? ids[0] : 0;
		}

		/// <summary>
		/// A new listener in the context, which the context's component then keeps; 0 when the
		/// native system refuses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong CreateListener(ulong contextId)
		{
			ulong[] ids = new ulong[1];
			GCHandle handle = GCHandle.Alloc(ids, GCHandleType.Pinned);
			int result;
			try
			{
				result = VoxSoundSystemFramework_CreateListener_private(handle.AddrOfPinnedObject(), contextId);
			}
			finally
			{
				handle.Free();
			}
			Thread.Yield();
			if (result != 0)
			{
				return 0;
			}
			AudioContextComponent context;
			if (audioContextComponents.TryGetValue(contextId, out context) && context != null)
			{
				context.AddListener(ids[0]);
			}
			return ids[0];
		}

		/// <summary>
		/// An actor in the context, made from the template of that label when one is given; its
		/// label names it. 0 for a template label that no bank holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ulong CreateActor(string actorTemplateLabel, ulong contextId, string actorLabel)
		{
			ulong result;
			if (string.IsNullOrEmpty(actorTemplateLabel))
			{
				result = actorLabel == null ? VoxSoundSystemFramework_CreateActor(contextId) : VoxSoundSystemFramework_CreateActor1(contextId, Marshal.StringToHGlobalAnsi(actorLabel));
			}
			else
			{
				string guid;
				if (!actorTemplateLabeltoGUID.TryGetValue(actorTemplateLabel, out guid))
				{
					Log.Error("Failed to convert from Actor Template label '" + actorTemplateLabel + "' to Actor Template GUID");
					return 0;
				}
				nint templateGuid = Marshal.StringToHGlobalAnsi("{" + guid + "}");
				result = actorLabel == null ? VoxSoundSystemFramework_CreateActor0(templateGuid, contextId) : VoxSoundSystemFramework_CreateActor2(templateGuid, contextId, Marshal.StringToHGlobalAnsi(actorLabel));
			}
			Thread.Yield();
			return result;
		}

		/// <summary>
		/// A playback of the action of that label on the actor, which can be started, paused and
		/// destroyed by its id; 0 for a label that no bank holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static ulong AudioSyncReferenceCreate(string actionLabel, ulong actorId)
		{
			string guid;
			if (actionLabel == null || !actionLabeltoGUID.TryGetValue(actionLabel, out guid))
			{
				Log.Error("Failed to convert from Action label '" + actionLabel + "'to Action GUID");
				return 0;
			}
			ulong result = VoxSoundSystemFramework_AudioSyncReferenceCreate(Marshal.StringToHGlobalAnsi("{" + guid + "}"), actorId);
			Thread.Yield();
			return result;
		}

		/// <summary>
		/// The native system's user parameters (its settings), by the name of their definition.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Dictionary<string, IVssUserParameter> GetUserParameters()
		{
			Dictionary<string, IVssUserParameter> parameters = new Dictionary<string, IVssUserParameter>();
			int count = VoxSoundSystemFramework_GetUserParametersCount();
			for (int i = 0; i < count; i++)
			{
				VssUserParameterType type = (VssUserParameterType)VoxSoundSystemFramework_GetUserParameterType(i);
				VssUserParameterDefinition definition = (VssUserParameterDefinition)VoxSoundSystemFramework_GetUserParameterDefinition(i);
				string value = Marshal.PtrToStringAnsi(VoxSoundSystemFramework_GetUserParameterValue(i));
				parameters[definition.ToString()] = VssUserParameterHelper.Create(type, definition, value);
			}
			return parameters;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileSystemOpenFileFunc))]
		private static nint OpenFile(string filename, int openMode)
		{
			// Mode 0 reads an existing file; any other mode writes it anew. A file that can't be
			// opened gives 0.
			try
			{
				FileStream fileStream = openMode == 0 ? new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite) : new FileStream(filename, FileMode.Create, FileAccess.Write);
				return GCHandle.ToIntPtr(GCHandle.Alloc(fileStream));
			}
			catch (Exception ex)
			{
				Log.Warning("Failed to open '" + filename + "': " + ex.Message);
				return 0;
			}
		}

		private static FileStream StreamOf(nint file)
		{
			return file == 0 ? null : GCHandle.FromIntPtr(file).Target as FileStream;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileReadFunc))]
		private static int FileRead(nint file, nint outBuffer, uint readSize)
		{
			FileStream fileStream = StreamOf(file);
			if (fileStream == null)
			{
				return -1;
			}
			byte[] buffer = new byte[readSize];
			int read;
			lock (m_locker)
			{
				read = fileStream.Read(buffer, 0, buffer.Length);
			}
			Marshal.Copy(buffer, 0, outBuffer, read);
			return read;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileWriteFunc))]
		private static int FileWrite(nint file, nint inBuffer, uint writeSize)
		{
			FileStream fileStream = StreamOf(file);
			if (fileStream == null)
			{
				return -1;
			}
			byte[] buffer = new byte[writeSize];
			Marshal.Copy(inBuffer, buffer, 0, buffer.Length);
			lock (m_locker)
			{
				fileStream.Write(buffer, 0, buffer.Length);
			}
			return buffer.Length;
		}

		/// <summary>
		/// The seek mode is the origin: 0 the start, 1 the current position, 2 the end. 0 for
		/// success, as fseek answers.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileSeekFunc))]
		private static int FileSeek(nint file, int offset, int seekMode)
		{
			FileStream fileStream = StreamOf(file);
			if (fileStream == null)
			{
				return -1;
			}
			lock (m_locker)
			{
				fileStream.Seek(offset, (SeekOrigin)seekMode);
			}
			return 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileTellFunc))]
		private static int FileTell(nint file)
		{
			FileStream fileStream = StreamOf(file);
			return fileStream == null ? -1 : (int)fileStream.Position;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(FileGetSizeFunc))]
		private static int FileGetSize(nint file)
		{
			FileStream fileStream = StreamOf(file);
			return fileStream == null ? -1 : (int)fileStream.Length;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpListenerCreateFunc))]
		private static nint TcpListenerCreate()
		{
			lock (m_locker)
			{
				nint id = s_tcpListnerIdx++;
				s_tcpListenerInstances[id] = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
				return id;
			}
		}

		/// <summary>
		/// Listens on the host and port the authoring link asks for; a host that isn't an address
		/// listens on every interface.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpListenerListenFunc))]
		private static bool TcpListenerListen(nint tcpListener, string host, int port)
		{
			lock (m_locker)
			{
				if (!s_tcpListenerInstances.ContainsKey(tcpListener))
				{
					return false;
				}
				IPAddress address;
				if (!IPAddress.TryParse(host, out address))
				{
					address = IPAddress.Any;
				}
				try
				{
					System.Net.Sockets.TcpListener listener = new System.Net.Sockets.TcpListener(address, port);
					listener.Start();
					s_tcpListenerInstances[tcpListener] = listener;
					return true;
				}
				catch (SocketException ex)
				{
					Log.Warning("Failed to listen on " + host + ":" + port + ": " + ex.Message);
					return false;
				}
			}
		}

		/// <summary>
		/// A client that is waiting to connect, or 0 when none is.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpListenerAcceptFunc))]
		private static nint TcpListenerAccept(nint tcpListener)
		{
			lock (m_locker)
			{
				System.Net.Sockets.TcpListener listener;
				if (!s_tcpListenerInstances.TryGetValue(tcpListener, out listener) || listener == null || listener.Server == null || !listener.Server.IsBound || !listener.Pending())
				{
					return 0;
				}
				nint id = s_tcpClientIdx++;
				s_tcpClientInstances[id] = listener.AcceptTcpClient();
				return id;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpClientIsConnectedFunc))]
		private static bool TcpClientIsConnected(nint tcpClient)
		{
			TcpClient client;
			return s_tcpClientInstances.TryGetValue(tcpClient, out client) && client != null && client.Connected;
		}

		/// <summary>
		/// What has arrived, up to readSize bytes, without waiting; -1 for a client that is gone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpClientReadFunc))]
		private static int TcpClientRead(nint tcpClient, nint outBuffer, uint readSize)
		{
			TcpClient client;
			if (!s_tcpClientInstances.TryGetValue(tcpClient, out client) || client == null || !client.Connected)
			{
				return -1;
			}
			int available = Math.Min(client.Available, (int)readSize);
			if (available == 0)
			{
				return 0;
			}
			byte[] buffer = new byte[available];
			int read = client.GetStream().Read(buffer, 0, available);
			Marshal.Copy(buffer, 0, outBuffer, read);
			return read;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallback(typeof(TcpClientWriteFunc))]
		private static int TcpClientWrite(nint tcpClient, nint inBuffer, uint writeSize)
		{
			TcpClient client;
			if (!s_tcpClientInstances.TryGetValue(tcpClient, out client) || client == null || !client.Connected)
			{
				return -1;
			}
			byte[] buffer = new byte[writeSize];
			Marshal.Copy(inBuffer, buffer, 0, buffer.Length);
			client.GetStream().Write(buffer, 0, buffer.Length);
			return buffer.Length;
		}
	}
}
