/*
 * Lets the user enter a name and a numeric value and stores them as a scalar in the list the
 * caller passed in, changing that list in place. The constructor prefills both fields from an
 * entry whose name equals selectedName. On confirm, getDataItem parses the value, then
 * validationCheck checks the name, and only then is a same-named entry overwritten or a new one
 * appended. Enter in the name field moves to the value field, Enter in the value field confirms,
 * Escape cancels and F1 opens help.
 */
namespace MVs2 {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	using MCAnalysis;
	using RalneMex;

	/// <summary>
	/// Dialog that adds a named constant to the caller's scalar list, or overwrites it in place.
	/// </summary>
	public class MVFormAddConst : Form {
		private MVModel pOrgModel;
		private List<MCScalar> pOrgScalarList;

		private IContainer components = null;
		private Label labelName;
		private Label labelValue;
		private TextBox textBoxName;
		private TextBox textBoxValue;
		private Button buttonCancel;
		private Button buttonOk;

		public MVFormAddConst(object sender, MVModel pOM, List<MCScalar> pOSL, string selectedName) {
			InitializeComponent();
			this.Icon = new Icon(this.GetType(), "MVs2_Icon18.ico");
			pOrgModel = pOM;
			pOrgScalarList = pOSL;
			// Fills the fields from the first entry whose name matches exactly (case-sensitive).
			// selectedName must not be null.
			if (selectedName.Length > 0) {
				foreach (MCScalar m in pOrgScalarList) {
					if (string.Compare(m.name, selectedName) == 0) {
						fillData(m);
						return;
					}
				}
			}
		}

		private void showStdExceptionMessage(Exception exc, string msgFirst = "") {
			MVVarious.showStdExceptionMessage(exc, msgFirst, "");
		}

		private void fillData(MCScalar mcSc) {
			textBoxName.Text = mcSc.name;
			textBoxValue.Text = MVExpression.getValueString(mcSc.d_value);
		}

		/// <summary>
		/// A scalar is always returned, even when the value fails to parse. Callers must check that
		/// rc_Str is empty.
		/// </summary>
		private MCScalar getDataItem(out string rc_Str) {
			MCScalar mcSc = new MCScalar();
			string errHead = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\n\n";

			rc_Str = string.Empty;
			// The name is prepared here, so validation and the duplicate lookup in buttonOk_Click
			// both see the prepared form, not the raw text.
			mcSc.name = MVExpression.getPreparedNameString(textBoxName.Text);
			if (MVExpression.getDoubleFromString(textBoxValue.Text, out mcSc.d_value) == false) {
				rc_Str += "\t- Wert nicht lesbar\r\n";
			}
			// The header is added only when at least one error line exists, so an empty rc_Str
			// still means success.
			if (rc_Str.Length > 0) {
				rc_Str = errHead + rc_Str;
			}
			return mcSc;
		}

		private bool validationCheck(MCScalar mcSc, out string rc_Str) {
			rc_Str = string.Empty;
			// isValidName appends its messages to rc_Str through the ref parameter. The name
			// counts as valid exactly when nothing was appended.
			MVExpression.isValidName(mcSc.name, ref rc_Str);
			if (rc_Str.Length > 0) {
				MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
			}
			return (rc_Str.Length == 0);
		}

		private void buttonCancel_Click(object sender, EventArgs e) {
			this.Close();
		}

		private void buttonOk_Click(object sender, EventArgs e) {
			try {
				string errMsg;
				MCScalar mcSc = getDataItem(out errMsg);

				if (errMsg.Length > 0) {
					MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + errMsg, "Error");
					return;
				}
				if (validationCheck(mcSc, out errMsg)) {
					// An entry with the same name is overwritten in place, so anyone holding it
					// sees the new value. Otherwise the scalar is appended.
					MCScalar foundScalar = pOrgScalarList.Find(x => string.Compare(x.name, mcSc.name) == 0);

					if (foundScalar != null) {
						mcSc.copyTo(foundScalar);
					} else {
						pOrgScalarList.Add(mcSc);
					}
					// DialogResult becomes OK only after the list has been changed. Closing by
					// cancel or Escape leaves it unset, so the caller can tell the two outcomes
					// apart.
					this.DialogResult = DialogResult.OK;
					this.Close();
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
			}
		}

		/// <summary>
		/// With KeyPreview on, Escape cancels from any field.
		/// </summary>
		private void MVAddConstForm_KeyDown(object sender, KeyEventArgs e) {
			try {
				if (e.KeyCode == Keys.F1) {
					Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Konstanten");
				} else if (e.KeyCode == Keys.Escape) {
					buttonCancel_Click(sender, null);
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		private void textBoxName_KeyDown(object sender, KeyEventArgs e) {
			try {
				// Requiring no modifiers means Shift+Enter or Ctrl+Enter are left to the text box.
				if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None) {
					// Suppressing the key keeps Enter from reaching the text box. It moves focus
					// to the value field instead.
					e.SuppressKeyPress = true;
					textBoxValue.Focus();
				}
			} catch (Exception exc) {
				showStdExceptionMessage(exc);
			}
		}

		private void textBoxValue_KeyDown(object sender, KeyEventArgs e) {
			// Enter in the value field confirms. buttonOk_Click catches its own exceptions.
			if (e.KeyCode == Keys.Enter && e.Modifiers == Keys.None) {
				buttonOk_Click(sender, null);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// MaxLength 32 limits both inputs, and equal minimum and maximum sizes keep the window
		/// from being resized.
		/// </summary>
		private void InitializeComponent() {
			this.labelName = new Label();
			this.labelValue = new Label();
			this.textBoxName = new TextBox();
			this.textBoxValue = new TextBox();
			this.buttonCancel = new Button();
			this.buttonOk = new Button();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.AutoSize = true;
			this.labelName.Location = new Point(43, 40);
			this.labelName.Name = "labelName";
			this.labelName.Size = new Size(38, 13);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name:";
			// 
			// labelValue
			// 
			this.labelValue.AutoSize = true;
			this.labelValue.Location = new Point(43, 74);
			this.labelValue.Name = "labelValue";
			this.labelValue.Size = new Size(33, 13);
			this.labelValue.TabIndex = 1;
			this.labelValue.Text = "Wert:";
			// 
			// textBoxName
			// 
			this.textBoxName.Location = new Point(100, 37);
			this.textBoxName.MaxLength = 32;
			this.textBoxName.Name = "textBoxName";
			this.textBoxName.Size = new Size(100, 20);
			this.textBoxName.TabIndex = 2;
			this.textBoxName.KeyDown += new KeyEventHandler(this.textBoxName_KeyDown);
			// 
			// textBoxValue
			// 
			this.textBoxValue.Location = new Point(100, 71);
			this.textBoxValue.MaxLength = 32;
			this.textBoxValue.Name = "textBoxValue";
			this.textBoxValue.Size = new Size(100, 20);
			this.textBoxValue.TabIndex = 3;
			this.textBoxValue.KeyDown += new KeyEventHandler(this.textBoxValue_KeyDown);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Location = new Point(33, 116);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new Size(75, 23);
			this.buttonCancel.TabIndex = 4;
			this.buttonCancel.Text = "abbrechen";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
			// 
			// buttonOk
			// 
			this.buttonOk.Location = new Point(146, 116);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new Size(75, 23);
			this.buttonOk.TabIndex = 5;
			this.buttonOk.Text = "ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new EventHandler(this.buttonOk_Click);
			// 
			// MVFormAddConst
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(270, 177);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.textBoxValue);
			this.Controls.Add(this.textBoxName);
			this.Controls.Add(this.labelValue);
			this.Controls.Add(this.labelName);
			this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.KeyPreview = true;
			this.MaximumSize = new Size(286, 216);
			this.MinimumSize = new Size(286, 216);
			this.Name = "MVFormAddConst";
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Konstanten definieren";
			this.KeyDown += new KeyEventHandler(this.MVAddConstForm_KeyDown);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
