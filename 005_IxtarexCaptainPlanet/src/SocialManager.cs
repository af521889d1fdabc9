/*
 * Wraps a native social-network library reached through "__Internal" P/Invoke entry points, and
 * most public calls forward the native handle held in self, plus an SNSType, to the matching
 * native function. The constructor builds the native object with three static callbacks and
 * records the new manager as Instance. Native events for connection checks, avatar downloads and
 * finished logins are routed back through Instance into the matching C# events. As an engine
 * system it pushes the text of Config/snsconfig.json to the native side on create, pumps the
 * native side on every update and disposes itself on destroy. Disposal is locked on the object;
 * while the engine is playing, it only queues the manager on EngineLib's deletion list.
 */
using System;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.CaptainPlanet
{
    public partial class SocialManager : IDisposable, INativeReference, ISystem
    {
		/// <summary>
		/// Exposes the raw native handle to the engine. It is zero when CloseHandle has destroyed
		/// the native object.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		nint INativeReference.Self
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				return self;
			}
		}

		/// <summary>
		/// Subscribers run inside CloseHandle, under the object lock and before
		/// SocialManager_Destruct, so they can still use the handle.
		/// </summary>
		protected event Action Disposing
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				this.disposingHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				this.disposingHandler -= value;
			}
		}

		/// <summary>
		/// Native handle passed as the first argument to every extern call; zero means no native
		/// object is held.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnoreAttribute(true)]
		private nint self;
		/// <summary>
		/// The handler fields start as empty delegates, so the static callbacks can invoke them
		/// without a null check even when nothing has subscribed.
		/// </summary>
		private System.Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> connectionCheckedHandler = delegate{};
		private System.Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> facebookAvatarDownloadedHandler = delegate{};
		private System.Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> loginFinishedHandler = delegate{};
		private Action disposingHandler = delegate{};
		/// <summary>
		/// Decides whether CloseHandle may call SocialManager_Destruct; only InitSelf sets it.
		/// </summary>
		private bool autoDestroy;
		/// <summary>
		/// Set once by IDisposable.Dispose; after that, CloseHandle returns without doing anything.
		/// </summary>
		private bool disposed;
		/// <summary>
		/// Relative name that ReadSnsConfig passes to FileSystemManager.FindDataFile.
		/// </summary>
		private const string k_snsJsonFilename = "Config/snsconfig.json";
		/// <summary>
		/// The three delegates handed to SocialManager_Construct are held here so the garbage
		/// collector can't collect them while the native side may still call through them.
		/// </summary>
		private Ixtarex.CaptainPlanet.SocialManager.ConnectionCallback ConnectionCallbackDelegate;
		private Ixtarex.CaptainPlanet.SocialManager.FacebookAvatarDownloadedCallback AvatarCallbackDelegate;
		private Ixtarex.CaptainPlanet.SocialManager.LoginFinishedCallback LoginFinishedCallbackDelegate;
		// These keep the delegates handed to SocialManager_SetScreenCallbacks_private reachable.
		private Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback ScreenBlockCallbackDelegate;
		private Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback ScreenUnblockCallbackDelegate;

		/// <summary>
		/// These symbols are resolved in the running program itself and called with Cdecl. String
		/// arguments travel as nint pointers to UTF-8 buffers that the managed wrappers allocate
		/// and free.
		/// </summary>
		[DllImport("__Internal", EntryPoint="SocialManager_Destruct", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_Destruct(nint self);

		[DllImport("__Internal", EntryPoint="SocialManager_Construct", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern nint SocialManager_Construct(Ixtarex.CaptainPlanet.SocialManager.ConnectionCallback connectionCallback, Ixtarex.CaptainPlanet.SocialManager.FacebookAvatarDownloadedCallback avatarCallback, Ixtarex.CaptainPlanet.SocialManager.LoginFinishedCallback loginFinishedCallback);

		[DllImport("__Internal", EntryPoint="SocialManager_OnUpdate_private", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_OnUpdate_private(nint self);

		[DllImport("__Internal", EntryPoint="SocialManager_Reset_private", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_Reset_private(nint self);

		[DllImport("__Internal", EntryPoint="SocialManager_SetSnsConfig_private", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_SetSnsConfig_private(nint self, nint snsconfig);

		[DllImport("__Internal", EntryPoint="SocialManager_SetScreenCallbacks_private", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_SetScreenCallbacks_private(nint self, Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback screenBlockCallback, Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback screenUnblockCallback);

		/// <summary>
		/// The native bool result is marshalled as a single byte (U1), not as a four-byte Win32
		/// BOOL.
		/// </summary>
		[DllImport("__Internal", EntryPoint="SocialManager_IsSNSSupported", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool SocialManager_IsSNSSupported(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_Init", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_Init(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_Login", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_Login(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_Logout", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_Logout(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_IsLoginSNS", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool SocialManager_IsLoginSNS(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_OpenAchievementMenu", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_OpenAchievementMenu(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_GotAchievement", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_GotAchievement(nint self, SocialManager.SNSType snsType, nint achievement);

		[DllImport("__Internal", EntryPoint="SocialManager_ResetAchievements", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_ResetAchievements(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_OpenLeaderboardMenu", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_OpenLeaderboardMenu(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_PostLeaderboardScore", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_PostLeaderboardScore(nint self, SocialManager.SNSType snsType, nint leadeboardID, int score);

		[DllImport("__Internal", EntryPoint="SocialManager_DownloadFacebookAvatar", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern void SocialManager_DownloadFacebookAvatar(nint self);

		[DllImport("__Internal", EntryPoint="SocialManager_SaveAvatar", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[return: MarshalAsAttribute(UnmanagedType.U1)]
		private static extern bool SocialManager_SaveAvatar(nint self, nint path);

		[DllImport("__Internal", EntryPoint="SocialManager_GetSecret", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern nint SocialManager_GetSecret(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_GetName", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern nint SocialManager_GetName(nint self, SocialManager.SNSType snsType);

		[DllImport("__Internal", EntryPoint="SocialManager_GetUid", CallingConvention=CallingConvention.Cdecl)]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static extern nint SocialManager_GetUid(nint self, SocialManager.SNSType snsType);

		/// <summary>
		/// Signatures that the native side calls back with; each carries the SNSType the event is
		/// about.
		/// </summary>
		public delegate void ConnectionCallback(SocialManager.SNSType type);

		public delegate void FacebookAvatarDownloadedCallback(SocialManager.SNSType type);

		public delegate void GLSocialLib_ScreenCallback();

		public delegate void LoginFinishedCallback(SocialManager.SNSType type);

		/// <summary>
		/// The values are explicit and not contiguous, and they are passed unchanged to native
		/// code, so renumbering a member changes what the native side receives.
		/// </summary>
		public enum SNSType
		{
			Facebook = 4,
			GameCenter = 6,
			Google = 11,
			MicrosoftGraph = 14,
			AppleSignIn = 19,
			Unsupported = 20,
			FacebookCapacitor = 21
		}

		/// <summary>
		/// Adopts an existing native handle. If the handle is nonzero and the engine isn't playing,
		/// CloseHandle runs at once; with the default autoDestroy of true, that destroys the native
		/// object and leaves self at zero.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void InitSelf(nint _self, bool autoDestroy = true)
		{
			this.self = _self;
			this.autoDestroy = autoDestroy;
			if (this.self != System.IntPtr.Zero && !Ixtarex.Engine.EngineLib.IsPlaying())
			{
				this.CloseHandle();
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// This is the same lock that Dispose and FacebookAvatarCachePath take, so teardown
			// can't interleave with those.
			lock (this)
			{
				if (!this.disposed)
				{
					this.disposingHandler();
					if (this.self != System.IntPtr.Zero && this.autoDestroy)
					{
						Ixtarex.CaptainPlanet.SocialManager.SocialManager_Destruct(this.self);
						// Zeroing the handle keeps a later CloseHandle from destroying the same
						// native object a second time.
						this.self = System.IntPtr.Zero;
					}
				}
			}
		}

		/// <summary>
		/// While the engine is playing, the manager is only added to EngineLib.m_SystemsToDelete,
		/// under that list's own lock, and the engine releases it later. Otherwise CloseHandle runs
		/// at once. In both cases disposed ends up true, so a second call does nothing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void System.IDisposable.Dispose()
		{
			lock (this)
			{
				if (!this.disposed)
				{
					if (EngineLib.IsPlaying())
					{
						lock (Ixtarex.Engine.EngineLib.m_SystemsToDeleteLock)
						{
							Ixtarex.Engine.EngineLib.m_SystemsToDelete.Add(this);
						}
					}
					else
					{
						this.CloseHandle();
					}
					// The flag is set only after CloseHandle, because CloseHandle skips all of its
					// work once disposed is true.
					this.disposed = true;
				}
			}
		}

		/// <summary>
		/// Routes public callers through the explicit implementation, so both paths share one lock
		/// and one disposed flag.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			((System.IDisposable)this).Dispose();
		}

		/// <summary>
		/// Ignores the disposing argument and always goes through CloseHandle.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing)
		{
			this.CloseHandle();
		}

		/// <summary>
		/// Raised when the native side calls ConnectionCallback, through ConnectionCheckedCallback
		/// on Instance.
		/// </summary>
		public event Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> OnSNSConnectionChecked
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				this.connectionCheckedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				this.connectionCheckedHandler -= value;
			}
		}

		/// <summary>
		/// The delegates are stored in fields before the native call so they stay referenced for as
		/// long as the native object exists. The returned handle then replaces whatever self held.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(Ixtarex.CaptainPlanet.SocialManager.ConnectionCallback connectionCallback, Ixtarex.CaptainPlanet.SocialManager.FacebookAvatarDownloadedCallback avatarCallback, Ixtarex.CaptainPlanet.SocialManager.LoginFinishedCallback loginFinishedCallback)
		{
			this.ConnectionCallbackDelegate = connectionCallback;
			this.AvatarCallbackDelegate = avatarCallback;
			this.LoginFinishedCallbackDelegate = loginFinishedCallback;
			this.self = Ixtarex.CaptainPlanet.SocialManager.SocialManager_Construct(this.ConnectionCallbackDelegate, this.AvatarCallbackDelegate, this.LoginFinishedCallbackDelegate);
		}

		/// <summary>
		/// Lets the native library do its per-frame work; ISystem.OnUpdate calls this once per
		/// engine update.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void OnUpdate_private()
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_OnUpdate_private(this.self);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void Reset_private()
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_Reset_private(this.self);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void SetSnsConfig_private(string snsconfig)
		{
			// The config is copied to a UTF-8 buffer in COM task memory and freed as soon as the
			// native call returns, so the pointer is only valid during that call.
			System.IntPtr ptr = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8(snsconfig);
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_SetSnsConfig_private(this.self, ptr);
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected void SetScreenCallbacks_private(Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback screenBlockCallback, Ixtarex.CaptainPlanet.SocialManager.GLSocialLib_ScreenCallback screenUnblockCallback)
		{
			this.ScreenBlockCallbackDelegate = screenBlockCallback;
			this.ScreenUnblockCallbackDelegate = screenUnblockCallback;
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_SetScreenCallbacks_private(this.self, this.ScreenBlockCallbackDelegate, this.ScreenUnblockCallbackDelegate);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Init(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			// Init, Login, Logout and the menu calls below forward straight to native code without
			// checking self or snsType.
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_Init(this.self, snsType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Login(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_Login(this.self, snsType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Logout(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_Logout(this.self, snsType);
		}

		/// <summary>
		/// Leaves the check that follows a login on <paramref name="snsType"/>. The sign-in service is a
		/// host that isn't rebuilt here, so the check has nothing left to wait for.
		/// </summary>
		public System.Threading.Tasks.Task OnSnsLoginCheckLeaveRegion(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			return System.Threading.Tasks.Task.CompletedTask;
		}

		/// <summary>
		/// Asks <paramref name="snsType"/> for the player's name, which comes with a login there.
		/// </summary>
		public void RequestSnsUsername(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			this.Login(snsType);
		}

		/// <summary>
		/// Ends a logout asked by the player on the network numbered <paramref name="OpType"/>; the
		/// logout itself ends in <see cref="OnFacebookLogoutFinish"/>.
		/// </summary>
		public void OnInputFacebookLogoutFinish(int OpType)
		{
		}

		/// <summary>
		/// Ends a logout of the network numbered <paramref name="OpType"/>.
		/// </summary>
		public void OnFacebookLogoutFinish(int OpType)
		{
			// The int is cast without any check. For example, 11 arrives as Google, and 5 arrives
			// as a value that has no named member.
			this.Logout((Ixtarex.CaptainPlanet.SocialManager.SNSType)OpType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void OpenAchievementMenu(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_OpenAchievementMenu(this.self, snsType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void GotAchievement(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType, string achievement)
		{
			// Uses the same allocate, call, free pattern as SetSnsConfig_private; the achievement
			// id is valid only during the native call.
			System.IntPtr ptr = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8(achievement);
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_GotAchievement(this.self, snsType, ptr);
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void ResetAchievements(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_ResetAchievements(this.self, snsType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void OpenLeaderboardMenu(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType)
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_OpenLeaderboardMenu(this.self, snsType);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void PostLeaderboardScore(Ixtarex.CaptainPlanet.SocialManager.SNSType snsType, string leadeboardID, int score)
		{
			// The leaderboard id is marshalled and freed the same way; score passes by value.
			System.IntPtr ptr = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8(leadeboardID);
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_PostLeaderboardScore(this.self, snsType, ptr, score);
			System.Runtime.InteropServices.Marshal.FreeCoTaskMem(ptr);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void DownloadFacebookAvatar()
		{
			Ixtarex.CaptainPlanet.SocialManager.SocialManager_DownloadFacebookAvatar(this.self);
		}

		/// <summary>
		/// Every read makes the native side save the avatar to a fixed file, so each read does I/O
		/// rather than returning a cached value.
		/// </summary>
		public string FacebookAvatarCachePath
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			get
			{
				System.IntPtr intPtr = System.IntPtr.Zero;
				lock (this)
				{
					try
					{
						// With a persistent data path of "/data", the buffer holds
						// "/data/fbavatar.2"; the 2 is appended as text.
						intPtr = System.Runtime.InteropServices.Marshal.StringToCoTaskMemUTF8(Ixtarex.Engine.EngineLib.GetUserPersistantDataPath() + "/fbavatar." + 2);
						if (!Ixtarex.CaptainPlanet.SocialManager.SocialManager_SaveAvatar(this.self, intPtr))
						{
							// A false result becomes an InvalidOperationException, and the finally
							// block still frees the buffer.
							throw new System.InvalidOperationException("Socialmanager: could not retrieve Facebook avatar path!");
						}
						// The string is read back from the buffer before the finally block frees
						// it.
						return System.Runtime.InteropServices.Marshal.PtrToStringUTF8(intPtr);
					}
					finally
					{
						// Guards the case where StringToCoTaskMemUTF8 threw before anything was
						// assigned, which leaves intPtr at zero.
						if (intPtr != System.IntPtr.Zero)
						{
							System.Runtime.InteropServices.Marshal.FreeCoTaskMem(intPtr);
						}
					}
				}
			}
		}

		public event Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> OnFacebookAvatarDownloaded
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				this.facebookAvatarDownloadedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				this.facebookAvatarDownloadedHandler -= value;
			}
		}

		public event Action<Ixtarex.CaptainPlanet.SocialManager.SNSType> OnLoginFinished
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
				this.loginFinishedHandler += value;
			}
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
				this.loginFinishedHandler -= value;
			}
		}

		/// <summary>
		/// Each construction creates a new native object and replaces Instance, so the most
		/// recently constructed manager receives all native callbacks.
		/// </summary>
		[Ixtarex.Util.PreserveAttribute]
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public SocialManager()
		{
			this.Init();
		}

		/// <summary>
		/// The social manager the engine created; the static native callbacks deliver to it.
		/// </summary>
		public static SocialManager Instance { get; private set; }

		public static SocialManager GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Creates the native social library with the three static callbacks and makes this the
		/// instance they deliver to.
		/// </summary>
		private void Init()
		{
			this.ConstructNative(ConnectionCheckedCallback, FacebookAvatarDownloaded, LoginFinished);
			// Instance is assigned only after SocialManager_Construct returns.
			Instance = this;
		}

		/// <summary>
		/// Hands the social networks' settings (Config/snsconfig.json, when the data holds one) to
		/// the native library.
		/// </summary>
		private void OnCreate()
		{
			// When no config file is found, nothing is sent to the native side.
			string snsConfig = ReadSnsConfig();
			if (snsConfig != null)
				this.SetSnsConfig_private(snsConfig);
		}

		/// <summary>
		/// The text of Config/snsconfig.json in the program's data paths; null when they hold none.
		/// It also holds the offline store catalogue.
		/// </summary>
		internal static string ReadSnsConfig()
		{
			// Returns null if there is no GameApplication, no FileSystemManager system, or no
			// matching data file. Errors from File.ReadAllText on a found path propagate to the
			// caller.
			GameApplication application = GameApplication.Instance;
			string path = application != null ? application.FindSystem<FileSystemManager>()?.FindDataFile(k_snsJsonFilename) : null;
			return path != null ? System.IO.File.ReadAllText(path) : null;
		}

		/// <summary>
		/// Disposes first, then clears Instance only if it still refers to this manager, so a newer
		/// manager's registration survives.
		/// </summary>
		private void OnDestroy()
		{
			this.Dispose();
			if (Instance == this)
				Instance = null;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void Ixtarex.Engine.ISystem.OnCreate()
		{
			this.OnCreate();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public void Reset()
		{
			this.Reset_private();
		}

		/// <summary>
		/// The frame time dt is not used; the native side is pumped once per engine update.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void Ixtarex.Engine.ISystem.OnUpdate(double dt)
		{
			this.OnUpdate_private();
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void Ixtarex.Engine.ISystem.OnDestroy()
		{
			this.OnDestroy();
		}

		/// <summary>
		/// These handlers are static and marked as callbacks for their delegate types, so they
		/// locate the manager through GetInstance. Instance must be set whenever the native side
		/// raises them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallbackAttribute(typeof(Ixtarex.CaptainPlanet.SocialManager.ConnectionCallback))]
		private static void ConnectionCheckedCallback(Ixtarex.CaptainPlanet.SocialManager.SNSType type)
		{
			Ixtarex.CaptainPlanet.SocialManager instance = Ixtarex.CaptainPlanet.SocialManager.GetInstance();
			instance.connectionCheckedHandler(type);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallbackAttribute(typeof(Ixtarex.CaptainPlanet.SocialManager.FacebookAvatarDownloadedCallback))]
		private static void FacebookAvatarDownloaded(Ixtarex.CaptainPlanet.SocialManager.SNSType type)
		{
			Ixtarex.CaptainPlanet.SocialManager instance = Ixtarex.CaptainPlanet.SocialManager.GetInstance();
			instance.facebookAvatarDownloadedHandler(type);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[Manhattan.MonoPInvokeCallbackAttribute(typeof(Ixtarex.CaptainPlanet.SocialManager.LoginFinishedCallback))]
		private static void LoginFinished(Ixtarex.CaptainPlanet.SocialManager.SNSType type)
		{
			Ixtarex.CaptainPlanet.SocialManager instance = Ixtarex.CaptainPlanet.SocialManager.GetInstance();
			instance.loginFinishedHandler(type);
		}
	}
}
