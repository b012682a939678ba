/*
 * Edits the evaluation point and step size of a numeric derivative in one or two variables. The
 * constructor takes the caller's MCNumericDerivativeParameters and keeps edits in the object
 * returned by its getCopy(), filling the text boxes from it. Calc only previews the evaluated
 * input in labels. OK parses every box into the working object through getDataItem and, only if
 * all boxes hold real scalars, writes values back into the caller's object with transferData and
 * sets DialogResult to true. Cancel and Escape close the window without writing anything back.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Reflection.Emit;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using static System.Net.Mime.MediaTypeNames;
using static MCAnalysis.MCExpression;


namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpFctDiffNumericParameters.xaml
    /// </summary>
    public partial class MCWindowOpFctDiffNumericParameters : Window
    {
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;

        /// <summary>
        /// Working object that fillData reads and getDataItem writes. The caller's object in
        /// pOrg_mcParameters changes only in transferData, so closing the window any other way
        /// leaves it as it was.
        /// </summary>
        private MCNumericDerivativeParameters local_mcParameters;
        private MCNumericDerivativeParameters pOrg_mcParameters;
        private MCExpressionEval mcExpressionEval;
        public MCWindowOpFctDiffNumericParameters(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCNumericDerivativeParameters pONDP)
        {
            InitializeComponent();

            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrg_mcParameters = pONDP;


            // Edits go to this object so that input rejected by getDataItem never reaches
            // pOrg_mcParameters.
            this.local_mcParameters = pOrg_mcParameters.getCopy();


            textBoxFirstVarValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxFirstVarValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxSecondVarValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxSecondVarValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxhValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxhValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxkValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxkValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);


        // The evaluator gets the caller's scalar, matrix and function lists, so the input boxes
        // can use expressions that refer to them, not just plain numbers.
        this.mcExpressionEval = new MCExpressionEval(pOSL, pOML, pOFL);
            fillData(this.local_mcParameters);

            return;
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        /// <summary>
        /// Fills the boxes from mcParameters: row 1 holds m[0] with step h, row 2 holds m[1] with
        /// step k. A row with no variable shows "-" and empty boxes. For example, with n == 1, row
        /// 2 reads "2.: -".
        /// </summary>
        private void fillData(MCNumericDerivativeParameters mcParameters)
        {

            MCOptions mcOptions = MCOptions.getMainOptionElement();
            this.labelFirstValue.Content = string.Empty;
            this.labelSecondValue.Content = string.Empty;
            this.labelhValue.Content = string.Empty;
            this.labelkValue.Content = string.Empty;

            // n is compared with 0 and 1 before m[0] or m[1] is read, so m is only indexed for
            // variables that exist.
            if (mcParameters.n > 0)
            {
                this.labelFirstVarName.Content = "1.: " + mcParameters.getVarName(0);
                this.textBoxFirstVarValue.Text = mcParameters.m[0].diffVarScalar.getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, false);
                this.textBoxhValue.Text = MCExpression.getValueString(mcParameters.m[0].h, mcOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
            else
            {
                this.labelFirstVarName.Content = "1.: -";
                this.textBoxFirstVarValue.Text = string.Empty;
                this.textBoxhValue.Text = string.Empty;
            }
            if (mcParameters.n > 1)
            {
                this.labelSecondVarName.Content = "2.: " + mcParameters.getVarName(1);

                // If both variables have the same name, the second point and the step k are hidden
                // and the method returns before filling them. getDataItem, transferData and
                // buttonCalc skip that row under the same condition.
                if (mcParameters.hasEqualVarNames() == true)
                {
                    this.textBoxSecondVarValue.Visibility = Visibility.Hidden;
                    this.labelSecondValueEqual.Visibility = Visibility.Hidden;
                    this.labelSecondValue.Visibility = Visibility.Hidden;

                    this.textBoxkValue.Visibility = Visibility.Hidden;
                    this.labelkValue.Visibility = Visibility.Hidden;
                    this.labelkValueEqual.Visibility = Visibility.Hidden;
                    return;
                } 
                
                this.textBoxSecondVarValue.Text = mcParameters.m[1].diffVarScalar.getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, false);
                this.textBoxkValue.Text = MCExpression.getValueString(mcParameters.m[1].h, mcOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
            else
            {
                this.labelSecondVarName.Content = "2.: -";
                this.textBoxSecondVarValue.Text = string.Empty;
                this.textBoxkValue.Text = string.Empty;
            }
            return;
        }
        /// <summary>
        /// Evaluates each visible box and writes the real-scalar results into cp, collecting one
        /// message line per invalid field. All invalid fields are reported together in one
        /// MessageBox, and the method returns false. Fields that parsed before a failing one stay
        /// written into cp. Only the caller's object is protected, because transferData runs only
        /// on true.
        /// </summary>
        private bool getDataItem(MCNumericDerivativeParameters cp)
        {
            bool returnValue = true;
            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCSymTab mcSymTab;
            string errorString = string.Empty;

            this.labelFirstValue.Content = string.Empty;
            this.labelSecondValue.Content = string.Empty;
            this.labelhValue.Content = string.Empty;
            this.labelkValue.Content = string.Empty;

            if (cp.n > 0)
            {
                mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxFirstVarValue.Text));
                // isRealScalar is required here, while buttonCalc's preview accepts any scalar. A
                // value the preview shows can still be rejected on OK.
                if (mcSymTab.isRealScalar())
                {
                    cp.m[0].diffVarScalar = mcSymTab.mcScalar.getCopy();
                    // The evaluated scalar's own name is replaced with the original variable name,
                    // so the stored point keeps the name the derivative refers to.
                    cp.m[0].diffVarScalar.name = pOrg_mcParameters.m[0].diffVarScalar.name;
                    this.labelFirstValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                }
                else
                {
                    errorString += "\t-Der Wert der 1. Variablen ist kein reeller Skalar!\r\n";
                }
            }
            // The equal-name test is read from pOrg_mcParameters here. The hidden second-row boxes
            // are therefore skipped whenever fillData hid them.
            if (cp.n > 1 && pOrg_mcParameters.hasEqualVarNames() == false)
            {
                mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxSecondVarValue.Text));
                if (mcSymTab.isRealScalar())
                {
                    cp.m[1].diffVarScalar = mcSymTab.mcScalar.getCopy();
                    cp.m[1].diffVarScalar.name = pOrg_mcParameters.m[1].diffVarScalar.name;
                    this.labelSecondValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                }
                else
                {
                    errorString += "\t-Der Wert der 2. Variablen ist kein reeller Wert!\r\n";
                }
            }
            if (cp.n > 0)
            {
                mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxhValue.Text));
                if (mcSymTab.isRealScalar())
                {
                    // Only d_value is kept as the step. The step box yields a plain double, not a
                    // named scalar.
                    cp.m[0].h = mcSymTab.mcScalar.d_value;
                    this.labelhValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                }
                else
                {
                    errorString += "\t-Der Wert der 1. Schrittweite h ist kein reeller Wert!\r\n";
                }
            }
            if (cp.n > 1 && pOrg_mcParameters.hasEqualVarNames() == false)
            {
                mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxkValue.Text));
                if (mcSymTab.isRealScalar())
                {
                    cp.m[1].h = mcSymTab.mcScalar.d_value;
                    this.labelkValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                }
                else
                {
                    errorString += "\t-Der Wert der 2. Schrittweite k ist kein reeller Wert!\r\n";
                }
            }


            if (errorString.Length > 0)
            {
                MessageBox.Show(errorString, "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n");
                returnValue = false;
            }

            return returnValue;
        }


        /// <summary>
        /// Copies the validated point values and steps from local into pOrg, one row per existing
        /// variable. For each point, a new INTERMEDIATE scalar is built from pOrg's variable name
        /// and local's value. copyTo then writes it into the scalar object pOrg already holds,
        /// instead of replacing that reference.
        /// </summary>
        private void transferData(MCNumericDerivativeParameters local, MCNumericDerivativeParameters pOrg)
        {
            if (pOrg.n > 0)
            {
                int i = 0;
                MCScalar mcScalar = new MCScalar(pOrg.m[i].diffVarScalar.name, local.m[i].diffVarScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                mcScalar.copyTo(pOrg.m[i].diffVarScalar);
                pOrg.m[i].h = local.m[i].h;
            }
            // This is the same second-row condition used in getDataItem, so row 2 is only
            // transferred when it was shown and parsed.
            if (pOrg.n > 1 && pOrg_mcParameters.hasEqualVarNames() == false)
            {
                int i = 1;
                MCScalar mcScalar = new MCScalar(pOrg.m[i].diffVarScalar.name, local.m[i].diffVarScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);
                mcScalar.copyTo(pOrg.m[i].diffVarScalar);
                pOrg.m[i].h = local.m[i].h;
            }
            return;
        }
        /// <summary>
        /// Evaluates each visible box and shows its value next to it, without storing anything in
        /// local_mcParameters. Results that are not scalars leave their label empty.
        /// </summary>
        private void buttonCalc_Click(object sender, RoutedEventArgs e)
        {
            MCOptions mcOptions = MCOptions.getMainOptionElement();
            MCSymTab mcSymTab;
            // Records which of the four fields (first point, second point, h, k) is being
            // evaluated, so the exception message can name the field that threw.
            int item = 0;

            try
            {
                this.labelFirstValue.Content = string.Empty;
                this.labelSecondValue.Content = string.Empty;
                this.labelhValue.Content = string.Empty;
                this.labelkValue.Content = string.Empty;


                item = 1;
                if (this.local_mcParameters.n > 0)
                {
                    mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxFirstVarValue.Text));
                    if (mcSymTab.isScalar())
                    {
                        this.labelFirstValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                    }
                }
                item = 2;
                if (this.local_mcParameters.n > 1 && this.local_mcParameters.hasEqualVarNames() == false)
                {
                    mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxSecondVarValue.Text));
                    if (mcSymTab.isScalar())
                    {
                        this.labelSecondValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                    }
                }
                item = 3;
                if (this.local_mcParameters.n > 0)
                {
                    mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxhValue.Text));
                    if (mcSymTab.isScalar())
                    {
                        this.labelhValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                    }
                }

                item = 4;
                if (this.local_mcParameters.n > 1 && this.local_mcParameters.hasEqualVarNames() == false)
                {
                    mcSymTab = mcExpressionEval.eval(MCExpression.prepareForProcessing(this.textBoxkValue.Text));
                    if (mcSymTab.isScalar())
                    {
                        this.labelkValue.Content = mcSymTab.mcScalar.getValueAsStringToShow();
                    }
                }

            }
            catch (Exception err)
            {
                this.showStdExceptionMessage(err, "Exception im Feld [" + item.ToString() + "] von 4!");
            }
        }


        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Closes with DialogResult true only after getDataItem accepted every field and
        /// transferData has run. On invalid input the window stays open with the message shown.
        /// Exceptions are reported and also leave the window open.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.getDataItem(this.local_mcParameters) == true)
                {
                    this.transferData(this.local_mcParameters, this.pOrg_mcParameters);
                    this.DialogResult = true;
                    this.Close();
                }
            }
            catch (Exception err)
            {
                this.showStdExceptionMessage(err);
            }

        }
        /// <summary>
        /// F1 opens the help file at the keyword "Differenzieren". Escape reuses the Cancel
        /// handler, which ignores both arguments, so passing null is harmless.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            { 
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Differenzieren");
            }
            if (e.Key == Key.Escape)
            {
                this.buttonCancel_Click(sender, null);
            }

        }

    }
}
