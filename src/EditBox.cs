using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using RalneVo.ClassLibraries;

namespace RalneVo.Controls
{
	/// <summary>
	/// A version of the TextBox control that is capable of validating its
	/// content for textual/numeric datatypes as well as offering drag&drop
	/// support.
	/// </summary>
	[ToolboxBitmap(typeof(System.Drawing.Bitmap))]
	public class EditBox : TextBox
	{
		#region Members
		private System.ComponentModel.IContainer components;
		private bool allowDrag = false;
		private EditBoxContentType contType = EditBoxContentType.Text;
		private static char decSep;
		#endregion

		#region Ctor & Dtor
		/// <summary>
		/// Construct a new edit box control.
		/// </summary>
		public EditBox()
		{
			// The licence is checked only when the control is created inside a designer.
			if (LicenseManager.CurrentContext.UsageMode == LicenseUsageMode.Designtime)
				PrinefenLicense.Validate("RalneVo.EditBox.v2");

			InitializeComponent();

			// The separator is static and read only once, from the culture of the first instance
			// created. Later culture changes do not affect key filtering.
			if (decSep == 0)
				decSep = Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator[0];
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region InitializeComponent
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region Public properties
		/// <summary>
		/// Allow dragging the content with the mouse. (Defaults: false)
		/// </summary>
		[Category("Behavior")]
		[Description("Allow content dragging")]
		[DefaultValue(false)]
		public bool AllowDrag 
		{ 
			get {return allowDrag;}
			set {allowDrag = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating the type of data that is allowed
		/// in this control. Defaults to EditBoxContentType.Text.
		/// </summary>
		[Description("Content type")]
		[Category("Behavior")]
		[DefaultValue(EditBoxContentType.Text)]
		public EditBoxContentType ContentType 
		{ 
			get {return contType;}
			set {contType = value;}
		}

		/// <summary>
		/// Gets or sets a value indicating the number of decimal digits allowed
		/// in the control to be a number. Defaults to -1 (unlimited digits).
		/// Only effects contents of EditBoxContentType.Double.
		/// </summary>
		[Description("Allowed decimal digits (-1=unlimited)")]
		[Category("Behavior")]
		[DefaultValue(-1)]
		public int DecimalDigits 
		{
			get {return digits;}
			set {digits = value;}
		}
		private int digits = -1;

		/// <summary>
		/// Gets or sets a value indicating the lower limit for the control's
		/// value when showing Integer or Double datatypes. Defaults to "0".
		/// </summary>
		[Category("Behavior")]
		[Description("Set Min Value")]
		[DefaultValue("0")]
		public string MinValue
		{
			get {return minValue;}
			set {minValue = value;}
		}
		private string minValue = "0";

		/// <summary>
		/// Gets or sets a value indicating the upper limit for the control's
		/// value when showing Integer or Double datatypes. Defaults to "0".
		/// </summary>
		[Category("Behavior")]
		[DefaultValue("0")]
		[Description("Set Max Value")]
		public string MaxValue
		{
			get {return maxValue;}
			set {maxValue = value;}
		}
		private string maxValue = "0";

		/// <summary>
		/// Gets the actual value of the control's contents even if not
		/// representable as a string.
		/// </summary>
		[Browsable(false)] 
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				switch(contType)
				{
					case EditBoxContentType.Text: return Text; 
					case EditBoxContentType.Integer: 
					{
						double d;
						// A failed parse leaves d at 0, so unparsable text reads as 0. The cast to
						// int drops any fraction.
						double.TryParse(Text, NumberStyles.Integer, Thread.CurrentThread.CurrentCulture.NumberFormat, out d);
						return (int)d;
					}
					case EditBoxContentType.Double: 
					{
						double d;
						// A failed parse yields 0.0 rather than an error.
						double.TryParse(Text, NumberStyles.Float, Thread.CurrentThread.CurrentCulture.NumberFormat, out d);
						return d;
					}
				}
				return null;
			}
			set
			{
				// Any cast or format failure, such as a value of the wrong type, surfaces as
				// ArgumentException.
				try
				{
					switch(contType)
					{
						case EditBoxContentType.Text: 
							Text = (string)value; 
							break;
						case EditBoxContentType.Integer: 
							Text = ((int)value).ToString(); 
							break;
						case EditBoxContentType.Double:
							// -1 uses default formatting. Otherwise "F0" plus the digit count
							// gives a fixed format; 2 gives "F02", showing 3.14159 as "3.14".
							if (digits == -1)
								Text = ((double)value).ToString(); 
							else
								Text = ((double)value).ToString("F0"+digits.ToString()); 
							break;
					}
				}
				catch
				{
					throw new ArgumentException();
				}
			}

		}
		#endregion

		#region Protected event implementations
		/// <summary>
		/// Filtering the entered keys according to restrictions of content
		/// datatypes.
		/// </summary>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			switch (contType)
			{
				case EditBoxContentType.Integer:
					if (!Char.IsNumber(e.KeyChar))
					{
						// A minus sign is allowed only into empty text, over a full selection, or
						// at the start when none is there yet.
						if (!(e.KeyChar == '-' 
							&& (Text == "" ||
							SelectedText == Text || 
							(SelectionStart == 0 && !Text.StartsWith("-")))))
						{
							// allow control keys (BackSpace, clipboard shortcuts) always though
							if (!Char.IsControl(e.KeyChar))
								e.Handled = true;
						}
					}
					break;
				case EditBoxContentType.Double:
					int sepPos = Text.IndexOf(decSep);
					int decDigits = 0;

					if (sepPos >= 0)
						decDigits = (Text.Length - (sepPos+1));

					// A key passes if any clause below allows it. Digits are free when the whole
					// text is selected or no separator sits past the first character. With a
					// limit, digits after the separator stop once it holds DecimalDigits of them.
					// For DecimalDigits = 2 and text "3.14", a further digit is accepted only when
					// the caret is at or before the separator.
					if (!(SelectedText == Text && 
						Char.IsNumber(e.KeyChar)) && 				// override all when sel = all
						!(sepPos <= 0 && Char.IsNumber(e.KeyChar)) &&
						!(sepPos > 0 && 
						((digits > 0 && decDigits < digits || digits == -1) && 
						Char.IsNumber(e.KeyChar))) &&		// no more than decDigits digits behind separator
						!(sepPos > 0 && 
						((digits > 0 && decDigits == digits && SelectionStart <= sepPos) || 
						(digits == -1)) && 
						Char.IsNumber(e.KeyChar)) &&		// no more than decDigits digits behind separator (BUT dont block when cursormove occured)
						!(e.KeyChar == '-' 
						&& (Text == "" || 
						SelectedText == Text || 
						(SelectionStart == 0 && !Text.StartsWith("-")))) &&	// only 1 '-' at beginning
						!(e.KeyChar == decSep 
						&& !((digits <= 0 && digits != -1) || 
						sepPos != -1 || 
						Text.Length <= 0 || 
						SelectedText == Text)))				// only 1 keysep when decimals are allowed, no separator when whole selected
					{
						// Control keys such as BackSpace and the clipboard shortcuts are never
						// suppressed, so that entries can always be shortened, copied and pasted.
						if (!Char.IsControl(e.KeyChar))
							e.Handled = true;		// allow control keys always
					}
					break;
			}
			base.OnKeyPress (e);
		}

		/// <summary>
		/// Allow dragging the control's contents.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			// Only valid content can be dragged out, and it is offered as a copy.
			if (allowDrag && ValidateContent(Text))
				DoDragDrop(Text, DragDropEffects.Copy);
		}

		/// <summary>
		/// Thorough validation of control's contents.
		/// </summary>
		protected override void OnValidating (CancelEventArgs e)
		{
			// Cancelling keeps focus in the control until the content passes validation.
			e.Cancel = !ValidateContent(Text);
			base.OnValidating(e);
		}

		/// <summary>
		/// Allow dragging data TO this control.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs e)
		{
			if (e.Data.GetDataPresent("System.String"))
			{
				String str = (String)e.Data.GetData("System.String");
				// Text equal to the current content, or failing validation, leaves the effect at
				// None, so no drop occurs.
				if (str != Text && ValidateContent(str))
				{
					e.Effect = DragDropEffects.Copy;
					// The highlight marks an accepted drop target. It is reset on leave and on
					// drop.
					BackColor = SystemColors.Highlight;
				}
			}
			base.OnDragEnter(e);
		}

		/// <summary>
		/// Clean up visuals when dragging cursor leaves control.
		/// </summary>
		protected override void OnDragLeave(EventArgs e)
		{
			ResetBackColor();
			base.OnDragLeave(e);
		}

		/// <summary>
		/// Finishing drag&drop operation.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs e)
		{
			// The drop is accepted only after OnDragEnter has validated this same string.
			Text = (string)e.Data.GetData("System.String");
			ResetBackColor();
			base.OnDragDrop(e);
		}
		#endregion

		#region Private helpers
		private bool ValidateContent(string s)
		{
			switch (contType)
			{
				case EditBoxContentType.Text: 
					// Free text is never restricted.
					return true;

				case EditBoxContentType.Integer:
					// Empty text is valid, so a numeric field may be left blank.
					if (s.Length == 0) 
						return true;

					double currVal, minVal, maxVal;

					if (Double.TryParse(s, 
						NumberStyles.Integer, 
						Thread.CurrentThread.CurrentCulture.NumberFormat,
						out currVal))
					{
						// Both limits at "0" means no range. Setting either one enables the check,
						// and if either limit fails to parse, any parsable number is accepted.
						if (minValue != "0" || maxValue != "0")
						{
							if (Double.TryParse(minValue, NumberStyles.Integer, Thread.CurrentThread.CurrentCulture.NumberFormat, out minVal) 
							  && Double.TryParse(maxValue, NumberStyles.Integer, Thread.CurrentThread.CurrentCulture.NumberFormat, out maxVal))
							{
								// A limit left at "0" past the other one is open, so MinValue "1"
								// alone accepts 1 and up.
								if (maxValue == "0" && maxVal < minVal)
									maxVal = Double.MaxValue;
								if (minValue == "0" && maxVal < minVal)
									minVal = Double.MinValue;
								// Bounds are inclusive. For MinValue "1" and MaxValue "10", both 1
								// and 10 pass and 11 fails.
								return minVal <= currVal && currVal <= maxVal;
							}
						}
						
						return true;
					}	
					return false;

				case EditBoxContentType.Double:
					if (s.Length == 0) 
						return true;

					if (Double.TryParse(s, 
						NumberStyles.Float, 
						Thread.CurrentThread.CurrentCulture.NumberFormat,
						out currVal))
					{
						if (minValue != "0" || maxValue != "0")
						{
							if (Double.TryParse(minValue, NumberStyles.Float, Thread.CurrentThread.CurrentCulture.NumberFormat, out minVal) 
							  && Double.TryParse(maxValue, NumberStyles.Float, Thread.CurrentThread.CurrentCulture.NumberFormat, out maxVal))
							{
								if (maxValue == "0" && maxVal < minVal)
									maxVal = Double.MaxValue;
								if (minValue == "0" && maxVal < minVal)
									minVal = Double.MinValue;
								return minVal <= currVal && currVal <= maxVal;
							}
						}
						return true;
					}
					return false;
			}
			// Unknown content types are treated as valid.
			return true;
		}
		#endregion
	}
}
