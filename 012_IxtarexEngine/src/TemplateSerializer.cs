using System.IO;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Where and for which device a template document is written.
	/// </summary>
	public class TemplateSerializer
	{
		public enum TargetDevice
		{
			PC,
			Mobile
		}

		public TemplateSerializer(Stream stream, TargetDevice targetDevice)
		{
			this.Stream = stream;
			this.Device = targetDevice;
		}

		public Stream Stream { get; }

		public TargetDevice Device { get; }
	}
}
