/*
 * Positions a scrolling list for the event screen. Callers set the list, the target index, a
 * top-to-bottom flag and a cancellation token, then call InitScroll. Without the flag it jumps
 * straight to the current item. With the flag it starts an unawaited sequence: it jumps to the
 * item and waits 3 s. It then scrolls to the last item over 4 s and waits 1 s. Finally it scrolls
 * to the first item over 6 s, waits 6 s and jumps back to the item.
 */
using System.Threading;
using System.Threading.Tasks;
using UserInterface.Components;

namespace UserInterface.Screens.DegradingWinStreakEventScreen
{
    public class Scroller
    {
        private int currentItemIndex;
        private bool initScrollFromTopToBottom;
        private CancellationToken cancellationToken;

        /// <summary>
        /// Only outside code can set the list; only this class can read it.
        /// </summary>
        public UIScrollingList ScrollingList { set; private get; }

        public int CurrentItemIndex
        {
            set => this.currentItemIndex = value;
        }

        public bool InitScrollFromTopToBottom
        {
            set => this.initScrollFromTopToBottom = value;
        }

        public CancellationToken CancellationToken
        {
            set => this.cancellationToken = value;
        }

        public void InitScroll()
        {
            if (this.initScrollFromTopToBottom)
            {
                // Not awaited, so InitScroll returns before the sequence finishes.
                ScrollFromTopToBottomAsync();
            }
            else
            {
                ScrollToCurrentItem();
            }
        }

        private async void ScrollFromTopToBottomAsync()
        {
            const float timeBeforeScrollSeconds = 3.0f;
            const float scrollUpDurationMsec = 4000.0f;
            const float timeBeforeScrollDownSeconds = 1.0f;
            const float scrollDownDurationMsec = 6000.0f;
            
            ScrollToCurrentItem();
            // Example: 3.0 s times 1000 gives a 3000 ms delay. If the token is cancelled,
            // Task.Delay throws TaskCanceledException, which ends the sequence.
            await Task.Delay((int)(timeBeforeScrollSeconds * 1000), cancellationToken);
            // The target is ItemCount - 1; for a list of 10 items that is index 9.
            ScrollingList.ScrollTo(ScrollingList.ItemCount - 1, scrollUpDurationMsec);
            await Task.Delay((int)(timeBeforeScrollDownSeconds * 1000), cancellationToken);
            ScrollingList.ScrollTo(0, scrollDownDurationMsec);
            // This waits the full 6000 ms of the last scroll, so the final jump to the current
            // item comes after that scroll's stated duration.
            await Task.Delay((int)scrollDownDurationMsec, cancellationToken);
            ScrollToCurrentItem();
        }

        private void ScrollUp(float durationMsec)
        {
            for (var i = 0; i < 10000; i++)
            {
                ScrollingList.ScrollTo(0, durationMsec);
            }
        }

        private void ScrollDown(float durationMsec)
        {
            for (var i = 0; i < 10000; i++)
            {
                ScrollingList.ScrollTo(ScrollingList.ItemCount - 1, durationMsec);
            }
        }

        private void ScrollToCurrentItem()
        {
            // A 0.0f duration makes the jump immediate.
            ScrollingList.ScrollTo(this.currentItemIndex, 0.0f);
        }
    }
}
