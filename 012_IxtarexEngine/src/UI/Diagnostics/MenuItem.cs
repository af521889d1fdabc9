/*
 * Base of the diagnostic menu entries. The label is the reflected member's name, and the UID joins
 * the declaring type's name with that label, so member Reset on type Player gives "Player/Reset".
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;

using System.Reflection;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public abstract class MenuItem
	{
		public string UID { get; private set; }
		public string Label { get; private set; }
		public string Category { get; internal set; }

		#region Public methods
		/// <summary>
		/// Each subclass builds the control it is shown with.
		/// </summary>
		public abstract Control CreateControl();
        public MenuItem(MemberInfo memberInfo, string category)
        {
            Label = memberInfo.Name;
            UID = memberInfo.DeclaringType.Name + '/' + Label;
            Category = category;
		}

        /// <summary>
        /// Call this to initialize this item with a value
        /// </summary>
        public virtual void Load(object value)
        { }
		#endregion

	}
}
