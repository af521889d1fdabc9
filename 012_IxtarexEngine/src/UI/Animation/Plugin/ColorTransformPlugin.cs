/*
 * Plugin for the colorTransform key. SetFromTo turns the given start and end specifications into
 * ColorTransform objects, and SetValue writes an interpolated value to the target's colorTransform
 * property. A start may be a ColorTransform, an int or double color, or a dictionary of named
 * settings; an end may be a number or a dictionary. For dictionary keys the start side reads the
 * target's current values and, for the color keys, writes the end color to the target at once. The
 * end side fills a new transform and writes keys it does not know straight to the target.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.UI.Flash.Geom;
using static Ixtarex.Util.NumberUtils;
using static System.Math;

namespace Ixtarex.Engine.UI.Animation.Plugin
{
	public class ColorTransformPlugin : TweenPlugin
	{
		/// <summary>
		/// These names go through Enum.GetName to become the setting names given to the transform's
		/// Set; for example, Properties.TintAmount becomes "TintAmount".
		/// </summary>
		public enum Properties
		{
			Color32,
			Color,
			Tint,
			TintAmount,
			Brightness,
			Exposure
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ColorTransformPlugin() : base()
		{
			// Tween to-values must use this key for Tween.SetFromTo to hand the entry to this
			// plugin once it is activated.
			propertyName = "colorTransform";
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Activate()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetFromTo(object target, Tween tween, object specifiedFrom, object specifiedTo, out object from, out object to)
		{
			// The start transform begins as a new ColorTransform, which the dictionary branch then
			// fills in place.
			from = new ColorTransform();

			int startValue;

			object fromTransform = (object)specifiedFrom;

			if(fromTransform is ColorTransform)
			{
				from = fromTransform;
			}
			else if(fromTransform is int)
			{
				ColorTransform colorTransform = new ColorTransform();
				colorTransform.color = GetColor((int)fromTransform);
				from = colorTransform;
			}
			else if (fromTransform is double)
			{
				ColorTransform colorTransform = new ColorTransform();
				// The cast truncates toward zero, so 255.9 becomes the color 255.
				colorTransform.color = GetColor((int)(double)fromTransform);
				from = colorTransform;
			}
			else
			{
				// Reached when specifiedFrom is neither a ColorTransform nor a number; it is then
				// cast to a dictionary of setting names and values.
				foreach(KeyValuePair<string, object> valueObject in (Dictionary<string, object>)specifiedFrom)
				{
					object startFrom;


					if (valueObject.Key.Equals("color32"))
					{
						startFrom = target.Get(valueObject.Key);

						// 16777215 is swapped for 16777214 before comparison; every color key
						// makes the same swap on both the start and the end side.
						if ((int)startFrom == 16777215)
						{
							startFrom = 16777214;
						}

						object startTo = valueObject.Value;

						if ((int)startTo == 16777215)
						{
							startTo = 16777214;
						}

						// Equal start and end colors leave the start transform's color as it was.
						if ((int)startFrom != (int)startTo)
						{
							(from as ColorTransform).color = GetColor((int)startFrom);
						}

						startFrom = (int)startTo;
						// The target's color32 takes the end color here at setup, before any
						// update runs, while the start transform keeps the previous color.
						target.Set(valueObject.Key, startFrom);
					}
					else if(valueObject.Key.Equals("color"))
					{
						// The start color is read from color32 even for the color key, while the
						// end value is written back under color.
						startFrom = target.Get("color32");

						if ((int)startFrom == 16777215)
						{
							startFrom = 16777214;
						}

						object startTo = valueObject.Value;

						if ((int)startTo == 16777215)
						{
							startTo = 16777214;
						}

						if ((int)startFrom != (int)startTo)
						{
							(from as ColorTransform).color = GetColor((int)startFrom);
						}

						startFrom = (int)startTo;
						target.Set(valueObject.Key, startFrom);
					}
					else if(valueObject.Key.Equals("tint"))
					{
						startFrom = target.Get("color32");

						if ((int)startFrom == 16777215)
						{
							startFrom = 16777214;
						}

						object startTo = valueObject.Value;
						//tintAmount has already beed copied so we need
						//the value defined in tintAmount.
						object tintAmountFromSpecifiedTo;
						// Looks up tintAmount among the end settings; when present it is written
						// to the target after the new color.
						bool hasTintAmount = ((Dictionary<string, object>)specifiedTo).TryGetValue("tintAmount", out tintAmountFromSpecifiedTo);
						if((int)startTo == 16777215)
						{
							startTo = 16777214;
						}

						(from as ColorTransform).color = GetColor((int)startFrom);
						(from as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.TintAmount), 0.0);

						// The start transform carries the current color at tint amount 0, and the
						// target itself now takes the end color.
						startFrom = (int)startTo;
						target.Set("color32", startFrom);
						if (hasTintAmount)
						{
							target.Set("tintAmount", tintAmountFromSpecifiedTo);
						}


					}
					else if (valueObject.Key.Equals("tintAmount"))
					{
						// A tintAmount key alone starts from the target's current color at amount
						// 0.
						startFrom = target.Get("color32");

						if ((int)startFrom == 16777215)
						{
							startFrom = 16777214;
						}

						(from as ColorTransform).color = GetColor((int)startFrom);
						(from as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.TintAmount), 0.0);
					}
					else if(valueObject.Key.Equals("brightness"))
					{
						(from as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.Brightness), (double)target.Get("brightness"));
					}
					else if(valueObject.Key.Equals("exposure"))
					{
						(from as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.Exposure), (double)target.Get("exposure"));
					}
					else
					{
						// Any other key is read from the target, cast to int and copied into the
						// start transform under the same name; a value that is not a boxed int
						// makes the cast throw InvalidCastException.
						startValue = (int)target.Get(valueObject.Key);
						(from as ColorTransform).Set(valueObject.Key, startValue);
					}
				}
			}

			// The end side checks only for an int or a double; anything else is cast to a
			// dictionary.
			object toTransform = (object)specifiedTo;
			if(toTransform is int)
			{
				ColorTransform colorTransform = new ColorTransform();
				colorTransform.color = GetColor((int)toTransform);
				to = colorTransform;
			}
			else if(toTransform is double)
			{
				ColorTransform colorTransform = new ColorTransform();
				colorTransform.color = GetColor((int)(double)toTransform);
				to = colorTransform;
			}
			else
			{
				// The end transform starts new, so settings not named in the dictionary keep what
				// a new ColorTransform holds.
				to = new ColorTransform();

				foreach(KeyValuePair<string, object> valueObject in (Dictionary<string, object>)specifiedTo)
				{
					object endTo;

					if (valueObject.Key.Equals("color32"))
					{
						endTo = valueObject.Value;

						if ((int)endTo == 16777215)
						{
							endTo = 16777214;
						}

						(to as ColorTransform).color = GetColor((int)endTo);
					}
					else if (valueObject.Key.Equals("color"))
					{
						endTo = valueObject.Value;

						if ((int)endTo == 16777215)
						{
							endTo = 16777214;
						}

						(to as ColorTransform).color = GetColor((int)endTo);
					}
					else if (valueObject.Key.Equals("tint"))
					{
						endTo = valueObject.Value;

						if ((int)endTo == 16777215)
						{
							endTo = 16777214;
						}

						(to as ColorTransform).color = GetColor((int)endTo);
					}	
					else if (valueObject.Key.Equals("tintAmount"))
					{
						(to as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.TintAmount), valueObject.Value);
					}
					else if (valueObject.Key.Equals("brightness"))
					{
						(to as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.Brightness), valueObject.Value);
					}
					else if (valueObject.Key.Equals("exposure"))
					{
						(to as ColorTransform).Set(Enum.GetName(typeof(Properties), Properties.Exposure), valueObject.Value);
					}
					else if(valueObject.Key.Equals("RedOffset"))
					{
						(to as ColorTransform).RedOffset = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("GreenOffset"))
					{
						(to as ColorTransform).GreenOffset = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("BlueOffset"))
					{
						(to as ColorTransform).BlueOffset = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("AlphaOffset"))
					{
						(to as ColorTransform).AlphaOffset = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("RedMultiplier"))
					{
						(to as ColorTransform).RedMultiplier = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("GreenMultiplier"))
					{
						(to as ColorTransform).GreenMultiplier = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("BlueMultiplier"))
					{
						(to as ColorTransform).BlueMultiplier = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("AlphaMultiplier"))
					{
						(to as ColorTransform).AlphaMultiplier = LimitToRange0255((int)valueObject.Value);
					}
					else if(valueObject.Key.Equals("HashCode"))
					{

					}
					else
					{
						// Keys not listed above are not tweened: their values are written to the
						// target at setup through Set, which converts them to the property's type.
						// A HashCode key is skipped.
						target.Set(valueObject.Key, valueObject.Value);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetValue(object target, Tween tween, object from, object to, double ratio, double linearRatio)
		{
			// Passes the start, the end and the eased ratio to Interpolator.Interpolate and writes
			// its result to the target's colorTransform property; linearRatio is not used.
			object value = Interpolators.Interpolator.Interpolate(from, to, ratio);


			target.Set("colorTransform", value);
		}
	}
}
