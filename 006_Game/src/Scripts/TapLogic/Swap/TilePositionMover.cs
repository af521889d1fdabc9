using System;
using System.Collections;
using Ixtarex.Engine;

namespace Game.Scripts.TapLogic.Swap
{
	/// <summary>
	/// Moves objects onto tiles.
	/// </summary>
	public static class TilePositionMover
	{
		/// <summary>
		/// Moves the object onto the tile's place in <paramref name="time"/> seconds, first along x,
		/// then along y (its z stays), as a coroutine. The callback, when given, runs as the move
		/// starts, or as it ends when <paramref name="callAtEnd"/> is set.
		/// </summary>
		public static IEnumerator ManhattanMoveCoroutine(GameObject gameObject, Tile tile, float time, Action callback, bool callAtEnd)
		{
			if (!callAtEnd)
				callback?.Invoke();

			Vector3 start = gameObject.WorldPosition;
			Vector3 end = tile.GameObject.WorldPosition;
			float dx = Math.Abs(end.x - start.x);
			float dy = Math.Abs(end.y - start.y);
			// The time is shared between the two legs by their lengths.
			float xTime = dx + dy > 0f ? time * dx / (dx + dy) : 0f;
			float elapsed = 0f;
			while (elapsed < time)
			{
				elapsed += (float)Time.DeltaTime.Seconds;
				Vector3 position = start;
				position.x = xTime > 0f ? start.x + (end.x - start.x) * Math.Min(elapsed / xTime, 1f) : end.x;
				position.y = elapsed > xTime && time > xTime ? start.y + (end.y - start.y) * Math.Min((elapsed - xTime) / (time - xTime), 1f) : start.y;
				gameObject.WorldPosition = position;
				yield return null;
			}
			gameObject.WorldPosition = new Vector3(end.x, end.y, start.z);

			if (callAtEnd)
				callback?.Invoke();
		}
	}
}
