/*
 * Lets the user choose which numerical methods are applied to a differential equation object. For
 * equations where isDgl1Gew holds, it also sets how many x and y steps the direction field uses.
 * The constructor ticks check boxes from the method list passed in. Pressing ok builds a new list
 * and step counts on a throwaway RalneMexGew and reports parse and range errors. Only when both
 * checks pass does it write the list and counts back onto the original equation and close with
 * DialogResult.OK. Methods already present are reused as the same objects, while newly ticked ones
 * are copied from the template list in MVVarious.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


using MCAnalysis;


namespace RalneMex
{
	public class MVFormDglGewVerfahren : Form
	{
		// fremde Objekte
		private MVModel pOrgModel          = null;
		/// <summary>
		/// Equation being edited; it is written only in buttonOk_Click, after every check has
		/// passed.
		/// </summary>
		private RalneMexGew  pOrgDgl          = null;
		/// <summary>
		/// Methods present when the dialog opened; getDataItem reuses these instances instead of
		/// copying templates.
		/// </summary>
		private List<RalneMexMethod> pOrgDglMethods = null;
		/// <summary>
		/// Evaluates the step text boxes, so entries may be expressions over the model's scalar
		/// list rather than plain numbers.
		/// </summary>
		private MCExpressionEval mcExpressionEval = null;

		private System.ComponentModel.IContainer components;
		private GroupBox groupBoxGraphic;
		private Label labelYSteps;
		private TextBox textBoxRichtungsFeldYSteps;
		private TextBox textBoxRichtungsFeldXSteps;
		private Label labelXSteps;
		private CheckBox checkBoxRichtungsfeld;
		private GroupBox groupBoxSinglestep;
		private CheckBox checkBoxRungeKutta;
		private CheckBox checkBoxEulerImproved;
		private CheckBox checkBoxHeun;
		private CheckBox checkBoxEuler;
		private GroupBox groupBoxMultistep;
		private CheckBox checkBoxMilneSimpson;
		private CheckBox checkBoxAdamsBashforth;
		private CheckBox checkBoxMidPoint;
		private Button buttonOk;
		private Button buttonCancel;

		public MVFormDglGewVerfahren(MVModel pOM, RalneMexGew pOD, List<RalneMexMethod> pOML)
		{
			InitializeComponent();
			// The icon is loaded as an embedded resource located relative to this type.
			Icon = new Icon(GetType(), "RalneMex_Icon18.ico");

			pOrgModel    = pOM;
			pOrgDgl      = pOD;
			pOrgDglMethods = pOML;

			mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);
			// For other equation kinds the direction-field controls stay visible but cannot be
			// edited, and fillData leaves their text boxes empty.
			if (!pOrgDgl.isDgl1Gew())
			{
				groupBoxGraphic.Enabled = false;
			}

			fillData(pOrgDgl, pOrgDglMethods);
		}

		// functions/sub prozedures

		private void showStdExceptionMessage(Exception exc, string msgFirst = "")
		{
			MVVarious.showStdExceptionMessage(exc, msgFirst, "");
		}

		private void fillData(RalneMexGew ralneMexDef, List<RalneMexMethod> mvMethodList)
		{
			if (ralneMexDef.isDgl1Gew())
			{
				// Each box is ticked when the list holds at least one method of that kind;
				// duplicates make no difference.
				checkBoxRichtungsfeld.Checked         = mvMethodList.Find(x => x.isDirectionField())  != null;
				textBoxRichtungsFeldXSteps.Text           = ralneMexDef.nrOfDirFieldX.ToString();
				textBoxRichtungsFeldYSteps.Text           = ralneMexDef.nrOfDirFieldY.ToString();
			}
			checkBoxEuler.Checked                 = mvMethodList.Find(x => x.isEuler()) != null;
			checkBoxEulerImproved.Checked         = mvMethodList.Find(x => x.isEulerImproved()) != null;
			checkBoxHeun.Checked                  = mvMethodList.Find(x => x.isHeun()) != null;
			checkBoxRungeKutta.Checked            = mvMethodList.Find(x => x.isRungeKutta()) != null;
			checkBoxMidPoint.Checked              = mvMethodList.Find(x => x.isMidPoint()) != null;
			checkBoxMilneSimpson.Checked          = mvMethodList.Find(x => x.isMilneSipson()) != null;
			checkBoxAdamsBashforth.Checked        = mvMethodList.Find(x => x.isAdamsBashforth()) != null;
		}

		private List<RalneMexMethod> getDataItem(RalneMexGew ralneMexDef, out string rc_Str)
		{
			// The result order is fixed by the checks below: direction field, Euler, improved
			// Euler, Heun, Runge-Kutta, midpoint, Milne-Simpson, Adams-Bashforth, whatever order
			// the original list had.
			List<RalneMexMethod> ralneMexList = new List<RalneMexMethod>();
			RalneMexMethod item;
			MVExpression.RCDouble rc;
			string error_message = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

			rc_Str = string.Empty;

			// Tested on the original equation because ralneMexDef is a fresh object.
			if (pOrgDgl.isDgl1Gew())
			{
				if (checkBoxRichtungsfeld.Checked)
				{
					// Reusing the existing instance keeps its current settings; only a method
					// ticked in this dialog for the first time gets a fresh copy of the template.
					item = pOrgDglMethods.Find(x => x.isDirectionField());
					if (item != null)
					{
						ralneMexList.Add(item);
					}
					else
					{
						ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isDirectionField()))?.getCopy());
					}
				}
				double datD;
				if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBoxRichtungsFeldXSteps.Text, out datD, mcExpressionEval)) != MVExpression.RCDouble.OK)
				{
					rc_Str += "- x-Schritte im Richtungsfeld \t- ErrorCode [" + rc.ToString() + "]\r\n";
				}
				// The value is stored whether or not parsing succeeded, since rc_Str carries the
				// failure. The cast truncates toward zero, so 12.7 becomes 12 and 2.9 becomes 2.
				ralneMexDef.nrOfDirFieldX = (int)datD;

				if ((rc = MVExpression.getDoubleFromStringWithErrorCode(textBoxRichtungsFeldYSteps.Text, out datD, mcExpressionEval)) != MVExpression.RCDouble.OK)
				{
					rc_Str += "- y-Schritte im Richtungsfeld \t- ErrorCode [" + rc.ToString() + "]\r\n";
				}
				ralneMexDef.nrOfDirFieldY = (int)datD;
			}

			if (checkBoxEuler.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isEuler());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isEuler()))?.getCopy());
				}
			}
			if (checkBoxEulerImproved.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isEulerImproved());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isEulerImproved()))?.getCopy());
				}
			}
			if (checkBoxHeun.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isHeun());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isHeun()))?.getCopy());
				}
			}
			if (checkBoxRungeKutta.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isRungeKutta());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isRungeKutta()))?.getCopy());
				}
			}
			if (checkBoxMidPoint.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isMidPoint());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isMidPoint()))?.getCopy());
				}
			}
			if (checkBoxMilneSimpson.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isMilneSipson());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isMilneSipson()))?.getCopy());
				}
			}
			if (checkBoxAdamsBashforth.Checked)
			{
				item = pOrgDglMethods.Find(x => x.isAdamsBashforth());
				if (item != null)
				{
					ralneMexList.Add(item);
				}
				else
				{
					ralneMexList.Add((MVVarious.ralneMexMethodList.Find(x => x.isAdamsBashforth()))?.getCopy());
				}
			}

			// The heading is prepended only when at least one field failed, so an empty rc_Str
			// still means success to the caller.
			if (rc_Str.Length > 0)
			{
				rc_Str = error_message + rc_Str;
			}
			return ralneMexList;
		}

		private bool validationCheck(RalneMexGew ralneMexDef, List<RalneMexMethod> mvMethodList, out string rc_Str)
		{
			rc_Str = string.Empty;

			if (pOrgDgl.isDgl1Gew())
			{
				// Both counts must lie in 2..100 inclusive: 1 and 101 are rejected, while 2 and
				// 100 pass.
				if ((ralneMexDef.nrOfDirFieldX < 2) || (ralneMexDef.nrOfDirFieldX > 100))
				{
					rc_Str += "- Richtungsfeld-Schritte (x-Schritte) nicht im gültigen Bereich [" + 2.ToString() + ", " + 100.ToString() + "]!\r\n";
				}
				if ((ralneMexDef.nrOfDirFieldY < 2) || (ralneMexDef.nrOfDirFieldY > 100))
				{
					rc_Str += "- Richtungsfeld-Schritte (y-Schritte) nicht im gültigen Bereich [" + 2.ToString() + ", " + 100.ToString() + "]!\r\n";
				}
			}

			if (rc_Str.Length > 0)
			{
				// The message is shown here, so callers only need the returned flag.
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
			}
			return rc_Str.Length == 0;
		}

		// Eventhandler

		// Button
		private void buttonCancel_Click(object sender, EventArgs e)
		{
			try
			{
				Close();
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc, "");
			}
		}

		private void buttonOk_Click(object sender, EventArgs e)
		{
			try
			{
				string rc_Str;
				// A fresh RalneMexGew receives the parsed counts, so a rejected attempt leaves
				// pOrgDgl unchanged.
				RalneMexGew tmpDef = new RalneMexGew();
				List<RalneMexMethod> tmpMeths = getDataItem(tmpDef, out rc_Str);

				// Parse errors stop here, so range checks run only on values that parsed.
				if (rc_Str.Length > 0)
				{
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
				}
				else
				{
					if (validationCheck(tmpDef, tmpMeths, out rc_Str))
					{
						// The whole method list is replaced, so unticked methods are dropped and
						// kept ones remain the same objects.
						pOrgDgl.mvMethodList = tmpMeths;
						if (pOrgDgl.isDgl1Gew())
						{
							pOrgDgl.nrOfDirFieldX = tmpDef.nrOfDirFieldX;
							pOrgDgl.nrOfDirFieldY = tmpDef.nrOfDirFieldY;
						}

						// DialogResult is set before Close so the caller sees OK; the cancel path
						// never sets it.
						DialogResult = DialogResult.OK;
						Close();
					}
				}
			}
			catch (Exception exc)
			{
				showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
			}
		}

		// Key
		private void MVFormDglGewVerfahren_KeyDown(object sender, KeyEventArgs e)
		{
			// Receives keys even while a child control has focus, because KeyPreview is enabled in
			// InitializeComponent.
			if (e.KeyCode == Keys.F1)
			{
				Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "numerische Verfahren");
			}
			else
			{
				if (e.KeyCode == Keys.Escape)
				{
					// Escape behaves like the cancel button; that handler ignores its arguments,
					// so null is passed.
					buttonCancel_Click(sender, null);
				}
			}
		}

		/// <summary>
		/// Same F1 help and Escape handling, for System.Windows.Input key events.
		/// </summary>
		private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			if (e.Key == System.Windows.Input.Key.F1)
			{
				Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "numerische Verfahren");
			}
			else
			{
				if (e.Key == System.Windows.Input.Key.Escape)
				{
					buttonCancel_Click(sender, null);
				}
			}
		}

		#region Vom Windows Form-Designer generierter Code

		/// <summary>Clean up any resources being used.</summary>

		protected override void Dispose(bool disposing)
		{
			// Designer-created components are released only on an explicit dispose, not from the
			// finalizer path.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout: the two step boxes accept at most four characters, and equal minimum
		/// and maximum sizes keep the window from being resized.
		/// </summary>
		private void InitializeComponent()
		{
			this.groupBoxGraphic = new System.Windows.Forms.GroupBox();
			this.labelYSteps = new System.Windows.Forms.Label();
			this.textBoxRichtungsFeldYSteps = new System.Windows.Forms.TextBox();
			this.textBoxRichtungsFeldXSteps = new System.Windows.Forms.TextBox();
			this.labelXSteps = new System.Windows.Forms.Label();
			this.checkBoxRichtungsfeld = new System.Windows.Forms.CheckBox();
			this.groupBoxSinglestep = new System.Windows.Forms.GroupBox();
			this.checkBoxRungeKutta = new System.Windows.Forms.CheckBox();
			this.checkBoxEulerImproved = new System.Windows.Forms.CheckBox();
			this.checkBoxHeun = new System.Windows.Forms.CheckBox();
			this.checkBoxEuler = new System.Windows.Forms.CheckBox();
			this.groupBoxMultistep = new System.Windows.Forms.GroupBox();
			this.checkBoxMilneSimpson = new System.Windows.Forms.CheckBox();
			this.checkBoxAdamsBashforth = new System.Windows.Forms.CheckBox();
			this.checkBoxMidPoint = new System.Windows.Forms.CheckBox();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.groupBoxGraphic.SuspendLayout();
			this.groupBoxSinglestep.SuspendLayout();
			this.groupBoxMultistep.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxGraphic
			// 
			this.groupBoxGraphic.Controls.Add(this.labelYSteps);
			this.groupBoxGraphic.Controls.Add(this.textBoxRichtungsFeldYSteps);
			this.groupBoxGraphic.Controls.Add(this.textBoxRichtungsFeldXSteps);
			this.groupBoxGraphic.Controls.Add(this.labelXSteps);
			this.groupBoxGraphic.Controls.Add(this.checkBoxRichtungsfeld);
			this.groupBoxGraphic.Location = new System.Drawing.Point(44, 28);
			this.groupBoxGraphic.Name = "groupBoxGraphic";
			this.groupBoxGraphic.Size = new System.Drawing.Size(375, 50);
			this.groupBoxGraphic.TabIndex = 1;
			this.groupBoxGraphic.TabStop = false;
			this.groupBoxGraphic.Text = "grafisches Verfahren";
			// 
			// labelYSteps
			// 
			this.labelYSteps.AutoSize = true;
			this.labelYSteps.Location = new System.Drawing.Point(264, 20);
			this.labelYSteps.Name = "labelYSteps";
			this.labelYSteps.Size = new System.Drawing.Size(60, 13);
			this.labelYSteps.TabIndex = 6;
			this.labelYSteps.Text = "y-Schritten ";
			// 
			// textBoxRichtungsFeldYSteps
			// 
			this.textBoxRichtungsFeldYSteps.Location = new System.Drawing.Point(217, 16);
			this.textBoxRichtungsFeldYSteps.MaxLength = 4;
			this.textBoxRichtungsFeldYSteps.Name = "textBoxRichtungsFeldYSteps";
			this.textBoxRichtungsFeldYSteps.Size = new System.Drawing.Size(40, 20);
			this.textBoxRichtungsFeldYSteps.TabIndex = 5;
			// 
			// textBoxRichtungsFeldXSteps
			// 
			this.textBoxRichtungsFeldXSteps.Location = new System.Drawing.Point(130, 16);
			this.textBoxRichtungsFeldXSteps.MaxLength = 4;
			this.textBoxRichtungsFeldXSteps.Name = "textBoxRichtungsFeldXSteps";
			this.textBoxRichtungsFeldXSteps.Size = new System.Drawing.Size(40, 20);
			this.textBoxRichtungsFeldXSteps.TabIndex = 3;
			// 
			// labelXSteps
			// 
			this.labelXSteps.AutoSize = true;
			this.labelXSteps.Location = new System.Drawing.Point(176, 20);
			this.labelXSteps.Name = "labelXSteps";
			this.labelXSteps.Size = new System.Drawing.Size(39, 13);
			this.labelXSteps.TabIndex = 4;
			this.labelXSteps.Text = "x- und ";
			// 
			// checkBoxRichtungsfeld
			// 
			this.checkBoxRichtungsfeld.AutoSize = true;
			this.checkBoxRichtungsfeld.Location = new System.Drawing.Point(17, 19);
			this.checkBoxRichtungsfeld.Name = "checkBoxRichtungsfeld";
			this.checkBoxRichtungsfeld.Size = new System.Drawing.Size(107, 17);
			this.checkBoxRichtungsfeld.TabIndex = 2;
			this.checkBoxRichtungsfeld.Text = "Richtungsfeld mit";
			this.checkBoxRichtungsfeld.UseVisualStyleBackColor = true;
			// 
			// groupBoxSinglestep
			// 
			this.groupBoxSinglestep.Controls.Add(this.checkBoxRungeKutta);
			this.groupBoxSinglestep.Controls.Add(this.checkBoxEulerImproved);
			this.groupBoxSinglestep.Controls.Add(this.checkBoxHeun);
			this.groupBoxSinglestep.Controls.Add(this.checkBoxEuler);
			this.groupBoxSinglestep.Location = new System.Drawing.Point(44, 96);
			this.groupBoxSinglestep.Name = "groupBoxSinglestep";
			this.groupBoxSinglestep.Size = new System.Drawing.Size(375, 75);
			this.groupBoxSinglestep.TabIndex = 7;
			this.groupBoxSinglestep.TabStop = false;
			this.groupBoxSinglestep.Text = "Einschritt-Verfahren";
			// 
			// checkBoxRungeKutta
			// 
			this.checkBoxRungeKutta.AutoSize = true;
			this.checkBoxRungeKutta.Location = new System.Drawing.Point(183, 44);
			this.checkBoxRungeKutta.Name = "checkBoxRungeKutta";
			this.checkBoxRungeKutta.Size = new System.Drawing.Size(143, 17);
			this.checkBoxRungeKutta.TabIndex = 11;
			this.checkBoxRungeKutta.Text = "klassisches Runge-Kutta";
			this.checkBoxRungeKutta.UseVisualStyleBackColor = true;
			// 
			// checkBoxEulerImproved
			// 
			this.checkBoxEulerImproved.AutoSize = true;
			this.checkBoxEulerImproved.Location = new System.Drawing.Point(183, 20);
			this.checkBoxEulerImproved.Name = "checkBoxEulerImproved";
			this.checkBoxEulerImproved.Size = new System.Drawing.Size(113, 17);
			this.checkBoxEulerImproved.TabIndex = 9;
			this.checkBoxEulerImproved.Text = "verbessertes Euler";
			this.checkBoxEulerImproved.UseVisualStyleBackColor = true;
			// 
			// checkBoxHeun
			// 
			this.checkBoxHeun.AutoSize = true;
			this.checkBoxHeun.Location = new System.Drawing.Point(17, 44);
			this.checkBoxHeun.Name = "checkBoxHeun";
			this.checkBoxHeun.Size = new System.Drawing.Size(52, 17);
			this.checkBoxHeun.TabIndex = 10;
			this.checkBoxHeun.Text = "Heun";
			this.checkBoxHeun.UseVisualStyleBackColor = true;
			// 
			// checkBoxEuler
			// 
			this.checkBoxEuler.AutoSize = true;
			this.checkBoxEuler.Location = new System.Drawing.Point(17, 20);
			this.checkBoxEuler.Name = "checkBoxEuler";
			this.checkBoxEuler.Size = new System.Drawing.Size(136, 17);
			this.checkBoxEuler.TabIndex = 8;
			this.checkBoxEuler.Text = "Eulersches Polygonzug";
			this.checkBoxEuler.UseVisualStyleBackColor = true;
			// 
			// groupBoxMultistep
			// 
			this.groupBoxMultistep.Controls.Add(this.checkBoxMilneSimpson);
			this.groupBoxMultistep.Controls.Add(this.checkBoxAdamsBashforth);
			this.groupBoxMultistep.Controls.Add(this.checkBoxMidPoint);
			this.groupBoxMultistep.Location = new System.Drawing.Point(44, 189);
			this.groupBoxMultistep.Name = "groupBoxMultistep";
			this.groupBoxMultistep.Size = new System.Drawing.Size(375, 75);
			this.groupBoxMultistep.TabIndex = 12;
			this.groupBoxMultistep.TabStop = false;
			this.groupBoxMultistep.Text = "Mehrschritt-Verfahren";
			// 
			// checkBoxMilneSimpson
			// 
			this.checkBoxMilneSimpson.AutoSize = true;
			this.checkBoxMilneSimpson.Location = new System.Drawing.Point(183, 20);
			this.checkBoxMilneSimpson.Name = "checkBoxMilneSimpson";
			this.checkBoxMilneSimpson.Size = new System.Drawing.Size(94, 17);
			this.checkBoxMilneSimpson.TabIndex = 14;
			this.checkBoxMilneSimpson.Text = "Milne-Simpson";
			this.checkBoxMilneSimpson.UseVisualStyleBackColor = true;
			// 
			// checkBoxAdamsBashforth
			// 
			this.checkBoxAdamsBashforth.AutoSize = true;
			this.checkBoxAdamsBashforth.Location = new System.Drawing.Point(17, 44);
			this.checkBoxAdamsBashforth.Name = "checkBoxAdamsBashforth";
			this.checkBoxAdamsBashforth.Size = new System.Drawing.Size(106, 17);
			this.checkBoxAdamsBashforth.TabIndex = 15;
			this.checkBoxAdamsBashforth.Text = "Adams-Bashforth";
			this.checkBoxAdamsBashforth.UseVisualStyleBackColor = true;
			// 
			// checkBoxMidPoint
			// 
			this.checkBoxMidPoint.AutoSize = true;
			this.checkBoxMidPoint.Location = new System.Drawing.Point(17, 20);
			this.checkBoxMidPoint.Name = "checkBoxMidPoint";
			this.checkBoxMidPoint.Size = new System.Drawing.Size(114, 17);
			this.checkBoxMidPoint.TabIndex = 13;
			this.checkBoxMidPoint.Text = "Mittelpunkts-Regel";
			this.checkBoxMidPoint.UseVisualStyleBackColor = true;
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new System.Drawing.Point(261, 295);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(140, 29);
			this.buttonOk.TabIndex = 22;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new System.Drawing.Point(61, 295);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(140, 29);
			this.buttonCancel.TabIndex = 21;
			this.buttonCancel.Text = "abbrechen";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// MVFormDglGewVerfahren
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(466, 351);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.groupBoxMultistep);
			this.Controls.Add(this.groupBoxSinglestep);
			this.Controls.Add(this.groupBoxGraphic);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.KeyPreview = true;
			this.MaximumSize = new System.Drawing.Size(482, 390);
			this.MinimumSize = new System.Drawing.Size(482, 390);
			this.Name = "MVFormDglGewVerfahren";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Verfahren zur Dgl.-Berechnung";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVFormDglGewVerfahren_KeyDown);
			this.groupBoxGraphic.ResumeLayout(false);
			this.groupBoxGraphic.PerformLayout();
			this.groupBoxSinglestep.ResumeLayout(false);
			this.groupBoxSinglestep.PerformLayout();
			this.groupBoxMultistep.ResumeLayout(false);
			this.groupBoxMultistep.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
	}

}
