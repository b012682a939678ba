/*
 * Lets the user edit legend entries of the functions and datasets in a plot list, plus the global
 * legend visibility and frame flags. The constructor fills a local list with the results of
 * getCopy for each caller entry. Picking a name in one of the two combo boxes loads that entry's
 * legend data into the fields and clears the other box. "setzen" writes the fields back into the
 * selected local entry. ok then refills the caller's list from the local one and stores both flags
 * in the settings, while cancel or Escape just discards the local list.
 */
using System;
using System.Windows.Forms;
using RalneMex;
using System.Drawing;
using System.Collections.Generic;

namespace MVs2
{
    public partial class MVFormLegend : Form
    {
        /// <summary>
        /// Zeigt den Legenden-Dialog für die angegebene Liste von MVSinglePlots an. 
        /// Nach der Rückkehr sind die Daten aktualisiert. Ist DialogResult.OK geliefert worden, hat der 
        /// Dialog eine Änderung der für ein graphisches Objekt eingetragenen Daten detektiert und der 
        /// Aufrufer muss entsprechend reagieren.
        /// </summary>
        /// <param name="pOSPL">Eine Liste mit SinglePlots (Funktionen und/oder Datenreihen), die über einen Grafikdialog eingestellt worden ist.</param>
        public MVFormLegend(Object sender, List<MVSinglePlot> pOSPL, MVSettings pS)
        {
            // The designer setup must run first, because every line below uses the controls it
            // creates.
            InitializeComponent();
            this.Icon = new System.Drawing.Icon(GetType(), "MVs2_Icon18.ico");

            localPlotList = new List<MVSinglePlot>();
            pOrgPlotList = pOSPL;
            pOrgSettings = pS;
            dialogDataChanged = false;   // Wir gehen als Basis von unveränderten Daten aus.

            // Wir kopieren die eigentlichen Daten in lokale Felder
            if (pOrgPlotList != null)
            {
                // The caller's list itself is only rewritten in buttonOk_Click; until then edits
                // go to the entries returned by getCopy.
                foreach (MVSinglePlot sp in pOrgPlotList)
                    localPlotList.Add(sp.getCopy());
            }

            // Wir stellen die Formulareinträge dar
            this.updateComboBoxen();
            // Setting SelectedIndex fires the matching SelectedIndexChanged handler, which loads
            // that entry's legend fields, so a function is shown first if any exists, else the
            // first dataset.
            if (comboBoxFct.Items.Count > 0)
                comboBoxFct.SelectedIndex = 0;
            else if (comboBoxDataset.Items.Count > 0)
                comboBoxDataset.SelectedIndex = 0;

            checkBoxLegendVisible.Checked = pOrgSettings.legendVisible;
            checkBoxFrame.Checked = pOrgSettings.legendFrameDraw;
            // Reset again after the initial selection and checkbox setup, so that filling the form
            // never counts as a user change.
            dialogDataChanged = false;
        }

        /// <summary>
        /// Forwards to the shared message helper with an empty third argument.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Entries are listed by name only; the handlers later find the plot again by kind and
        /// name, and with duplicate names List.Find returns the first match.
        /// </summary>
        private void updateComboBoxen()
        {
            comboBoxFct.Items.Clear();
            foreach (MVSinglePlot sp in localPlotList)
            {
                if (sp.isFunction())
                    comboBoxFct.Items.Add(sp.name);
            }

            comboBoxDataset.Items.Clear();
            foreach (MVSinglePlot sp in localPlotList)
            {
                if (sp.isDataset())
                    comboBoxDataset.Items.Add(sp.name);
            }
        }

        /// <summary>
        /// The filled value is returned even when parsing fails; callers must treat a non-empty
        /// rc_Str as the error signal and ignore the value.
        /// </summary>
        private MVLegendData getDataItem(out string rc_Str)
        {
            MVLegendData value = new MVLegendData();
            string hStr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\n\n";

            rc_Str = string.Empty;

            value.active = checkBoxActive.Checked;
            value.text = textBoxText.Text.Trim();

            // The text box allows at most three characters; each field that fails to parse adds
            // one tab-indented line to the error list.
            if (!MVExpression.getDoubleFromString(textBoxPosition.Text, out double position))
                rc_Str = rc_Str + "\t- Position\r\n";
            // The cast truncates toward zero, so a parsed 3.7 becomes position 3 and -2.5 becomes
            // -2.
            value.position = (int)position;

            // Ist alles im grünen Bereich?
            if (rc_Str.Length > 0)
                rc_Str = hStr + rc_Str;

            return value;
        }

        /// <summary>
        /// Inverse of getDataItem: shows an entry's active flag, text and position in the group
        /// box.
        /// </summary>
        private void fillData(MVLegendData mvLegend)
        {
            checkBoxActive.Checked = mvLegend.active;
            textBoxText.Text = mvLegend.text;
            textBoxPosition.Text = mvLegend.position.ToString();
        }

        /// <summary>
        /// Prüft die Eingabe auf Plausibilität und stellt ggf, über rc_Str eine Fehlernachricht zur Verfügung.
        /// </summary>
        /// <param name="rc_Str">rc_Str ist eine lesbare Fehlernachricht, die den Grund der Ablehnung darstellt, wenn False zurückgeliefert wird.</param>
        /// <returns>True: Die Eingaben sind komplett in Ordnung, rc_Str ist auf String.Empty gesetzt. False: Die Eingaben sind nicht in Ordnung, rc_Str_ ist gesetzt.</returns>
        private bool validationCheck(out string rc_Str)
        {
            // The result is derived only from whether rc_Str is empty, matching the contract in
            // the summary.
            rc_Str = string.Empty;

            return (rc_Str.Length == 0);
        }

        private void comboBoxFct_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Index -1 occurs when the dataset handler clears this box; returning here keeps
                // the two handlers from clearing each other in turn.
                if (comboBoxFct.SelectedIndex == -1)
                    return;
                // Only one of the two boxes may hold a selection, which buttonSet_Click relies on
                // to decide which entry to update.
                comboBoxDataset.SelectedIndex = -1;
                if (comboBoxFct.Text.Length == 0)
                    return;
                // The kind filter keeps a dataset with the same name from matching; the cast
                // assumes every function entry is an MVFctDefinition.
                MVFctDefinition mvActFD = (MVFctDefinition)localPlotList.Find(x => x.isFunction() && string.Compare(x.name, comboBoxFct.SelectedItem.ToString()) == 0);
                if (mvActFD == null)
                    throw new Exception("Datenfehler: Die angewählten Daten der Funktion konnten nicht gefunden werden!");
                fillData(mvActFD.mvLegend);
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        private void comboBoxDs_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxDataset.SelectedIndex == -1)
                    return;
                // Mirror of the function handler: clearing the function box fires its handler,
                // which returns immediately at index -1.
                comboBoxFct.SelectedIndex = -1;
                if (comboBoxDataset.Text.Length == 0)
                    return;
                MVDatasetDefinition mvActDsD = (MVDatasetDefinition)localPlotList.Find(x => x.isDataset() && string.Compare(x.name, comboBoxDataset.SelectedItem.ToString()) == 0);
                if (mvActDsD == null)
                    throw new Exception("Datenfehler: Die angewählten Daten der Datenreihe konnten nicht gefunden werden!");
                fillData(mvActDsD.mvLegend);
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        /// <summary>
        /// Changes only the local copy; nothing reaches the caller until ok.
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {
            try
            {
                if (comboBoxFct.Items.Count == 0 && comboBoxDataset.Items.Count == 0)
                    return;

                string rc_Str;
                MVLegendData mvNeueLegende = this.getDataItem(out rc_Str);
                // Parse errors are reported first, with the list of failing fields built by
                // getDataItem.
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                    return;
                }

                if (!validationCheck(out rc_Str))
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!");
                    return;
                }

                // Exactly one box must have a selection; the else branch covers neither being
                // selected.
                if (comboBoxDataset.SelectedIndex == -1 && comboBoxFct.SelectedIndex > -1)
                {
                    MVFctDefinition mvActFD =
                            (MVFctDefinition)localPlotList.Find(x => x.isFunction() && string.Compare(x.name, comboBoxFct.SelectedItem.ToString()) == 0);
                    if (mvActFD == null)
                        throw new Exception("Datenfehler: Die angewählten Daten der Funktion konnten nicht gefunden werden!");
                    // The whole legend object of the entry is replaced, so pressing "setzen" marks
                    // the dialog as changed even if the values are identical.
                    mvActFD.mvLegend = mvNeueLegende;
                    dialogDataChanged = true;
                }
                else if (comboBoxFct.SelectedIndex == -1 && comboBoxDataset.SelectedIndex > -1)
                {
                    MVDatasetDefinition mvActDsD =
                            (MVDatasetDefinition)localPlotList.Find(x => x.isDataset() && string.Compare(x.name, comboBoxDataset.SelectedItem.ToString()) == 0);
                    if (mvActDsD == null)
                        throw new Exception("Datenfehler: Die angewählten Daten der Datenreihe konnten nicht gefunden werden!");
                    mvActDsD.mvLegend = mvNeueLegende;
                    dialogDataChanged = true;
                }
                else
                {
                    MessageBox.Show("Wählen Sie zuerst eine Funktion oder Datenreihe aus!");
                }
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        /// <summary>
        /// Closing without setting DialogResult leaves the modal result at Cancel, so the caller's
        /// list and settings stay as they were.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                localPlotList.Clear();

                // Wir schließen den Dialog        
                Close();
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                // A change of either checkbox also counts as a change, even when no legend entry
                // was set.
                if (pOrgSettings.legendVisible != checkBoxLegendVisible.Checked || 
                   pOrgSettings.legendFrameDraw != checkBoxFrame.Checked)
                dialogDataChanged = true;

                pOrgSettings.legendVisible = checkBoxLegendVisible.Checked;
                pOrgSettings.legendFrameDraw = checkBoxFrame.Checked;

                // Wir sichern die Daten im Ergebnisfeld
                pOrgPlotList.Clear();
                foreach (MVSinglePlot msp in localPlotList)
                    pOrgPlotList.Add(msp);
                localPlotList.Clear();

                // Without a change DialogResult is left alone and Close returns Cancel, telling
                // the caller that no redraw is needed.
                if (dialogDataChanged)
                    DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception excp)
            {
                showStdExceptionMessage(excp);
            }
        }

        /// <summary>
        /// KeyPreview is enabled in the designer, so these keys reach the form even when a child
        /// control has focus.
        /// </summary>
        private void MVLegendForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "MVs2Help.chm", HelpNavigator.KeywordIndex, "Legende");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape takes the same path as the cancel button; the handler does not use its
                // EventArgs, so null is passed.
                buttonCancel_Click(sender, null);
            }
        }
    }
}
