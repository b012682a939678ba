/*
 * Edits the dataset definitions inside a caller's plot list. The constructor copies every plot
 * into localPlotList, and the combo box lists only the plots that are datasets; selecting a name
 * fills the controls through fillData. Add parses and validates the fields, then either updates
 * the dataset with that name in place or appends a new definition. Delete removes a plot by name,
 * and both Add and Delete set dialogDataChanged. OK replaces the caller's list contents with
 * localPlotList and reports DialogResult OK only if such an edit happened, while Cancel and Escape
 * discard every edit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
    public class MVFormDataset : Form
    {
	    #region Variablen
        /// <summary>
        /// localPlotList holds copies that the dialog edits. pOrgPlotList is the caller's list and
        /// is written only on OK.
        /// </summary>
        private List<MVSinglePlot>
            localPlotList,
            pOrgPlotList;

        /// <summary>
        /// Set by each successful add or delete and never reset. This flag alone decides the result
        /// of OK, with no comparison of contents. Example: adding a series and then deleting it
        /// still reports OK.
        /// </summary>
        private bool dialogDataChanged;

        private IContainer components;
        private Label labelFile;
        private Button buttonSelect;
        private Label labelColumnNr;
        private TextBox textBoxColumns;
        private Label labelXColumn;
        private TextBox textBoxXColumn;
        private Label labelYColumn;
        private TextBox textBoxYColumn;
        private Label labelSeparator;
        private TextBox textBoxSeparator;
        private ComboBox comboBoxName;
        private Button buttonCancel;
        private Button buttonOk;
        private Button buttonAdd;
        private Button buttonDelete;
        private Label labelName;
        private TextBox textBoxFilename;
        private CheckBox checkBoxVisible;
        private OpenFileDialog openFileDialogDataset;
	    #endregion

	    #region Konstruktoren
        /// <summary>
        /// sender is not used. The list is kept by reference because buttonOk_Click refills that
        /// same list object.
        /// </summary>
        public MVFormDataset(object sender
	        , List<MVSinglePlot> pOSPL)
        {
            InitializeComponent();
            Icon = new Icon(GetType(), "MVs2_Icon18.ico");

            pOrgPlotList = pOSPL;
            localPlotList=new List<MVSinglePlot>();
            this.dialogDataChanged=false;

            // Each plot is copied so edits and deletions leave the caller's objects untouched
            // until OK. A null list starts the dialog empty.
            if (pOrgPlotList != null)
                foreach (var tPlot in pOrgPlotList)
                    localPlotList.Add(tPlot.getCopy());

            // This is the default shown for a new series. fillData overwrites it with the stored
            // separator.
            textBoxSeparator.Text = "Tab/ /;";
            // Setting index 0 raises SelectedIndexChanged, which fills the controls from the first
            // dataset. With no datasets, the fields keep their designer defaults and the separator
            // default above.
            updateComboBoxName();
            if (comboBoxName.Items.Count > 0)
                comboBoxName.SelectedIndex = 0;

            // Only existing files can be picked. The first filter entry limits the view to .txt
            // files.
            openFileDialogDataset.DefaultExt = "txt";
            openFileDialogDataset.Filter = "MVDatenreihendatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
            openFileDialogDataset.CheckFileExists = true;
            openFileDialogDataset.Title = "Dateiauswahl";
        }
	    #endregion

	    #region Funktionen
        private void showStdExceptionMessage(Exception exc
	        , string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc,
	            msgFirst, "");
        }
		#endregion
        #region private

        /// <summary>
        /// Only datasets are listed. Other plot types stay in localPlotList and are passed back on
        /// OK. The previous selection is restored by name after the rebuild.
        /// </summary>
        private void updateComboBoxName()
        {
            // Read before Clear, since clearing the items drops the current selection.
            var sel = (string)comboBoxName.SelectedItem;
	        comboBoxName.Items.Clear();
	        foreach (var tPlot in localPlotList)
	        {
		        if (tPlot.isDataset()==true)
		        {
			        comboBoxName.Items.Add(tPlot.name);
		        }
	        }
			// A name that is no longer listed, for example after a delete, leaves no item
			// selected. A name that is still listed is selected again, which raises
			// SelectedIndexChanged and reloads its fields.
			comboBoxName.SelectedItem = sel;
        }

        /// <summary>
        /// Does not touch the name. The combo box already shows it, because this is called from its
        /// selection handler.
        /// </summary>
        private void fillData(MVDatasetDefinition mvDatasetDef)
        {
            textBoxFilename.Text = mvDatasetDef.path;
            textBoxSeparator.Text = mvDatasetDef.separator;
            textBoxColumns.Text = mvDatasetDef.total_columns.ToString();
            textBoxXColumn.Text = mvDatasetDef.x_column.ToString();
            textBoxYColumn.Text = mvDatasetDef.y_column.ToString();
            checkBoxVisible.Checked = mvDatasetDef.visible;
        }

        /// <summary>
        /// All three numbers are parsed before reporting, so one message lists every bad field. A
        /// non-empty rc_Str means failure, and the returned object must then be ignored.
        /// </summary>
        private MVDatasetDefinition getDataItem(out string rc_Str )
        {
            var tMVDDef = new MVDatasetDefinition();
            double tMyValue;
            string msgstr;

            rc_Str = string.Empty;

            // The name is normalised by MVExpression.getPreparedPlotNameString, and the later name
            // lookups use this prepared form. The separator is not read from the text box, so it
            // stays as MVDatasetDefinition's constructor sets it.
            tMVDDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            tMVDDef.path = textBoxFilename.Text;
            if (!MVExpression.getDoubleFromString(textBoxColumns.Text, out tMyValue))
                rc_Str += "\t- gesamte Spaltenzahl\r\n";
            // The cast truncates toward zero, so "2.7" becomes 2.
            tMVDDef.total_columns = (int)tMyValue;
            if (!MVExpression.getDoubleFromString(textBoxXColumn.Text, out tMyValue))
                rc_Str += "\t- x-Spalte\r\n";
            // On a failed parse the truncated value is still assigned. It is never used, because
            // rc_Str is then non-empty.
            tMVDDef.x_column = (int)tMyValue;
            if (!MVExpression.getDoubleFromString(textBoxYColumn.Text, out tMyValue))
                rc_Str += "\t- y-Spalte\r\n";
            tMVDDef.y_column = (int)tMyValue;
            tMVDDef.visible = checkBoxVisible.Checked;

            msgstr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\n\n";

            if (rc_Str.Length > 0)
                rc_Str = msgstr + rc_Str;
            return tMVDDef;
        }

        /// <summary>
        /// Returns true only when no rule added text. Example: total 3, x 1, y 4 gives the y-column
        /// error. The message box is shown here, not by the caller.
        /// </summary>
        private bool validationCheck(MVDatasetDefinition mvDatasetDef
	        , out string rc_Str)
        {
            rc_Str = string.Empty;

            // isValidPlotName appends its own messages through ref, so a bad name fails the same
            // check as the column rules.
            MVExpression.isValidPlotName(mvDatasetDef.name, ref rc_Str);
            if (mvDatasetDef.path.Length == 0)
                rc_Str += "\t- Fehlender Dateiname oder -pfad!\r\n";
            if (mvDatasetDef.separator.Length == 0)
                rc_Str += "\t- Fehlender Separator!\r\n";
            // Example: total 0 with x 1 and y 1 gives the below-1 message, and also both column
            // messages because 1 > 0.
            if (mvDatasetDef.x_column < 1
	            || mvDatasetDef.y_column < 1
	            || mvDatasetDef.total_columns < 1)
                rc_Str += "\t- Ein Spaltenwert kleiner als 1!\r\n";
            if (mvDatasetDef.x_column > mvDatasetDef.total_columns)
                rc_Str += "\t- x-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
            if (mvDatasetDef.y_column > mvDatasetDef.total_columns)
                rc_Str += "\t- y-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
            if (rc_Str.Length > 0)
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n"+rc_Str
	                , @"Fehler");

            return rc_Str.Length == 0;
        }

        #endregion
		#region EventHandler

        private void comboBoxName_SelectedIndexChanged(object sender
	        , EventArgs e)
        {
	        try
	        {
		        // A missing selection becomes an empty name, which finds no dataset.
		        var name = comboBoxName.SelectedItem?.ToString()
			        ?? string.Empty;
		        // The cast is safe because the predicate only matches datasets.
		        var mvdd = (MVDatasetDefinition)localPlotList.Find(x =>
			        x.isDataset()
			        && string.Compare(x.name, name)==0);
		        if (mvdd != null)
		        {
			        fillData( mvdd);
		        }
		        else
		        {
			        MessageBox.Show(@"Ausgewählte Daten konnten nicht gefunden werden!");
		        }
	        }
	        catch (Exception exc)
	        {
		        showStdExceptionMessage(exc);
	        }
        }

        private void buttonSelect_Click(object sender
	        , EventArgs e)
        {
            try
            {
                // Only a confirmed choice replaces the path. Cancelling the file dialog keeps the
                // previous text.
                if (openFileDialogDataset.ShowDialog() == DialogResult.OK)
					textBoxFilename.Text = openFileDialogDataset.FileName;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonDelete_Click(object sender
	        , EventArgs e)
        {
	        try
	        {
		        // No item selected, for example a name that was typed but never chosen, so nothing
		        // is deleted and the flag stays unchanged.
		        if (comboBoxName.SelectedItem == null) return;
		        var name = (string)comboBoxName.SelectedItem;
		        // List.Remove uses Equals, so this fresh instance matches only if MVSinglePlot
		        // equality compares by name. Only the first match is removed.
		        localPlotList.Remove(new MVSinglePlot(name));
		        updateComboBoxName();
		        this.dialogDataChanged=true;
		    }
	        catch (Exception exc)
	        {
		        showStdExceptionMessage(exc);
	        }
        }

        private void buttonAdd_Click(object sender
	        , EventArgs e)
        {
            MVDatasetDefinition mvDatasetDef;

            try
            {
	            mvDatasetDef = getDataItem(out var rc_Str);
	            // Parse errors are shown here with an extra note. Validation shows its own message
	            // box, so no second box appears on that path.
	            if (rc_Str.Length > 0)
	            {
			        MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!" +
			                        " Daten konnten nicht gelesen werden!\r\n\r\n"
			                        +rc_Str, @"Fehler");
		                return;
	            }
	            if (validationCheck(mvDatasetDef, out rc_Str))
				{
					// The lookup matches any plot type by name, so a non-dataset with the same
					// prepared name is found as well.
					var yPlot = localPlotList.Find(x =>
						string.Compare(x.name, mvDatasetDef.name)==0);

					// The empty property pattern is a non-null test, so this branch runs only for
					// an existing dataset.
					if (yPlot is ( {} ) && yPlot.isDataset())
		            {
						yPlot.mvPen.copyTo(mvDatasetDef.mvPen);
			            yPlot.mvLegend.copyTo(mvDatasetDef.mvLegend);
						// Order matters: the existing pen and legend go into the new definition
						// first, so copying it back onto the existing object keeps them while
						// taking the new fields.
						mvDatasetDef.copyTo((MVDatasetDefinition)yPlot);
		            }
		            else
	                {
		                // A non-dataset plot with the same name is replaced by the new dataset.
		                // Because it is removed first, it does not count against the limit.
		                if (yPlot != null)
			                localPlotList.Remove(yPlot);
		                else if (localPlotList.Count >= 300)
		                {
			                MessageBox.Show("Die maximale Anzahl ["
			                                +300.ToString()
			                                +"] von Plots ist bereits erreicht!"
			                                 +" Die Datenreihe kann nicht in"
			                                 +" die Liste aufgenommen werden!"
			                                 ,@"Hinweis"
				                , MessageBoxButtons.OKCancel
				                , MessageBoxIcon.Warning);
							return;
		                }
						// The parsed definition object itself is stored, with the pen and legend
						// of a freshly constructed MVDatasetDefinition.
						localPlotList.Add(mvDatasetDef);
	                }
	                updateComboBoxName();
	                this.dialogDataChanged=true;
				}
			}
            catch (Exception exc)
            {
                showStdExceptionMessage(exc,
	                "Bitte prüfen Sie Ihre Eingaben!"+
	                " Daten konnten nicht gelesen werden!");
            }
        }

        private void buttonCancel_Click(object sender
	        , EventArgs e)
        {
            try
            {
                // The caller's list is never touched on cancel.
                localPlotList.Clear();
                // Close without setting DialogResult returns Cancel to a modal caller.
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender
	        , EventArgs e)
        {
            try
            {
                // The caller's list object is refilled in place, so any other reference to it sees
                // the new contents.
                pOrgPlotList.Clear();
	            // The same objects move over, that is the constructor's copies and any newly added
	            // definitions, without being copied again.
	            foreach (var mVSinglePlot in localPlotList)
	            {
		            pOrgPlotList.Add(mVSinglePlot);
	            }
                // Clearing the local list does not affect the objects, which are now held by
                // pOrgPlotList.
                localPlotList.Clear();

	            // Without changes the form closes with the default modal result (Cancel), so the
	            // caller can skip redrawing.
	            if (dialogDataChanged)
					DialogResult = DialogResult.OK;
				Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void MVDatasetForm_KeyDown(object sender
	        , KeyEventArgs e)
        {
	        // F1 opens the help file's keyword index at the dataset entry.
	        if (e.KeyCode == Keys.F1)
	        {
		        Help.ShowHelp(this,"MVs2Help.chm",HelpNavigator.KeywordIndex,"Datenreihen");
	        }
            else if (e.KeyCode == Keys.Escape)
            {
                // KeyPreview lets the form see Escape before the focused control. The null
                // EventArgs is unused by the handler.
                buttonCancel_Click(sender, null);
            }
        }
        #endregion

		#region Windows_Form_Designer_generated_code

        /// <summary>
        /// components is released only on explicit disposal; the base form then disposes its child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The separator box is disabled, so the separator cannot be typed in.
        /// Column fields accept at most three characters and the name at most 48. KeyPreview sends
        /// keys to MVDatasetForm_KeyDown first, and equal minimum and maximum sizes fix the dialog
        /// size.
        /// </summary>
        private void InitializeComponent()
        {
            labelFile = new Label();
            buttonSelect = new Button();
            labelColumnNr = new Label();
            textBoxColumns = new TextBox();
            labelXColumn = new Label();
            textBoxXColumn = new TextBox();
            labelYColumn = new Label();
            textBoxYColumn = new TextBox();
            labelSeparator = new Label();
            textBoxSeparator = new TextBox();
            comboBoxName = new ComboBox();
            buttonCancel = new Button();
            buttonOk = new Button();
            buttonAdd = new Button();
            buttonDelete = new Button();
            labelName = new Label();
            textBoxFilename = new TextBox();
            checkBoxVisible = new CheckBox();
            openFileDialogDataset = new OpenFileDialog();
            SuspendLayout();
            // 
            // labelFile
            // 
            labelFile.AutoSize = true;
            labelFile.Location = new Point(44, 115);
            labelFile.Name = "labelFile";
            labelFile.Size = new Size(35, 13);
            labelFile.TabIndex = 0;
            labelFile.Text = "Datei:";
            // 
            // buttonSelect
            // 
            buttonSelect.Location = new Point(332, 110);
            buttonSelect.Name = "buttonSelect";
            buttonSelect.Size = new Size(75, 23);
            buttonSelect.TabIndex = 2;
            buttonSelect.Text = "Auswahl";
            buttonSelect.UseVisualStyleBackColor = true;
            buttonSelect.Click += buttonSelect_Click;
            // 
            // labelColumnNr
            // 
            labelColumnNr.AutoSize = true;
            labelColumnNr.Location = new Point(44, 152);
            labelColumnNr.Name = "labelColumnNr";
            labelColumnNr.Size = new Size(108, 13);
            labelColumnNr.TabIndex = 3;
            labelColumnNr.Text = "gesamte Spaltenzahl:";
            // 
            // textBoxColumns
            // 
            textBoxColumns.Location = new Point(155, 149);
            textBoxColumns.MaxLength = 3;
            textBoxColumns.Name = "textBoxColumns";
            textBoxColumns.Size = new Size(57, 20);
            textBoxColumns.TabIndex = 3;
            // 
            // labelXColumn
            // 
            labelXColumn.AutoSize = true;
            labelXColumn.Location = new Point(44, 189);
            labelXColumn.Name = "labelXColumn";
            labelXColumn.Size = new Size(63, 13);
            labelXColumn.TabIndex = 5;
            labelXColumn.Text = "Spalte x( t ):";
            // 
            // textBoxXColumn
            // 
            textBoxXColumn.Location = new Point(155, 186);
            textBoxXColumn.MaxLength = 3;
            textBoxXColumn.Name = "textBoxXColumn";
            textBoxXColumn.Size = new Size(57, 20);
            textBoxXColumn.TabIndex = 4;
            // 
            // labelYColumn
            // 
            labelYColumn.AutoSize = true;
            labelYColumn.Location = new Point(44, 226);
            labelYColumn.Name = "labelYColumn";
            labelYColumn.Size = new Size(63, 13);
            labelYColumn.TabIndex = 7;
            labelYColumn.Text = "Spalte y( t ):";
            // 
            // textBoxYColumn
            // 
            textBoxYColumn.Location = new Point(155, 223);
            textBoxYColumn.MaxLength = 3;
            textBoxYColumn.Name = "textBoxYColumn";
            textBoxYColumn.Size = new Size(57, 20);
            textBoxYColumn.TabIndex = 5;
            // 
            // labelSeparator
            // 
            labelSeparator.AutoSize = true;
            labelSeparator.Location = new Point(270, 189);
            labelSeparator.Name = "labelSeparator";
            labelSeparator.Size = new Size(56, 13);
            labelSeparator.TabIndex = 9;
            labelSeparator.Text = "Separator:";
            // 
            // textBoxSeparator
            // 
            textBoxSeparator.Enabled = false;
            textBoxSeparator.Location = new Point(332, 186);
            textBoxSeparator.MaxLength = 16;
            textBoxSeparator.Name = "textBoxSeparator";
            textBoxSeparator.Size = new Size(57, 20);
            textBoxSeparator.TabIndex = 6;
            // 
            // comboBoxName
            // 
            comboBoxName.FormattingEnabled = true;
            comboBoxName.Location = new Point(126, 42);
            comboBoxName.MaxLength = 48;
            comboBoxName.Name = "comboBoxName";
            comboBoxName.Size = new Size(186, 21);
            comboBoxName.TabIndex = 1;
            comboBoxName.SelectedIndexChanged += comboBoxName_SelectedIndexChanged;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(47, 294);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(150, 23);
            buttonCancel.TabIndex = 10;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new Point(257, 294);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(150, 23);
            buttonOk.TabIndex = 11;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new Point(332, 40);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new Size(75, 23);
            buttonAdd.TabIndex = 8;
            buttonAdd.Text = "setzen";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new Point(332, 69);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new Size(75, 23);
            buttonDelete.TabIndex = 9;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // labelName
            // 
            labelName.AutoSize = true;
            labelName.Location = new Point(44, 45);
            labelName.Name = "labelName";
            labelName.Size = new Size(38, 13);
            labelName.TabIndex = 16;
            labelName.Text = "Name:";
            // 
            // textBoxFilename
            // 
            textBoxFilename.Location = new Point(126, 112);
            textBoxFilename.MaxLength = 1024;
            textBoxFilename.Name = "textBoxFilename";
            textBoxFilename.Size = new Size(186, 20);
            textBoxFilename.TabIndex = 17;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Checked = true;
            checkBoxVisible.CheckState = CheckState.Checked;
            checkBoxVisible.Location = new Point(333, 225);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new Size(56, 17);
            checkBoxVisible.TabIndex = 7;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // MVFormDataset
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(455, 361);
            Controls.Add(checkBoxVisible);
            Controls.Add(textBoxFilename);
            Controls.Add(labelName);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(comboBoxName);
            Controls.Add(textBoxSeparator);
            Controls.Add(labelSeparator);
            Controls.Add(textBoxYColumn);
            Controls.Add(labelYColumn);
            Controls.Add(textBoxXColumn);
            Controls.Add(labelXColumn);
            Controls.Add(textBoxColumns);
            Controls.Add(labelColumnNr);
            Controls.Add(buttonSelect);
            Controls.Add(labelFile);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new Size(471, 400);
            MinimumSize = new Size(471, 400);
            Name = "MVDatasetForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Definition Datenreihen";
            KeyDown += MVDatasetForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
	}
}
