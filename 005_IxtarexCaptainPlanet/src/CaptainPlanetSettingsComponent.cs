/*
 * Holds CaptainPlanet settings as an engine component: an access-token scope, a fake billing
 * filename, per-platform event JSON filenames, lists of option names grouped by value type, and ad
 * network app ids per platform. Each value lives in a private field behind a property. Most of
 * these properties have only a setter, so outside code can assign them while only this class reads
 * them. Category attributes group the properties by the service they configure.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.CaptainPlanet
{
[ComponentAttribute("CaptainPlanet/CaptainPlanetSettingsComponent", true)]
public class CaptainPlanetSettingsComponent: Ixtarex.Engine.Component
{
    /// <summary>
    /// Defaults to "other", so the scope has a value before anything assigns it.
    /// </summary>
    string accessTokenScope = "other";

    [Category("Gaia")]
    [AllowNullAttribute(false)]
    public string AccessTokenScope { get { return accessTokenScope; } set { accessTokenScope = value; } }

	/// <summary>
	/// Reads and writes fakeBillingFilename, declared further down. That field has no initializer,
	/// so it stays null until it is set.
	/// </summary>
	[Category("CRM")]
	[AllowNullAttribute(false)]
	public string FakeBillingFilename {get { return fakeBillingFilename; } set { fakeBillingFilename = value; }}

	/// <summary>
	/// This get-only auto-property is fixed by its initializer, and nothing can assign it after
	/// construction.
	/// </summary>
	public string EventsJsonFilename { get; } = "GLOTv2.json";

	/// <summary>
	/// Unlike the Android and UWP filenames, the iOS filename has both a default and a getter.
	/// </summary>
	string eventsJsoniOSFilename = "GLOTv3_iOS.json";
	[Category("GLOTv3")]
	[AllowNullAttribute(false)]
	public string EventsJson_iOS_Filename {get { return eventsJsoniOSFilename; } set { eventsJsoniOSFilename = value; }}

	/// <summary>
	/// The Android and UWP filenames have defaults but only setters, so outside code can replace
	/// them but cannot read them back.
	/// </summary>
	string eventsJsonAndroidFilename = "GLOTv3_Android.json";
	[Category("GLOTv3")]
	[AllowNullAttribute(false)]
	public string EventsJson_Android_Filename {set { eventsJsonAndroidFilename = value; }}

	string eventsJsonUwpFilename = "GLOTv3_UWP.json";
	[Category("GLOTv3")]
	[AllowNullAttribute(false)]
	public string EventsJson_UWP_Filename {set { eventsJsonUwpFilename = value; }}

	string fakeBillingFilename;

	/// <summary>
	/// Each of the four option-name lists starts null and is filled only through its setter.
	/// </summary>
	List<string> intOptionNames;

	/// <summary>
	/// Used only by the packager tool.
	/// </summary>
	[Category("GameOptions2")]
	[AllowNullAttribute(false)]
	public List<string> IntOptionNames {set { intOptionNames = value; }}

	List<string> floatOptionNames;

	/// <summary>
	/// Used only by the packager tool.
	/// </summary>
	[Category("GameOptions2")]
	[AllowNullAttribute(false)]
	public List<string> FloatOptionNames {set { floatOptionNames = value; }}

	List<string> boolOptionNames;

	/// <summary>
	/// Used only by the packager tool.
	/// </summary>
	[Category("GameOptions2")]
	[AllowNullAttribute(false)]
	public List<string> BoolOptionNames {set { boolOptionNames = value; }}

	List<string> stringOptionNames;

	/// <summary>
	/// Used only by the packager tool.
	/// </summary>
	[Category("GameOptions2")]
	[AllowNullAttribute(false)]
	public List<string> StringOptionNames {set { stringOptionNames = value; }}

	/// <summary>
	/// No ad network app id has a default or a getter, so each one stays null until it is assigned.
	/// </summary>
	string unityiOSAppId;
	[Category("AdsManager_Unity")]
	public string Unity_iOS_AppId {set { unityiOSAppId = value; }}

	string unityAndroidAppId;
	[Category("AdsManager_Unity")]
	public string Unity_Android_AppId {set { unityAndroidAppId = value; }}

	string vungleiOSAppId;
	[Category("AdsManager_Vungle")]
	public string Vungle_iOS_AppId {set { vungleiOSAppId = value; }}

	string vungleAndroidAppId;
	[Category("AdsManager_Vungle")]
	public string Vungle_Android_AppId {set { vungleAndroidAppId = value; }}

	string vungleWindowsAppId;
	[Category("AdsManager_Vungle")]
	public string Vungle_Windows_AppId {set { vungleWindowsAppId = value; }}

	string adMobiOSAppId;
	[Category("AdsManager_AdMob")]
	public string AdMob_iOS_AppId {set { adMobiOSAppId = value; }}

	string ironSourceiOSAppId;
	[Category("AdsManager_IronSource")]
	public string IronSource_iOS_AppId {set { ironSourceiOSAppId = value; }}

	string ironSourceAndroidAppId;
	[Category("AdsManager_IronSource")]
	public string IronSource_Android_AppId {set { ironSourceAndroidAppId = value; }}

}
}
