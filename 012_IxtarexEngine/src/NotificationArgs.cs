/*
 * A plain struct of values for scheduling a notification; the obsolete setters only forward to
 * Offset, Key and Data.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using JsonObject = Newtonsoft.Json.Linq.JObject;

namespace Ixtarex.Engine
{
	public struct NotificationArgs
	{
		[Obsolete("Use 'Offset' instead.")] public TimeSpan Delay { [MethodImpl(MethodImplOptions.NoInlining)] set { Offset = value; } }
		public TimeSpan Offset;
		[Obsolete("Use 'Key' instead.")] public string Type { [MethodImpl(MethodImplOptions.NoInlining)] set { Key = value; } }
		public string Key;
		public string Title;
		public string Message;
		public string Action;
		public int IconBadgeNumber;
		public string SoundName;
		
		/// <summary>
		/// A null string clears Data, and any other string is parsed by JObject.Parse, which throws
		/// on invalid JSON.
		/// </summary>
		[Obsolete("Use 'Data' instead.")] public string UserData { [MethodImpl(MethodImplOptions.NoInlining)] set { Data = value == null ? null : JsonObject.Parse(value); } }
		public JsonObject Data;

		public string DataAsString { [MethodImpl(MethodImplOptions.NoInlining)] get { return null == Data ? null : Data.ToString(); } }
	}
}
