namespace Game.Labels
{
    using System;
    using System.Runtime.CompilerServices;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Util;
    using Game.Scripts;

    /// <summary>
    /// Label render target.
    /// </summary>
    [Component("Labels/Label target", false)]
    public class LabelTarget : Component, IFastAccess
    {
        /// <summary>
        /// Sets the selector of the texture material parameter.
        /// </summary>
        [AllowNull(false)]
        public MaterialParameterSelector TextureParameterSelector
        {
            // The selector is stored as given. AllowNull(false) marks it as required.
            set => this.materialParameterSelector = value;
        }

        /// <summary>
        /// TextureParameter dereferences this field, so it must not be read before a selector is
        /// assigned, because the field starts null.
        /// </summary>
        private MaterialParameterSelector materialParameterSelector = null;

        /// <summary>
        /// Gets the texture shader parameter.
        /// </summary>
        public IMaterialParameter TextureParameter => this.materialParameterSelector.Value;

        /// <summary>
        /// Width and height are set only through the write-only properties below. They start at
        /// zero and are stored without any range check, so zero or negative values are kept as
        /// given.
        /// </summary>
        int textureWidth;
        int textureHeight;

        /// <summary>
        /// Sets the texture width.
        /// </summary>
        public int TextureWidth
        {
            set => this.textureWidth = value;
        }

        /// <summary>
        /// Sets the texture height.
        /// </summary>
        public int TextureHeight
        {
            set => this.textureHeight = value;
        }

        /// <summary>
        /// Adds a new LabelText to the target.
        /// </summary>
        [Verb]
        public void AddText()
        {
        }

        /// <summary>
        /// Adds a new LabelTile to the target.
        /// </summary>
        [Verb]
        public void AddTile()
        {
        }

        /// <summary>
        /// Adds a new LabelMovieClip to the target.
        /// </summary>
        [Verb]
        public void AddMovieClip()
        {
        }

        /// <summary>
        /// Handles a change of the texture parameter selector.
        /// </summary>
        private void TextureParameterSelectorValueChanged(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// The label's area: the texture's size.
        /// </summary>
        public System.Drawing.Rectangle Rect => new System.Drawing.Rectangle(0, 0, this.textureWidth, this.textureHeight);
    }
}
