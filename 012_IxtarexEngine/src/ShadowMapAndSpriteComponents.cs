/*
 * Binds engine components to render settings, most of them held by a native shadow-map object.
 * ShadowMapComponent creates that object in its constructor and keeps the returned pointer in
 * self. Each setter and lifecycle hook then calls an extern function bound under the library name
 * "__Internal", passing that pointer first. OnCreate gives the native object the owning game
 * object's handle, and Dispose destroys it at most once. SpriteComponent and its obsolete
 * nine-slice subclass keep their sprite settings in managed fields instead, and
 * RenderLayersComparer lets int arrays of render layers serve as dictionary or set keys by
 * comparing their contents in order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.Logs;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using System.Drawing;
using Ixtarex.Aspects;
using System.Collections.Generic;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Flash.Geom;
#pragma warning disable CS1591
namespace Ixtarex.Engine
{
    /// <summary>
    /// Component backed by a native object: the managed instance holds a pointer to it, and most
    /// settings are written straight through to the native side rather than kept in managed fields.
    /// </summary>
    [global::Ixtarex.Engine.ComponentAttribute("Graphics/Shadow Map", true), global::Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
public class ShadowMapComponent : global::Ixtarex.Engine.Component, IDisposable, INativeReference, global::Ixtarex.Aspects.IFastAccess
{

#region private Fields

private DirectionalLightComponent light;

/// <summary>
/// Pointer to the native shadow-map object returned by ShadowMapComponent_Construct; it is the
/// first argument of every per-instance extern call and is reset to zero by CloseHandle.
/// </summary>
[global::Ixtarex.Templates.TemplateIgnoreAttribute(true)]
private nint self;

private System.Action onDisposing;

/// <summary>
/// Whether this instance owns the native object: InitSelf sets it, defaulting to true, and Dispose
/// destroys the native object only while it is true.
/// </summary>
private bool autoDestroy;

/// <summary>
/// Set by CloseHandle just before the native object is destroyed; Dispose checks it, so a second
/// call does nothing.
/// </summary>
private bool disposed;


#endregion

public static  bool EnableShadowMap;

#region private Constructors and Destructors
#pragma warning disable 109
/// <summary>
/// Frees the native object; CloseHandle is its only caller here and zeroes self right after, so
/// this class never passes the same pointer to it twice.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_Destruct")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_Destruct(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// Allocates a new native shadow-map object and returns its pointer, which the constructor hands to
/// InitSelf.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_Construct")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  nint 
ShadowMapComponent_Construct();
#pragma warning restore 109
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public ShadowMapComponent() {
        // The native object must exist before any setter runs, because each setter passes self.
        // InitSelf is called with its default ownership flag, so Dispose will later destroy this
        // object.
        nint __native_construct_result = ShadowMapComponent_Construct();
        InitSelf(__native_construct_result);
}
#pragma warning restore 109
#pragma warning restore 109

#endregion

#region private Properties

public global::Ixtarex.Engine.DirectionalLightComponent Light
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}

#endregion


#region private Functions

#pragma warning disable 109
/// <summary>
/// The extern declarations below all bind by EntryPoint name with the Cdecl convention; the
/// MarshalAs attributes fix the native types, I4 as a 32-bit integer, R4 as a 32-bit float and U1
/// as a one-byte value.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetShadowMapSize")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.I4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  int 
ShadowMapComponent_GetShadowMapSize(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetShadowMapSize")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetShadowMapSize(
nint _self, int _shadowMapSize );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// Getters for struct values such as the color write their result through the _ret pointer instead
/// of returning it, so the caller has to pass the address of storage large enough for that struct.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetColor")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_GetColor(
nint _self, nint _ret );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// The color goes in by address, not by value; the Color setter passes a pointer to its own
/// parameter.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetColor")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetColor(
nint _self, nint _value );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// U1 makes the bool a single byte across the boundary rather than the four-byte default P/Invoke
/// uses for bool, so this declaration and the native function have to agree on that size.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetEnableStabilizer")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
private static extern bool 
ShadowMapComponent_GetEnableStabilizer(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetEnableStabilizer")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetEnableStabilizer(
nint _self, [global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool _value );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// The depth format travels as a plain int, so the numbers of the DepthPixelFormat enum are what
/// reach the native side.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetDepthPixelFormat_private")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.I4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  int 
ShadowMapComponent_GetDepthPixelFormat_private(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetDepthPixelFormat_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetDepthPixelFormat_private(
nint _self, int _pixelFormat );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// The direction vector is exchanged through pointers in the same way as the color.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetDirection")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_GetDirection(
nint _self, nint _ret );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetDirection")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetDirection(
nint _self, nint _value );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetConstantOffset")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.R4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern float 
ShadowMapComponent_GetConstantOffset(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetConstantOffset")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetConstantOffset(
nint _self, float _value );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetNormalOffset")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.R4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern float 
ShadowMapComponent_GetNormalOffset(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetNormalOffset")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetNormalOffset(
nint _self, float _value );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetCascadeCount")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.I4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  int 
ShadowMapComponent_GetCascadeCount(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetCascadeCount")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetCascadeCount(
nint _self, int _cascadeCount );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// Cascade splits are addressed by index, and no managed code here checks that index against the
/// cascade count.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetCascadeSplit")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.R4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern float 
ShadowMapComponent_GetCascadeSplit(
nint _self, int _cascadeIdx );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetCascadeSplit")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetCascadeSplit(
nint _self, int _cascadeIdx, float _value );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetCascadeIntersticeSize")]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.R4)]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern float 
ShadowMapComponent_GetCascadeIntersticeSize(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetCascadeIntersticeSize")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetCascadeIntersticeSize(
nint _self, float _intersticeSize );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// Takes a camera component's native pointer, not a managed reference, so the caller supplies the
/// handle itself, for example through INativeReference.Self.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_UpdateCascades_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_UpdateCascades_private(
nint _self, nint _cameraComponent );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_RenderDebug_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_RenderDebug_private(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// Links the native object to a game object's native pointer; in this class OnCreate makes that
/// call through the Owner_private setter.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetOwner_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetOwner_private(
nint _self, nint _gameObjectOwner );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_OnActivate_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_OnActivate_private(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_OnDeactivate_private")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_OnDeactivate_private(
nint _self );
#pragma warning restore 109

#pragma warning disable 109
/// <summary>
/// These two take no self pointer, so the setting they carry is one value for all shadow maps,
/// matching the static UseSampler2DShadow property.
/// </summary>
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_GetUseSampler2DShadow")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[return: global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)]
private static extern bool 
ShadowMapComponent_GetUseSampler2DShadow();
#pragma warning restore 109

#pragma warning disable 109
[global::System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = global::System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "ShadowMapComponent_SetUseSampler2DShadow")]
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private static extern  void 
ShadowMapComponent_SetUseSampler2DShadow([global::System.Runtime.InteropServices.MarshalAsAttribute(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool _use );
#pragma warning restore 109

#pragma warning restore 109


#endregion

#region public Functions

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override  void OnBeforeRender(global::Ixtarex.Engine.RenderInfo renderInfo)
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected  void ShowRenderDebug(bool debugVisible)
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public  void SetShadowMapTechniqueModifierEnable(bool enable)
{
}

#endregion
#region public Properties

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnCreate()
{
	// The base setup runs first. The cast then requires GameObject to implement INativeReference,
	// or an InvalidCastException is thrown, and a null GameObject fails when Self is read.
	base.OnCreate();
	// The native shadow map follows the game object it stands on.
	Owner_private = ((INativeReference)GameObject).Self;
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override  void OnActivate()
{
	// Activation and deactivation are forwarded to the native object unchanged, and no managed
	// state records which one happened last.
	OnActivate_private();
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override  void OnDeactivate()
{
	OnDeactivate_private();
}
/// <summary>
/// Routes through SetConstantOffset, so the property and the public method share one path to the
/// native side.
/// </summary>
[global::System.ComponentModel.Category("Offset")]
public float ConstantOffset
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetConstantOffset(value); }
}


/// <summary>
/// Like ConstantOffset, this setter goes through the public method rather than calling the extern
/// itself.
/// </summary>
[global::System.ComponentModel.Category("Offset")]
public float NormalOffset
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetNormalOffset(value); }
}
/// <summary>
/// The explicit numbers are sent unchanged as the depth format int, so renumbering a member changes
/// what the native side receives.
/// </summary>
public enum DepthPixelFormat
{

Depth16 = 120,

Depth16_NonLinear = 121,

Depth24 = 122,

Depth32 = 123,

Depth32f = 124,
};


/// <summary>
/// Same value path as SetCascadeCount; no managed bounds check applies to the count.
/// </summary>
[global::System.ComponentModel.Category("Cascade")]
public int CascadeCount
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetCascadeCount(value); }
}


/// <summary>
/// Fixed wrapper for split index 0; setting CascadeSplit0 = 0.25f sends (self, 0, 0.25f) to the
/// native call.
/// </summary>
[global::System.ComponentModel.Category("Cascade")]
public float CascadeSplit0
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetCascadeSplit(0, value); }
}


/// <summary>
/// Fixed wrapper for split index 1; splits at any other index are reachable only through
/// SetCascadeSplit.
/// </summary>
[global::System.ComponentModel.Category("Cascade")]
public float CascadeSplit1
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetCascadeSplit(1, value); }
}


[global::System.ComponentModel.Category("Cascade")]
public float CascadeIntersticeSize
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetCascadeIntersticeSize(value); }
}
public int ShadowMapSize
{
// Unlike most settings, this setter calls the extern directly, with no public method in between.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ ShadowMapComponent_SetShadowMapSize(self, value); }
}
public global::Ixtarex.Engine.Color Color
{
// Passes the address of the setter's own parameter, so the pointer is valid only for the length of
// the call; unsafe code must be enabled in the build for this to compile.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ unsafe { ShadowMapComponent_SetColor(self, (nint)(&value)); } }
}
public bool EnableStabilizer
{
// The bool is marshaled as one byte, per the U1 attribute on the extern.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ ShadowMapComponent_SetEnableStabilizer(self, value); }
}
public ShadowMapComponent.DepthPixelFormat PixelFormat
{
// The enum is cast to its number before crossing the boundary, e.g. DepthPixelFormat.Depth24 goes
// out as 122.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ SetDepthPixelFormat_private((int)value); }
}
/// <summary>
/// Protected and write-only; OnCreate sets it from the game object's Self, so the native owner link
/// is made once the component is created.
/// </summary>
protected nint Owner_private
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ ShadowMapComponent_SetOwner_private(self, value); }
}
/// <summary>
/// Static, so it changes one process-wide native setting rather than one instance's, and it needs
/// no constructed component.
/// </summary>
public static  bool UseSampler2DShadow
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ ShadowMapComponent_SetUseSampler2DShadow(value); }
}

#endregion

#region Functions

/// <summary>
/// Accepts any int, not just DepthPixelFormat values, and passes it on unchanged; the PixelFormat
/// setter is the typed way in.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void SetDepthPixelFormat_private(int pixelFormat)
{
	ShadowMapComponent_SetDepthPixelFormat_private(self, pixelFormat);
}
/// <summary>
/// @param[in] value Vector3
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetDirection(global::Ixtarex.Engine.Vector3 value)
{
	// value is a copy local to this call, and its address is valid only until the method returns.
	unsafe { ShadowMapComponent_SetDirection(self, (nint)(&value)); }
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetConstantOffset(float value)
{
	ShadowMapComponent_SetConstantOffset(self, value);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetNormalOffset(float value)
{
	ShadowMapComponent_SetNormalOffset(self, value);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetCascadeCount(int cascadeCount)
{
	// Passed unchanged; zero, negative or very large counts are not filtered here.
	ShadowMapComponent_SetCascadeCount(self, cascadeCount);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetCascadeSplit(int cascadeIdx, float value)
{
	// cascadeIdx and value go out as given; the CascadeSplit0 and CascadeSplit1 properties call
	// this with fixed indices.
	ShadowMapComponent_SetCascadeSplit(self, cascadeIdx, value);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void SetCascadeIntersticeSize(float intersticeSize)
{
	ShadowMapComponent_SetCascadeIntersticeSize(self, intersticeSize);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void UpdateCascades_private(nint cameraComponent)
{
	// The camera is identified only by native pointer, and a zero pointer is passed on as it is.
	ShadowMapComponent_UpdateCascades_private(self, cameraComponent);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void RenderDebug_private()
{
	// Forwards the debug draw request to this object's native side, with no managed state
	// involved.
	ShadowMapComponent_RenderDebug_private(self);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void OnActivate_private()
{
	ShadowMapComponent_OnActivate_private(self);
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void OnDeactivate_private()
{
	ShadowMapComponent_OnDeactivate_private(self);
}
#endregion


#region private Functions

/// <summary>
/// Explicit interface implementation, so Self is reachable only through an INativeReference cast;
/// it returns zero once CloseHandle has run.
/// </summary>
[global::Ixtarex.Templates.TemplateIgnoreAttribute(true)]
nint global::Ixtarex.Engine.INativeReference.Self
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
get {
return self;}
}
protected event System.Action Disposing
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]add{}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]remove{}
}
/// <summary>
/// Records the native pointer and whether this instance owns it. The constructor calls it with the
/// default true; passing false leaves destruction of the native object to another owner, because
/// Dispose then skips it.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void InitSelf(nint _self, bool autoDestroy = true)
{
	self = _self;
	this.autoDestroy = autoDestroy;
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
private void CloseHandle()
{
	// The zero check makes repeated calls harmless: after the first call self is zero, so nothing
	// is destroyed again.
	if (self != IntPtr.Zero)
	{
		// disposed is set before the native call, so it is already true even if the destruct call
		// throws.
		disposed = true;
		ShadowMapComponent_Destruct(self);
		// Zeroing self keeps later calls from handing out a freed pointer; any setter used after
		// this sends zero instead.
		self = IntPtr.Zero;
	}
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
void System.IDisposable.Dispose()
{
	// The explicit IDisposable entry forwards to the public Dispose, so both routes share the same
	// guard.
	Dispose();
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public void Dispose()
{
	// Runs only for an owning, not yet disposed instance. For example, after the constructor the
	// first Dispose destroys the native object and sets disposed, and a second call skips this
	// block.
	if (!disposed && autoDestroy)
	{
		Dispose2(true);
		// Tells the runtime not to run a finalizer for this object once its native side has been
		// released.
		GC.SuppressFinalize(this);
	}
}
/// <summary>
/// Virtual so a subclass can add its own cleanup; the disposing flag is not read here, and
/// CloseHandle runs either way.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void Dispose2(bool disposing)
{
	CloseHandle();
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void ConstructNative()
{
}

#endregion

private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
static ShadowMapComponent()
{
// The static constructor runs once per type before first use, so this empty map is created a
// single time and shared by every instance of this class.
__FastAccessMap = new global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int>();
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
}
}
    /// <summary>
    /// Sprite settings held in managed fields and properties on top of MeshComponent; this class
    /// makes no native calls.
    /// </summary>
    [global::Ixtarex.Engine.ComponentAttribute("Graphics/Sprite", false), global::Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
public class SpriteComponent : global::Ixtarex.Engine.MeshComponent, global::Ixtarex.Aspects.IFastAccess
{

#region private Fields

private bool centerOriented;

private global::Ixtarex.Engine.UI.Flash.Geom.Rectangle uvRegion;

private float flareFactor;

private bool depthTestEnabled;

private string textureParameterName;

private string flareFactorParameterName;

private float opacity;

private string textureName;

private bool useSrgb;

private bool faceCamera;

private bool quadDirty;


/// <summary>
/// Protected so that subclasses such as NineSliceSpriteComponent can use these directly.
/// </summary>
protected Texture texture;

protected Material material;

protected SpriteTechnique technique;

protected string materialFilename;


#endregion

#region private Constructors and Destructors

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public SpriteComponent() {
}

#endregion

#region public Constructors

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnCreate()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void OnDestroy()
{
}

#endregion


#region protected Functions

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void SetQuadDirty()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void UpdateQuad()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected virtual void DoUpdateQuad()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void UpdateTexture()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected void UpdateMaterial()
{
}

#endregion

#region public Properties

[global::System.ComponentModel.Category("General")]
public global::Ixtarex.Engine.Vector2 Size
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


[global::System.ComponentModel.Category("General")]
public global::Ixtarex.Engine.Color32 Color
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


/// <summary>
/// The FileName attribute carries the pattern "*.tga;*.png", two extensions separated by a
/// semicolon; the setter only stores the name and loads nothing.
/// </summary>
[global::System.ComponentModel.Category("Texture"), global::Ixtarex.Util.FileName("Texture", "*.tga;*.png")]
public string TextureName
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ textureName = value; }
}

public Material Material
{
// Plain field access in both directions; null is accepted and stored.
get { return material; }
set { material = value; }
}

/// <summary>
/// Carries a Description but no Category, unlike the neighbouring sprite properties.
/// </summary>
[global::System.ComponentModel.Description("Creates the texture with SRGB format")]
public bool UseSRGB
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


[global::System.ComponentModel.Category("General")]
public float Opacity
{
// Opacity and Material are the only sprite properties here with a getter; the setter stores the
// value without clamping, so values outside 0 to 1 are kept.
get { return opacity; }
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ opacity = value; }
}


[global::System.ComponentModel.Category("Orientation")]
public bool FaceCamera
{
// Only stores the flag; Orientation and CenterOriented name this property in their VisibleIf
// attribute.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ faceCamera = value; }
}


/// <summary>
/// VisibleIf refers to FaceCamera by string, so a rename of that property is not caught by the
/// compiler.
/// </summary>
[global::System.ComponentModel.Category("Orientation"), global::Ixtarex.Util.VisibleIf("FaceCamera")]
public global::Ixtarex.Engine.Angle Orientation
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


[global::System.ComponentModel.Category("Orientation"), global::Ixtarex.Util.VisibleIf("FaceCamera")]
public bool CenterOriented
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ centerOriented = value; }
}


[global::System.ComponentModel.Category("Texture")]
public global::Ixtarex.Engine.UI.Flash.Geom.Rectangle UVRegion
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


/// <summary>
/// Browsable(false) keeps UVOffset and UVScale out of property grids, unlike UVRegion, which is
/// shown under Texture.
/// </summary>
[global::System.ComponentModel.Browsable(false), global::Ixtarex.Templates.TemplateIgnore(true)]
public global::Ixtarex.Engine.Vector2 UVOffset
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


[global::System.ComponentModel.Browsable(false), global::Ixtarex.Templates.TemplateIgnore(true)]
public global::Ixtarex.Engine.Vector2 UVScale
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


[global::System.ComponentModel.Category("General")]
public float FlareFactor
{
// Stored as given, with no range applied.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ flareFactor = value; }
}


[global::System.ComponentModel.Category("Material")]
public bool DepthTestEnabled
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ depthTestEnabled = value; }
}


[global::System.ComponentModel.Category("Material")]
public SpriteTechnique Technique
{
// Only stores the value; the protected technique field is what subclasses read.
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{ technique = value; }
}

#endregion

#region public Functions

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override  void OnBeforeRender(global::Ixtarex.Engine.RenderInfo renderInfo)
{
}

#endregion

private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
}
}
    /// <summary>
    /// Marked Obsolete, so any code using the type gets a compiler warning, and its component path
    /// sits under Obsolete. It reuses SpriteComponent and replaces only the quad-building step and
    /// the pre-render hook.
    /// </summary>
    [global::System.Obsolete, global::Ixtarex.Engine.ComponentAttribute("Obsolete/Graphics/NineSliceSprite", false), global::Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
public class NineSliceSpriteComponent : global::Ixtarex.Engine.SpriteComponent, global::Ixtarex.Aspects.IFastAccess
{

#region private Fields

private bool showSlices;


#endregion

#region Constructors

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public NineSliceSpriteComponent() {
}

#endregion

#region protected Functions

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
protected override void DoUpdateQuad()
{
}

#endregion

#region Properties

public global::Ixtarex.Engine.Vector2 HorizontalScaledBounds
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


public global::Ixtarex.Engine.Vector2 VerticalScaledBounds
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}


private global::Ixtarex.Engine.Vector2 Scale
{
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]set{}
}

#endregion

#region public Functions

[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public override  void OnBeforeRender(global::Ixtarex.Engine.RenderInfo renderInfo)
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::Ixtarex.Util.Verb]
public void ShowSlices()
{
}
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[global::Ixtarex.Util.Verb]
public void HideSlices()
{
}

#endregion

private static global::System.Collections.Generic.Dictionary<global::Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
void global::Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
{
}
}
}
namespace Ixtarex.Engine
{
    public partial class RenderLayersComparer : global::System.Collections.Generic.IEqualityComparer<int[]> 
{
/// <summary>
/// The comparer keeps no state, so one instance can be shared by any number of collections.
/// </summary>
[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
public RenderLayersComparer() {
}

/// <summary>
/// Two layer lists are equal when they hold the same layers in the same order.
/// </summary>
public bool Equals(int[] x, int[] y)
{
    // Covers both the same array passed twice and two nulls, which count as equal.
    if (ReferenceEquals(x, y))
        return true;
    // One null or a length mismatch ends the check early; e.g. [1,2] against [1,2,3] is false
    // without any element being read.
    if (x == null || y == null || x.Length != y.Length)
        return false;
    // Order matters: [1,2] against [2,1] fails at index 0.
    for (int i = 0; i < x.Length; i++)
        if (x[i] != y[i])
            return false;
    return true;
}

/// <summary>
/// A null array throws NullReferenceException in the foreach, whereas Equals handles null.
/// </summary>
public int GetHashCode(int[] layers)
{
    // HashCode mixes the layers in order, so equal arrays give equal hashes as Equals requires,
    // and [1,2] and [2,1] usually differ; its seed is randomized per process, so hash values must
    // not be stored across runs.
    var hash = new global::System.HashCode();
    foreach (var layer in layers)
        hash.Add(layer);
    return hash.ToHashCode();
}
}
}
#pragma warning restore CS1591
