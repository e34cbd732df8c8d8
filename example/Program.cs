/*
 * Builds a window with three stacked EditBoxes (free text, an integer kept between 1 and 10, and a
 * double with two decimals) and a label below them. Each box's TextChanged writes that box's
 * content type and Value into the label, and Application.Run shows the form until it closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RalneVo.Controls;

namespace RalneVo.Example
{
	/// <summary>
	/// Opens one EditBox of each content type, so that every job can be tried by hand.
	/// </summary>
	public class Program
	{
		[STAThread]
		public static void Main()
		{
			Form form = new Form();
			form.Text = "EditBox example";
			form.ClientSize = new Size(300, 160);
			Label value = new Label();
			value.SetBounds(10, 130, 280, 20);

			EditBox text = new EditBox();
			text.AllowDrag = true;
			EditBox integer = new EditBox();
			integer.ContentType = EditBoxContentType.Integer;
			integer.MinValue = "1";
			integer.MaxValue = "10";
			integer.AllowDrop = true;
			EditBox dbl = new EditBox();
			dbl.ContentType = EditBoxContentType.Double;
			dbl.DecimalDigits = 2;
			dbl.AllowDrop = true;

			EditBox[] boxes = {text, integer, dbl};
			for (int i = 0; i < boxes.Length; i++)
			{
				EditBox box = boxes[i];
				box.SetBounds(10, 10 + i * 40, 280, 20);
				// Because box is declared inside the loop body, each delegate captures its own box
				// rather than the last one.
				box.TextChanged += delegate { value.Text = box.ContentType + " value: " + box.Value; };
				form.Controls.Add(box);
			}
			form.Controls.Add(value);
			Application.Run(form);
		}
	}
}
