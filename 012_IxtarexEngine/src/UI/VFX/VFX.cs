using Ixtarex.Engine.UI.Flash.Media;

namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Represents a component that will render a animated graphic in between two given frames.
    /// </summary>
    public class VFX : WorldObject
	{
		private string filename;
		
		/// <summary>
		/// Both setters forward straight to AnimatorComponent and keep no state of their own, which
		/// is why there are no getters.
		/// </summary>
		public bool Loop
		{			
			set
			{							
				AnimatorComponent.Loop = value;
			}
		}
		
		/// <summary>
		/// Setting Time starts playback from that value.
		/// </summary>
		public float Time
		{			
			set
			{							
				AnimatorComponent.Play(value);
			}
		}

        /// <summary>
        /// Gets the animator component.
        /// </summary>
        /// <value>The animator component.</value>
        public EmbeddedAnimatorComponent AnimatorComponent { get; private set; }
		
		/// <summary>
		/// Gets the name of the embedded file.
		/// </summary>
		/// <value>The name of the embedded file.</value>
		public string Filename
		{
			get
			{
				return filename;
			}
			
			protected set
			{
				filename = value;
			}
		}
	}
}
