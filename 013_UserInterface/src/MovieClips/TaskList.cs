/*
 * Declares the items and panels of a task list screen. Each is a class whose public fields name
 * the parts it shows, such as text fields, progress bars, buttons and clips. TaskListCustomizeItem
 * and TaskListStoryItem extend TaskListItemClass, and the others are Controls.
 * TaskListStoryTeaserItem is built from a MainStory and holds a cancellation token source together
 * with its token. WhatsNewContent takes a ContentType, a header ID, and an optional text ID and
 * image file name.
 */
using Game;
using Game.DataTables;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using UserInterface.Components;

namespace UserInterface.MovieClips
{
    public class TaskListCustomizeItem : TaskListItemClass
    {
        public Textfield textRewardTitle;

        public Textfield textReward;

        public Textfield textProgress;

        public UIProgressBar progressBar;

        public MovieClip iconSC;

        public MovieClip renderCharacter;

        public UIButton btnClaim;

        public MovieClip bg;
    }

    public class TaskListStoryItem : TaskListItemClass
    {
        public MovieClip bg;

        public MovieClip render;

        public MovieClip image;

        public HeaderYellow header;

        public UIButton btnGo;

        public Textfield textProgress;

        public UIProgressBar progressBar;
    }

    public class TaskListStoryTeaserItem : Control
    {
        public UITextField textLocation;

        public UITextField textCharacter;

        public MovieClip image;

        /// <summary>
        /// Both this source and the token below are readonly, so only the constructor can assign
        /// them.
        /// </summary>
        private readonly CancellationTokenSource cancellationTokenSource;

        private readonly CancellationToken cancellationToken;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskListStoryTeaserItem(MainStory story)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnRemovedFromStage(object sender, EventArgs e)
        {
        }
    }

    public class TaskListEndOfStories : Control
    {
        public Textfield textTitle;

        public Textfield textDesc;

        public MovieClip render;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TaskListEndOfStories()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TaskListEndOfStories_AddedToStage(object sender, EventArgs e)
        {
        }
    }

    /// <summary>
    /// Declares no members of its own; it is only a distinct Control type.
    /// </summary>
    public class PageDot : Control
    {
    }

    public class WhatsNewContent : Control
    {
        /// <summary>
        /// The three values 0, 1 and 2 tell SetContent whether the content is an image, an image
        /// with text, or text alone.
        /// </summary>
        public enum ContentType
        {
            Image = 0,

            ImageAndText = 1,

            Text = 2
        }

        public HeaderYellow header;

        public BgPanelLarge bgPanel;

        public Textfield textDesc;

        public MovieClip render;

        /// <summary>
        /// textID and imageFileName default to null and may be left out.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetContent(ContentType contentType, string headerID, string textID = null, string imageFileName = null)
        {
        }
    }
}
