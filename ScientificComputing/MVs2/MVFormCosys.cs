/*
 * Edits a coordinate system (MVCoordSys) in a modal dialog. The constructor keeps a reference to
 * the caller's object, takes a copy as a snapshot and fills the controls from the original. On OK,
 * getDataItem parses every text box into a fresh object, and validationCheck applies range,
 * log-scale and grid-count rules. Only after both pass are the values written into the caller's
 * object with copyTo. The dialog result is OK only when those values differ from the snapshot, so
 * the caller can tell whether anything changed; Cancel and Escape leave the caller's object
 * untouched.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
	public class MVFormCosys : System.Windows.Forms.Form
	{
		/// <summary>
		/// The caller's object. It is written only from buttonOk_Click, in place, after parsing and
		/// validation both pass.
		/// </summary>
		private MVCoordSys csOrg;
		/// <summary>
		/// Copy taken at construction and never edited afterwards. It serves only as the reference
		/// for differsFrom on OK.
		/// </summary>
		private MVCoordSys initialCS;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label labelAxis;
		private System.Windows.Forms.Label labelX0x;
		private System.Windows.Forms.TextBox textBoxX0x;
		private System.Windows.Forms.Label labelX0y;
		private System.Windows.Forms.TextBox textBoxX0y;
		private System.Windows.Forms.Label labelRange;
		private System.Windows.Forms.Label labelXmin;
		private System.Windows.Forms.TextBox textBoxXmin;
		private System.Windows.Forms.Label labelXmax;
		private System.Windows.Forms.TextBox textBoxXmax;
		private System.Windows.Forms.Label labelYmin;
		private System.Windows.Forms.TextBox textBoxYmin;
		private System.Windows.Forms.Label labelYmax;
		private System.Windows.Forms.TextBox textBoxYmax;
		private System.Windows.Forms.Label labelStyle;
		private System.Windows.Forms.RadioButton radioButtonXlinear;
		private System.Windows.Forms.RadioButton radioButtonXlog;
		private System.Windows.Forms.RadioButton radioButtonYlinear;
		private System.Windows.Forms.RadioButton radioButtonYlog;
		private System.Windows.Forms.Label labelGrid;
		private System.Windows.Forms.Label labelXstart;
		private System.Windows.Forms.TextBox textBoxXstart;
		private System.Windows.Forms.Label labelXdelta;
		private System.Windows.Forms.TextBox textBoxXdelta;
		private System.Windows.Forms.Label labelYstart;
		private System.Windows.Forms.TextBox textBoxYstart;
		private System.Windows.Forms.Label labelYdelta;
		private System.Windows.Forms.TextBox textBoxYdelta;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.GroupBox groupBoxYStyle;
		private System.Windows.Forms.GroupBox groupBoxXStyle;
		private System.Windows.Forms.Label labelx;
		private System.Windows.Forms.Label labely;
		private System.Windows.Forms.TextBox textBoxLabelx;
		private System.Windows.Forms.TextBox textBoxLabely;
		private System.Windows.Forms.CheckBox checkBoxGridLines;
		private System.Windows.Forms.CheckBox checkBoxYdB;

		/// <summary>
		/// The sender argument is not used. cs is edited in place, so the caller sees the new
		/// values through its own reference.
		/// </summary>
		public MVFormCosys(object sender, MVCoordSys cs)
		{
			this.InitializeComponent();
			// The icon is loaded from an embedded resource located through this form's type and
			// the given resource name.
			base.Icon = new System.Drawing.Icon(base.GetType(), "MVs2_Icon18.ico");
			this.csOrg = cs;
			// This snapshot must be taken before any editing. The OK handler compares against it
			// to decide whether to report a change.
			this.initialCS = this.csOrg.getCopy();
			this.fillData(this.csOrg);
		}
		private void showStdExceptionMessage(Exception exc, string msgFirst = "")
		{
			MVVarious.showStdExceptionMessage(exc, msgFirst, "");
		}
		/// <summary>
		/// Numbers are formatted by MVExpression.getValueString here and read back by
		/// MVExpression.getDoubleFromString in getDataItem. Labels are copied as plain text.
		/// </summary>
		private void fillData(MVCoordSys cp)
		{
			this.textBoxX0x.Text = MVExpression.getValueString(cp.x0[0], null);
			this.textBoxX0y.Text = MVExpression.getValueString(cp.x0[1], null);
			this.textBoxXmin.Text = MVExpression.getValueString(cp.xmin, null);
			this.textBoxXmax.Text = MVExpression.getValueString(cp.xmax, null);
			this.textBoxYmin.Text = MVExpression.getValueString(cp.ymin, null);
			this.textBoxYmax.Text = MVExpression.getValueString(cp.ymax, null);
			this.textBoxXstart.Text = MVExpression.getValueString(cp.grid_xstart, null);
			this.textBoxXdelta.Text = MVExpression.getValueString(cp.grid_xdelta, null);
			this.textBoxYstart.Text = MVExpression.getValueString(cp.grid_ystart, null);
			this.textBoxYdelta.Text = MVExpression.getValueString(cp.grid_ydelta, null);
			this.textBoxLabelx.Text = cp.labelx;
			this.textBoxLabely.Text = cp.labely;
			// Any style other than LOGARITHM is shown as linear, and getDataItem then writes it
			// back as LINEAR.
			if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
			{
				this.radioButtonXlog.Checked = true;
			}
			else
			{
				this.radioButtonXlinear.Checked = true;
			}
			if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
			{
				this.radioButtonYlog.Checked = true;
			}
			else
			{
				this.radioButtonYlinear.Checked = true;
			}
			// This must run after the y radio buttons are set, because checking radioButtonYlinear
			// clears the dB box through its CheckedChanged handler.
			this.checkBoxYdB.Checked = cp.yStyle_dB;
			this.checkBoxGridLines.Checked = cp.grid_LinesVisible;
		}
		/// <summary>
		/// Builds a new coordinate system from the controls without touching csOrg. Every field is
		/// tried even after a failure, so the message lists all unreadable fields at once. The
		/// object is returned either way; callers must treat a non-empty rc_Str as "do not use".
		/// </summary>
		private MVCoordSys getDataItem(out string rc_Str)
		{
			// Starts from a default-constructed object, so csOrg is never touched while parsing.
			// On a parse failure, a field keeps whatever getDoubleFromString wrote to it, and that
			// value is never used because rc_Str is then non-empty.
			MVCoordSys mVCoordSys = new MVCoordSys();
			string text = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\n\n";
			rc_Str = string.Empty;
			// Each number is written straight into the new object's field through the out
			// parameter, including both elements of the x0 array.
			if (!MVExpression.getDoubleFromString(this.textBoxX0x.Text, out mVCoordSys.x0[0]))
			{
				rc_Str += "\t- x0.x\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxX0y.Text, out mVCoordSys.x0[1]))
			{
				rc_Str += "\t- x0.y\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxXmin.Text, out mVCoordSys.xmin))
			{
				rc_Str += "\t- x_min\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxXmax.Text, out mVCoordSys.xmax))
			{
				rc_Str += "\t- x_max\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxYmin.Text, out mVCoordSys.ymin))
			{
				rc_Str += "\t- y_min\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxYmax.Text, out mVCoordSys.ymax))
			{
				rc_Str += "\t- y_max\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxXstart.Text, out mVCoordSys.grid_xstart))
			{
				rc_Str += "\t- Gitter x_start\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxXdelta.Text, out mVCoordSys.grid_xdelta))
			{
				rc_Str += "\t- Gitter x_delta\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxYstart.Text, out mVCoordSys.grid_ystart))
			{
				rc_Str += "\t- Gitter y_start\r\n";
			}
			if (!MVExpression.getDoubleFromString(this.textBoxYdelta.Text, out mVCoordSys.grid_ydelta))
			{
				rc_Str += "\t- Gitter y_delta\r\n";
			}
			// Check box, radio button and label values cannot fail to parse, so they are copied
			// unchecked. A label may be empty.
			mVCoordSys.grid_LinesVisible = this.checkBoxGridLines.Checked;
			mVCoordSys.xStyle = ((!this.radioButtonXlog.Checked) ? MVCoordSys.mvCSStyle.LINEAR : MVCoordSys.mvCSStyle.LOGARITHM);
			mVCoordSys.yStyle = ((!this.radioButtonYlog.Checked) ? MVCoordSys.mvCSStyle.LINEAR : MVCoordSys.mvCSStyle.LOGARITHM);
			mVCoordSys.yStyle_dB = this.checkBoxYdB.Checked;
			mVCoordSys.labelx = this.textBoxLabelx.Text;
			mVCoordSys.labely = this.textBoxLabely.Text;
			// The header is prepended only when at least one field failed, so an empty rc_Str
			// means success.
			if (rc_Str.Length > 0)
			{
				rc_Str = text + rc_Str;
			}
			return mVCoordSys;
		}
		/// <summary>
		/// Collects every rule violation, shows them together in one message box, and returns true
		/// only when none was found.
		/// </summary>
		private bool validationCheck(MVCoordSys cp, out string rc_Str)
		{
			rc_Str = string.Empty;
			// Equal bounds are rejected too, so each range has a non-zero width.
			if (cp.xmin >= cp.xmax)
			{
				rc_Str += "\t- x_min größer oder gleich x_max!\r\n";
			}
			if (cp.ymin >= cp.ymax)
			{
				rc_Str += "\t- y_min größer oder gleich y_max!\r\n";
			}
			// The origin must lie inside the range, bounds included.
			if (cp.x0[0] > cp.xmax || cp.x0[0] < cp.xmin)
			{
				rc_Str += "\t- x-Ursprung (x0.x) nicht im Bereich x_min, x_max!\r\n";
			}
			if (cp.x0[1] > cp.ymax || cp.x0[1] < cp.ymin)
			{
				rc_Str += "\t- y-Ursprung (x0.y) nicht im Bereich y_min, y_max!\r\n";
			}
			// A log scale cannot show zero or negative values, so the lower bound must be strictly
			// positive.
			if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.xmin <= 0.0)
			{
				rc_Str += "\t- x-Achsen log-Skala und x_min kleiner oder gleich 0!\r\n";
			}
			if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.ymin <= 0.0)
			{
				rc_Str += "\t- y-Achsen log-Skala und y_min kleiner oder gleich 0!\r\n";
			}
			// The grid start is checked only when delta is positive. With a delta of zero or less,
			// any start value passes.
			if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.grid_xstart <= 0.0 && cp.grid_xdelta > 0.0)
			{
				rc_Str += "\t- x-Achsen log-Skala und Gitter x_start kleiner oder gleich 0!\r\n";
			}
			if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.grid_ystart <= 0.0 && cp.grid_ydelta > 0.0)
			{
				rc_Str += "\t- y-Achsen log-Skala und Gitter y_start kleiner oder gleich 0!\r\n";
			}
			// Only the upper bound is tested for the grid start, and only when delta is positive.
			// Example: with xmax 10 and start 12, delta 1 fails but delta 0 passes.
			if (cp.grid_xstart > cp.xmax && cp.grid_xdelta > 0.0)
			{
				rc_Str += "\t- Gitter x_start größer als x_max!\r\n";
			}
			if (cp.grid_ystart > cp.ymax && cp.grid_ydelta > 0.0)
			{
				rc_Str += "\t- Gitter y_start größer als y_max!\r\n";
			}
			// Caps the number of grid lines or axis marks per axis at 400.
			if (cp.getNrOfGrid_xLines() > 400.0)
			{
				rc_Str = rc_Str + "\t- Anzahl der x-Gitterlinien oder x-Achsenmarkierungen größer als [" + 400.0.ToString() + "]!\r\n";
			}
			if (cp.getNrOfGrid_yLines() > 400.0)
			{
				rc_Str = rc_Str + "\t- Anzahl der y-Gitterlinien oder y-Achsenmarkierungen größer als [" + 400.0.ToString() + "]!\r\n";
			}
			// The message box is shown here, so buttonOk_Click shows nothing further when this
			// returns false.
			if (rc_Str.Length > 0)
			{
				System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
			}
			return rc_Str.Length == 0;
		}
		/// <summary>
		/// The dB option is tied to a logarithmic y axis, so switching to linear clears it.
		/// </summary>
		private void radioButtonYlinear_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				// CheckedChanged fires on both checking and unchecking. Only the change to checked
				// clears the dB box; switching to log leaves it as it is.
				if (this.radioButtonYlinear.Checked)
				{
					this.checkBoxYdB.Checked = false;
				}
			}
			catch (Exception exc)
			{
				this.showStdExceptionMessage(exc, "");
			}
		}
		/// <summary>
		/// Close is called without setting DialogResult, so a modal caller gets Cancel and csOrg
		/// keeps its values.
		/// </summary>
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			base.Close();
		}
		private void buttonOk_Click(object sender, System.EventArgs e)
		{
			try
			{
				string rc_Str;
				// Parse errors are reported first. Validation runs only when every numeric field
				// was read, so its range checks never see half-parsed values.
				MVCoordSys mVCoordSys = this.getDataItem(out rc_Str);
				if (rc_Str.Length > 0)
				{
					System.Windows.Forms.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
				}
				else if (this.validationCheck(mVCoordSys, out rc_Str))
				{
					// Writes into the caller's object in place, and only after both parsing and
					// validation succeeded.
					mVCoordSys.copyTo(this.csOrg);
					// DialogResult becomes OK only when the accepted values differ from the
					// snapshot taken at construction. When nothing changed, Close leaves the modal
					// result at Cancel, although csOrg has already been overwritten with identical
					// values.
					if (this.csOrg.differsFrom(this.initialCS))
					{
						base.DialogResult = System.Windows.Forms.DialogResult.OK;
					}
					base.Close();
				}
			}
			catch (Exception exc)
			{
				// Any exception from parsing, validation or copyTo keeps the dialog open and is
				// shown together with a hint to check the input.
				this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
			}
		}

		private void MVCosysForm_KeyDown(object sender, KeyEventArgs e)
		{
			try
			{
				if (e.KeyCode == Keys.F1)
				{
					// F1 opens the help file's keyword index at the coordinate-system entry. The
					// help file is given by name only.
					System.Windows.Forms.Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Koordinatensystem");
				}
				else if (e.KeyCode == Keys.Escape)
				{
					// Escape behaves exactly like the cancel button. KeyPreview lets the form see
					// the key before the focused control does.
					this.buttonCancel_Click(sender, null);
				}
			}
			catch (Exception exc)
			{
				this.showStdExceptionMessage(exc, "");
			}
		}

		/// <summary>
		/// components is released only on explicit disposal; the base form then disposes its child
		/// controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout. The x and y radio pairs sit in separate group boxes, so each pair is
		/// mutually exclusive on its own. The only handlers wired up are the y-linear
		/// CheckedChanged, the two buttons and the form's KeyDown. KeyPreview routes keys to the
		/// form first. Equal minimum and maximum sizes fix the dialog size, and the linear buttons
		/// and grid-lines box start checked until fillData overwrites them.
		/// </summary>
		private void InitializeComponent()
		{
			// ---------------------------------------
			// Create controls
			// ---------------------------------------
			this.labelAxis = new System.Windows.Forms.Label();
			this.labelX0x = new System.Windows.Forms.Label();
			this.textBoxX0x = new System.Windows.Forms.TextBox();
			this.labelX0y = new System.Windows.Forms.Label();
			this.textBoxX0y = new System.Windows.Forms.TextBox();
			this.labelRange = new System.Windows.Forms.Label();
			this.labelXmin = new System.Windows.Forms.Label();
			this.textBoxXmin = new System.Windows.Forms.TextBox();
			this.labelXmax = new System.Windows.Forms.Label();
			this.textBoxXmax = new System.Windows.Forms.TextBox();
			this.labelYmin = new System.Windows.Forms.Label();
			this.textBoxYmin = new System.Windows.Forms.TextBox();
			this.labelYmax = new System.Windows.Forms.Label();
			this.textBoxYmax = new System.Windows.Forms.TextBox();
			this.labelStyle = new System.Windows.Forms.Label();
			this.radioButtonXlinear = new System.Windows.Forms.RadioButton();
			this.radioButtonXlog = new System.Windows.Forms.RadioButton();
			this.radioButtonYlinear = new System.Windows.Forms.RadioButton();
			this.radioButtonYlog = new System.Windows.Forms.RadioButton();
			this.labelGrid = new System.Windows.Forms.Label();
			this.labelXstart = new System.Windows.Forms.Label();
			this.textBoxXstart = new System.Windows.Forms.TextBox();
			this.labelXdelta = new System.Windows.Forms.Label();
			this.textBoxXdelta = new System.Windows.Forms.TextBox();
			this.labelYstart = new System.Windows.Forms.Label();
			this.textBoxYstart = new System.Windows.Forms.TextBox();
			this.labelYdelta = new System.Windows.Forms.Label();
			this.textBoxYdelta = new System.Windows.Forms.TextBox();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonOk = new System.Windows.Forms.Button();
			this.groupBoxYStyle = new System.Windows.Forms.GroupBox();
			this.checkBoxYdB = new System.Windows.Forms.CheckBox();
			this.groupBoxXStyle = new System.Windows.Forms.GroupBox();
			this.labelx = new System.Windows.Forms.Label();
			this.labely = new System.Windows.Forms.Label();
			this.textBoxLabelx = new System.Windows.Forms.TextBox();
			this.textBoxLabely = new System.Windows.Forms.TextBox();
			this.checkBoxGridLines = new System.Windows.Forms.CheckBox();
			this.groupBoxYStyle.SuspendLayout();
			this.groupBoxXStyle.SuspendLayout();
			base.SuspendLayout();
			// ---------------------------------------
			// Set properties
			// ---------------------------------------
			this.labelAxis.AutoSize = true;
			this.labelAxis.Location = new System.Drawing.Point(36, 32);
			this.labelAxis.Name = "labelAxis";
			this.labelAxis.Size = new System.Drawing.Size(46, 13);
			this.labelAxis.TabIndex = 0;
			this.labelAxis.Text = "Achsen:";
			this.labelX0x.AutoSize = true;
			this.labelX0x.Location = new System.Drawing.Point(92, 32);
			this.labelX0x.Name = "labelX0x";
			this.labelX0x.Size = new System.Drawing.Size(29, 13);
			this.labelX0x.TabIndex = 1;
			this.labelX0x.Text = "x0.x:";
			this.textBoxX0x.Location = new System.Drawing.Point(143, 29);
			this.textBoxX0x.MaxLength = 16;
			this.textBoxX0x.Name = "textBoxX0x";
			this.textBoxX0x.Size = new System.Drawing.Size(64, 20);
			this.textBoxX0x.TabIndex = 1;
			this.labelX0y.AutoSize = true;
			this.labelX0y.Location = new System.Drawing.Point(243, 32);
			this.labelX0y.Name = "labelX0y";
			this.labelX0y.Size = new System.Drawing.Size(29, 13);
			this.labelX0y.TabIndex = 3;
			this.labelX0y.Text = "x0.y:";
			this.textBoxX0y.Location = new System.Drawing.Point(294, 29);
			this.textBoxX0y.MaxLength = 16;
			this.textBoxX0y.Name = "textBoxX0y";
			this.textBoxX0y.Size = new System.Drawing.Size(64, 20);
			this.textBoxX0y.TabIndex = 10;
			this.labelRange.AutoSize = true;
			this.labelRange.Location = new System.Drawing.Point(36, 113);
			this.labelRange.Name = "labelRange";
			this.labelRange.Size = new System.Drawing.Size(46, 13);
			this.labelRange.TabIndex = 5;
			this.labelRange.Text = "Bereich:";
			this.labelXmin.AutoSize = true;
			this.labelXmin.Location = new System.Drawing.Point(92, 113);
			this.labelXmin.Name = "labelXmin";
			this.labelXmin.Size = new System.Drawing.Size(37, 13);
			this.labelXmin.TabIndex = 6;
			this.labelXmin.Text = "x_min:";
			this.textBoxXmin.Location = new System.Drawing.Point(143, 110);
			this.textBoxXmin.MaxLength = 16;
			this.textBoxXmin.Name = "textBoxXmin";
			this.textBoxXmin.Size = new System.Drawing.Size(64, 20);
			this.textBoxXmin.TabIndex = 3;
			this.labelXmax.AutoSize = true;
			this.labelXmax.Location = new System.Drawing.Point(92, 148);
			this.labelXmax.Name = "labelXmax";
			this.labelXmax.Size = new System.Drawing.Size(40, 13);
			this.labelXmax.TabIndex = 8;
			this.labelXmax.Text = "x_max:";
			this.textBoxXmax.Location = new System.Drawing.Point(143, 145);
			this.textBoxXmax.MaxLength = 16;
			this.textBoxXmax.Name = "textBoxXmax";
			this.textBoxXmax.Size = new System.Drawing.Size(64, 20);
			this.textBoxXmax.TabIndex = 4;
			this.labelYmin.AutoSize = true;
			this.labelYmin.Location = new System.Drawing.Point(243, 113);
			this.labelYmin.Name = "labelYmin";
			this.labelYmin.Size = new System.Drawing.Size(37, 13);
			this.labelYmin.TabIndex = 10;
			this.labelYmin.Text = "y_min:";
			this.textBoxYmin.Location = new System.Drawing.Point(294, 110);
			this.textBoxYmin.MaxLength = 16;
			this.textBoxYmin.Name = "textBoxYmin";
			this.textBoxYmin.Size = new System.Drawing.Size(64, 20);
			this.textBoxYmin.TabIndex = 12;
			this.labelYmax.AutoSize = true;
			this.labelYmax.Location = new System.Drawing.Point(243, 148);
			this.labelYmax.Name = "labelYmax";
			this.labelYmax.Size = new System.Drawing.Size(40, 13);
			this.labelYmax.TabIndex = 12;
			this.labelYmax.Text = "y_max:";
			this.textBoxYmax.Location = new System.Drawing.Point(294, 145);
			this.textBoxYmax.MaxLength = 16;
			this.textBoxYmax.Name = "textBoxYmax";
			this.textBoxYmax.Size = new System.Drawing.Size(64, 20);
			this.textBoxYmax.TabIndex = 13;
			this.labelStyle.AutoSize = true;
			this.labelStyle.Location = new System.Drawing.Point(36, 194);
			this.labelStyle.Name = "labelStyle";
			this.labelStyle.Size = new System.Drawing.Size(37, 13);
			this.labelStyle.TabIndex = 14;
			this.labelStyle.Text = "Skala:";
			this.radioButtonXlinear.AutoSize = true;
			this.radioButtonXlinear.Checked = true;
			this.radioButtonXlinear.Location = new System.Drawing.Point(48, 21);
			this.radioButtonXlinear.Name = "radioButtonXlinear";
			this.radioButtonXlinear.Size = new System.Drawing.Size(50, 17);
			this.radioButtonXlinear.TabIndex = 15;
			this.radioButtonXlinear.TabStop = true;
			this.radioButtonXlinear.Text = "linear";
			this.radioButtonXlinear.UseVisualStyleBackColor = true;
			this.radioButtonXlog.AutoSize = true;
			this.radioButtonXlog.Location = new System.Drawing.Point(48, 44);
			this.radioButtonXlog.Name = "radioButtonXlog";
			this.radioButtonXlog.Size = new System.Drawing.Size(39, 17);
			this.radioButtonXlog.TabIndex = 6;
			this.radioButtonXlog.Text = "log";
			this.radioButtonXlog.UseVisualStyleBackColor = true;
			this.radioButtonYlinear.AutoSize = true;
			this.radioButtonYlinear.Checked = true;
			this.radioButtonYlinear.Location = new System.Drawing.Point(48, 21);
			this.radioButtonYlinear.Name = "radioButtonYlinear";
			this.radioButtonYlinear.Size = new System.Drawing.Size(50, 17);
			this.radioButtonYlinear.TabIndex = 14;
			this.radioButtonYlinear.TabStop = true;
			this.radioButtonYlinear.Text = "linear";
			this.radioButtonYlinear.UseVisualStyleBackColor = true;
			this.radioButtonYlinear.CheckedChanged += new System.EventHandler(this.radioButtonYlinear_CheckedChanged);
			this.radioButtonYlog.AutoSize = true;
			this.radioButtonYlog.Location = new System.Drawing.Point(48, 44);
			this.radioButtonYlog.Name = "radioButtonYlog";
			this.radioButtonYlog.Size = new System.Drawing.Size(39, 17);
			this.radioButtonYlog.TabIndex = 15;
			this.radioButtonYlog.Text = "log";
			this.radioButtonYlog.UseVisualStyleBackColor = true;
			this.labelGrid.AutoSize = true;
			this.labelGrid.Location = new System.Drawing.Point(36, 260);
			this.labelGrid.Name = "labelGrid";
			this.labelGrid.Size = new System.Drawing.Size(35, 13);
			this.labelGrid.TabIndex = 19;
			this.labelGrid.Text = "Gitter:";
			this.labelXstart.AutoSize = true;
			this.labelXstart.Location = new System.Drawing.Point(92, 260);
			this.labelXstart.Name = "labelXstart";
			this.labelXstart.Size = new System.Drawing.Size(41, 13);
			this.labelXstart.TabIndex = 20;
			this.labelXstart.Text = "x_start:";
			this.textBoxXstart.Location = new System.Drawing.Point(143, 257);
			this.textBoxXstart.MaxLength = 16;
			this.textBoxXstart.Name = "textBoxXstart";
			this.textBoxXstart.Size = new System.Drawing.Size(64, 20);
			this.textBoxXstart.TabIndex = 7;
			this.labelXdelta.AutoSize = true;
			this.labelXdelta.Location = new System.Drawing.Point(92, 295);
			this.labelXdelta.Name = "labelXdelta";
			this.labelXdelta.Size = new System.Drawing.Size(33, 13);
			this.labelXdelta.TabIndex = 22;
			this.labelXdelta.Text = "delta:";
			this.textBoxXdelta.Location = new System.Drawing.Point(143, 292);
			this.textBoxXdelta.MaxLength = 16;
			this.textBoxXdelta.Name = "textBoxXdelta";
			this.textBoxXdelta.Size = new System.Drawing.Size(64, 20);
			this.textBoxXdelta.TabIndex = 9;
			this.labelYstart.AutoSize = true;
			this.labelYstart.Location = new System.Drawing.Point(243, 260);
			this.labelYstart.Name = "labelYstart";
			this.labelYstart.Size = new System.Drawing.Size(41, 13);
			this.labelYstart.TabIndex = 24;
			this.labelYstart.Text = "y_start:";
			this.textBoxYstart.Location = new System.Drawing.Point(294, 257);
			this.textBoxYstart.MaxLength = 16;
			this.textBoxYstart.Name = "textBoxYstart";
			this.textBoxYstart.Size = new System.Drawing.Size(64, 20);
			this.textBoxYstart.TabIndex = 16;
			this.labelYdelta.AutoSize = true;
			this.labelYdelta.Location = new System.Drawing.Point(243, 295);
			this.labelYdelta.Name = "labelYdelta";
			this.labelYdelta.Size = new System.Drawing.Size(33, 13);
			this.labelYdelta.TabIndex = 26;
			this.labelYdelta.Text = "delta:";
			this.textBoxYdelta.Location = new System.Drawing.Point(294, 292);
			this.textBoxYdelta.MaxLength = 16;
			this.textBoxYdelta.Name = "textBoxYdelta";
			this.textBoxYdelta.Size = new System.Drawing.Size(64, 20);
			this.textBoxYdelta.TabIndex = 17;
			this.buttonCancel.Location = new System.Drawing.Point(61, 345);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(130, 23);
			this.buttonCancel.TabIndex = 18;
			this.buttonCancel.Text = "abbrechen";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			this.buttonOk.Location = new System.Drawing.Point(246, 345);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(130, 23);
			this.buttonOk.TabIndex = 19;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			this.groupBoxYStyle.Controls.Add(this.checkBoxYdB);
			this.groupBoxYStyle.Controls.Add(this.radioButtonYlinear);
			this.groupBoxYStyle.Controls.Add(this.radioButtonYlog);
			this.groupBoxYStyle.Location = new System.Drawing.Point(246, 171);
			this.groupBoxYStyle.Name = "groupBoxYStyle";
			this.groupBoxYStyle.Size = new System.Drawing.Size(152, 80);
			this.groupBoxYStyle.TabIndex = 16;
			this.groupBoxYStyle.TabStop = false;
			this.checkBoxYdB.AutoSize = true;
			this.checkBoxYdB.Location = new System.Drawing.Point(101, 45);
			this.checkBoxYdB.Name = "checkBoxYdB";
			this.checkBoxYdB.Size = new System.Drawing.Size(39, 17);
			this.checkBoxYdB.TabIndex = 27;
			this.checkBoxYdB.Text = "dB";
			this.checkBoxYdB.UseVisualStyleBackColor = true;
			this.groupBoxXStyle.Controls.Add(this.radioButtonXlog);
			this.groupBoxXStyle.Controls.Add(this.radioButtonXlinear);
			this.groupBoxXStyle.Location = new System.Drawing.Point(95, 171);
			this.groupBoxXStyle.Name = "groupBoxXStyle";
			this.groupBoxXStyle.Size = new System.Drawing.Size(112, 80);
			this.groupBoxXStyle.TabIndex = 5;
			this.groupBoxXStyle.TabStop = false;
			this.labelx.AutoSize = true;
			this.labelx.Location = new System.Drawing.Point(92, 67);
			this.labelx.Name = "labelx";
			this.labelx.Size = new System.Drawing.Size(44, 13);
			this.labelx.TabIndex = 5;
			this.labelx.Text = "Label x:";
			this.labely.AutoSize = true;
			this.labely.Location = new System.Drawing.Point(243, 67);
			this.labely.Name = "labely";
			this.labely.Size = new System.Drawing.Size(44, 13);
			this.labely.TabIndex = 6;
			this.labely.Text = "Label y:";
			this.textBoxLabelx.Location = new System.Drawing.Point(143, 64);
			this.textBoxLabelx.MaxLength = 16;
			this.textBoxLabelx.Name = "textBoxLabelx";
			this.textBoxLabelx.Size = new System.Drawing.Size(64, 20);
			this.textBoxLabelx.TabIndex = 2;
			this.textBoxLabely.Location = new System.Drawing.Point(294, 64);
			this.textBoxLabely.MaxLength = 16;
			this.textBoxLabely.Name = "textBoxLabely";
			this.textBoxLabely.Size = new System.Drawing.Size(64, 20);
			this.textBoxLabely.TabIndex = 11;
			this.checkBoxGridLines.AutoSize = true;
			this.checkBoxGridLines.Checked = true;
			this.checkBoxGridLines.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxGridLines.Location = new System.Drawing.Point(39, 294);
			this.checkBoxGridLines.Name = "checkBoxGridLines";
			this.checkBoxGridLines.Size = new System.Drawing.Size(54, 17);
			this.checkBoxGridLines.TabIndex = 8;
			this.checkBoxGridLines.Text = "Linien";
			this.checkBoxGridLines.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.ClientSize = new System.Drawing.Size(435, 405);
			base.Controls.Add(this.checkBoxGridLines);
			base.Controls.Add(this.textBoxLabely);
			base.Controls.Add(this.textBoxLabelx);
			base.Controls.Add(this.labely);
			base.Controls.Add(this.labelx);
			base.Controls.Add(this.groupBoxXStyle);
			base.Controls.Add(this.groupBoxYStyle);
			base.Controls.Add(this.buttonOk);
			base.Controls.Add(this.buttonCancel);
			base.Controls.Add(this.textBoxYdelta);
			base.Controls.Add(this.labelYdelta);
			base.Controls.Add(this.textBoxYstart);
			base.Controls.Add(this.labelYstart);
			base.Controls.Add(this.textBoxXdelta);
			base.Controls.Add(this.labelXdelta);
			base.Controls.Add(this.textBoxXstart);
			base.Controls.Add(this.labelXstart);
			base.Controls.Add(this.labelGrid);
			base.Controls.Add(this.labelStyle);
			base.Controls.Add(this.textBoxYmax);
			base.Controls.Add(this.labelYmax);
			base.Controls.Add(this.textBoxYmin);
			base.Controls.Add(this.labelYmin);
			base.Controls.Add(this.textBoxXmax);
			base.Controls.Add(this.labelXmax);
			base.Controls.Add(this.textBoxXmin);
			base.Controls.Add(this.labelXmin);
			base.Controls.Add(this.labelRange);
			base.Controls.Add(this.textBoxX0y);
			base.Controls.Add(this.labelX0y);
			base.Controls.Add(this.textBoxX0x);
			base.Controls.Add(this.labelX0x);
			base.Controls.Add(this.labelAxis);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			base.KeyPreview = true;
			this.MaximumSize = new System.Drawing.Size(451, 444);
			this.MinimumSize = new System.Drawing.Size(451, 444);
			base.Name = "MVFormCosys";
			base.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Koordinatensystem";
			base.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVCosysForm_KeyDown);
			this.groupBoxYStyle.ResumeLayout(false);
			this.groupBoxYStyle.PerformLayout();
			this.groupBoxXStyle.ResumeLayout(false);
			this.groupBoxXStyle.PerformLayout();
			base.ResumeLayout(false);
			base.PerformLayout();
		}
	}
}
