/*
 * Evaluates a typed expression to a real or complex scalar and can bind one variable to a value
 * for that single evaluation. The constructor copies the given scalar and plot lists into local
 * lists and offers the function plots by name; picking one loads its expression, variable and
 * start value into the text boxes. On calculation, getDataItem reads the fields and evaluates the
 * variable value against the model's scalars, and validationCheck checks the input. The variable
 * is then written into the local scalar list, the expression is evaluated against that list, and
 * the finally block undoes the binding. The original lists are only read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RalneMex;

namespace MVs2
{
    public class MVFormCalculator : System.Windows.Forms.Form
    {
        private MVModel pOrgModel;   // non-modified object
        List<MVSinglePlot> pOrgPlotList;  // list of non-modified plot objects
        List<MCAnalysis.MCScalar> pOrgScalarList;    // list of non-modified scalar objects

        /// <summary>
        /// Filled with getCopy of each original entry; calculations alter entries here and never
        /// write to the pOrg lists.
        /// </summary>
        List<MVSinglePlot> localPlotList;  // list of modifiable plot objects
        List<MCAnalysis.MCScalar> localScalarList; // list of modifiable scalar objects

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelFunction;
        private System.Windows.Forms.ComboBox comboBoxName;
        private System.Windows.Forms.Label labelExpression;
        private System.Windows.Forms.TextBox textBoxFunction;
        private System.Windows.Forms.Button buttonDoCalculation;
        private System.Windows.Forms.Label labelResultTag;
        private System.Windows.Forms.Label labelResultRe;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Label labelSetVariable;
        private System.Windows.Forms.TextBox textBoxVariableValue;
        private System.Windows.Forms.TextBox textBoxVariable;
        private System.Windows.Forms.Label labelResultIm;


        /// <summary>
        /// Null lists give empty local lists. Every plot is copied, but only plots whose isFunction
        /// is true appear in the combo box.
        /// </summary>
        public MVFormCalculator(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, List<MCAnalysis.MCScalar> pOSL)
        {
            InitializeComponent();

            Icon = new System.Drawing.Icon(GetType(), "MVs2_Icon18.ico");

            pOrgModel = pOM;
            pOrgPlotList = pOSPL;
            pOrgScalarList = pOSL;

            localPlotList = new List<MVSinglePlot>();
            localScalarList = new List<MCAnalysis.MCScalar>();
            if (pOrgScalarList != null)
            {
                foreach (MCAnalysis.MCScalar varScalar in pOrgScalarList)
                {
                    localScalarList.Add(varScalar.getCopy());
                }
            }

            if (pOrgPlotList != null)
            {
                foreach (MVSinglePlot varSinglePlot in pOrgPlotList)
                {
                    localPlotList.Add(varSinglePlot.getCopy());

                    if ((varSinglePlot.isFunction()) == true)
                    {
                        comboBoxName.Items.Add(varSinglePlot.name);
                    }
                }
            }


            // InitializeComponent has already wired SelectedIndexChanged, so this raises
            // comboBoxName_SelectedIndexChanged and fills the fields from the first function. With
            // no functions, the fields stay empty.
            if (comboBoxName.Items.Count > 0)
            {
                comboBoxName.SelectedIndex = 0;  // zeigt auf Zeile 1
            }
        }



        #region private functions ------------------------------------------------------------- start

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// A null mcFct shows an empty expression; xmin is shown as the variable's value.
        /// </summary>
        void fillData(MVFctDefinition mvFctDef)
        {
            textBoxFunction.Text = mvFctDef.mcFct?.fctStr ?? string.Empty;

            textBoxVariable.Text = mvFctDef.variable;
            textBoxVariableValue.Text = MVExpression.getValueString(mvFctDef.xmin);
        }

        /// <summary>
        /// A variable is bound only when both the prepared name and the prepared value are
        /// non-empty; otherwise the expression is evaluated without a binding.
        /// </summary>
        bool isWithVariable()
        {
            return ((MVExpression.getPreparedNameString(textBoxVariable.Text).Length > 0)
                && (MVExpression.prepareForProcessing(textBoxVariableValue.Text).Length > 0));
        }

        /// <summary>
        /// The definition is returned even on error, so callers must test rc_Str. x0 stays null
        /// when no variable is bound or the value could not be evaluated to a scalar.
        /// </summary>
        private MVFctDefinition getDataItem(out MCAnalysis.MCScalar x0, out string rc_Str)
        {
            MVFctDefinition mcDI = new MVFctDefinition();

            string tmp_Str_First = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            rc_Str = string.Empty;
            x0 = null;

            //
            // -------------------------------------------------------------------
            //
            MCAnalysis.MCExpressionEval cMe = new MCAnalysis.MCExpressionEval(pOrgModel.mcScalarList); // for further prepareFunction()

            mcDI.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFunction.Text);

            mcDI.variable = MVExpression.getPreparedNameString(textBoxVariable.Text);
            string strV1 = MVExpression.prepareForProcessing(textBoxVariableValue.Text);

            if (isWithVariable() == true) // validation of the variable value - (read scalar, if needed)
            {
                try
                {
                    MCAnalysis.MCSymTab tmpSym = cMe.eval(strV1, 0);

                    if (tmpSym.isScalar())
                    {
                        // The new scalar takes the variable name and keeps the value text; its
                        // number comes from the evaluated result.
                        x0 = new MCAnalysis.MCScalar(mcDI.variable, strV1);
                        x0.getNumericValueFrom(tmpSym.mcScalar);
                    }
                    else
                    {
                        rc_Str += "- Wert der Variablen! - Message: [\"kein Skalar\"]";
                    }
                }
                catch (Exception exV)
                {
                    rc_Str += "- Wert der Variablen! - Message: [\"" + exV.Message + "\"]";
                }
            }

            // The heading is added only when at least one error was collected, so an empty rc_Str
            // means success.
            if (rc_Str.Length > 0)
            {
                rc_Str = tmp_Str_First + rc_Str;
            }

            return mcDI;
        }

        /// <summary>
        /// Returns true only when no message was collected. An empty expression is an error; the
        /// variable name is checked only when a variable is bound, and isValidName appends its
        /// messages through ref.
        /// </summary>
        bool validationCheck(MVFctDefinition mvFctDef, out string rc_Str)
        {
            rc_Str = string.Empty;

            if (mvFctDef.mcFct.fctStr.Length == 0)
            {
                rc_Str += "\t- Keine Funktion eingegeben!\r\n";
            }
            // - - - 
            if (isWithVariable() == true)
            {
                MVExpression.isValidName(mvFctDef.variable, ref rc_Str);
            }

            return (rc_Str.Length == 0);
        }

        #endregion private functions ------------------------------------------------------------- end


        #region events ------------------------------------------------------------- start

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string name = (comboBoxName.SelectedItem ?? string.Empty).ToString();

                // Searches the local copies for a function with exactly this name using the
                // default string comparison. A match that is not an MVFctDefinition makes the cast
                // throw, which the catch below reports.
                MVFctDefinition mvFctDef = (MVFctDefinition)localPlotList.Find(x => x.isFunction() && string.Compare(x.name, name) == 0);
                if (mvFctDef != null)
                {
                    fillData(mvFctDef);
                }
                else
                {
                    MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
                }
            }
            // - - - exceptions ?
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// mcScalarChanged is the list entry altered for the binding and mcScalarSaveX0 its prior
        /// value. Example: if the list holds x=1 and the user enters x=3, x is set to 3 for the
        /// evaluation and the finally block copies 1 back. If no x exists, the new scalar is
        /// appended and later removed.
        /// </summary>
        private void buttonDoCalculation_Click(object sender, EventArgs e)
        {
            MVFctDefinition mvFctDef;
            string errMsg_Str;

            MCAnalysis.MCScalar mcScalarX0 = null;
            MCAnalysis.MCScalar mcScalarChanged = null;
            MCAnalysis.MCScalar mcScalarSaveX0 = null;

            try
            {
                // -- data item
                mvFctDef = getDataItem(out mcScalarX0, out errMsg_Str);
                // Both early returns happen before the list is touched, so mcScalarChanged is
                // still null and the finally block does nothing.
                if (errMsg_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\n\r\n" + errMsg_Str, "Error");
                    return;
                }

                // -- validation check
                if (validationCheck(mvFctDef, out errMsg_Str) == false)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\nMathematischer Ausdruck oder Variable ungültig.\r\n" + errMsg_Str, "Error");
                    return;
                }

                //
                // -----------------------------------------------------------------------
                //

                if (mcScalarX0 != null)
                {
                    // The lookup uses the default string comparison on names, so only an exactly
                    // equal name overwrites an existing scalar.
                    MCAnalysis.MCScalar mcScalarGet = localScalarList.Find(x => string.Compare(x.name, mcScalarX0.name) == 0);
                    if (mcScalarGet != null)
                    {
                        mcScalarSaveX0 = mcScalarGet.getCopy();
                        mcScalarX0.copyTo(mcScalarGet);  // set internally the variable to the new value
                        mcScalarChanged = mcScalarGet; // restore afterwards
                    }
                    else
                    {
                        mcScalarChanged = mcScalarX0;
                        localScalarList.Add(mcScalarChanged);
                    }
                }

                //
                // -- do calculation
                //
                MCAnalysis.MCExpressionEval cMe = new MCAnalysis.MCExpressionEval(localScalarList);

                MCAnalysis.MCSymTab mcRes = cMe.eval(mvFctDef.mcFct.fctStr, 0);

                if (!mcRes.isScalar())
                {
                    throw new Exception("Das Ergebnis der Funktion ist kein Skalar!");
                }

                // A real result fills only the first label. A complex result puts the sign
                // separately before the magnitude: Re = -1.5 and Im = 2 give "- " plus the
                // formatted 1.5, and "+  i * " plus the formatted 2.
                if (mcRes.isRealScalar())
                {
                    labelResultRe.Text = MVExpression.getValueString(mcRes.mcScalar.d_value);
                    labelResultIm.Text = string.Empty;
                }
                else if (mcRes.isComplexScalar())
                {
                    labelResultRe.Text = (((MCAnalysis.MCScalar.Re(mcRes.mcScalar)) >= 0) ? "  " : "- ") +
                                            MVExpression.getValueString((Math.Abs(MCAnalysis.MCScalar.Re(mcRes.mcScalar))));
                    labelResultIm.Text = (((MCAnalysis.MCScalar.Im(mcRes.mcScalar)) >= 0) ? "+  " : "-  ") +
                                            "i * " + MVExpression.getValueString(Math.Abs((MCAnalysis.MCScalar.Im(mcRes.mcScalar))));
                }
                else
                {
                    throw new Exception("Das Ergebnis der Funktion ist weder ein reeller noch ein komplexer Skalar!");
                }
            }
            // - - -
            catch (Exception exc)
            {
                // Every failure, including a non-scalar result, ends with "kein Ergebnis" shown
                // and the imaginary label cleared.
                showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");

                labelResultRe.Text = "kein Ergebnis";
                labelResultIm.Text = string.Empty;
            }
            finally
            {
                // This runs on success, on failure and after the early returns, so the local list
                // never keeps the temporary binding.
                if (mcScalarChanged != null)
                {
                    if (mcScalarSaveX0 != null)
                    {
                        mcScalarSaveX0.copyTo(mcScalarChanged);  // restore value
                    }
                    else
                    {
                        localScalarList.Remove(mcScalarChanged);  // newly added, remove it
                    }
                }
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form receives these keys before the
        /// focused control. Escape closes the form, and F1 opens the help index.
        /// </summary>
        private void MVCalculatorForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                System.Windows.Forms.Help.ShowHelp(this, "MVs2Help.chm",
                               System.Windows.Forms.HelpNavigator.KeywordIndex, "Online-Rechner");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                buttonOk_Click(sender, null);  // ok button
            }
            else if ((e.KeyCode == Keys.Enter) && (e.Modifiers == 0))
            {
                // Enter without modifiers runs the calculation. SuppressKeyPress keeps the key
                // from reaching the focused control, such as the multiline expression box, and the
                // box's previous ReadOnly state is restored afterwards.
                bool tmpReadOnly = textBoxFunction.ReadOnly;
                textBoxFunction.ReadOnly = true;
                buttonDoCalculation_Click(sender, null);  // automatically do calculation!
                e.SuppressKeyPress = true;
                textBoxFunction.ReadOnly = tmpReadOnly;
            }
        }

        #endregion events ------------------------------------------------------------- end


        #region designer ------------------------------------------------------------- start

        /// <summary>
        /// Disposes the designer component container, if one exists, before the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The equal minimum and maximum sizes make the dialog fixed-size. The expression box
        /// accepts up to 2048 characters, and the variable name and value boxes 16 characters each.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelFunction = new System.Windows.Forms.Label();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelExpression = new System.Windows.Forms.Label();
            this.textBoxFunction = new System.Windows.Forms.TextBox();
            this.buttonDoCalculation = new System.Windows.Forms.Button();
            this.labelResultTag = new System.Windows.Forms.Label();
            this.labelResultRe = new System.Windows.Forms.Label();
            this.buttonOk = new System.Windows.Forms.Button();
            this.labelSetVariable = new System.Windows.Forms.Label();
            this.textBoxVariableValue = new System.Windows.Forms.TextBox();
            this.textBoxVariable = new System.Windows.Forms.TextBox();
            this.labelResultIm = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelFunction
            // 
            this.labelFunction.AutoSize = true;
            this.labelFunction.Location = new System.Drawing.Point(42, 41);
            this.labelFunction.Name = "labelFunction";
            this.labelFunction.Size = new System.Drawing.Size(51, 13);
            this.labelFunction.TabIndex = 0;
            this.labelFunction.Text = "Funktion:";
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.Location = new System.Drawing.Point(112, 38);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(255, 21);
            this.comboBoxName.TabIndex = 1;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelExpression
            // 
            this.labelExpression.AutoSize = true;
            this.labelExpression.Location = new System.Drawing.Point(42, 86);
            this.labelExpression.Name = "labelExpression";
            this.labelExpression.Size = new System.Drawing.Size(55, 13);
            this.labelExpression.TabIndex = 2;
            this.labelExpression.Text = "Ausdruck:";
            // 
            // textBoxFunction
            // 
            this.textBoxFunction.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxFunction.Location = new System.Drawing.Point(112, 83);
            this.textBoxFunction.MaxLength = 2048;
            this.textBoxFunction.Multiline = true;
            this.textBoxFunction.Name = "textBoxFunction";
            this.textBoxFunction.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxFunction.Size = new System.Drawing.Size(296, 108);
            this.textBoxFunction.TabIndex = 3;
            // 
            // buttonDoCalculation
            // 
            this.buttonDoCalculation.Location = new System.Drawing.Point(45, 269);
            this.buttonDoCalculation.Name = "buttonDoCalculation";
            this.buttonDoCalculation.Size = new System.Drawing.Size(124, 23);
            this.buttonDoCalculation.TabIndex = 6;
            this.buttonDoCalculation.Text = "berechnen";
            this.buttonDoCalculation.UseVisualStyleBackColor = true;
            this.buttonDoCalculation.Click += new System.EventHandler(this.buttonDoCalculation_Click);
            // 
            // labelResultTag
            // 
            this.labelResultTag.AutoSize = true;
            this.labelResultTag.Location = new System.Drawing.Point(209, 274);
            this.labelResultTag.Name = "labelResultTag";
            this.labelResultTag.Size = new System.Drawing.Size(60, 13);
            this.labelResultTag.TabIndex = 5;
            this.labelResultTag.Text = "Ergebnis = ";
            // 
            // labelResultRe
            // 
            this.labelResultRe.Location = new System.Drawing.Point(264, 274);
            this.labelResultRe.Name = "labelResultRe";
            this.labelResultRe.Size = new System.Drawing.Size(204, 18);
            this.labelResultRe.TabIndex = 6;
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(333, 330);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(75, 23);
            this.buttonOk.TabIndex = 7;
            this.buttonOk.Text = "Schließen";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // labelSetVariable
            // 
            this.labelSetVariable.AutoSize = true;
            this.labelSetVariable.Location = new System.Drawing.Point(89, 218);
            this.labelSetVariable.Name = "labelSetVariable";
            this.labelSetVariable.Size = new System.Drawing.Size(13, 13);
            this.labelSetVariable.TabIndex = 8;
            this.labelSetVariable.Text = "=";
            // 
            // textBoxVariableValue
            // 
            this.textBoxVariableValue.Location = new System.Drawing.Point(112, 215);
            this.textBoxVariableValue.MaxLength = 16;
            this.textBoxVariableValue.Name = "textBoxVariableValue";
            this.textBoxVariableValue.Size = new System.Drawing.Size(102, 20);
            this.textBoxVariableValue.TabIndex = 5;
            // 
            // textBoxVariable
            // 
            this.textBoxVariable.Location = new System.Drawing.Point(45, 215);
            this.textBoxVariable.MaxLength = 16;
            this.textBoxVariable.Name = "textBoxVariable";
            this.textBoxVariable.Size = new System.Drawing.Size(38, 20);
            this.textBoxVariable.TabIndex = 4;
            this.textBoxVariable.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // labelResultIm
            // 
            this.labelResultIm.Location = new System.Drawing.Point(264, 299);
            this.labelResultIm.Name = "labelResultIm";
            this.labelResultIm.Size = new System.Drawing.Size(204, 18);
            this.labelResultIm.TabIndex = 9;
            // 
            // MVFormCalculator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(467, 378);
            this.Controls.Add(this.labelResultIm);
            this.Controls.Add(this.textBoxVariable);
            this.Controls.Add(this.textBoxVariableValue);
            this.Controls.Add(this.labelSetVariable);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.labelResultRe);
            this.Controls.Add(this.labelResultTag);
            this.Controls.Add(this.buttonDoCalculation);
            this.Controls.Add(this.textBoxFunction);
            this.Controls.Add(this.labelExpression);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelFunction);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(483, 417);
            this.MinimumSize = new System.Drawing.Size(483, 417);
            this.Name = "MVFormCalculator";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Online-Rechner";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVCalculatorForm_KeyDown);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion designer ------------------------------------------------------------- end

    }
}
