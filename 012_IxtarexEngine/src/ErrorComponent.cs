/*
 * A hidden component that holds a failure: a message, details, an arbitrary data object and
 * optionally an exception. All values are fixed by the constructors through private setters.
 * Message, Details and ExceptionString are marked InfoText, while Data and Exception are kept out
 * of property browsing with Browsable(false).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[Component("Error", true)]
	[TemplateIgnore(true)]
	public class ErrorComponent : Component, Aspects.IFastAccess
	{
		string message;
		string details;
		object data;
		Exception exception;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ErrorComponent(Exception exception, string message = null, string details = null, object data = null) : base()
		{
			Exception = exception;
			Message = message;
			Details = details;
			Data = data;
		}

		/// <summary>
		/// This overload leaves the exception null, so ExceptionString reads "-".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ErrorComponent(string message, string details = null, object data = null) : base()
		{
			Message = message;
			Details = details;
			Data = data;
		}

		[InfoText] public string Message { [MethodImpl(MethodImplOptions.NoInlining)] get {return message;} [MethodImpl(MethodImplOptions.NoInlining)] private set {message = value;}}
		[InfoText] public string Details { [MethodImpl(MethodImplOptions.NoInlining)] get {return details;} [MethodImpl(MethodImplOptions.NoInlining)] private set {details = value;}}
		[Browsable(false)] public object Data { [MethodImpl(MethodImplOptions.NoInlining)] get {return data;} [MethodImpl(MethodImplOptions.NoInlining)] private set {data = value;}}
		/// <summary>
		/// Built on each read from Exception.ToString, so it includes the stack trace and any inner
		/// exceptions.
		/// </summary>
		[InfoText] public string ExceptionString { [MethodImpl(MethodImplOptions.NoInlining)] get {return exception == null ? "-":exception.ToString();}}
		[Browsable(false)] public Exception Exception { [MethodImpl(MethodImplOptions.NoInlining)] get {return exception;} [MethodImpl(MethodImplOptions.NoInlining)] private set {exception = value;}}

		//--------------------------------------------
		#region FastAccess

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Aspects.IFastAccess.SetFastValue( int token, int level, object value )
		{
		}

		#endregion
		//--------------------------------------------
	}
}
