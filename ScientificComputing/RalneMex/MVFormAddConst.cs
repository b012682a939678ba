/*
 * Two dialogs let the user define or redefine a named numeric constant: the global one works on a
 * single constant list, and the local one works on a local list while also letting global
 * constants take part in value evaluation. Each constructor keeps the caller's lists by reference,
 * builds an expression evaluator over the constants, configures the two Greek text boxes and
 * prefills them when the selected name matches an entry. On OK the name is prepared, the value is
 * parsed through the evaluator, and the name is checked for validity and for clashes with plot
 * variables. The constant is then appended to the caller's list or copied onto the entry with the
 * same name. The caller sees the result only through its own list and DialogResult.OK; Cancel,
 * Escape and every failed check leave the list unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using MCAnalysis;

namespace RalneMex
{
    public partial class MVFormAddConstGlobal : Form
    {
        private MVModel pOrgModel;
        /// <summary>
        /// The caller's plot list; it is only read, to look for name clashes in validationCheck.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        /// <summary>
        /// The caller's constant list, changed in place on OK, either by appending a new entry or
        /// by overwriting the matching one.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// The value text is parsed through this evaluator, which is built over the constant list.
        /// </summary>
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// selectedName and pOSL must not be null, since selectedName.Length and the foreach over
        /// the list would throw; an empty selectedName opens the dialog with empty fields.
        /// </summary>
        public MVFormAddConstGlobal(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL, String selectedName)
        {
            InitializeComponent();

            // Das vordefinierte Symbol (z.B. links, rechts, Rotation Koordinatensystem, ...) und auch das
            // Symbol in der Taskleiste kommt aus der Ressourcendatei.
            this.Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");
            // d.h. der 2. Parameterstring muss folgende Form haben: "<default>.<Endung der Ressourcendatei>"

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            this.pOrgScalarList = pOSL;

            this.mcExpressionEval = new MCExpressionEval(pOrgScalarList, null, null);

            // These settings override the designer's MaxLength 32767 and AcceptsReturn false
            // because InitializeComponent has already run, so a name is limited to 16 characters.
            this.mvTextBoxNameGreek.Height = 21;
            this.mvTextBoxNameGreek.MaxLength = 16;
            this.mvTextBoxNameGreek.AcceptsReturn = true;
            // The handler is attached to the inner textBox, because greekUserControl_KeyDown
            // identifies the field by comparing sender with these inner text boxes.
            this.mvTextBoxNameGreek.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.greekUserControl_KeyDown);

            this.mvTextBoxValueGreek.Height = 21;
            this.mvTextBoxValueGreek.MaxLength = 32767;
            this.mvTextBoxValueGreek.AcceptsReturn = true;
            this.mvTextBoxValueGreek.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.greekUserControl_KeyDown);


            // If no entry matches, the fields stay empty and OK adds a new constant; if one
            // matches, editing and confirming overwrites that entry.
            if (selectedName.Length > 0)
            {
                foreach (MCScalar scalarDef in pOrgScalarList)
                {
                    // String.Compare is case-sensitive here, so "Alpha" does not match "alpha".
                    if (String.Compare(scalarDef.name, selectedName) == 0)
                    {
                        fillData(scalarDef);
                        return;
                    }
                }
            }
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// The value is shown as text from getValueString, so editing starts from the constant's
        /// current value.
        /// </summary>
        private void fillData(MCScalar mcScalar)
        {
            this.mvTextBoxNameGreek.Text = mcScalar.name;
            this.mvTextBoxValueGreek.Text = MVExpression.getValueString(mcScalar, null);
        }

        /// <summary>
        /// A scalar is always returned, even when parsing fails; only an empty rc_Str means d_value
        /// holds a valid result, so callers must check rc_Str first.
        /// </summary>
        private MCScalar getDataItem(out String rc_Str)
        {
            MCScalar mcScalar = new MCScalar();
            String errorMessageFirst = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            rc_Str = String.Empty;

            mcScalar.name = MVExpression.getPreparedNameString(mvTextBoxNameGreek.Text);

            MVExpression.RCDouble rcDouble;
            // The parsed number is written directly into the scalar's d_value field through the
            // out parameter.
            if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(this.mvTextBoxValueGreek.Text, out mcScalar.d_value, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- Wert nicht korrekt formuliert! \t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            }
            // The header is prefixed only when at least one error line was collected, so a
            // successful read leaves rc_Str empty.
            if (rc_Str.Length > 0)
                rc_Str = errorMessageFirst + rc_Str;

            return mcScalar;
        }

        /// <summary>
        /// Returns true when the constant may be stored; returns false when the name is invalid or
        /// the user declines after a clash warning.
        /// </summary>
        private bool validationCheck(MCScalar mvConstDef, out String rc_Str)
        {
            const bool allIsOK = true;
            rc_Str = String.Empty;

            // Ueberpruefung nach der Gueltigkeit des Variablennamens
            MVExpression.isValidName(mvConstDef.name, ref rc_Str, "");
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                // rc_Str is non-empty at this point, so this always returns false.
                return (rc_Str.Length == 0);
            }

            // A temporary MVModel holds only the caller's plot list, so that checkForUsedVariable
            // can search those plots for the name.
            MVModel mvModel = new MVModel();
            mvModel.mvSinglePlotList = pOrgPlotList;

            // Ueberpruefung auf Variablennamen, der in Funktionen oder Regeln Verwendung findet
            if (!mvModel.checkForUsedVariable(mvConstDef.name, ref rc_Str))
            {
                String msg_s = "Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n" +
                               rc_Str + "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!\r\n\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?";

                // Only Yes proceeds; No and Cancel both return false, and the dialog stays open so
                // the name can be changed.
                if (MessageBox.Show(msg_s,
                                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return (!allIsOK);
                }
            }
            return allIsOK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The order matters: the value is parsed first, the name is checked next, and the list is
        /// changed last, so any earlier failure leaves the caller's list untouched.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            MCScalar mcScalar;

            try
            {
                // An empty name does nothing and gives no message; the dialog stays open.
                if (mvTextBoxNameGreek.Text.Length == 0)
                    return;

                // Ueberpruefung der gelesenen Daten
                String rc_Str;
                mcScalar = getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Error");
                    return;
                }

                // Ueberpruefung nach der Gueltigkeit des Konstanten-Namen
                if (validationCheck(mcScalar, out rc_Str) == true)
                {
                    // The lookup uses the prepared name from getDataItem rather than the raw text.
                    MCScalar originalScalarDef = pOrgScalarList.Find(x => String.Compare(x.name, mcScalar.name) == 0);

                    if (originalScalarDef == null)
                    {
                        // The limit applies only to new names; redefining an existing constant
                        // still works when the list is full.
                        if (pOrgScalarList.Count >= MVModel.Const_MaxConstants)
                        {
                            // The button the user picks is ignored; in both cases the constant is
                            // not added and the dialog stays open.
                            MessageBox.Show("Die maximale Anzahl [" + MVModel.Const_MaxConstants.ToString() + "] von Konstanten" +
                                            " ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!", "Hinweis",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                            return;
                        }

                        pOrgScalarList.Add(mcScalar);
                    }
                    else
                    {
                        // Copying onto the existing object keeps its position in the list and
                        // every reference that others hold to it.
                        mcScalar.copyTo(originalScalarDef);
                    }

                    // Setting DialogResult is how the caller learns that its list was changed.
                    this.DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception exc)
            {
                // Any exception from parsing, validation or list access is reported here, and the
                // dialog stays open.
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
            }
        }

        /// <summary>
        /// The designer sets KeyPreview to true, so the form receives F1 and Escape before the
        /// focused control does.
        /// </summary>
        private void MVAddConstForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
            }
            if (e.KeyCode == Keys.Escape)
            {
                // Escape closes the dialog without setting DialogResult.OK, so the caller treats
                // it as a cancel.
                buttonCancel_Click(sender, null);
            }
        }

        private void greekUserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Only a plain Enter is handled here; Enter with Shift, Ctrl or Alt is passed on
            // unchanged.
            if ((e.KeyCode == Keys.Enter) && (e.Modifiers == Keys.None))
            {
                // Falls das aufrufende Object vom expliziten Typ 'TextBox' ist ...
                if (sender == this.mvTextBoxNameGreek.textBox)
                {
                    // Enter in the name field moves the focus on to the value field instead of
                    // confirming.
                    mvTextBoxValueGreek.textBox.Focus();
                }
                else if (sender == this.mvTextBoxValueGreek.textBox)
                {
                    // Enter in the value field confirms, exactly as clicking OK does.
                    buttonOk_Click(sender, null);
                }
                // Suppressing the key press keeps the Enter character out of the text box, which
                // has AcceptsReturn switched on.
                e.SuppressKeyPress = true;
            }
        }
    }



    public partial class MVFormAddConstLocal : Form
    {
        private MVModel pOrgModel;
        private List<MVSinglePlot> pOrgPlotList;
        private List<MCScalar> pOrgScalarList;
        /// <summary>
        /// The global constants are only read for evaluation; this dialog never changes this list.
        /// </summary>
        private List<MCScalar> pOrgGlobalScalarList;
        private MCExpressionEval mcExpressionEval;

        /// <summary>
        /// pOGSL may be null, in which case only local constants are available for evaluation; pOSL
        /// and selectedName must not be null.
        /// </summary>
        public MVFormAddConstLocal(Object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCScalar> pOSL, String selectedName, List<MCScalar> pOGSL)
        {
            InitializeComponent();

            // Das vordefinierte Symbol (z.B. links, rechts, Rotation Koordinatensystem, ...) und auch das
            // Symbol in der Taskleiste kommt aus der Ressourcendatei.
            this.Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");
            // d.h. der 2. Parameterstring muss folgende Form haben: "<default>.<Endung der Ressourcendatei>"

            this.pOrgModel = pOM;
            this.pOrgPlotList = pOSPL;
            this.pOrgScalarList = pOSL;
            this.pOrgGlobalScalarList = pOGSL;

            // A new list is built so that adding global entries does not touch the caller's local
            // list; it is filled once, here.
            List<MCScalar> combinedScalarLists = new List<MCScalar>(pOrgScalarList);
            // Hinzufuegen von globalen Konstanten
            if (pOrgGlobalScalarList != null)
            {
                foreach (MCScalar scalarDef in pOrgGlobalScalarList)
                {
                    // Falls der Variablen-Name bereits in der lokalen Liste vorhanden ist, so wird dieser in der
                    // globalen Liste ignoriert.
                    if (pOrgScalarList.Find(x => (String.Compare(x.name, scalarDef.name) == 0)) == null)
                    {
                        combinedScalarLists.Add(scalarDef);
                    }
                }
            }

            // Values can therefore be evaluated against both local and non-shadowed global
            // constants.
            this.mcExpressionEval = new MCExpressionEval(combinedScalarLists, null, null);

            this.mvTextBoxNameGreek.Height = 21;
            this.mvTextBoxNameGreek.MaxLength = 16;
            this.mvTextBoxNameGreek.AcceptsReturn = true;
            this.mvTextBoxNameGreek.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.greekUserControl_KeyDown);

            this.mvTextBoxValueGreek.Height = 21;
            this.mvTextBoxValueGreek.MaxLength = 32767;
            this.mvTextBoxValueGreek.AcceptsReturn = true;
            this.mvTextBoxValueGreek.textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.greekUserControl_KeyDown);


            // Only the local list is searched, so a selected name that exists only globally leaves
            // the fields empty.
            if (selectedName.Length > 0)
            {
                foreach (MCScalar scalarDef in pOrgScalarList)
                {
                    if (String.Compare(scalarDef.name, selectedName) == 0)
                    {
                        fillData(scalarDef);
                        return;
                    }
                }
            }
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        private void fillData(MCScalar mcScalar)
        {
            this.mvTextBoxNameGreek.Text = mcScalar.name;
            this.mvTextBoxValueGreek.Text = MVExpression.getValueString(mcScalar, null);
        }

        private MCScalar getDataItem(out String rc_Str)
        {
            MCScalar mcScalar = new MCScalar();
            String errorMessageFirst = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            rc_Str = String.Empty;

            mcScalar.name = MVExpression.getPreparedNameString(mvTextBoxNameGreek.Text);

            MVExpression.RCDouble rcDouble;
            // Parsing uses the combined evaluator, unlike the global dialog, which has only one
            // list.
            if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(this.mvTextBoxValueGreek.Text, out mcScalar.d_value, mcExpressionEval)) != MVExpression.RCDouble.OK)
            {
                rc_Str += "- Wert nicht korrekt formuliert! \t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
            }

            if (rc_Str.Length > 0)
                rc_Str = errorMessageFirst + rc_Str;

            return mcScalar;
        }

        private bool validationCheck(MCScalar mvConstDef, out String rc_Str)
        {
            const bool allIsOK = true;
            rc_Str = String.Empty;

            // Ueberpruefung nach der Gueltigkeit des Variablennamens
            MVExpression.isValidName(mvConstDef.name, ref rc_Str, "");
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
                return (rc_Str.Length == 0);
            }

            MVModel mvModel = new MVModel();
            mvModel.mvSinglePlotList = pOrgPlotList;

            // Ueberpruefung auf Variablennamen, der in Funktionen oder Regeln Verwendung findet
            if (!mvModel.checkForUsedVariable(mvConstDef.name, ref rc_Str))
            {
                String msg_s = "Die Konstante [" + mvConstDef.name + "] ist bereits als Variable, Funktion oder Ableitung in folgenden Plots in Gebrauch:\r\n\r\n" +
                               rc_Str + "\r\nDieser Namens-Konflikt könnte zu fehlerhaften Berechnungen und zu Problemen bei einer anschließenden Umbenennung führen!\r\n\r\nSoll die Konstante dennoch unter diesem Namen definiert werden?";

                if (MessageBox.Show(msg_s,
                                    "Warnung", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question) != DialogResult.Yes)
                {
                    return (!allIsOK);
                }
            }
            return allIsOK;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            MCScalar mcScalar;

            try
            {
                if (mvTextBoxNameGreek.Text.Length == 0)
                    return;

                // Ueberpruefung der gelesenen Daten
                String rc_Str;
                mcScalar = getDataItem(out rc_Str);
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Error");
                    return;
                }

                // Ueberpruefung nach der Gueltigkeit des Konstanten-Namen
                if (validationCheck(mcScalar, out rc_Str) == true)
                {
                    // The lookup is in the local list only; a name that exists only globally
                    // therefore adds a new local entry and leaves the global one unchanged.
                    MCScalar originalScalarDef = pOrgScalarList.Find(x => String.Compare(x.name, mcScalar.name) == 0);

                    if (originalScalarDef == null)
                    {
                        // The local list has a fixed limit of 200 entries, written as a literal
                        // here rather than taken from MVModel.Const_MaxConstants; the limit
                        // applies only to new names.
                        if (pOrgScalarList.Count >= 200)
                        {
                            MessageBox.Show("Die maximale Anzahl [" + 200.ToString() + "] von Konstanten" +
                                            " ist bereits erreicht! Die Konstante kann nicht in die Liste aufgenommen werden!", "Hinweis",
                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);

                            return;
                        }

                        pOrgScalarList.Add(mcScalar);
                    }
                    else
                    {
                        // Overwriting in place keeps the local entry's position and any references
                        // to it.
                        mcScalar.copyTo(originalScalarDef);
                    }

                    this.DialogResult = DialogResult.OK;
                    Close();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!");
            }
        }

        private void MVAddConstForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                // F1 opens the help file at the same keyword as in the global dialog.
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Konstanten");
            }
            if (e.KeyCode == Keys.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }

        private void greekUserControl_KeyDown(object sender, KeyEventArgs e)
        {
            // The Enter handling matches the global dialog: Enter in the name field moves to the
            // value field, Enter in the value field confirms, and the key press is suppressed.
            if ((e.KeyCode == Keys.Enter) && (e.Modifiers == Keys.None))
            {
                // Falls das aufrufende Object vom expliziten Typ 'TextBox' ist ...
                if (sender == this.mvTextBoxNameGreek.textBox)
                {
                    mvTextBoxValueGreek.textBox.Focus();
                }
                else if (sender == this.mvTextBoxValueGreek.textBox)
                {
                    buttonOk_Click(sender, null);
                }
                e.SuppressKeyPress = true;
            }
        }
    }
}
