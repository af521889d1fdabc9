using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Game.Rewards;
using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Game.SocialEvents.TemplateReaders
{
	public class TemplateReader
	{
		[System.ObsoleteAttribute]
		public JToken JToken { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TemplateReader(JToken jToken)
		{
			// When given an array, only its first element is used and the rest are ignored.
			if (jToken is JArray jArray)
				JToken = jArray[0];
			else
				JToken = jToken;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Populate(JToken jToken, object obj)
		{
			// PopulateObject overwrites only the members named in the JSON; the others keep their
			// current values.
			var json = jToken.ToString();
			JsonConvert.PopulateObject(json, obj);
			Log.Debug(nameof(Game), $"TEST - {obj}");
		}

		/// <summary>
		/// Fills the target's members whose template attribute has the given parent from that
		/// parent's JSON object: each under its attribute's name, else under the path its fallback
		/// name gives; a member with an empty name reads the whole object. Members the JSON lacks
		/// keep their values.
		/// </summary>
		public static void Read(JToken json, object target, string parentName)
		{
			for (var type = target.GetType(); type != null; type = type.BaseType)
			{
				foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					var attribute = property.GetCustomAttribute<SEMTemplateAttribute>();
					if (attribute == null || attribute.ParentName != parentName)
						continue;
					var token = attribute.Name == "" ? json : json?[attribute.Name] ?? (attribute.FallbackName == null ? null : json?.SelectToken(attribute.FallbackName));
					if (token != null && token.Type != JTokenType.Null)
						property.SetValue(target, ReadValue(token, attribute, property.PropertyType));
				}
			}
		}

		/// <summary>
		/// An append list takes each entry of its object (or array) as one item read by its own
		/// attributes; a single list of rewards takes the first; a text holds its texts by language.
		/// </summary>
		private static object ReadValue(JToken token, SEMTemplateAttribute attribute, Type type)
		{
			switch (attribute.Type)
			{
				case SEMTemplateAttribute.EventTemplateType.AppendList:
					var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(attribute.ListItemType));
					foreach (var entry in token is JObject entries ? entries.PropertyValues() : token.Children())
					{
						var item = Activator.CreateInstance(attribute.ListItemType, true);
						Read(entry, item, null);
						list.Add(item);
					}
					return list;
				case SEMTemplateAttribute.EventTemplateType.MultiList when attribute.ListItemType == typeof(QuantifiedReward):
					return ReadRewards(token);
				case SEMTemplateAttribute.EventTemplateType.SingleList when attribute.ListItemType == typeof(QuantifiedReward):
					return ReadRewards(token)?.FirstOrDefault();
				case SEMTemplateAttribute.EventTemplateType.Text:
					return new MultilingualString(token as JObject);
				default:
					return token.ToObject(type);
			}
		}

		/// <summary>
		/// Rewards given as an object of reward names and amounts: a currency's name gives that
		/// currency, any other name a reward known by its name.
		/// </summary>
		private static List<QuantifiedReward> ReadRewards(JToken token) =>
			(token as JObject)?.Properties().Select(reward => new QuantifiedReward(Enum.TryParse(reward.Name, out Game.DataTables.CurrencyType currency) ? new Game.Components.Currency(currency) : (IReward)Game.DailyLogin.Reward.FromRewardName(reward.Name), (int)reward.Value)).ToList();
	}
}
