using System;
using System.ComponentModel;
using System.Xml.Linq;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Layout;
using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Controls
{
	public partial class Textended
	{
		/// <summary>
		/// When setting a default style sheet, this one 
		/// will be applied to every new instance of textended.
		/// </summary>
		public static StyleSheet DefaultStyleSheet
		{
			// ApplyStyle reads this static sheet at call time, so a new default affects every
			// instance the next time its style is applied.
			set
			{
				Textended.stylesheet = value;
			}
		}

		/// <summary>
		/// When setting the default anti spill, this one 
		/// will be applied to every new instance of textended.
		/// </summary>
		public static AntiSpillType DefaultAntiSpill
		{
			set
			{
				// Read only in the constructor, so existing instances keep their current
				// AntiSpill.
				Textended.antiSpill = value;
			}
		}
	}

	[UIControl("TextField(Advanced)", false)]
	public partial class Textended : Textfield, ILocalized, IValueProvider, IValueProvider<string>, ILayoutable
	{
		/// <summary>
		/// Default anti spill to cleartype
		/// </summary>
		static AntiSpillType antiSpill = AntiSpillType.BitmapCleartype;

		/// <summary>
		/// Sent with every ValueChange. The Text setter and SetInitValue overwrite it.
		/// </summary>
		private string valueID = "";

		private AnchorReference anchorReference;
		private HorizontalAnchor hAnchor;
		private VerticalAnchor vAnchor;
		private float hPadding;
		private float vPadding;
		private Borders padding;
		private Rectangle anchorBounds;
		private bool canDispatchLayoutEvents;
		private bool anchorsReady;
		private string stringID;
		private string cssClass;
		/// <summary>
		/// When true, layout sets Width and Height as well as position.
		/// </summary>
		private bool synchroniseAnchore = true;

		#region Value/Layout change support

		public event ValueChangeDelegate ValueChange;

		/// <summary>
		/// Identifier sent along with value change events.
		/// </summary>
		public string ValueID { set { valueID = value; } }

		public event LayoutBeginDelegate LayoutBegin;

		public event LayoutEndDelegate LayoutEnd;

		protected virtual object ControlValue
		{
			set
			{
			}
		}


		object IValueProvider.Value
		{
			set
			{
				//This is not used on layout value change.
			}
		}

		#endregion

		#region Layout properties

		/// <summary>
		/// Use anchor reference to determine parent used for layout positionning
		/// </summary>
		[Category("Anchor")]
		public AnchorReference AnchorReference
		{
			set
			{
                anchorReference = value;
				// Re-applies both anchors against the new reference, then lays out again.
				Anchor(hAnchor, hPadding);
				Anchor(vAnchor, vPadding);

				UpdateLayout();
			}
		}

		/// <summary>
		/// Determines whether the control is horizontally anchored
		/// to the left or right edge of the screen (or the anchor bounds).
		/// </summary> 
		[Category("Anchor")]
		public HorizontalAnchor HAnchor
		{
			set
			{
				// Keeps the current horizontal padding.
				Anchor(value, hPadding);
			}
		}

		/// <summary>
		/// Determines whether the control is vertically anchored
		/// to the top or bottom edge of the screen (or the anchor bounds).
		/// </summary> 
		[Category("Anchor")]
		public VerticalAnchor VAnchor
		{
			set
			{
				Anchor(value, vPadding);
			}
		}

		/// <summary>
		/// Use with hanchor or vanchor property to determine spacing between screen edge and anchored control
		/// </summary>
		[Category("Anchor")]
		[Obsolete("Use Padding")]
		[System.ComponentModel.Browsable(false)]
		public float HPadding
		{
			set
			{
				Anchor(hAnchor, value);
			}
		}

		/// <summary>
		/// Use with vanchor property to determine spacing between screen edge and anchored control
		/// </summary>
		[Category("Anchor")]
		[System.ComponentModel.Browsable(false)]
		[Obsolete("Use Padding")]
		public float VPadding
		{
			set
			{
				Anchor(vAnchor, value);
			}
		}

		/// <summary>
		/// Use with vanchor property to determine spacing between screen edge and anchored control
		/// </summary>
		[Category("Anchor")]
		public Borders Padding
		{
			set
			{
				// The border set is stored for UpdateLayout. Each Anchor call replaces that axis's
				// single padding, so vPadding ends as bottom and hPadding as left.
				padding = value;
				Anchor(vAnchor, value.Top);
				Anchor(vAnchor, value.Bottom);
				Anchor(hAnchor, value.Right);
				Anchor(hAnchor, value.Left);
			}
		}

		/// <summary>
		/// Use this property to set up the anchor bounds <see cref="Rectangle"/> programmatically.
		/// </summary>
		[Category("Anchor")]
		public Rectangle AnchorBounds
		{
			set
			{
				// Explicit bounds turn off size sync. Set SyncAnchorBoundsWithTextBounds
				// afterwards to turn it back on.
				synchroniseAnchore = false;
				// These bounds are used only when AnchorReference is Custom.
				anchorBounds = value;
				UpdateLayout();
			}
		}

		/// <summary>
		/// Read-only Rectangle representing the calculated TextField bounds
		/// regardless of its position on screen
		/// </summary>
		public Rectangle TextBounds
		{
			get
			{
				// Falls back to Bounds when either measured text dimension is zero, such as for
				// empty text.
				if (textWidth > 0 && textHeight > 0)
					return new Rectangle(X, Y, textWidth, textHeight);

				return Bounds;
			}
		}

		/// <summary>
		/// Determines whether the object is affected by layout operations
		/// </summary>
		protected bool CanDispatchLayoutEvents { set { canDispatchLayoutEvents = value; } }

		/// <summary>
		/// Flag indicating no vanchor/ hanchor behaviour def or post prcessing
		/// </summary>
		protected bool IsLayoutSuspended { get; private set; }

		/// <summary>
		/// Set whether to synchronize anchor bounds with textfield bounds when changing text or text format (default to true)
		/// </summary>
		public bool SyncAnchorBoundsWithTextBounds
		{
			set
			{
				synchroniseAnchore = value;
				UpdateLayout();
			}
		}

		#endregion Layout properties

		#region CssClass property

		//STYLESHEET
		static StyleSheet stylesheet;

		public string CssClass
		{
			set
			{
				cssClass = value;
				ApplyStyle();
			}
		}

		#endregion

		#region Text, HtmlText properties (both with localization support)

		public override string Text
		{
			set
			{
				base.Text = value;
				// The value identifier follows the displayed text.
				valueID = value;
				ApplyStyle();
			}
		}

		public string HtmlText
		{
			set
			{
				this.htmlText = true;
				base.Text = value;
				ApplyStyle();
			}
		}

		/// <summary>
		/// String id is used for referencing the textfield in a regular string file
		/// </summary>
		public string StringID
		{
			set
			{
				stringID = value;
				ApplyStyle();
			}
		}

		#endregion Text, HtmlText properties (with localization support)

		//When you're Not using the new class Strings, by the old XML system
		[Browsable(false)]
		public string Value
		{
			set
			{
				// Unlike Text, this leaves valueID unchanged.
				base.Text = value;
				ApplyStyle();
			}
		}

		#region constructors

		public Textended():
            base()
        {
			//stylesheet is null
			if (null == Textended.stylesheet)
				Textended.stylesheet = new StyleSheet();

			AntiSpill = Textended.antiSpill;

			ApplyStyle();

			AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }
		#endregion

		private void ApplyStyle()
		{
			// If the class is not in the sheet, the current formatting is left as is.
			if (stylesheet.Contains(cssClass))
			{
				StyleSheetItem style = stylesheet.GetStyle(cssClass);
				setStyle(style);
			}
		}

		private void AddedToStageHandler(object sender, EventArgs e)
		{
			scaleX = Stage.ScaleX;
			scaleY = Stage.ScaleY;

			// Resize relayout is listened for only while the field is on stage.
			LayoutManager.OnNeedUpdateLayout += OnNeedUpdateLayout;
		}

		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
			LayoutManager.OnNeedUpdateLayout -= OnNeedUpdateLayout;
		}

		private void OnNeedUpdateLayout(object sender, EventArgs e)
		{
			// Layout events are suppressed during a resize relayout. The flag is set to true
			// afterwards whatever its earlier value.
			CanDispatchLayoutEvents = false;
			UpdateLayout();
			CanDispatchLayoutEvents = true;
		}

		#region Localized events and methods

		protected virtual void LanguageChangedHandler(Culture? from, Culture to)
		{
			RefreshText();
		}

		#endregion

		/// <summary>
		/// Dispatches change events that permit live updating of the control
		/// based upon change notifications
		/// </summary>
		/// <typeparam name="T">Type of value to be checked and sent with change notifications</typeparam>
		/// <param name="previousValue">The former parameter before a change took place.</param>
		/// <param name="newValue">The new and current parameter that raised a change event.</param>
		/// <param name="force">Dispatch the event even if the value did not change</param>
		protected void TriggerChange<T>(T previousValue, T newValue, bool force = false)
		{
			// object.Equals also handles nulls. force sends the event even when the values are
			// equal.
			if (force || !object.Equals(previousValue, newValue))
			{
				ValueChangeEventArgs<T> args = new ValueChangeEventArgs<T>();
				args.ValueID = valueID;
				args.PreviousValue = previousValue;
				args.Value = newValue;

				if (ValueChange != null)
					ValueChange(this, args);
			}
		}

		/// <summary>
		/// Anchors the textfield horizontally
		/// </summary>
		/// <param name="anchor">horizontal anchor position</param>
		/// <param name="padding">spacing between the anchor edge and the textfield</param>
		public void Anchor(Ixtarex.Engine.UI.Layout.HorizontalAnchor anchor, float padding = 0)
		{
			hAnchor = anchor;
			hPadding = padding;

			UpdateLayout();
		}

		/// <summary>
		/// Anchors the textfield vertically
		/// </summary>
		/// <param name="anchor">vertical anchor position</param>
		/// <param name="padding">spacing between the anchor edge and the textfield</param>
		public void Anchor(Ixtarex.Engine.UI.Layout.VerticalAnchor anchor, float padding = 0)
		{
			vAnchor = anchor;
			vPadding = padding;

			UpdateLayout();
		}

		/// <summary>
		/// Anchors the textfield to a point on the rectangle
		/// </summary>
		/// <param name="vAnchor">Further defines the anchor location; alignment dead center, bottom, or top for vertical
		/// Alignment left, right, or dead center for horizontal
		/// </param>
		public void SetAnchors(VerticalAnchor vAnchor = VerticalAnchor.None, float vPadding = 0, HorizontalAnchor hAnchor = HorizontalAnchor.None, float hPadding = 0)
		{
			// Suspends layout so the two Anchor calls do not each lay out. ResumeLayout then lays
			// out once.
			anchorsReady = false;
			SuspendLayout();
			Anchor(hAnchor, hPadding);
			Anchor(vAnchor, vPadding);

			anchorsReady = true;
			ResumeLayout();
		}

		public void SuspendLayout()
		{
			IsLayoutSuspended = true;
		}

		public void ResumeLayout()
		{
			IsLayoutSuspended = false;
			UpdateLayout();
		}

		/// <summary>
		/// Recalculates the position of the textfield from its anchors
		/// and, if synchronised, its size.
		/// </summary>
		public virtual void UpdateLayout()
		{
			// While suspended, anchor settings are only stored. ResumeLayout applies them.
			if (IsLayoutSuspended) return;

			//if we are anchoring against custom bounds
			if (anchorReference == AnchorReference.Custom)
			{
				//setting layout values
				Rectangle anchoredObject = anchorBounds;
				// Custom: position, and size when synced, come straight from AnchorBounds. Anchors
				// and padding are ignored.
				this.X = anchoredObject.X;
				this.Y = anchoredObject.Y;
				if (synchroniseAnchore)
				{
					this.Width = anchoredObject.Width;
					this.Height = anchoredObject.Height;
				}
			}
			else
			{
				//handle implicit anchors
				Rectangle anchorBounds = Rectangle.Empty;
				switch (anchorReference)
				{
					case AnchorReference.Stage:
						anchorBounds = new Rectangle(0, 0, LayoutManager.Strategy.ReferenceSize.x, LayoutManager.Strategy.ReferenceSize.y);
						break;
					case AnchorReference.ScaledStage:
						// Design size divided by stage scale, so width 1280 at ScaleX 2 gives 640.
						anchorBounds = new Rectangle(0, 0, LayoutManager.Strategy.ReferenceSize.x / Stage.ScaleX, LayoutManager.Strategy.ReferenceSize.y / Stage.ScaleY);
						break;
					default:
						// Without a parent the bounds stay Empty, so placement is relative to 0,0.
						if(null != Parent)
						{
							Rectangle parentBounds = Parent.Bounds;
							anchorBounds = new Rectangle(0, 0, parentBounds.Width, parentBounds.Height);
						}
						break;
				}

				if (padding.size != 0f)
				{
					// A negative inflate shrinks the bounds by padding.size on each side.
					anchorBounds = anchorBounds.Inflate(-padding.size, -padding.size);
				}

				float newX, newY, newW, newH;
				newX = 0;
				newY = 0;
				newW = TextBounds.width + textWidthPadding;
				newH = TextBounds.height + textHeightPadding;

				switch (hAnchor)
				{
					case HorizontalAnchor.Center:
						// X and Y are treated as the control's centre. Left, Right, Top and Bottom
						// are corrected by half the size below.
						newX = anchorBounds.midX;
						break;
					case HorizontalAnchor.Right:
						newX = anchorBounds.Right;
						break;
					case HorizontalAnchor.Left:
						newX = anchorBounds.Left;
						break;
					case HorizontalAnchor.Row0:
						// Row0 to Row3 split the width into quarters, and X is the quarter's
						// centre. Width 800 from 0 gives newW 200, so Row2 X = 100 + 400 = 500.
						newW = anchorBounds.Width / 4f;
						newX = anchorBounds.Left + newW / 2f;
						break;
					case HorizontalAnchor.Row1:
						newW = anchorBounds.Width / 4f;
						newX = anchorBounds.Left + newW / 2f + newW;
						break;
					case HorizontalAnchor.Row2:
						newW = anchorBounds.Width / 4f;
						newX = anchorBounds.Left + newW / 2f + 2f * newW;
						break;
					case HorizontalAnchor.Row3:
						newW = anchorBounds.Width / 4f;
						newX = anchorBounds.Left + newW / 2f + 3f * newW;
						break;
					default:
						// Any other value is reset to None, leaving X at 0.
						hAnchor = HorizontalAnchor.None;
						break;
				}
				switch (vAnchor)
				{
					case VerticalAnchor.Middle:
						newY = anchorBounds.midY;
						break;

					case VerticalAnchor.Bottom:
						newY = anchorBounds.Bottom;
						break;

					case VerticalAnchor.Top:
						newY = anchorBounds.Top;
						break;

					case VerticalAnchor.Column0:
						newH = anchorBounds.Height / 4f;
						newY = anchorBounds.Top + newH / 2f;
						break;

					case VerticalAnchor.Column1:
						newH = anchorBounds.Height / 4f;
						newY = anchorBounds.Top + newH / 2f + newH;
						break;

					case VerticalAnchor.Column2:
						newH = anchorBounds.Height / 4f;
						newY = anchorBounds.Top + newH / 2f + 2f * newH;
						break;

					case VerticalAnchor.Column3:
						newH = anchorBounds.Height / 4f;
						newY = anchorBounds.Top + newH / 2f + 3f * newH;
						break;

					default:
						vAnchor = VerticalAnchor.None;
						break;
				}

				if (hAnchor == HorizontalAnchor.Left)
				{
					newX += newW / 2 + hPadding;
				}
				else if (hAnchor == HorizontalAnchor.Right)
				{
					newX -= newW / 2 + hPadding;
				}

				if (vAnchor == VerticalAnchor.Top)
				{
					newY += newH / 2 + vPadding;
				}
				else if (vAnchor == VerticalAnchor.Bottom)
				{
					newY -= newH / 2 + vPadding;
				}

				this.X = newX;
				this.Y = newY;

				if (synchroniseAnchore)
				{
					Width = newW;
					Height = newH;
				}
			}
		}

		public void SetInitValue(string value)
		{
			// Sets only the value identifier; the displayed text is unchanged.
			valueID = value;
		}
	}
}
