/*
 * Lets the user edit the start values of a given array of scalars at the point named in the
 * caption. The constructor copies each scalar into a working array, and Load shows the originals'
 * names and values in the grid. OK parses every value cell through an expression evaluator built
 * on the model's scalar list into those copies. Only when all cells parse are the values written
 * back into the caller's scalars, with DialogResult OK; otherwise the errors are shown and the
 * dialog stays open. Cancel and Escape close without writing anything back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
    public partial class MVFormDglNGewInitialConditions : Form
    {
        // param 
        private MVModel? pOrgModel;
        /// <summary>
        /// The caller's array; its elements' d_value fields are changed only by a successful OK.
        /// </summary>
        MCScalar[]? ydStartValues;
        /// <summary>
        /// Working copies that receive parsed values, so a failed parse leaves the caller's scalars
        /// unchanged.
        /// </summary>
        MCScalar[] resultArray;
        MCExpressionEval? mcExpressionEval;
        public MVFormDglNGewInitialConditions(MVModel? pOM, MCScalar[] orgYDSV, string x0_Str = "x0")
        {
            InitializeComponent();
            Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");

            pOrgModel = pOM;
            ydStartValues = orgYDSV;
            labelInitialValuesText.Text = "... an der Stelle " + x0_Str;

            // The evaluator is passed to every parse in getData.
            mcExpressionEval = new(pOrgModel!.mcScalarList);
            resultArray = new MCScalar[ydStartValues.Length];
            for (int i = 0; i < resultArray.Length; i++) resultArray[i] = ydStartValues[i]?.getCopy();
        }

        private void showStdExceptionMessage(Exception exc, String msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst);
        }

        private void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            MVVarious.setDataGridsHeaderStyles(dataGridView);
        }

        private void MVFormDglNGewInitialConditions_Load(object sender, EventArgs e)
        {
            try
            {
                setDataGridsHeaderStyles(dataGridView);

                dataGridView.Rows.Clear();
                for (int i = 0; i < ydStartValues!.Length; i++)
                {
                    dataGridView.Rows.Add(
                        ydStartValues[i].name,
                        ydStartValues[i].getValueAsReadableString(MCOptions.MCPrecision.HIGH, includeName: false));
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Parses column 1 of each row, in row order, into resultArray; rows past the array's
        /// length are ignored. Failures are collected rather than stopping, so every bad row is
        /// reported at once, and the method returns true only if no message was added. rc_i is
        /// incremented before the message is built, so the numbers are 1-based: a failure in the
        /// first row reports "Zeile 1".
        /// </summary>
        bool getData(out string rc_Str)
        {
            rc_Str = string.Empty;
            MVExpression.RCDouble rc;
            int rc_i = 0;
            foreach (DataGridViewRow gridRow in dataGridView.Rows)
            {
                if (rc_i < resultArray.Length)
                {
                    // Anfangswerte
                    if ((rc = MVExpression.getDoubleFromStringWithErrorCode((string)gridRow.Cells[1].Value!,
                                                                             out resultArray[rc_i++].d_value!,
                                                                             mcExpressionEval)) != MVExpression.RCDouble.OK)
                    {
                        rc_Str += "- Zeile " + rc_i.ToString() + ": Wert [" + gridRow.Cells[1].Value?.ToString() + "] nicht lesbar! \t- ErrorCode [" + rc.ToString() + "]\r\n";
                    }
                }
            }

            return rc_Str.Length == 0;
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (getData(out string errMsg))
                {
                    // Only d_value is copied back; the scalars' names and other fields stay as
                    // they were.
                    for (int i = 0; i < resultArray.Length; i++)
                        ydStartValues![i].d_value = resultArray[i].d_value;
                    DialogResult = DialogResult.OK;
                    Close();
                }
                else
                {
                    errMsg = "Es sind Fehler beim Einlesen der Daten aufgetreten!\r\n\n" + errMsg;
                    MessageBox.Show(errMsg, "Fehler!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // der Dialog bleibt offen
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        private void MVFormDglNGewInitialConditions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Anfangswerte");
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // The cancel handler does not use its EventArgs, so passing null is harmless here.
                buttonCancel_Click(sender, null!);
            }
        }
    }
}
