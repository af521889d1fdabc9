using Ixtarex.Templates;

namespace Ixtarex.Engine.Templates
{
	/// <summary>
	/// Builds a game object from its template: the "Components" entries become components owned by
	/// the object from their constructors on, the "Children" entries child objects; every other
	/// entry is set as on any object.
	/// </summary>
	internal class GameObjectConverter : DefaultConverter
	{
		public GameObjectConverter() : base(typeof(GameObject))
		{
		}

		public override void SetNodeValue(object instance, TName name, object value, TemplateContext context)
		{
			var gameObject = (GameObject)instance;
			var nodes = value as TArray;
			if (nodes != null && name.Name == nameof(GameObject.Components))
			{
				var owners = Component.ConstructorOwnerStack.Value;
				owners.Push(gameObject);
				try
				{
					foreach (var node in nodes)
					{
						var component = node.ConvertToNodeType(context, typeof(Component)) as Component;
						if (component != null)
							gameObject.AddComponent(component);
					}
				}
				finally
				{
					owners.Pop();
				}
				return;
			}
			if (nodes != null && name.Name == nameof(GameObject.Children))
			{
				foreach (var node in nodes)
				{
					var child = node.ConvertToNodeType(context, typeof(GameObject)) as GameObject;
					if (child != null)
						gameObject.AddChild(child);
				}
				return;
			}
			base.SetNodeValue(instance, name, value, context);
		}
	}
}
