using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
	[Scriptable]
	[Component("Graphics/Camera", false), KeepInHeadlessMode(false)]
	public partial class CameraComponent : SceneNodeComponent, IFastAccess {
		#region Cameras and their views
		private static readonly List<CameraComponent> all = new List<CameraComponent>();

		/// <summary>
		/// Every camera created and not yet destroyed, in the order they were created. A copy, so
		/// the caller may destroy cameras while it walks them.
		/// </summary>
		public static IEnumerable<CameraComponent> All {
			get { lock (all) return all.ToArray(); }
		}

		/// <summary>
		/// The first camera of All, or null when there is none.
		/// </summary>
		public static CameraComponent Any() {
			return Any<CameraComponent>();
		}

		/// <summary>
		/// The first camera of All that is a T, or null when there is none.
		/// </summary>
		public static T Any<T>() where T : CameraComponent {
			return All.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// The view this camera was last rendered into (GameView.Render sets it); null until then.
		/// </summary>
		internal GameView view;

		/// <summary>
		/// Drops the main view: no camera points to it any more, and its native view is destroyed.
		/// MainLoop calls it while closing, before the native loop goes.
		/// </summary>
		public static void ClearMainView() {
			GameView mainView = MainView.View;
			MainView.View = null;
			if (mainView == null)
				return;
			foreach (CameraComponent camera in All) {
				if (camera.view == mainView)
					camera.view = null;
			}
			mainView.Dispose();
		}

		/// <summary>
		/// The native camera, made when first asked for.
		/// </summary>
		public System.IntPtr Self {
			get { return CachedPointer; }
		}

		/// <summary>
		/// What the world renders while this is its main camera (RenderFilter bits); at first all.
		/// </summary>
		public int RenderFilterMask { get; set; } = (int)RenderFilter.All;

		/// <summary>
		/// How the world sorts opaque objects while this is its main camera.
		/// </summary>
		public OpaqueSortingMethod OpaqueSortingMethod { get; set; } = OpaqueSortingMethod.FrontToBackDistanceFirst;

		/// <summary>
		/// The material the camera draws meshes with in place of their own; its material is null
		/// unless one is set.
		/// </summary>
		public MaterialReplacement ReplacementMaterial { get; set; }

		public struct MaterialReplacement {
			public Material material;
		}

		/// <summary>
		/// The culling state the world draws this camera's passes with; empty for the camera's own view.
		/// </summary>
		public RenderInfo.State CullingState { get; private set; }

		/// <summary>
		/// The target the camera draws into, and the values it hands the shaders of the materials
		/// it draws (their scissor) at run time.
		/// </summary>
		public RenderTarget RenderTarget { get; set; }

		public System.Collections.Generic.Dictionary<string, object> RuntimeUniforms { get; } = new System.Collections.Generic.Dictionary<string, object>();

		public void SetState(RenderInfo.State state = default(RenderInfo.State))
		{
			CullingState = state;
		}

		protected override void OnDestroy() {
			lock (all) all.Remove(this);
		}
		#endregion

		#region Perform-Time-Changeable Functions
		/// <summary>
		/// Runs at creation and again at every activation, so a reactivated camera gets its fast
		/// value methods set again.
		/// </summary>
		protected override void OnCreate() {
			lock (all) all.Add(this);
			SetFastValueMethods ();
		}

		/// <summary>
		/// The fast values of a camera (Near, Far, FOV, ...) go straight to its native camera, so
		/// that camera is made here, before the first of them is set.
		/// </summary>
		private void SetFastValueMethods() {
			self = CachedPointer;
		}
		public override void OnActivate() {
			SetFastValueMethods ();
			if (main && World != null)
				World.MainCamera = this;
		}
		public override void OnDeactivate() {
		}
		#endregion
		public override void OnBeforeRender(RenderInfo renderInfo) {
			OnBeforeRender_private ();
		}

		#region Native Dependent
		/// <summary>
		/// Flag values: All is Projection | View (1 | 2 = 3), so ApplyTransform can ask for either
		/// matrix or both.
		/// </summary>
		public enum CameraTransformBit : int {
			Projection = 1,
			View = 2,
			All = 3,
		}

		/// <summary>
		/// Passed to native as int, so these numbers must stay in step with the native side.
		/// </summary>
		public enum FOVModeType : int {
			Horizontal = 0,
			Vertical = 1,
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CameraComponent_Construct();
		/// <summary>
		/// The handle stored in self is what every native call in this class receives.
		/// </summary>
		protected override void ConstructNative() {
			self = CameraComponent_Construct();
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CameraComponent_GetRenderCameraSceneNode_private(System.IntPtr self);
		public System.IntPtr RenderCameraSceneNode { 
			get {
				return CameraComponent_GetRenderCameraSceneNode_private(self);
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_OnBeforeRender_private(System.IntPtr self);
		protected void OnBeforeRender_private() {
			CameraComponent_OnBeforeRender_private(self);
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_RecalculateMatrices(System.IntPtr self);
		
		public void RecalculateMatrices() {
			CameraComponent_RecalculateMatrices(self);
		}

		/// <summary>
		/// Displacement is built from the camera's own right, up and front vectors. With lockPlane
		/// the camera is instead pulled onto RenderScene.Plane along its viewing axis, and it does
		/// not move at all when that ray misses the plane.
		/// </summary>
		/// <summary>
		/// A camera stands where its game object stands.
		/// </summary>
		public Vector3 WorldPosition {
			get { return GameObject.WorldPosition; }
		}

		public Vector3 RightVector {
			get { Vector3 ret; unsafe { CameraComponent_GetRightVector(self, (System.IntPtr)(&ret)); } return ret; }
		}

		public Vector3 UpVector {
			get { Vector3 ret; unsafe { CameraComponent_GetUpVector(self, (System.IntPtr)(&ret)); } return ret; }
		}

		public Vector3 FrontVector {
			get { Vector3 ret; unsafe { CameraComponent_GetFrontVector(self, (System.IntPtr)(&ret)); } return ret; }
		}

		public void Move(float right, float up, float forward, bool lockPlane = false) {
			Vector3 displacement = RightVector * right + UpVector * up + FrontVector * forward;

			if (lockPlane) {
				Vector3 point;
				// A forward of zero or less casts the ray backwards along -FrontVector.
				if (RenderScene.Plane.IntersectionTest(this.WorldPosition, forward > 0.0f ? FrontVector : -FrontVector, out point)) {
					// Pure forward motion lands exactly on the hit point; only the sign of forward
					// matters here, not its size.
					if (right == 0 && up == 0) {
						displacement = (point - WorldPosition);
					}
					else
						displacement = (point - WorldPosition) + RightVector * right + UpVector * up;
				} else
					displacement = Vector3.Zero;
			}

			GameObject.LocalPosition = GameObject.LocalPosition + displacement;
		}

		/// <summary>
		/// Only the parent's position is subtracted: a camera at (5,0,0) under a parent at (2,0,0),
		/// moved by (0,1,0), gets Position (3,1,0).
		/// </summary>
		public void MoveWorldPosition(Vector3 direction) {
			Vector3 worldPos = WorldPosition;
			if (GameObject.Parent != null)
				worldPos -= GameObject.Parent.WorldPosition;

			GameObject.LocalPosition = worldPos + direction;
		}

		/// <summary>
		/// Pitch is clamped to ±89° so the view never points straight up or down; a pitch of 120°
		/// becomes 89°.
		/// </summary>
		public void SetYawPitch(Angle yaw, Angle pitch) {
			Angle maxPitch = Angle.FromDegrees(89);
			pitch = Angle.FromClamped(pitch.DegreeValue, -maxPitch.DegreeValue, maxPitch.DegreeValue);

			// LocalRotation is replaced outright, so any previous roll is lost.
			GameObject.LocalRotation = Quaternion.Identity * new Quaternion(Vector3.UnitY, yaw) * new Quaternion(Vector3.UnitX, -pitch);
		}
		
		
		/// <summary>
		/// Unlike SetYawPitch, the pitch limit comes from the caller. The orientation is set first,
		/// and FixedDistanceMoveTo then places the camera around aroundPoint.
		/// </summary>
		public void Orbit(Vector3 aroundPoint, Angle yaw, Angle pitch, Angle maxPitch) {
			pitch = Angle.FromClamped(pitch.DegreeValue, -maxPitch.DegreeValue, maxPitch.DegreeValue);

			GameObject.WorldRotation = Quaternion.Identity * new Quaternion(Vector3.UnitY, yaw) * new Quaternion(Vector3.UnitX, -pitch);
			FixedDistanceMoveTo(aroundPoint, WorldPosition);
		}
		
		/// <summary>
		/// Keeps the camera as far from point as it is from position, and places it on its own
		/// viewing axis, so it looks at point from there.
		/// </summary>
		private void FixedDistanceMoveTo(Vector3 point, Vector3 position) {
			GameObject.WorldPosition = point - FrontVector * Vector3.Distance(point, position);
		}

		/// <summary>
		/// Aims the camera at point in two steps: an axis-angle turn taking +Z onto the view
		/// direction, then a roll about the camera's forward axis that lines its up vector up with
		/// the requested one.
		/// </summary>
		public void LookAt(Vector3 point, Vector3 up) {
			Vector3 dir = point - this.WorldPosition;
			// Check for 0-length normals
			float tpsTest = dir.x * dir.x + dir.y * dir.y + dir.z * dir.z; 
			// A squared length under 0.0001 means the point is closer than 0.01 units; the
			// rotation is then left unchanged.
			if(tpsTest < 0.0001f) return;
			dir.Normalize();
			 
			Vector3 dirXUp = Vector3.Cross(dir, up);
			dirXUp.Normalize();
			// When dir and up are parallel their cross product is zero, so a helper vector is
			// built from dir instead. For dir (0,1,0) the helper is (0,0,-1), giving right
			// (-1,0,0) and up (0,0,-1).
			if (dirXUp.Length == 0) { // N & Up are parallel
				Vector3 right = Vector3.Cross (dir, new Vector3 (dir.x, dir.z, -dir.y));
				up = Vector3.Cross (right, dir);
			} else {
				// Re-derives up so it is perpendicular to dir while staying in the plane of dir
				// and the requested up.
				up = Vector3.Cross(dirXUp, dir);
			}
			
			// For dir (1,0,0) the axis is (0,1,0) and the angle is acos(0) = π/2.
			Vector3 cross = Vector3.Cross((new Vector3(0,0,1)), dir);
			cross.Normalize();
			float angle = (float)System.Math.Acos(Vector3.Dot((new Vector3(0,0,1)), dir));
			Quaternion rotation;
			GameObject.WorldRotation = rotation = new Quaternion(cross, Angle.FromRadians(angle));
			
			Vector3 camUp = rotation * new Vector3(0,1,0); 
			Vector3 camForward = rotation * new Vector3(0,0,-1);
			
			// Signed angle from the wanted up to the camera's current up, measured about its
			// forward axis; rolling by its negative closes that gap.
			float rightAngle = (float)System.Math.Atan2(Vector3.Dot(Vector3.Cross(up, camUp), camForward), Vector3.Dot(up, camUp));
			Angle rollImprovement = Angle.FromRadians(-rightAngle);

			GameObject.LocalRotation = new Quaternion(new Vector3(0, 0, 1), rollImprovement) * GameObject.LocalRotation;	
		}
		#endregion

		#region Functions implemented in Native with public Getters and Setters
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetNear_private(System.IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetNear_private(System.IntPtr self);
		protected float Near_private {
			get { return CameraComponent_GetNear_private(self); }
			set {
				CameraComponent_SetNear_private(self, value);
			}
		}
		public float Near {
			get { return Near_private; }
			set {
				Near_private = value;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetFar_private(System.IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetFar_private(System.IntPtr self);
		protected float Far_private {
			get { return CameraComponent_GetFar_private(self); }
			set {
				CameraComponent_SetFar_private(self, value);
			}
		}
		public float Far {
			get { return Far_private; }
			set {
				Far_private = value;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetAspectRatio(System.IntPtr self);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetAspectRatio(System.IntPtr self, float value);
		public float AspectRatio {
			get { return CameraComponent_GetAspectRatio(self); }
			set {
				CameraComponent_SetAspectRatio(self, value);
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetFOVMode(System.IntPtr self, FOVModeType value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern FOVModeType CameraComponent_GetFOVMode(System.IntPtr self);
		public FOVModeType FOVMode {
			get { return CameraComponent_GetFOVMode(self); }
			set {
				CameraComponent_SetFOVMode(self, value);
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetFOV_private(System.IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetFOV_private(System.IntPtr self);
		protected float FOV_private {
			get { return CameraComponent_GetFOV_private(self); }
			set {
				CameraComponent_SetFOV_private(self, value);
			}
		}
		/// <summary>
		/// Native receives the field of view in degrees.
		/// </summary>
		public Angle FOV {
			get { return Angle.FromDegrees(FOV_private); }
			set {
				FOV_private = value.DegreeValue;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetActualFOVY_private(System.IntPtr self);
		protected float ActualFOVY_private {
			get { return CameraComponent_GetActualFOVY_private(self); }
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetTargetAspectRatio(System.IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetTargetAspectRatio(System.IntPtr self);
		public float TargetAspectRatio {
			get { return CameraComponent_GetTargetAspectRatio(self); }
			set {
				CameraComponent_SetTargetAspectRatio(self, value);
			}
		}
		
		/// <summary>
		/// U1 marshals the bool as a single byte; without it, the default four-byte Win32 BOOL
		/// would be passed.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetClear(System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool CameraComponent_GetClear(System.IntPtr self);
		public bool Clear {
			get { return CameraComponent_GetClear(self); }
			set {
				CameraComponent_SetClear(self, value);
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetClearColor(System.IntPtr self, System.IntPtr value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetClearColor(System.IntPtr self, System.IntPtr ret);
		public unsafe Color ClearColor {
			get {
				Color ret;
				CameraComponent_GetClearColor(self, (System.IntPtr)(&ret));
				return ret;
			}
			set {
				CameraComponent_SetClearColor(self, (System.IntPtr)(&value));
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetIsOrthogonal(System.IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool CameraComponent_GetIsOrthogonal(System.IntPtr self);
		public bool IsOrthogonal {
			get { return CameraComponent_GetIsOrthogonal(self); }
			set {
				CameraComponent_SetIsOrthogonal(self, value);
			}
		}

		/// <summary>
		/// The height the camera sees while orthogonal, its clipping flags and the projection that
		/// replaces its own when set.
		/// </summary>
		public float OrthographicSize { get; set; }
		public uint ClippingFlags { get; set; }
		public Matrix4? CustomProjectionMatrix { get; set; }

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetMagnification_private(System.IntPtr self, float value);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetMagnification_private(System.IntPtr self);
		protected float Magnification_private {
			get { return CameraComponent_GetMagnification_private(self); }
			set {
				CameraComponent_SetMagnification_private(self, value);
			}
		}
		public float Magnification {
			get { return Magnification_private; }
			set {
				Magnification_private = value;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetProjection(System.IntPtr self, System.IntPtr ret);
		/// <summary>
		/// Native writes the matrix into a buffer allocated here, and ToManaged reads it back. The
		/// matrix getters below follow the same pattern, and each read makes a fresh native call.
		/// </summary>
		public unsafe Matrix4 Projection { 
			get {
				Matrix4 ret;
				CameraComponent_GetProjection(self, (System.IntPtr)(&ret));
				return ret;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetView(System.IntPtr self, System.IntPtr ret);
		public unsafe Matrix4 View { 
			get {
				Matrix4 ret;
				CameraComponent_GetView(self, (System.IntPtr)(&ret));
				return ret;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetViewProjection(System.IntPtr self, System.IntPtr ret);
		public unsafe Matrix4 ViewProjection { 
			get {
				Matrix4 ret;
				CameraComponent_GetViewProjection(self, (System.IntPtr)(&ret));
				return ret;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetViewProjectionInverse(System.IntPtr self, System.IntPtr ret);
		public unsafe Matrix4 ViewProjectionInverse { 
			get {
				Matrix4 ret;
				CameraComponent_GetViewProjectionInverse(self, (System.IntPtr)(&ret));
				return ret;
			}
		}
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetProjectionInverse(System.IntPtr self, System.IntPtr ret);
		public unsafe Matrix4 ProjectionInverse { 
			get {
				Matrix4 ret;
				CameraComponent_GetProjectionInverse(self, (System.IntPtr)(&ret));
				return ret;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_WorldToScreen(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr screenSize, System.IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool CameraComponent_WorldToScreen0(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr screenSize, System.IntPtr screenPos);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_WorldToScreenRatio(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool CameraComponent_WorldToScreenRatio0(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr screenPos);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_WorldToView(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr ret);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_ViewToWorld(System.IntPtr self, System.IntPtr viewPosition, System.IntPtr ret);
		
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetRightVector(System.IntPtr self, System.IntPtr ret);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetUpVector(System.IntPtr self, System.IntPtr ret);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetFrontVector(System.IntPtr self, System.IntPtr ret);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_WorldToScreenRatio1(System.IntPtr self, System.IntPtr worldPosition, System.IntPtr screenDisplacement, System.IntPtr ret);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern float CameraComponent_GetFrustumWidth(System.IntPtr self, System.IntPtr pos);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[return: MarshalAs(UnmanagedType.U1)]
		private static extern bool CameraComponent_IsInFrustumCone(System.IntPtr self, System.IntPtr point);
		
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_GetProjectionOffset_private(System.IntPtr self, System.IntPtr ret);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_SetProjectionOffset_private(System.IntPtr self, System.IntPtr value);
		protected unsafe Vector2 ProjectionOffset_private {
			set {
				CameraComponent_SetProjectionOffset_private(self, (System.IntPtr)(&value));
			}
		}
		public void SetProjectionOffset(Vector2 offset) {
			ProjectionOffset_private = offset;
		}

		private bool main;

		/// <summary>
		/// A main camera is its world's main camera: set at once when the camera has a world, and
		/// again each time it is activated.
		/// </summary>
		public bool Main {
			get { return main; }
			set {
				main = value;
				if (main && World != null)
					World.MainCamera = this;
			}
		}

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern System.IntPtr CameraComponent_GetFrustumCoord_private(System.IntPtr self);

		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_ApplyTransform(System.IntPtr self, CameraTransformBit transformBits);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		private static extern void CameraComponent_ApplyTransform_private(System.IntPtr self, CameraTransformBit transformBits, System.IntPtr state);
		/// <summary>
		/// transformBits picks projection, view or both (All).
		/// </summary>
		public void ApplyTransform(CameraTransformBit transformBits) {
			CameraComponent_ApplyTransform(self, transformBits);
		}
		protected void ApplyTransform_private(CameraTransformBit transformBits, System.IntPtr state) {
			CameraComponent_ApplyTransform_private(self, transformBits, state);
		}
		/// <summary>
		/// This overload marshals the render pass state and hands it to native along with the bits.
		/// </summary>
		public unsafe void ApplyTransform(CameraTransformBit transformBits, GraphicsSystem.RenderPassState state) {
			ApplyTransform_private(transformBits, (System.IntPtr)(&state));
		}

		#endregion

		/// <summary>
		/// The field of view in degrees.
		/// </summary>
		public float fieldOfView => this.FOV.Degrees;

		/// <summary>
		/// Sets the field of view and the axis it is measured on.
		/// </summary>
		public void SetFOVOnHorizontal(Angle fov) {
			FOVMode = FOVModeType.Horizontal;
			FOV = fov;
		}

		public void SetFOVOnVertical(Angle fov) {
			FOVMode = FOVModeType.Vertical;
			FOV = fov;
		}

		/// <summary>
		/// The distance at which each lod ends for this camera (0: the lod preset's own); null for
		/// the presets' distances throughout.
		/// </summary>
		public float[] LODDistances { get; set; }
	}
}
