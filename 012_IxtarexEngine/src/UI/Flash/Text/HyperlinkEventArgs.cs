/*
 * Event data for a hyperlink in a text field. It holds the link string given to the constructor,
 * and the private setter keeps that value fixed afterwards.
 */
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.UI.Flash.Text
{
    public class HyperlinkEventArgs : EventArgs
    {
        public string Hyperlink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.hyperlink;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                this.hyperlink = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HyperlinkEventArgs(string hyperlink)
        {
            this.Hyperlink = hyperlink;
        }

        private string hyperlink;
    }
}
