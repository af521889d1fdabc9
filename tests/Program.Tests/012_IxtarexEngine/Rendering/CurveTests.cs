using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using Xunit;

namespace Program.Tests.Rendering
{
	/// <summary>
	/// Curves keep their keys in argument order and evaluate between them: straight lines for
	/// linear segments, a spline through the keys for cubic ones, the end keys' values outside; a
	/// material animation track reads its value from its curve.
	/// </summary>
	public class CurveTests
	{
		[Fact]
		public void LinearKeysInterpolateAndClampAtTheEnds()
		{
			// The game's marching shuffle: hold the old spot for the first half, then move.
			var curve = new Curve();
			curve.Add(new CurveKey(4f, 1f), CurveInterpolation.Linear);
			curve.Add(new CurveKey(2f, 0f), CurveInterpolation.Linear);
			curve.Add(new CurveKey(2f, 0.5f), CurveInterpolation.Linear);

			Assert.Equal(new[] { 0f, 0.5f, 1f }, curve.Keys.Select(k => k.Position));
			Assert.Equal(2f, curve.Calculate(0.25f), 4);
			Assert.Equal(3f, curve.Calculate(0.75f), 4);
			Assert.Equal(2f, curve[-1f], 4);
			Assert.Equal(4f, curve[5f], 4);
			Assert.Equal(0f, new Curve()[0.5f]);
		}

		[Fact]
		public void CubicKeysPassThroughEveryKeyAndCurveBetween()
		{
			var curve = new Curve();
			curve.Add(new Vector2(0f, 0f));
			curve.Add(new Vector2(1f, 1f));
			curve.Add(new Vector2(2f, 0f));

			Assert.Equal(1f, curve[1f], 4);
			Assert.Equal(0f, curve[2f], 4);
			// Between a rise and a fall the spline runs above the straight line.
			Assert.True(curve[0.5f] > 0.5f);
		}

		[Fact]
		public void KeyEventsComeBeforeChangedAndReplacedKeysMoveIntoPlace()
		{
			var curve = new Curve();
			var seen = new List<string>();
			curve.KeyAdded += (sender, e) => seen.Add("added " + e.Item.Value);
			curve.KeyChanged += (sender, e) => seen.Add("changed " + e.OldValue.Value + ">" + e.NewValue.Value);
			curve.Changed += (sender, e) => seen.Add("curve");

			var first = new CurveKey(1f, 0f);
			curve.Add(first, CurveInterpolation.Linear);
			curve.Add(new CurveKey(2f, 1f), CurveInterpolation.Linear);
			curve.SetKey(first, new CurveKey(3f, 2f) { Interpolation = CurveInterpolation.Linear });

			Assert.Equal(new[] { "added 1", "curve", "added 2", "curve", "changed 1>3", "curve" }, seen);
			Assert.Equal(new[] { 1f, 2f }, curve.Keys.Select(k => k.Position));
			Assert.Throws<ArgumentException>(() => curve.SetKey(first, new CurveKey()));
		}

		[Fact]
		public void MaterialAnimationTrackFollowsItsCurveAndLoopsAfterTheLastKey()
		{
			var curve = new Curve();
			curve.Add(new CurveKey(0f, 0f), CurveInterpolation.Linear);
			curve.Add(new CurveKey(10f, 2f), CurveInterpolation.Linear);
			var track = new MaterialAnimationTrack { Curve = curve };

			track.UpdateLastValue(Time.FromSeconds(1));
			Assert.Equal(5f, track.LastValue, 4);
			track.UpdateLastValue(Time.FromSeconds(3));
			Assert.Equal(10f, track.LastValue, 4);

			track.Loop = true;
			track.UpdateLastValue(Time.FromSeconds(3));
			Assert.Equal(5f, track.LastValue, 4);
		}
	}
}
