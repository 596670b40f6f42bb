using System;
using System.Globalization;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;

using ILOG.Views;
using ILOG.Views.Internal.Expressions;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms
{
	/// <summary>
	/// A CalendarViewBarStyle displays a specific style
	/// for activities bars in a <c>CalendarView</c>.
	/// </summary>
	[TypeConverterAttribute(typeof(CalendarViewBarStyleConverter))]
		public class CalendarViewBarStyle
	{
		// public methods

		/// <summary>
		/// Constructs a default object.
		/// </summary>
		public CalendarViewBarStyle()
		{
			DisplayedText = "Name";
			_barRounding = true;
		}

		[Browsable(false)]
		[DefaultValue(null)]
			public IFormatProvider FormatInfo
		{
			get
			{
				return _formatInfo;
			}
			set
			{
				if (_formatInfo==null || !_formatInfo.Equals(value))
				{
					_formatInfo=value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Indicates whether bars start or end time is rounded a beginning and end of a day
		/// (the default value is <c>true</c>).
		/// </summary>
		[Localizable(true)]
		[DefaultValue(true)]
		[Category("Appearance")]
		[Description("Indicates whether the start and end time of the bars are rounded to the beginning and end of a day.")]
		public bool BarRounding
		{
			get
			{
				return _barRounding;
			}
			set
			{
				if (BarRounding != value)
				{
					_barRounding = value;
					OnBarRoundingChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get or sets the border color of the bar (<c>Color.Black</c> by default).
		/// </summary>
		/// <remarks>
		/// This property indicates the color used to draw the contour
		/// of the bar.
		/// </remarks>
		[DefaultValue(typeof(Color), "Black")]
		[Localizable(true)]
		[Category("Appearance")]
		public Color BorderColor
		{
			get
			{
				return _borderColor;
			}
			set
			{
				if (_borderColor!=value)
				{
					_borderColor=value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get or sets the foreground color. It's <c>Color.Black</c>
		/// by default.
		/// </summary>
		/// <remarks>
		/// This property indicates the foreground used to draw the
		/// bar displayed text.
		/// </remarks>
		[DefaultValue(typeof(Color), "Black")]
		[Localizable(true)]
		[Category("Appearance")]
		public Color ForeColor
		{
			get
			{
				return _foreColor;
			}
			set
			{
				if (_foreColor!=value)
				{
					_foreColor=value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get or sets the fill color. It's <c>Color.LightSkyBlue</c>
		/// by default.
		/// </summary>
		/// <remarks>
		/// This property indicates the color used to fill the bar interior.
		/// </remarks>
		[RefreshProperties(RefreshProperties.All)]
		[Category("Appearance")]
		[Localizable(true)]
		[DefaultValue(typeof(Color), "LightSkyBlue")]
		public Color Color
		{
			get
			{
				return _color;
			}
			set
			{
				if (value!=_color)
				{
					_color = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Compute the text displayed by the activity.
		/// </summary>
		/// <returns>The text corresponding to the activity with the specified style.</returns>
		public string GetText(IActivity activity)
		{
			if (_text==null)
				return null;
			if (_context == null)
				_context = new ActivityEvaluationContext(activity);
			else
				_context.Object = activity;
			_context.FormatInfo = _formatInfo;
			try
			{
				return _displayedTextExpression.EvalString(_context);
			} catch (FormatException)
			{
				return "Bad Format";
			} catch (ArgumentException)
			{
				return "Bad Format";
			} catch (InvalidCastException)
			{
				return "Bad Format";
			} catch 
			{
				throw;
			} finally
			{
				_context.Object = null;
				_context.FormatInfo = null;
			}
		}

		/// <summary>
		/// Get or sets the text displayed in the bar for this style.
		/// </summary>
		/// <remarks>
		/// This property indicates the expression which will be evaluated an
		/// displayed inside the bar.
		/// </remarks>
		[Browsable(true)]
		[Category("Appearance")]
		[Localizable(true)]
		[DefaultValue("Name")]
		public string DisplayedText
		{
			get
			{
				return _text;
			}
			set
			{
				if (value!=_text)
				{
					_text=value;
					_displayedTextExpression.Value = value != null ? value : string.Empty;
					_displayedTextExpression.Parse();
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get or sets the second fill color. When not specified, <c>Color</c>
		/// is returned.
		/// </summary>
		/// <remarks>
		/// This property indicates the second color used to fill the bar interior.
		/// </remarks>
		[Category("Appearance")]
		[Localizable(true)]
		public Color SecondColor
		{
			get
			{
				if (_secondColor==Color.Empty)
					return Color;
				return _secondColor;
			}
			set
			{
				if (value!=_secondColor)
				{
					_secondColor = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeSecondColor()
		{
			return _secondColor!=Color.Empty;
		}

		private void ResetSecondColor()
		{
			SecondColor=Color.Empty;
		}

		/// <summary>
		/// Gets the background color used with the hatch style. It's <c>Color.Transparent</c>
		/// when no second color is specified.
		/// </summary>
		[Browsable(false)]
			public Color HatchBackColor
		{
			get
			{
				if (_secondColor!=Color.Empty)
					return _secondColor;
				return Color.Transparent;
			}
		}

		/// <summary>
		/// Get or sets the hatch style used to fill the bar background. It's <c>Percent50</c>
		/// by default.
		/// </summary>
		/// <remarks>
		/// This property indicates the hatch style used to fill the bar interior.
		/// </remarks>
		[Localizable(true)]
		[DefaultValue(HatchStyle.Percent50)]
		[Category("Appearance")]
			public HatchStyle HatchStyle
		{
			get
			{
				return _hatchstyle;
			}
			set
			{
				if (value!=_hatchstyle)
				{
					_hatchstyle = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get or sets the fill style for this bar's style. It's <c>Solid</c> by default.
		/// </summary>
		/// <remarks>
		/// This property indicates the fill style used when drawing bars.
		/// </remarks>
		[Category("Appearance")]
		[DefaultValue(CalendarBarFillStyle.Solid)]
		[Localizable(true)]
		public CalendarBarFillStyle FillStyle
		{
			get
			{
				return _fillStyle;
			}
			set
			{
				if (value != _fillStyle)
				{
					_fillStyle = value;
					OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The style is changed
		/// </summary>
		public event EventHandler StyleChanged;

		/// <summary>
		/// The style for the style indicated to applies is changed
		/// </summary>
		public event EventHandler StyleForChanged;

		/// <summary>
		/// The Round Bar Start and end
		/// </summary>
		public event EventHandler BarRoundingChanged;

		/// <summary>
		/// Fire the style changed event
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected virtual void OnStyleChanged(EventArgs e)
		{
			if (StyleChanged != null)
				StyleChanged(this, e);
		}
		/// <summary>
		/// Fire the event for style for changed
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected virtual void OnStyleForChanged(EventArgs e)
		{
			if (StyleForChanged != null)
				StyleForChanged(this, e);
		}
		/// <summary>
		/// Fire the event for bar round changed
		/// </summary>
		/// <param name="e">Event arguments</param>
		protected virtual void OnBarRoundingChanged(EventArgs e)
		{
			if (BarRoundingChanged != null)
				BarRoundingChanged(this, e);
		}

		/// <summary>
		///  Evaluates <c>StyleFor</c> to know if an <c>activity</c> is to be displayed with
		/// this <c>activity style</c>.
		/// </summary>
		/// <returns><c>true</c> if the activity matches.</returns>
		public virtual bool Accept(IActivity activity)
		{
			if (_styleFor==null || _styleFor.Length==0)
				return true;

			try
			{
				if (_context==null)
					_context=new ActivityEvaluationContext(activity);
				else
					_context.Object=activity;
				return _styleForExpression.EvalBoolean(_context);
			} catch (FormatException)
			{
				return false;
			} catch (ArgumentException)
			{
				return false;
			} catch (InvalidCastException)
			{
				return false;
			} catch 
			{
				throw;
			} finally
			{
				_context.Object=null;
			}
		}

		/// <summary>
		/// Get or store the style for. Default: <c></c>.
		/// </summary>
		[Localizable(true)]
		[DefaultValue("")]
		[Category("Style For")]
		public string StyleFor
		{
			get
			{
				if (_styleFor!=null)
					return _styleFor;
				return string.Empty;
			}
			set
			{
				if (_styleFor!=value)
				{
					_styleFor = value;
					_styleForExpression.Value = value != null ? value : "";
					_styleForExpression.Parse();
					OnStyleForChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Get the String representation of this activity style
		/// </summary>
		/// <returns>The String representation of this activity style</returns>
		public override string ToString()
		{
			if (StyleFor.Length!=0)
				return StyleFor;
			return "All";
		}

		// private fields

		private ActivityEvaluationContext _context=null;
		private ILOG.Views.Internal.Expressions.Expression _styleForExpression=new Expression();
		private ILOG.Views.Internal.Expressions.Expression _displayedTextExpression=new Expression();
		private string _styleFor=null;
		private string _text=null;
		private Color _color=Color.LightSkyBlue;
		private Color _foreColor=Color.Black;
		private Color _secondColor=Color.Empty;
		private Color _borderColor=Color.Black;
		private CalendarBarFillStyle _fillStyle=CalendarBarFillStyle.Solid;
		private System.Drawing.Drawing2D.HatchStyle _hatchstyle= System.Drawing.Drawing2D.HatchStyle.Percent50;
		private bool _barRounding;
		private IFormatProvider _formatInfo;
	}

	// converter
	internal class CalendarViewBarStyleConverter : TypeConverter
	{
		public CalendarViewBarStyleConverter()
		{}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
		{
			if (destType==typeof(InstanceDescriptor))
				return true;
			return base.CanConvertTo(context,destType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, 
			CultureInfo culture, object value, Type destType)
		{
			if (destType==typeof(InstanceDescriptor))
			{
				ConstructorInfo cInfo = value.GetType().GetConstructor(new Type[0]);
				return new InstanceDescriptor(cInfo, null, false);
			}
			return base.ConvertTo(context, culture, value, destType);
		}
	}
}
