using System;
using System.Drawing;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting.Messaging;
using System.ComponentModel;
using System.Windows.Forms;
using ILOG.Views.Gantt.Data;

namespace ILOG.Views.Gantt.Windows.Forms
{
	//=========================================================================
	/// <summary>
	/// Represents the text inside an <see cref="ActivityBarStyle"/>.
	/// </summary>
	/// <remarks>
	/// The value of the text corresponds to an expression evaluated when 
	/// displaying the bar.
	/// </remarks>
	//=========================================================================
	public class ActivityBarText : System.ICloneable
	{
		//---------------------------------------------------------------------
		private ActivityBarStyle _style;
		private StringAlignment _textAlignment;
		private StringAlignment _textPosition;
		private string _value;
		private ILOG.Views.Gantt.Data.GanttEvaluationContext _context;
		private IFormatProvider _formatInfo;

		private Color _textColor = Color.Empty;
		private Color _selectedTextColor = Color.Empty;

		private ILOG.Views.Internal.Expressions.Expression _expression =
		    new ILOG.Views.Internal.Expressions.Expression ();
		//---------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Initializes a new instance of the <see cref="ActivityBarText"/>
		/// class.
		/// </summary>
		/// <param name="style">The activity bar style that will own this
		/// object</param>
		//--------------------------------------------------------------------
		internal ActivityBarText (ActivityBarStyle style)
		{
			this._style = style;
			this._value = null;
			this._formatInfo = null;
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Sets the activity bar style that owns this object.
		/// </summary>
		//--------------------------------------------------------------------
		internal ActivityBarStyle Style
		{
		    set
		    {
			    this._style = value;
		    }
		}
		//--------------------------------------------------------------------


		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the value of this <b>ActivityBarText</b>.
		/// </summary>
		/// <remarks>
		/// <para>If a text is specified for an <i>activity</i> bar, the
		/// value string is converted using the 
		/// <see cref="ILOG.Views.Gantt.Data.ActivityEvaluationContext"/>
		/// class as evaluator.</para>
		///
		/// <para>If a text is specified for a <i>reservation</i> bar, the
		/// value string is converted using the 
		/// <see cref="ILOG.Views.Gantt.Data.ReservationEvaluationContext"/>
		/// class as evaluator.</para>
		///
		/// <para>For more informations about the syntax for the variables,
		/// read the manual.</para>
		/// 
		/// </remarks>
		/// <example>
		/// To concatenate two variables, enclose them in brackets and
		/// separate them by a '+' 
		/// character. To cancatenate a variable with a string, the string
		/// must be put in quotes or apostrophe.
		/// <code language="sample">
		/// "User: "+Name+"\nWho: "+Resource(0).Name
		/// </code>
		/// </example>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.DefaultValue (null),
		System.ComponentModel.Localizable (false),
		System.ComponentModel.Browsable (true)
		]
		public string Value
		{
			get
			{
				return this._value;
			}
			set
			{
				if (value != this._value)
				{
					ILOG.Views.Internal.Expressions.Expression expression =
					    new ILOG.Views.Internal.Expressions.Expression (
					        (value != null) ? value : "");
					expression.Parse ();

					this._value = value;
					this._expression = expression;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the color used to draw the text.
		/// </summary>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.Description ("The color used to draw the " +
		    "text."),
		System.ComponentModel.AmbientValue (typeof (System.Drawing.Color), ""),
		System.ComponentModel.Localizable (false)
		]
		public Color TextColor
		{
			get
			{
				if (this._textColor != Color.Empty)
				{
					return _textColor;
				}
				return this._style.TextColor;
			}
			set
			{
				if (value != this._textColor)
				{
					this._textColor = value;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeTextColor ()
		{
			return (this._textColor != Color.Empty);
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the color used to draw the text when the activity
		/// is selected.
		/// </summary>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.Description ("The color used to draw the " +
		    "selected text."),
		System.ComponentModel.AmbientValue (typeof (System.Drawing.Color), ""),
		System.ComponentModel.Localizable (false)
		]
		public Color SelectionTextColor
		{
			get
			{
				if (this._selectedTextColor != Color.Empty)
				{
					return this._selectedTextColor;
				}
				return this._style.SelectionTextColor;
			}
			set
			{
				if (value != this._selectedTextColor)
				{
					this._selectedTextColor = value;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}

		private bool ShouldSerializeSelectionTextColor ()
		{
			return (this._selectedTextColor != Color.Empty);
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the horizontal alignment used to draw the text.
		/// </summary>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.Description ("The horizontal alignment used " +
		    "to draw the text."),
		System.ComponentModel.DefaultValue (StringAlignment.Near),
		System.ComponentModel.Localizable (false)
		]
		public StringAlignment TextAlign
		{
			get
			{
				return this._textAlignment;
			}
			set
			{
				if (this._textAlignment != value)
				{
					this._textAlignment = value;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the vertical alignment used to draw the text.
		/// </summary>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.Description ("The vertical alignment used " +
		    "to draw the text."),
		System.ComponentModel.DefaultValue (StringAlignment.Near),
		System.ComponentModel.Localizable (false)
		]
		public StringAlignment TextPosition
		{
			get
			{
				return this._textPosition;
			}
			set
			{
				if (this._textPosition != value)
				{
					this._textPosition = value;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets or sets the <see cref="T:System.IFormatProvider"/> the
		/// <see cref="ActivityBarText"/> will use.
		/// </summary>
		//--------------------------------------------------------------------
		[
		System.ComponentModel.DefaultValue (null),
		System.ComponentModel.Browsable (false)
		]
		public IFormatProvider FormatInfo
		{
			get
			{
				return this._formatInfo;
			}
			set
			{
				if (this._formatInfo == null || !this._formatInfo.Equals (value))
				{
					this._formatInfo = value;

					this._style.OnStyleChanged (EventArgs.Empty);
				}
			}
		}
		//--------------------------------------------------------------------

		//--------------------------------------------------------------------
		/// <summary>
		/// Gets the text for the supplied object.
		/// </summary>
		/// <param name="obj">The object bound to the bar for which we want
		/// to obtain the text.</param>
		//--------------------------------------------------------------------
		public string GetText (object obj)
		{
			if (this._value == null)
			{
				return null;
			}
			if (obj is ILOG.Views.Gantt.Data.IActivity)
			{
				ILOG.Views.Gantt.Data.IActivity activity =
				    (ILOG.Views.Gantt.Data.IActivity)obj;
				if (this._context == null ||
				    !(this._context is
				        ILOG.Views.Gantt.Data.ActivityEvaluationContext))
				{
					this._context =
					    new ILOG.Views.Gantt.Data.ActivityEvaluationContext (
					        activity);
				}
				else
				{
					this._context.Object = activity;
				}
			}
			else if (obj is ILOG.Views.Gantt.Data.IReservation)
			{
				ILOG.Views.Gantt.Data.IReservation reservation =
				    (ILOG.Views.Gantt.Data.IReservation)obj;
				if (this._context == null ||
				    !(this._context is
				        ILOG.Views.Gantt.Data.ReservationEvaluationContext))
				{
					this._context =
					    new ILOG.Views.Gantt.Data.ReservationEvaluationContext (
					        reservation);
				}
				else
				{
					this._context.Object = reservation;
				}
			}
			else
			{
				throw new InvalidCastException (
				    "object is not an " +
				    "IActivity neither an IReservation " +
				    "reference");
			}

			this._context.FormatInfo = this.FormatInfo;

			try
			{
				return this._expression.EvalString (this._context);
			}
			catch (FormatException)
			{
				/* The expression is bad */
				return "Bad Format";
			}
			catch (ArgumentException)
			{
				/* The expression is bad */
				return "Bad Format";
			}
			catch (InvalidCastException)
			{
				/* The expression is bad */
				return "Bad Format";
			}
			catch (DivideByZeroException)
			{
				/* The expression is bad */
				return "Bad Format";
			}
			catch
			{
				throw;
			}
			finally
			{
				this._context.Object = null;
				this._context.FormatInfo = null;
			}
		}
		//--------------------------------------------------------------------

		/// <summary>
		/// Creates a new object that is a copy of the current instance. 
		/// </summary>
		/// <returns>A new object that is a copy of this instance.</returns>
		public virtual object Clone ()
		{
			ActivityBarText result =
			    (ActivityBarText)this.MemberwiseClone ();

			result._context = null;
			result._expression =
			    new ILOG.Views.Internal.Expressions.Expression ();

			if (result.Value != null)
			{
				result._expression.Value = result.Value;
			}
			result._expression.Parse ();
			return result;
		}
	}
}
