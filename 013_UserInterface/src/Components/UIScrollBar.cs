/*
 * Draws a scroll indicator as a child sprite on top of a container, with mouse input off. For a
 * UIScrollingList it listens to the list's events. An item-count change calls UpdateBars with
 * visible-to-total and index-to-total ratios. Move events call UpdateBars with the list's scroll
 * position. Taps and finished moves call Repaint, which cancels any pending fade. If auto-hide is
 * off, Repaint shows or hides the bar from scrollableDirection; otherwise RestartFade shows it and
 * hides it after one second. UpdateBars clears the graphics and hands off to drawVScollBar or
 * drawHScollBar.
 */
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

using System;

namespace UserInterface.Components
{
    /// <summary>
    /// Simple scrollbar indicating that the list is scrollable
    /// </summary>
    public class UIScrollBar : Sprite
    {
        #region Private Member Variables

        // Const variables
        public const float kScrollBarWidth = 16;

        /// <summary>
        /// While true, Repaint shows the bar and fades it after a timeout. While false,
        /// scrollableDirection alone decides whether the bar is shown.
        /// </summary>
        private bool _hideAutomatically = true;
        private DisplayObjectContainer _container;
        /// <summary>
        /// The token of the latest fade. Invoking it in Repaint cancels the hide scheduled by the
        /// earlier RestartFade.
        /// </summary>
        TweenCancellationToken cancellationToken;
        /// <summary>
        /// Both are bounds in container coordinates. verticalRect is the outline drawn by
        /// drawVScollBar, and horizontalRect.x is the left edge of its thumb.
        /// </summary>
        Rectangle verticalRect, horizontalRect;

        #endregion

        #region Public Methods

        /// <summary>
        /// Write-only; the value is read only inside this class.
        /// </summary>
        public bool HideAutomatically
        {
            set { this._hideAutomatically = value; }
        }

        public UIScrollBar(DisplayObjectContainer container)
        {
            this._container = container;

            // Inserting at NumChildren puts the bar after every existing child, so it draws on
            // top.
            container.AddChildAt(this, container.NumChildren);
            // With mouse input off, touches on the bar reach the list below.
            mouseEnabled = MouseChildren = false;
            x = container.Width - kScrollBarWidth;

            // The bar starts fully transparent until Repaint or RestartFade sets alpha to 1.
            alpha = 0.0f;
            // The first shape is a 16 × 256 rectangle. The bounds read on the next lines are taken
            // from it.
            GraphicsUtil.DrawRect(graphics, new Vector2(0, 1f), new Vector2(kScrollBarWidth, 256f), new Ixtarex.Engine.Color(0, 0.56f, 0.78f, 0.7f));

            verticalRect = this.GetBounds(this._container);
            horizontalRect = this.GetBounds(this._container);
            x = _container.Width - kScrollBarWidth;

            if (_container is UIScrollingList)
            {
                UIScrollingList sl = (UIScrollingList)_container;

                // A tap on the list's base container calls Repaint, which restarts the fade.
                if (sl.baseContainer != null)
                    sl.baseContainer.addEventListener(TouchEventArgs.TOUCH_TAP, Repaint);

                sl.addEventListener(UIScrollingList.ITEM_COUNT_SET, _ScrollingList_ItemCountSet);
                sl.addEventListener(UIScrollingList.MOVE_COMPLETED, Repaint, this);
                sl.addEventListener(UIScrollingList.MOVE_RATIO, _ScrollingList_MoveOffset);
                sl.addEventListener(UIScrollingList.MOVE_PIXEL, _ScrollingList_MoveOffset);
            }

            // A viewRatio of 1 is above 0, so the graphics are cleared. But 1 is not below 1, so
            // no bar is drawn. The rectangle drawn above is erased, and nothing shows until an
            // update passes a ratio below 1.
            UpdateBars(1f, 0f);
        }

        /// <summary>
        /// For a horizontal list, the bar is turned into a strip along the bottom: its old height
        /// becomes its width, its height becomes kScrollBarWidth, and it sits at the list's bottom
        /// edge with x 0.
        /// </summary>
        public UIScrollBar(UIScrollingList ScrollingList)
            : this((DisplayObjectContainer)ScrollingList)
        {
            if (ScrollingList is UIScrollingList && (ScrollingList as UIScrollingList).isHorizontal == true)
            {
                width = height;
                height = kScrollBarWidth;
                y = ScrollingList.Height - kScrollBarWidth;
                x = 0;
            }
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// With 20 items, 5 visible and current index 4, this passes view 0.25 and position 0.2.
        /// The redraw is forced because 20 ≠ 5.
        /// </summary>
        private void _ScrollingList_ItemCountSet(object sender, EventArgs e)
        {
            int numItems = ((UIScrollingList)(sender)).numItems;
            int visibleItems = ((UIScrollingList)(sender)).getVisibleItemCount();
            int currentItemIndex = ((UIScrollingList)(sender)).currentItemIndex;

            var bForceRedraw = numItems != visibleItems;

            UpdateBars(visibleItems / (float)numItems, currentItemIndex / (float)numItems, bForceRedraw);
        }

        public void Repaint(object s = null)
        {
            // Cancelling first keeps a hide timer from an earlier fade from hiding the bar after
            // this repaint.
            if (cancellationToken != null)
                cancellationToken.Invoke();

            if (this._hideAutomatically == false && _container is UIScrollingList)
            {
                verticalRect = this.GetBounds(this._container);
                horizontalRect = this.GetBounds(this._container);

                // The index-1 test is reached only when index 0 is neither true nor false.
                if (((UIScrollingList)_container).scrollableDirection[0] == true)
                {
                    width = kScrollBarWidth;
                    x = _container.Width - kScrollBarWidth;

                    alpha = 1f;
                    visible = true;
                    return;
                }
                else if (((UIScrollingList)_container).scrollableDirection[0] == false)
                {
                    alpha = 0f;
                    visible = false;
                    return;
                }
                else
                    if (((UIScrollingList)_container).scrollableDirection[1] == true)
                {
                    height = kScrollBarWidth;

                    y = _container.Height - kScrollBarWidth;

                    alpha = 1f;
                    visible = true;
                    return;
                }
                else
                {
                    alpha = 0f;
                    visible = false;
                    return;
                }
            }

            // Reached when auto-hide is on or the container is not a UIScrollingList.
            RestartFade();
        }

        /// <summary>
        /// Unlike the item-count handler, this passes the list's scroll position itself as
        /// positionRatio. The x and y arguments are not read.
        /// </summary>
        private void _ScrollingList_MoveOffset(object sender = null, float x = 0, float y = 0)
        {
            var offsetX = ((UIScrollingList)sender).scrollPositionX;
            var offsetY = ((UIScrollingList)sender).scrollPositionY;
            var viewRatio = ((UIScrollingList)sender).getVisibleItemCount() / (float)((UIScrollingList)sender).numItems;

            if (((UIScrollingList)sender).isHorizontal == true)
                UpdateBars(viewRatio, offsetX, false);
            else
                UpdateBars(viewRatio, offsetY, false);
        }

        void RestartFade()
        {
            // Stops any tween running on this object before a new fade is set up.
            Tween.Cancel(gameObject);
            // The timeout closure captures this local token. A later Repaint invokes the field,
            // which is this same token until RestartFade replaces it, and so cancels this hide.
            var token = cancellationToken = new TweenCancellationToken();

            // The token is replaced even when auto-hide is off, so a hide scheduled earlier stays
            // cancelled.
            if (!_hideAutomatically) return;

            alpha = 1f;
            visible = true;

            System.Diagnostics.Debug.Assert(cancellationToken != null);
            // One second, given in milliseconds.
            Timeout.CreateTimeout(1f * 1000, obj => { if (!token.IsCancelled) Hide(); });
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Only the first three arguments reach UpdateBars.
        /// </summary>
        public void UpdateManually(float viewRatio, float positionRatio, bool redraw = false, bool horizontallyScrollable = false)
        {
            UpdateBars(viewRatio, positionRatio, redraw);
        }

        public void Hide()
        {
            alpha = 0f;
            visible = false;
        }

        private void UpdateBars(float viewRatio, float positionRatio, bool redraw = false)
        {
            // Shortens the bar when it sits below its own height and is taller than 255. For
            // example, height 300 at y 310 becomes 300 − (310 − 256) = 246.
            if (y > height && height > 255.0f)
                height = (height - (y - 256f));

            // A viewRatio of 0 or less without a forced redraw leaves the existing graphics
            // untouched.
            if (viewRatio > 0.0f || redraw)
            {
                Graphics theGraph = graphics;
                theGraph.Clear();

                if (this._hideAutomatically == false && _container is UIScrollingList)
                {
                    verticalRect = this.GetBounds(this._container);
                    horizontalRect = this.GetBounds(this._container);

                    horizontalRect.y = y;

                    // Same three-way test as in Repaint; index 0 set to false hides the bar and
                    // stops here.
                    if (((UIScrollingList)_container).scrollableDirection[0] == true)
                    {
                        width = kScrollBarWidth;
                        horizontalRect.x = verticalRect.x;
                        horizontalRect.width = kScrollBarWidth;
                    }
                    else
                        if (((UIScrollingList)_container).scrollableDirection[0] == false)
                    {
                        alpha = 0f;
                        visible = false;
                        return;
                    }
                    else
                        if (((UIScrollingList)_container).scrollableDirection[1] == true)
                    {
                        // For horizontal scrolling, the bar takes the container's full height and
                        // the outline is moved to kScrollBarWidth.
                        height = this._container.Height;
                        verticalRect.x = kScrollBarWidth;
                        verticalRect.width = kScrollBarWidth;
                        verticalRect.y = 0;
                        horizontalRect.y = y;
                        horizontalRect.height = height;

                    }
                    else
                    {
                        alpha = 0f;
                        visible = false;
                        return;
                    }
                }

                // redraw the vertical scroll bar
                if (viewRatio < 1.0f)
                {
                    // A container that is not a list, or a list scrolling along index 0, gets a
                    // vertical bar. Any other list gets the horizontal one, shown only when taller
                    // than 100.
                    if (!(_container is UIScrollingList) || ((UIScrollingList)_container).scrollableDirection[0] == true)
                    {
                        visible = true;
                        drawVScollBar(theGraph, viewRatio, positionRatio);
                    }
                    else
                    {
                        visible = (height > 100.0f);
                        drawHScollBar(theGraph, viewRatio, positionRatio);
                    }
                }
            }
        }

        /// <summary>
        /// Swaps width and height to lay the bar flat, then draws a fixed outline, an inner
        /// rectangle and a white fill. With width 204 (theWidth 202), viewRatio 0.25 and
        /// positionRatio 0.5, fillY = (int)(198 × 0.5) + 4 = 103 and fillHeight = (int)(198 × 0.25)
        /// − 8 = 41.
        /// </summary>
        private void drawHScollBar(Graphics theGraph, float viewRatio, float positionRatio)
        {
            this.width = this.height;
            this.height = kScrollBarWidth;
            this.x = x - width + height;

            var theWidth = this.width - 2;

            var color = new Ixtarex.Engine.Color(0, 0.56f, 0.78f, 0.7f);

            // The outline and inner rectangles have fixed sizes; only the white fill depends on
            // the ratios.
            GraphicsUtil.DrawRect(theGraph, new Vector2(0, (float)Math.Floor(1f)), new Vector2((float)Math.Floor(kScrollBarWidth), 256f), color, 2);
            GraphicsUtil.DrawRect(theGraph, new Vector2(0, (float)Math.Floor(3f)), new Vector2((float)Math.Floor(14f), 252f), color);

            // figure out y of fill
            var fillY = (int)((theWidth - 2 * 2) * positionRatio) + 4;
            // figure out height of fill
            var fillHeight = (int)((theWidth - 2 * 2) * viewRatio) - 8;
            // make sure we have at least four pixels
            if (fillHeight < 4)
            {
                // A fill shorter than 4 is widened to 4 and moved back by half the shortfall using
                // integer division. For example, 1 becomes 4 with fillY reduced by 1.
                fillY -= (4 - fillHeight) / 2;
                fillHeight = 4;
            }

            var fillWidth = kScrollBarWidth - 4;

            // draw filled rect in scrollbar onto graphics object
            GraphicsUtil.DrawRect(theGraph, new Vector2(1f, fillY), new Vector2(fillWidth, fillHeight), Ixtarex.Engine.Color.White);

            // The width is increased by 1 after drawing.
            width = this.width + 1;
        }

        /// <summary>
        /// Draws the vertical outline from verticalRect, then a thumb sized by viewRatio on a track
        /// of 254 units. The thumb shrinks near either end or when scrolled past it. For viewRatio
        /// 0.25 the base length is 63.5.
        /// </summary>
        private void drawVScollBar(Graphics theGraph, float viewRatio, float positionRatio)
        {
            var theWidth = this.height - 2;
            var borderWidth = 1;
            var color = new Ixtarex.Engine.Color(0, 0.56f, 0.78f, 0.7f);


            // A list scrolling along index 1 returns here after the graphics were already cleared,
            // so the vertical bar draws nothing.
            if (_container is UIScrollingList && ((UIScrollingList)_container).scrollableDirection[1] == true)
                return;

            // The track length is 254 whatever the sprite height.
            theWidth = 256 - 2; // hardcoded track length
            // draw box around entire scroller

            GraphicsUtil.DrawRect(theGraph, verticalRect, color, kScrollBarWidth + 2 * borderWidth, true);

            //make the height we'd like for the visible rectangle
            var visibleWidth = theWidth * viewRatio;
            //if we're out of scrolling range, force the height to look normal (makes mouse if folks don't check the scrolling state update)
            if (positionRatio < 0.0f)
            {
                // Scrolled past the start, the thumb shrinks. Position −0.1 gives 63.5 + 2 × 254 ×
                // (−0.1) = 12.7.
                visibleWidth += 2.0f * theWidth * positionRatio;

            }
            else if (positionRatio > 1.0f)
            {
                // Scrolled past the end, position 1.1 gives 63.5 + (508 − 2) × (−0.1) = 12.9.
                visibleWidth += (2.0f * theWidth - 2.0f * borderWidth) * (1.0f - positionRatio);
            }
            //if we're pulling from the top or bottom, compress it
            else if (positionRatio < viewRatio / 2.0f)
            {
                // Inside the first half-thumb of the track, the length is scaled by twice the
                // position. View 0.25 and position 0.1 give 63.5 × 0.2 = 12.7.
                visibleWidth *= (positionRatio / 0.5f);

            }
            else if (positionRatio > 1.0f - viewRatio / 2.0f)
            {
                // The same compression mirrored at the far end, using the distance left to 1.
                visibleWidth *= ((1.0f - positionRatio) / 0.5f);

            }
            //make the height into something friendly, though
            visibleWidth = (float)Math.Max(2, Math.Min(theWidth - 4, visibleWidth));

            //make the position up, so that the card is bounded between the 2 borders
            var visualPosition = 254 * positionRatio + borderWidth;

            // fix up the visible width to create a box of at least 4 pixels in height (if the theWidth is smaller than four, it lets the box draw outside the scrollbar)

            if (visibleWidth < 4)
            {
                // A thumb clamped to 2 grows to 4 and moves up by 1, keeping it centred on the
                // same spot.
                visualPosition -= (4 - visibleWidth) / 2;
                visibleWidth = 4;
            }

            // The thumb starts one border width inside horizontalRect.x and is kScrollBarWidth
            // wide.
            GraphicsUtil.DrawRect(
                theGraph,
                new Rectangle(horizontalRect.x + borderWidth, visualPosition, kScrollBarWidth, visibleWidth),
                color);

        }

        #endregion

    }

}
