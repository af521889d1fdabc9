/*
 * Exception for template failures, such as a path with no registered reader or writer, or a
 * template that failed to load in GetAsync.
 */
using System;
using System.Runtime.Serialization;

namespace Ixtarex.Templates
{
	[Serializable]
	public class TemplateException : Exception
	{
		public TemplateException()
		{
		}
		
		public TemplateException(string message) : base(message)
		{
		}
		
		public TemplateException(string message, Exception inner) : base(message, inner)
		{
		}
		
		protected TemplateException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
