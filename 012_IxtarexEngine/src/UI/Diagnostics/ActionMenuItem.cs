/*
 * Lets a diagnostic menu run a method through reflection, with each argument picked from its own
 * list. Index i of parameters, parameterValues and parameterLabels describes the method's i-th
 * parameter. Each list view carries that i in its DebugMenuData.param, so an index change writes
 * the chosen value into parameters[i] and the item callback draws the matching label. A tap
 * invokes the method with the current parameters. Removing the container from the stage resets
 * them through DefaultParams.
 */
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtarex.Engine.UI.Diagnostics
{
	public partial class ActionMenuItem : MenuItem
	{
		#region Members
		private MethodInfo methodInfo;
		private DebugMethodParamAttribute[] parameterAttributes;
		private Array[] parameterLabels;
		/// <summary>
		/// Candidate values for each parameter, in the same order as its labels; a null entry
		/// leaves that parameter at its type default.
		/// </summary>
		private Array[] parameterValues;
		private object[] parameters;
		#endregion

		#region Internal methods

		private void DefaultParams()
		{
			for (int i = 0; i < parameters.Length; i++)
			{
				Type parameterType = methodInfo.GetParameters()[i].ParameterType;
				// Takes the first candidate value. Without a list, a string becomes empty and any
				// other type comes from Activator.CreateInstance, so an int parameter starts at 0.
				parameters[i] = parameterValues[i]?.GetValue(0) ?? (parameterType == typeof(string) ? string.Empty : Activator.CreateInstance(parameterType));
			}
		}

		private DebugMenuData.DataChangedDelegate dataChangedDelegate;

		#endregion

		#region Event Handlers

		private void ListView_IndexChanged(object sender, ListViewIndexEventArgs e)
		{
			ListDisplayObject container = sender as ListDisplayObject;

			int param = ((DebugMenuData)container.ListData).param;
			parameters[param] = parameterValues[param].GetValue(e.Index);
		}

		private void ListView_ItemData(object sender, ListViewItemEventArgs e)
		{
			e.Success = true;
			FontArchiveList fontArchiveList = Ixtarex.Engine.UI.Flash.Display.DisplayObject.Global.FontArchive;
			// get the item we need to configure
			ListDisplayObject listView = sender as ListDisplayObject;
			ListDisplayObject displayItem = e.DisplayItem;

			int index = ((DebugMenuData)listView.ListData).param;

			TextFormat textFormat = new TextFormat(fontArchiveList.GetFont(e.Data.font) as BitmapFontArchive, e.Data.height, Color32.White);
			TextToken textToken = new TextToken(textFormat, parameterLabels[index].GetValue(e.ItemIndex).ToString());

			displayItem.TextField = textToken.Generate(0, listView.width, listView.subdivisions, 0);
			displayItem.visible = true;
		}

		private void ItemDistance(DisplayObject displayItem, float distance)
		{
			// A distance of 8.5 maps to 0 and full alpha, while 0.5 or 16.5 map to 1 and alpha 0;
			// distances further out give alpha below zero.
			distance = System.Math.Abs(distance - 8.5f) / 8.0f;
			color32float color = (color32float)Color32.Lerp(new Color32(0xFF, 0xFF, 0xFF, 0xAF), Color32.White, 1 - MathUtils.TransformRange(0.0f, 1.0f, 0.0f, 1.0f, distance, MapTo.Sinus));
			(displayItem as Textfield).SetTextFormat(textFormat: (displayItem as Textfield).GetTextFormat(0, (displayItem as Textfield).Length, color));
			displayItem.alpha = 1 - distance;
			displayItem.visible = true;
		}
		#endregion

		private void Container_TouchTap(object sender, TouchEventArgs touchEvent)
		{
			List<object> paramList = new List<object>();
			foreach (object p in parameters)
			{
				paramList.Add(p);
			}
			try
			{
				// A static method is called with no target. An instance method gets a fresh object
				// of its declaring type on every tap, so no instance state carries over between
				// calls.
				methodInfo.Invoke(methodInfo.IsStatic ? null : Activator.CreateInstance(methodInfo.DeclaringType), paramList.ToArray());
			}
			catch (Exception e)
			{
				// Any failure, including an exception thrown inside the invoked method, surfaces
				// as this exception with the original kept as the inner exception.
				throw new Exception("Function does not exist or has not yet been instantiated.", e);
			}
		}

		private void Container_RemovedFromStage(object sender, EventArgs e)
		{
			// The next time the item is shown, each parameter starts again from the first value of
			// its list.
			DefaultParams();
        }
	}
}
