/*
 * Checks EditBox by calling its protected key, validation, drag and mouse handlers through a
 * nested subclass, so no real input is sent. The tests then assert on the Handled, Cancel or
 * Effect flag a handler leaves, or on Text, Value and BackColor afterwards. xUnit runs the
 * constructor before each test, so the invariant culture and its '.' separator hold in every case.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using RalneVo.Controls;
using Xunit;

namespace RalneVo.Controls.Tests
{
	public class EditBoxTests
	{
		/// <summary>
		/// Reaches the protected handlers of the control.
		/// </summary>
		class Box : EditBox
		{
			public Box(EditBoxContentType type) { ContentType = type; }

			/// <summary>
			/// Returns true when the key is blocked, after placing the caret so position-dependent
			/// rules apply.
			/// </summary>
			public bool Refuses(char c, string text, int caret)
			{
				Text = text;
				SelectionStart = caret;
				KeyPressEventArgs e = new KeyPressEventArgs(c);
				OnKeyPress(e);
				return e.Handled;
			}

			/// <summary>
			/// Returns true when the box would keep the focus.
			/// </summary>
			public bool Cancels(string text)
			{
				Text = text;
				CancelEventArgs e = new CancelEventArgs();
				OnValidating(e);
				return e.Cancel;
			}

			public DragEventArgs Drag(string s)
			{
				// Copy is the only allowed effect and the effect starts at None, so a Copy result
				// can only come from the handler.
				return new DragEventArgs(new DataObject(s), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.None);
			}

			public DragDropEffects EnterDrag(string s)
			{
				DragEventArgs e = Drag(s);
				OnDragEnter(e);
				return e.Effect;
			}

			public void Drop(string s) { OnDragDrop(Drag(s)); }

			public void LeaveDrag() { OnDragLeave(EventArgs.Empty); }

			public void Press() { OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)); }
		}

		public EditBoxTests()
		{
			// The separator is read from the culture of the first box created.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			// DefaultThreadCurrentCulture only reaches threads started later, so the running
			// thread is set as well.
			Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		}

		[Fact]
		public void IntegerKeyFilter()
		{
			Box box = new Box(EditBoxContentType.Integer);
			Assert.True(box.Refuses('a', "", 0));
			Assert.False(box.Refuses('5', "", 0));
			Assert.False(box.Refuses('-', "", 0));
			// A minus is accepted only at the start of text that has none yet.
			Assert.True(box.Refuses('-', "-5", 0));
			Assert.True(box.Refuses('-', "5", 1));
			// Backspace (8) and Ctrl+V (22) pass through unfiltered.
			Assert.False(box.Refuses((char)8, "5", 1));
			Assert.False(box.Refuses((char)22, "5", 1));
		}

		[Fact]
		public void DoubleKeyFilter()
		{
			Box box = new Box(EditBoxContentType.Double);
			Assert.False(box.Refuses('3', "", 0));
			Assert.True(box.Refuses('.', "", 0));
			Assert.False(box.Refuses('.', "3", 1));
			Assert.True(box.Refuses('.', "3.1", 3));
			box.DecimalDigits = 2;
			// "3.14" already holds two decimals, so a third digit after the point is refused. The
			// same digit is accepted at caret 1 or 0, in front of the point, and Ctrl+C (3) still
			// passes.
			Assert.True(box.Refuses('5', "3.14", 4));
			Assert.False(box.Refuses((char)3, "3.14", 4));
			Assert.False(box.Refuses('5', "3.14", 1));
			Assert.False(box.Refuses('5', "3.14", 0));
			box.DecimalDigits = 0;
			Assert.True(box.Refuses('.', "3", 1));
		}

		[Fact]
		public void Value()
		{
			Box box = new Box(EditBoxContentType.Integer);
			box.Text = "42";
			Assert.Equal(42, box.Value);
			box.Text = "abc";
			Assert.Equal(0, box.Value);
			// An integer box refuses a string Value.
			Assert.Throws<ArgumentException>(() => box.Value = "7");

			box.ContentType = EditBoxContentType.Double;
			box.DecimalDigits = 2;
			box.Value = 3.14159;
			Assert.Equal("3.14", box.Text);
			Assert.Equal(3.14, box.Value);
			// With -1, the value is written without a fixed decimal count.
			box.DecimalDigits = -1;
			box.Value = 2.5;
			Assert.Equal("2.5", box.Text);

			box.ContentType = EditBoxContentType.Text;
			box.Value = "hi";
			Assert.Equal("hi", box.Text);
			Assert.Equal("hi", box.Value);
		}

		[Fact]
		public void ValidationWhenFocusLeaves()
		{
			Box box = new Box(EditBoxContentType.Integer);
			box.MinValue = "1";
			box.MaxValue = "10";
			Assert.False(box.Cancels("1"));
			Assert.False(box.Cancels("10"));
			Assert.True(box.Cancels("11"));
			// Empty text passes, but unparsable text keeps the focus.
			Assert.False(box.Cancels(""));
			Assert.True(box.Cancels("abc"));
			// Both limits at "0" switch the range check off. Then, with only MinValue set, just
			// the lower bound applies: 11 passes and 0 fails.
			box.MinValue = box.MaxValue = "0";
			Assert.False(box.Cancels("11"));
			box.MinValue = "1";
			Assert.False(box.Cancels("11"));
			Assert.True(box.Cancels("0"));
			int handled = 0;
			box.Validating += delegate { handled++; };
			// The Validating event is still raised once per call.
			box.Cancels("5");
			Assert.Equal(1, handled);

			box.ContentType = EditBoxContentType.Double;
			box.MinValue = "0.5";
			box.MaxValue = "1.5";
			Assert.False(box.Cancels("1.5"));
			Assert.True(box.Cancels("0.4"));
			Assert.True(box.Cancels("x"));
			// A MaxValue of "0" drops the upper bound for doubles too.
			box.MaxValue = "0";
			Assert.False(box.Cancels("2"));
		}

		[Fact]
		public void DropIn()
		{
			Box box = new Box(EditBoxContentType.Integer);
			int raised = 0;
			box.MouseDown += delegate { raised++; };
			box.DragEnter += delegate { raised++; };
			box.DragLeave += delegate { raised++; };
			box.DragDrop += delegate { raised++; };
			box.Press();
			box.Text = "5";
			Color normal = box.BackColor;
			// "x" is not an integer and "5" equals the current text, so neither is accepted or
			// highlighted.
			Assert.Equal(DragDropEffects.None, box.EnterDrag("x"));
			Assert.Equal(DragDropEffects.None, box.EnterDrag("5"));
			Assert.Equal(normal, box.BackColor);
			Assert.Equal(DragDropEffects.Copy, box.EnterDrag("7"));
			Assert.Equal(SystemColors.Highlight, box.BackColor);
			box.LeaveDrag();
			Assert.Equal(normal, box.BackColor);
			box.EnterDrag("7");
			box.Drop("7");
			Assert.Equal("7", box.Text);
			Assert.Equal(normal, box.BackColor);
			// One MouseDown, four DragEnter, one DragLeave and one DragDrop give 7, so events fire
			// even when a drag is refused.
			Assert.Equal(7, raised);
		}

		[Fact]
		public void LicenceCheckedAtDesignTime()
		{
			LicenseContext runtime = LicenseManager.CurrentContext;
			// Under a design-time licence context, constructing an EditBox is expected to throw.
			LicenseManager.CurrentContext = new DesigntimeLicenseContext();
			try
			{
				Assert.Throws<LicenseException>(() => new EditBox());
			}
			finally
			{
				// Restored in finally so that later tests run with the original context.
				LicenseManager.CurrentContext = runtime;
			}
		}
	}
}
