using System;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Block providing a text comment.
    /// </summary>
    [SequenceBlock("Comment", "Info")]
    public class CommentBlock : InfoBlock
    {

        #region Fields

        /// <summary>
        /// The comment.
        /// </summary>
        string comment;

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
        /// Gets or sets the comment.
        /// </summary>
        [BlockProperty]
        public string Comment
        {
            // Setter for the text kept in the comment field. The block's Changed handler is
            // documented to invalidate its link when this changes.
            set
            {
            }
        }

        #endregion
    }
}
