using System;
using System.Linq;
using Game.Boosters;

namespace Game.Components
{
	/// <summary>
	/// The booster offer shown over a booster button.
	/// </summary>
	public static class BoosterButtonOverlay
	{
		/// <summary>
		/// One of the boosters the ids name, each as likely; null when none of them names a booster.
		/// </summary>
		public static Booster GetRandomBooster(string[] ids)
		{
			Booster[] boosters = typeof(Booster).Assembly.GetTypes()
				.Where(type => type.IsSubclassOf(typeof(Booster)) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
				.Select(type => (Booster)Activator.CreateInstance(type))
				.Where(booster => ids.Contains(booster.Id))
				.ToArray();
			return boosters.Length == 0 ? null : boosters[System.Random.Shared.Next(boosters.Length)];
		}
	}
}
