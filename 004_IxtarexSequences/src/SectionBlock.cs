using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block providing a clickable link to separate blocks into sections.
    /// </summary>
    [SequenceBlock("Section", "Info")]
    public class SectionBlock : InfoBlock
    {

        #region Fields
      
        /// <summary>
        /// The title of the link.
        /// </summary>
        string title;        
        
        #endregion
        
        #region Init

        /// <summary>
        /// Initializes the block.
        /// </summary>
        public override void Init()
        {
        }
        
        #endregion

        #region Private methods

        /// <summary>
        /// Invalidates the link of the block when the block has been changed.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Arguments.</param>
        private void SectionBlock_Changed(object sender, EventArgs e)
        {
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the title of the section.
        /// </summary>
        [BlockProperty]
        public string Title
        {
            // Setter for the text kept in title, which is the title of the clickable link. The
            // Changed handler is documented to invalidate the link when the block changes.
            set
            {
            }
        }

        #endregion
    }
}
