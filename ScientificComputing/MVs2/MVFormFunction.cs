/*
 * Runs a modal editor for the function entries of a plot list, working only on copies of the
 * caller's entries until OK is pressed. The constructor copies each entry into localPlotList.
 * Selecting a name in the combo box loads that function into the fields. "setzen" reads and checks
 * the fields, then updates the matching entry or adds a new one. "löschen" removes an entry, and
 * the calculator gets a throwaway one-entry list built from the current fields. OK moves the local
 * entries into the caller's list and reports DialogResult.OK only if something changed; Cancel and
 * Escape throw the edits away.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
    /// <summary>
    /// Dialog für die vom Nutzer definierbaren Funktionen
    /// </summary>
    public class MVFormFunction : Form
    {
        // Model mit jeweiligen Funktions bzw. Plot-Definitionen
        private MVModel pOrgModel;
        // Lokale Bearbeitungskopie für Funktionen und Plots
        private List<MVSinglePlot> localPlotList;
        // Original-Zielkopie für Funktionen und Plots
        private List<MVSinglePlot> pOrgPlotList;
        // Flag ob sich im geöffnet gewesenen Dialog die Daten geändert haben
        private bool dialogDataChanged;

        /// <summary>
        /// Inclusive bounds for the step count, checked in validationCheck, so both 1 and 2000 are
        /// accepted.
        /// </summary>
        private const int MVSTEPS_MAX = 2000;
        private const int MVSTEPS_MIN = 1;
        // Für die Verwaltung von benötigten Resourcen
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Controls created and laid out by InitializeComponent; the handlers below read from and
        /// write to them directly.
        /// </summary>
        private Label labelName;
        private ComboBox comboBoxName;
        private Label labelFct;
        private TextBox textBoxFct;
        private Button buttonAdd;
        private Button buttonDelete;
        private Label labelVariable;
        private TextBox textBoxVariable;
        private Label labelMin;
        private TextBox textBoxMin;
        private Label labelMax;
        private TextBox textBoxMax;
        private Label labelSteps;
        private TextBox textBoxSteps;
        private Button buttonCancel;
        private Button buttonOk;
        private CheckBox checkBoxVisible;
        private Button buttonCalculator;
        //
        // Konstruktor
        public MVFormFunction(object sender, MVModel pOM, List<MVSinglePlot> pOSP)
        {
            // Design-Komponenten initialisieren
            InitializeComponent();

            // Programm-Icon setzen
            Icon = new Icon(GetType(), "MVs2_Icon18.ico");
            // Zugriff auf ursprüngliches Datenmodell und ursprüngliche Funktionsliste
            pOrgModel = pOM;
            // The caller's list is kept by reference, so buttonOk_Click can replace its contents
            // in place and the caller sees the result without getting a new list.
            pOrgPlotList = pOSP;
            // Lokale Kopien anlegen für Funktionsliste
            localPlotList = [];
            if (pOrgPlotList != null)
            {
                foreach (MVSinglePlot msp in pOrgPlotList)
                {
                    // Every edit happens on these copies, which leaves the caller's entries
                    // untouched if the dialog is cancelled.
                    localPlotList.Add(msp.getCopy());
                }
            }
            // Flag initial auf "keine Datenänderungen"
            dialogDataChanged = false;
            // Damit nach Aufruf der Erstbefüllen des Plotnamenzuweisungsfeldes mit dem ersten Plot eine
            // "SelectedIndexChanged"-Event ausgelöst wird, muß mindestens ein Eintrag in der ComboBox gewählt sein!
            updateComboBoxName();
            if (comboBoxName.Items.Count > 0) comboBoxName.SelectedIndex = 0;
        }

        //
        // Auf eine Standard-Exception reagieren
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }

        /// <summary>
        /// Aktualisieren des Namen-Auswahl-Comboboxinhalts
        /// </summary>
        private void updateComboBoxName()
        {
            // The selection is saved by name because clearing Items drops it; restoring it
            // afterwards keeps the edited entry selected after an add or a refresh.
            String curSel = (string)comboBoxName.SelectedItem;
            comboBoxName.Items.Clear();
            foreach (MVSinglePlot msp in localPlotList)
            {
                // Nur die lokale Funktionsliste einlesen
                if (msp.isFunction()) comboBoxName.Items.Add(msp.name);
            }
            comboBoxName.SelectedItem = curSel;
        }

        /// <summary>
        /// Daten aus Plotfunktiondaten einlesen
        /// </summary>
        /// <param name="mvFctDef"></param>
        private void fillData(MVFctDefinition mvFctDef)
        {
            // An entry without an expression object shows an empty field instead of throwing.
            textBoxFct.Text = mvFctDef.mcFct?.fctStr ?? string.Empty;
            textBoxVariable.Text = mvFctDef.variable;
            textBoxMin.Text = MVExpression.getValueString(mvFctDef.xmin);
            textBoxMax.Text = MVExpression.getValueString(mvFctDef.xmax);
            textBoxSteps.Text = mvFctDef.steps.ToString();
            checkBoxVisible.Checked = mvFctDef.visible;
        }

        /// <summary>
        /// Daten aus den Feldern lesen
        /// </summary>
        /// <param name="rc_Str"></param>
        /// <returns></returns>
        private MVFctDefinition getDataItem(out String rc_Str)
        {
            // Every field is read even after a parse error, so the message lists all bad fields at
            // once.
            MVFctDefinition mvFctDef = new();
            double tmp;
            // This header is only put in front when at least one field failed, so an empty rc_Str
            // means everything parsed.
            String rc_Start = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\n\n";

            rc_Str = String.Empty;
            // Die Daten auslesen
            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFct.Text);
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariable.Text);
            if (!MVExpression.getDoubleFromString(textBoxMin.Text, out mvFctDef.xmin)) rc_Str += "\t- xMin\r\n";
            if (!MVExpression.getDoubleFromString(textBoxMax.Text, out mvFctDef.xmax)) rc_Str += "\t- xMax\r\n";
            // Steps are parsed as a double and then cut to an int, so "12.7" becomes 12 and "0.5"
            // becomes 0, which validationCheck then rejects as below MVSTEPS_MIN.
            if (!MVExpression.getDoubleFromString(textBoxSteps.Text, out tmp)) rc_Str += "\t- Schritte\r\n";
            mvFctDef.steps = (int)tmp;

            mvFctDef.visible = checkBoxVisible.Checked;

            if (rc_Str.Length > 0) rc_Str = rc_Start + rc_Str;

            return mvFctDef;
        }

        //
        // Für einen Rechneraufruf nur dier benötigten Daten einlesen
        private MVFctDefinition getOnlyNecessaryDataForCalculator()
        {
            // Unlike getDataItem, this never reports errors, so the calculator can open even with
            // incomplete fields.
            MVFctDefinition mvFctDef = new();

            // Daten müssen nicht unbedingt vollständig sein, nur das, was nötig ist
            // Der Rest wir auf Grundwerte gesetzt bzw. ignoriert
            // Name: Nicht belegt: Ersetze den Namen durch 'tmp'
            mvFctDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text).Length > 0 ? MVExpression.getPreparedPlotNameString(comboBoxName.Text) : "tmp";
            // Empty name and variable fields fall back to "tmp" and "x" so the calculator always
            // gets a usable definition.
            mvFctDef.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFct.Text);
            // Wie bei Name: Nicht belegt: Ersetze den Varnamen durch 'x'
            mvFctDef.variable = MVExpression.getPreparedNameString(textBoxVariable.Text).Length > 0 ? MVExpression.getPreparedNameString(textBoxVariable.Text) : "x";
            // Als Start-'x'-Wert an den Rechner weitergeben
            MVExpression.getDoubleFromString(textBoxMin.Text, out mvFctDef.xmin);

            return mvFctDef;
        }

        //
        // Prüfen ob alle Eingabedaten gültig sind
        private bool validationCheck(MVFctDefinition mvFctDef, out String rc_Str)
        {
            // isValidPlotName and isValidName append their own messages to rc_Str through ref, so
            // every check adds to one shared error list.
            rc_Str = String.Empty;

            MVExpression.isValidPlotName(mvFctDef.name, ref rc_Str);
            if (mvFctDef.mcFct.fctStr.Length == 0) rc_Str += "\t- Keine Funktion eingegeben!\r\n";
            MVExpression.isValidName(mvFctDef.variable, ref rc_Str);
            // Only a strictly larger minimum is an error; xmin equal to xmax passes.
            if (mvFctDef.xmin > mvFctDef.xmax) rc_Str += "\t- Minimum größer als Maximum!\r\n";
            if (mvFctDef.steps < MVSTEPS_MIN || mvFctDef.steps > MVSTEPS_MAX) rc_Str += "\t- Schritte nicht im gültigen Bereich [" + MVSTEPS_MIN.ToString() + ", " + MVSTEPS_MAX.ToString() + "]!\r\n";

            // The message box is shown here, so callers only branch on the return value and must
            // not show the text again.
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
            }

            return (rc_Str.Length == 0);
        }


        //
        // Die Funktion bearbeiten-Methoden
        private void textBoxVariable_TextChanged(object sender, EventArgs e)
        {
            // Das f() im Label auf den neuen Funktionsnamen aktualisieren
            labelFct.Text = "f(" + textBoxVariable.Text + ") =";
        }
        private void comboBoxFctName_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Die ausgewählte vorhandene Funktion editieren
            try
            {
                // A null selection becomes an empty name, which matches nothing and leads to the
                // "not found" message.
                string name = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
                // string.Compare without options compares case-sensitively, so "F1" and "f1" count
                // as different entries; the found entry is cast to MVFctDefinition, and any
                // exception lands in the catch block below.
                MVFctDefinition mvFctDef = (MVFctDefinition?)localPlotList.Find(
                    delegate (MVSinglePlot x) {
                        return (x.isFunction() && (string.Compare(x.name, name) == 0));
                    });

                if (mvFctDef != null)
                {
                    fillData(mvFctDef);
                }
                else
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }

        //
        // Button-Methoden
        //
        private void buttonDelete_Click(object sender, EventArgs e)
        {
            // Die ausgewählte vorhandene Funktion löschen
            try
            {
                // Without a selection there is nothing to delete; a name typed into the box but
                // not selected is ignored.
                if (comboBoxName.SelectedItem == null) return;
                String curSelName = comboBoxName.SelectedItem.ToString();             
                // Datensatz aus localPlotList löschen
                localPlotList.Remove(new MVSinglePlot(curSelName));
                // Nur den DropDown-Box-Namenstring neu belegen
                updateComboBoxName();
                // Dalenänderung signalisieren
                dialogDataChanged = true;

            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            // Funktionswert hinzufügen : Vorhandene Funktion editieren oder
            // neue Funktion beschreibenden Datensatz in lokale Plot-Liste hinzufügen
            MVFctDefinition mvFctDef;
            MVSinglePlot curPlot = null;

            try
            {
                // Einlesen aller Funktion beschreibenden Daten
                // Bei einem Lesefehler aussteigen
                String rc_Str;
                mvFctDef = getDataItem(out rc_Str);
                // Parse errors stop the add before validation, so validationCheck always sees
                // numbers that parsed.
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;

                }

                // Funktions-Daten prüfen (nur Basics, Spezial-Check passiert beim Berechnen/Zeichnen)
                if (validationCheck(mvFctDef, out rc_Str))
                {
                    // Wenn der gleich benannte Datensatz in der lokalen Liste vorhanden ist: Diesen editieren
                    curPlot = localPlotList.Find(
                                delegate (MVSinglePlot x) {
                                    // This search is over all entries, not just functions, because
                                    // a name may be held by only one entry of any kind.
                                    return string.Compare(x.name, mvFctDef.name) == 0;
                                });
                    if ((curPlot != null) && curPlot.isFunction())
                    {
                        // Funktion gefunden - Editieren: Nur die editierbaren Anteile (Fct, Var, Min, Max, Steps) neu setzen!
                        // Details bzgl. Plot beibehalten
                        curPlot.mvPen.copyTo(mvFctDef.mvPen);
                        curPlot.mvLegend.copyTo(mvFctDef.mvLegend);                       
                        // Copying onto the existing object keeps its position in the list and its
                        // identity, where a remove-and-add would put it at the end.
                        mvFctDef.copyTo((MVFctDefinition)curPlot);
                    }
                    else
                    {
                        // Es ist kein Eintrag vorhanden, oder namensgleicher Nicht-Funktions-Eintrag:
                        // Einen neuen Funktions-Eintrag hinzufügen
                        if (curPlot != null)    // Alter Eintrag ist ein Nichtfunktions-Eintrag -> Löschen
                        {
                            // Replacing an entry of another kind does not grow the list, which is
                            // why the 300-entry cap is only checked in the else branch.
                            localPlotList.Remove(curPlot);
                        }
                        // Wenn max-Anzahl überschritten, abbrechen
                        else if (localPlotList.Count >= 300)
                        {
                            // The OK/Cancel answer is not read, so both buttons just end the add.
                            MessageBox.Show("Die maximale Anzahl [" + 300.ToString() + "] von Plots ist bereits erreicht! Die Funktion kann nicht in die Liste aufgenommen werden!", "Hinweis", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                            return;
                        }
                        localPlotList.Add(mvFctDef);
                    }
                // Nur den DropDown-Box-Namenstring neu belegen
                updateComboBoxName();
                // Dalenänderung signalisieren
                dialogDataChanged = true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }
        private void buttonCalculator_Click(object sender, EventArgs e)
        {
            // Rechneraufruf

            try
            {
                // A temporary definition is used so the calculator never changes an entry in the
                // dialog's list.
                MVFctDefinition mvFctDef = getOnlyNecessaryDataForCalculator();

                // This local variable hides the field of the same name, so the dialog's working
                // list is not touched here.
                List<MVSinglePlot> localPlotList = [];
                localPlotList.Add(mvFctDef);

                // The calculator gets the original model and its scalar list, so it evaluates the
                // expression with the caller's scalars.
                MVFormCalculator mvCalculatorForm = new(this, pOrgModel, localPlotList, pOrgModel.mcScalarList);
                _ = mvCalculatorForm.ShowDialog();
                // The list is only cleared after ShowDialog returns, once the modal calculator has
                // closed.
                localPlotList.Clear();
                localPlotList = null;
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Funktionals aktuellen Dialog schließen ohne 'changed' für ggf. registrierte Änderungen zu setzen
            // Lokale Funktionsliste löschen
            try
            {
                // Clearing drops the edited copies; the caller's list is never touched on this
                // path, and DialogResult stays unset, so the caller does not see OK.
                localPlotList.Clear();
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }
        private void buttonOk_Click(object sender, EventArgs e)
        {
            // Bei Änderungen das optionale Flag auf changed setzen (DialogResult.OK)
            // Lokale Funktionsliste in uspsprüngliche Funktionsliste kopieren
            try
            {
                // This needs a non-null original list; a null list passed to the constructor ends
                // in the catch block here.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot msp in localPlotList)
                {
                    // The edited copies themselves are moved into the caller's list by reference,
                    // so the caller now owns the objects made in the constructor and by "setzen".
                    pOrgPlotList.Add(msp);
                }
                // Only the local list is cleared; the objects stay alive in pOrgPlotList.
                localPlotList.Clear();

                // Flag auf changed setzen falls sich im Dialog was geändert hat
                if (dialogDataChanged) DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "");
            }
        }

        //
        // Controlelement-Behandlung
        private void MVFunctionForm_KeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is on, so these keys reach the form even when a child control has focus.
            if (e.KeyCode == Keys.F1)
            {
                // Native Help-Anzeige
                Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Funktionen");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Äquivalent zu "Abbrechen" drücken
                buttonCancel_Click(sender, null);
            }
        }


        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            labelName = new Label();
            comboBoxName = new ComboBox();
            labelFct = new Label();
            textBoxFct = new TextBox();
            buttonAdd = new Button();
            buttonDelete = new Button();
            labelVariable = new Label();
            textBoxVariable = new TextBox();
            labelMin = new Label();
            textBoxMin = new TextBox();
            labelMax = new Label();
            textBoxMax = new TextBox();
            labelSteps = new Label();
            textBoxSteps = new TextBox();
            buttonCancel = new Button();
            buttonOk = new Button();
            checkBoxVisible = new CheckBox();
            buttonCalculator = new Button();
            SuspendLayout();
            // 
            // labelFctName
            // 
            labelName.AutoSize = true;
            labelName.Location = new Point(36, 32);
            labelName.Name = "labelName";
            labelName.Size = new Size(38, 13);
            labelName.TabIndex = 0;
            labelName.Text = "Name:";
            // 
            // comboBoxFctName
            // 
            comboBoxName.FormattingEnabled = true;
            comboBoxName.Location = new Point(97, 29);
            comboBoxName.MaxLength = 48;
            comboBoxName.Name = "comboBoxFctName";
            comboBoxName.Size = new Size(197, 21);
            comboBoxName.TabIndex = 1;
            comboBoxName.SelectedIndexChanged += comboBoxFctName_SelectedIndexChanged;
            // 
            // labelFct
            // 
            labelFct.AutoSize = true;
            labelFct.Location = new Point(36, 111);
            labelFct.Name = "labelFct";
            labelFct.Size = new Size(31, 13);
            labelFct.TabIndex = 2;
            labelFct.Text = "f(  ) =";
            // 
            // textBoxFct
            // 
            textBoxFct.Font = new Font("Courier New", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            textBoxFct.Location = new Point(97, 108);
            textBoxFct.MaxLength = 2048;
            textBoxFct.Multiline = true;
            textBoxFct.Name = "textBoxFct";
            textBoxFct.ScrollBars = ScrollBars.Vertical;
            textBoxFct.Size = new Size(278, 84);
            textBoxFct.TabIndex = 3;
            // 
            // buttonAdd
            // 
            buttonAdd.Location = new Point(300, 29);
            buttonAdd.Name = "buttonAdd";
            buttonAdd.Size = new Size(75, 23);
            buttonAdd.TabIndex = 10;
            buttonAdd.Text = "setzen";
            buttonAdd.UseVisualStyleBackColor = true;
            buttonAdd.Click += buttonAdd_Click;
            // 
            // buttonDelete
            // 
            buttonDelete.Location = new Point(300, 58);
            buttonDelete.Name = "buttonDelete";
            buttonDelete.Size = new Size(75, 23);
            buttonDelete.TabIndex = 11;
            buttonDelete.Text = "löschen";
            buttonDelete.UseVisualStyleBackColor = true;
            buttonDelete.Click += buttonDelete_Click;
            // 
            // labelVariable
            // 
            labelVariable.AutoSize = true;
            labelVariable.Location = new Point(36, 224);
            labelVariable.Name = "labelVariable";
            labelVariable.Size = new Size(48, 13);
            labelVariable.TabIndex = 6;
            labelVariable.Text = "Variable:";
            // 
            // textBoxVariable
            // 
            textBoxVariable.Location = new Point(97, 221);
            textBoxVariable.MaxLength = 16;
            textBoxVariable.Name = "textBoxVariable";
            textBoxVariable.Size = new Size(68, 20);
            textBoxVariable.TabIndex = 4;
            textBoxVariable.TextChanged += textBoxVariable_TextChanged;
            // 
            // labelMin
            // 
            labelMin.AutoSize = true;
            labelMin.Location = new Point(36, 264);
            labelMin.Name = "labelMin";
            labelMin.Size = new Size(26, 13);
            labelMin.TabIndex = 8;
            labelMin.Text = "min:";
            // 
            // textBoxMin
            // 
            textBoxMin.Location = new Point(97, 261);
            textBoxMin.MaxLength = 16;
            textBoxMin.Name = "textBoxMin";
            textBoxMin.Size = new Size(68, 20);
            textBoxMin.TabIndex = 5;
            // 
            // labelMax
            // 
            labelMax.AutoSize = true;
            labelMax.Location = new Point(36, 306);
            labelMax.Name = "labelMax";
            labelMax.Size = new Size(29, 13);
            labelMax.TabIndex = 10;
            labelMax.Text = "max:";
            // 
            // textBoxMax
            // 
            textBoxMax.Location = new Point(97, 301);
            textBoxMax.MaxLength = 16;
            textBoxMax.Name = "textBoxMax";
            textBoxMax.Size = new Size(68, 20);
            textBoxMax.TabIndex = 6;
            // 
            // labelSteps
            // 
            labelSteps.AutoSize = true;
            labelSteps.Location = new Point(221, 264);
            labelSteps.Name = "labelSteps";
            labelSteps.Size = new Size(46, 13);
            labelSteps.TabIndex = 12;
            labelSteps.Text = "Schritte:";
            // 
            // textBoxSteps
            // 
            textBoxSteps.Location = new Point(282, 261);
            textBoxSteps.MaxLength = 16;
            textBoxSteps.Name = "textBoxSteps";
            textBoxSteps.Size = new Size(75, 20);
            textBoxSteps.TabIndex = 8;
            // 
            // buttonCancel
            // 
            buttonCancel.Location = new Point(65, 350);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(110, 23);
            buttonCancel.TabIndex = 12;
            buttonCancel.Text = "abbrechen";
            buttonCancel.UseVisualStyleBackColor = true;
            buttonCancel.Click += buttonCancel_Click;
            // 
            // buttonOk
            // 
            buttonOk.Location = new Point(265, 350);
            buttonOk.Name = "buttonOk";
            buttonOk.Size = new Size(110, 23);
            buttonOk.TabIndex = 13;
            buttonOk.Text = "ok";
            buttonOk.UseVisualStyleBackColor = true;
            buttonOk.Click += buttonOk_Click;
            // 
            // checkBoxVisible
            // 
            checkBoxVisible.AutoSize = true;
            checkBoxVisible.Checked = true;
            checkBoxVisible.CheckState = CheckState.Checked;
            checkBoxVisible.Location = new Point(282, 305);
            checkBoxVisible.Name = "checkBoxVisible";
            checkBoxVisible.Size = new Size(56, 17);
            checkBoxVisible.TabIndex = 9;
            checkBoxVisible.Text = "Visible";
            checkBoxVisible.UseVisualStyleBackColor = true;
            // 
            // buttonCalculator
            // 
            buttonCalculator.Location = new Point(282, 218);
            buttonCalculator.Name = "buttonCalculator";
            buttonCalculator.Size = new Size(75, 23);
            buttonCalculator.TabIndex = 7;
            buttonCalculator.Text = "Rechner...";
            buttonCalculator.UseVisualStyleBackColor = true;
            buttonCalculator.Click += buttonCalculator_Click;
            // 
            // MVFunctionForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(437, 418);
            Controls.Add(buttonCalculator);
            Controls.Add(checkBoxVisible);
            Controls.Add(buttonOk);
            Controls.Add(buttonCancel);
            Controls.Add(textBoxSteps);
            Controls.Add(labelSteps);
            Controls.Add(textBoxMax);
            Controls.Add(labelMax);
            Controls.Add(textBoxMin);
            Controls.Add(labelMin);
            Controls.Add(textBoxVariable);
            Controls.Add(labelVariable);
            Controls.Add(buttonDelete);
            Controls.Add(buttonAdd);
            Controls.Add(textBoxFct);
            Controls.Add(labelFct);
            Controls.Add(comboBoxName);
            Controls.Add(labelName);
            Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            KeyPreview = true;
            MaximumSize = new Size(453, 457);
            MinimumSize = new Size(453, 457);
            Name = "MVFunctionForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Funktionen";
            KeyDown += MVFunctionForm_KeyDown;
            ResumeLayout(false);
            PerformLayout();

        }

        #endregion


    }
}
