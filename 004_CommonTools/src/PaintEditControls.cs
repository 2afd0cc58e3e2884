/*
 * Draws a three-pixel light-blue underline beneath whichever editable control of a form has focus.
 * The constructor hooks the form's Paint and walks all nested controls, hooking Enter and Leave on
 * edit fields and Paint on containers. Enter and Leave set the shared focus fields and refresh the
 * parent. The parent's Paint handler then draws the line in blue, or after leaving, in the
 * parent's back colour to erase it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;

namespace CommonTools
{
	public class PaintEditControls
	{
		Control editCtrlFocus;
		bool editCtrlHasFocus;
		public PaintEditControls(System.Windows.Forms.Form form)
		{
			form.Paint += EditControlParent_Paint;
			EditControlsRegisterEvents(form.Controls);
		}

		void EditControlsRegisterEvents(Control.ControlCollection controls)
		{
			foreach (Control edit in controls)
			{

				// Read-only text, masked and numeric fields get no handlers, so they never receive
				// an underline.
				if (edit is TextBox)
				{
					if (!((TextBox)edit).ReadOnly)
					{
						edit.Enter += EditControl_Enter;
						edit.Leave += EditControl_Leave;
					}
				}
				else if (edit is MaskedTextBox)
				{
					if (!((MaskedTextBox)edit).ReadOnly)
					{
						edit.Enter += EditControl_Enter;
						edit.Leave += EditControl_Leave;
					}
				}
				else if (edit is NumericUpDown)
				{
					if (!((NumericUpDown)edit).ReadOnly)
					{
						edit.Enter += EditControl_Enter;
						edit.Leave += EditControl_Leave;
					}
				}
				else if (edit is DateTimePicker)
				{
					edit.Enter += EditControl_Enter;
					edit.Leave += EditControl_Leave;
				}
				else if (edit is TextBoxExt)
				{
					edit.Enter += EditControl_Enter;
					edit.Leave += EditControl_Leave;
				}
				else if (edit is GroupBox || edit is Panel || edit is TabPage || edit is UserControl)
				{
					// Containers need Paint hooked because the underline is drawn by a field's
					// parent, not by the field itself.
					edit.Paint += EditControlParent_Paint;
				}

				// This recurses into every control but a NumericUpDown (its inner text box would take
				// the focus from it), so nested containers and their fields are covered too.
				if (!(edit is NumericUpDown))
					EditControlsRegisterEvents(edit.Controls);
			}
		}

		void EditControlParent_Paint(object sender, PaintEventArgs e)
		{
			if (editCtrlFocus is not null && editCtrlFocus.Enabled)
			{
				Graphics g = e.Graphics;
				if (sender == editCtrlFocus.Parent)
				{
					// Bounds are in the parent's coordinates, so Bottom + 1 lies just below the
					// field; if the repainted area misses the field, the else branch draws the
					// background-coloured line instead.
					if (editCtrlHasFocus && g.VisibleClipBounds.IntersectsWith(editCtrlFocus.Bounds))
					{
						using (Pen darkSkyBluePen = new Pen(Color.FromArgb(169, 208, 249), 3))
						{
							g.DrawLine(darkSkyBluePen, editCtrlFocus.Left, editCtrlFocus.Bottom + 1, editCtrlFocus.Right, editCtrlFocus.Bottom + 1);
						}
					}
					else
					{
						using (Pen GrayPen = new Pen(((Control)sender).BackColor, 3))
						{
							g.DrawLine(GrayPen, editCtrlFocus.Left, editCtrlFocus.Bottom + 1, editCtrlFocus.Right, editCtrlFocus.Bottom + 1);
						}
					}

				} 
                else if (sender == editCtrlFocus.Parent.Parent && editCtrlFocus.Parent is ButtonEdit)
                {
					// For a field inside a ButtonEdit, the line goes under the ButtonEdit; storing
					// the ButtonEdit in the field makes the later Leave refresh the ButtonEdit's
					// parent, which erases the line.
					editCtrlFocus = editCtrlFocus.Parent;
                    if (editCtrlHasFocus && g.VisibleClipBounds.IntersectsWith(editCtrlFocus.Bounds))
                    {
                        using (Pen darkSkyBluePen = new Pen(Color.FromArgb(169, 208, 249), 3))
                        {
                            g.DrawLine(darkSkyBluePen, editCtrlFocus.Left, editCtrlFocus.Bottom + 1, editCtrlFocus.Right, editCtrlFocus.Bottom + 1);
                        }
                    }
                    else
                    {
                        using (Pen GrayPen = new Pen(((Control)sender).BackColor, 3))
                        {
                            g.DrawLine(GrayPen, editCtrlFocus.Left, editCtrlFocus.Bottom + 1, editCtrlFocus.Right, editCtrlFocus.Bottom + 1);
                        }
                    }
                }
			}
		}

		void EditControl_Enter(object sender, EventArgs e)
		{
			this.editCtrlHasFocus = true;
			// The field is set before the refresh so that the synchronous repaint already sees the
			// new focus.
			editCtrlFocus = (Control)sender;
			if (editCtrlFocus.Parent is ButtonEdit)
			{
				editCtrlFocus.Parent.Parent.Refresh();
			}
			else { 
			editCtrlFocus.Parent.Refresh(); 
			}
		}

		void EditControl_Leave(object sender, EventArgs e)
		{
			this.editCtrlHasFocus = false;
			editCtrlFocus.Parent.Refresh();
		}
	}
}
