using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Animation.Easing;

namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A Textfield whose glyphs are tweened from beginObj to endObj, each glyph taking
	/// animationLength frames and starting delayBetweenAnimationsStart frames after the previous
	/// one.
	/// </summary>
	public class TextAnimated : Textfield
	{
		/// <summary>
		/// Provides a method descriptor for the tweening function used to interpolate frames
		/// </summary>
		public delegate double TweeningFunctionDelegate(double t, double b, double c, double d);

		/// <summary>
		/// Allows each letter to be animated individually
		/// </summary>
		public enum SplitType
		{
			/// <summary>
			/// Only per-letter splitting exists.
			/// </summary>
			Letter
		}

		/// <summary>
		/// Allows users to set the tweening function used.  Default is Sine.EaseInOut.
		/// By changing this value you can customize the apearence of the animation.
		/// </summary>
		public TweeningFunctionDelegate TweeningFunction;

		/// <summary>
		/// Provides a method descriptor for the <see cref="Complete">complete</see> event.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		public delegate void CompleteDelegate(object sender);

		/// <summary>
		/// This event is dispatched when all letters are done animating.
		/// </summary>
		public event CompleteDelegate Complete;

		/// <summary>
		/// Amount of time between animating each letter
		/// </summary>
		protected int delayBetweenAnimationsStart;

		/// <summary>
		/// Amount of time each letter takes to animate
		/// </summary>
		protected int animationLength;

		/// <summary>
		/// Tells us if we are on the first update.
		/// </summary>
		private int currentUpdate;

		/// <summary>
		/// Represents the GlyphTransform a letter should start as.
		/// </summary>
		protected GlyphTransform beginObj;

		/// <summary>
		/// Represents the GlyphTransform a letter should end as.
		/// </summary>
		protected GlyphTransform endObj;

		/// <summary>
		/// An array of objects that will be animated from beginObj to endObj
		/// </summary>
		protected GlyphTransform[] tweenedObjects;

		/// <summary>
		/// Initializes an instance of the <see cref="TextAnimated"/> class.
		/// </summary>
		public TextAnimated()
		{
			//defaults to ease in/out sine easing
			TweeningFunction = Sine.EaseInOut;

			//set the default anti spill to cleartype
			Textfield.DefaultAntiSpill = AntiSpillType.VectorClearType;
		}

		///<summary>
		///Removes all listeners
		///Removes all movieclips
		///</summary>
		public override void Dispose()
		{
			base.Dispose();
		}

		/// <summary>
		/// Sets up the animation for the distribution of letters
		/// </summary>
		/// <param name="begin">	GlyphTransform object representing the starting position/styles of the textfield
		/// <para>					Setting properties that shouldn't be changed may cause unintended results.
		/// </para>
		///
		/// </param>
		/// <param name="end">	GlyphTransform object representing the ending position/styles of the textfield
		/// <para>					Setting properties that shouldn't be changed may cause unintended results.
		/// </para>
		///
		/// </param>
		/// <param name="length">	length of time each letter should take when animating
		/// <para>					This argument is measured in frames
		/// </para>
		///
		/// </param>
		/// <param name="delay">	amount of time to delay between animating the beginning of each letter
		/// <para>					This argument is measured in frames
		/// </para>
		///
		/// </param>
		public void SetAnimation(GlyphTransform begin, GlyphTransform end, int length, int delay)
		{
			//if we currently have a tweening object remove it
			GlyphTransform tempObj;

			// Running tweens are stopped, but nothing restarts. The new settings take effect on
			// the next StartAnimating.
			if (tweenedObjects != null)
			{
				for (int counter = 0; counter < tweenedObjects.Length; ++counter)
				{
					tempObj = tweenedObjects[counter];
					Tween.RemoveTweens(tempObj);
				}
			}

			//store begin and end transforms
			beginObj = begin;
			endObj = end;

			//store length and delay
			animationLength = length;
			// Both values are in frames.
			delayBetweenAnimationsStart = delay;
		}

		/// <summary>
		/// Begins animating the letters.
		/// If an animation is already in progress, it is terminated
		/// before the new one begins.
		/// </summary>
		public void StartAnimating()
		{
			//if we currently have a tweening object remove it
			GlyphTransform tempObj;

			if (tweenedObjects != null)
			{
				for (int counter = 0; counter < tweenedObjects.Length; ++counter)
				{
					tempObj = tweenedObjects[counter];
					Tween.RemoveTweens(tempObj);
				}
			}

			// Resets the update counter before the tween targets are rebuilt.
			currentUpdate = 0;
			SetTweenedObjects();
		}

		/// <summary>
		/// Hard sets the textfield to the end position
		/// If animation is in progress the animation is terminated
		/// </summary>
		public void GoToEnd()
		{
			//if we currently have a tweening object remove it
			GlyphTransform tempObj;

			// If no animation was ever set up, this does nothing and the field keeps its current
			// look.
			if (tweenedObjects != null)
			{
				for (int counter = 0; counter < tweenedObjects.Length; ++counter)
				{
					tempObj = tweenedObjects[counter];
					Tween.RemoveTweens(tempObj);
					//go to the end of the animation
					tempObj.copyFromObj(endObj);
					tempObj.commit();
				}
			}
		}

		/// <summary>
		/// animates the next letter
		/// </summary>
		private void AnimateGlyphHandler(object sender, EventArgs e)
		{
			// The sender must be a GlyphTransformTarget; any other sender throws
			// InvalidCastException.
			GlyphTransformTarget currTarget = (GlyphTransformTarget)sender;

			int currTargetIndex = currTarget.NextIndex;
			int numIndices = tweenedObjects.Length;

			// Complete fires only once NextIndex has passed the last tweened object. The listener
			// is then removed from that object so Complete is not raised again.
			if (currTargetIndex >= numIndices)
			{
				//remove listener
				tweenedObjects[numIndices - 1].removeEventListener(GlyphTransformTarget.COMPLETE, AnimateGlyphHandler);

				//call complete function
				if (Complete != null) Complete(this);
			}
		}

		/// <summary>
		/// allows us to track changes
		/// </summary>
		private void TextAnimated_TextChanged(object sender, EventArgs args)
		{
		}

		/// <summary>
		/// This is the function that actually 'splits' the text fields to
		/// create the tween targets
		/// </summary>
		private void SetTweenedObjects()
		{
			// The end styling is applied to the field first. The tweened glyphs then start from
			// the beginObj values.
			endObj.apply(this);
			GlyphTransform tempArr;

			tempArr = new GlyphTransform();
			tempArr.AlignBounds = true;
			tweenedObjects = new GlyphTransform[] { tempArr };

			//any interpolated properties MUST be set in begin & end GlyphTransforms
			beginObj.changeAll(tempArr, tempArr);

			// gto pairs the tweened transform with endObj as its target, starting at glyph index
			// 0.
			GlyphTransformTarget gto = new GlyphTransformTarget(tempArr, endObj);
			gto.NextIndex = 0;

			// The per-letter delay is passed to Tween.To as a float start delay.
			double delay = delayBetweenAnimationsStart;
			Tween.To(
				tempArr,
				animationLength,
				new MapObject
				{
					{ "", gto}
				},
				null,
				TweeningFunction,
				(float)delay,
				true,
				true,
				false,
				null,
				null);
		}
	}
}
