/*
 * Lets the user edit the evaluation point and the step sizes of a numeric derivative in up to two
 * variables, with every input typed as an expression. The constructor copies the caller's
 * parameters and fills the text boxes from that copy. Calc only evaluates the boxes and previews
 * the results in the labels. OK parses all boxes into the copy through getDataItem, and only when
 * every field is a real scalar does transferData write the values into the original objects. When
 * both variables share a name, the second value and step k are hidden and skipped by every method.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Input;

namespace MCAnalysis
{
    public partial class MCWindowOpFctDiffNumericParameters : System.Windows.Window
    {
        /// <summary>
        /// The caller's scalar, matrix and function lists are kept as references and handed to the
        /// expression evaluator, so typed expressions can use the program's existing variables.
        /// </summary>
        private List<MCScalar> pOrgScalarList;
        private List<MCMat> pOrgMatList;
        private List<MCFct> pOrgFctList;
        /// <summary>
        /// Working copy that getDataItem fills. Because edits land here first, Cancel or a failed
        /// check leaves the caller's parameters untouched.
        /// </summary>
        MCNumericDerivativeParameters local_mcParameters;
        /// <summary>
        /// Caller's parameters. Only transferData writes into them, and only after every field has
        /// been validated.
        /// </summary>
        MCNumericDerivativeParameters pOrg_mcParameters;
        MCExpressionEval mcExpressionEval;
        public MCWindowOpFctDiffNumericParameters(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCNumericDerivativeParameters pONDP)
        {
            InitializeComponent();
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            pOrgScalarList = pOSL;
            pOrgMatList = pOML;
            pOrgFctList = pOFL;
            pOrg_mcParameters = pONDP; // Originale
            local_mcParameters = pOrg_mcParameters.getCopy(); // Hier mit Kopie weiterarbeiten !!
            textBoxFirstVarValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxFirstVarValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxSecondVarValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxSecondVarValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxhValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxhValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            textBoxkValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.SMALL);
            textBoxkValue.fillGreek(MCExpression.MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
            // The evaluator is built over the same three lists, so an input such as "2*a" resolves
            // "a" against the program's current scalars.
            mcExpressionEval = new MCExpressionEval(pOSL,pOML,pOFL);
            fillData(local_mcParameters);
        }
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MCVarious.showStdExceptionMessage(exc, msgFirst, "");
        }
        /// <summary>
        /// Fills the boxes from the given parameters and clears all result labels, so values only
        /// appear there after Calc or OK. With n = 0 both rows show "-". With n = 1 only the first
        /// row is filled. With n = 2 and equal names, the second value and k controls are hidden,
        /// and their text is left as it is.
        /// </summary>
        private void fillData(MCNumericDerivativeParameters mcParameters)
        {
            MCOptions opts = MCOptions.getMainOptionElement();
            labelFirstValue.Content = string.Empty;
            labelSecondValue.Content = string.Empty;
            labelhValue.Content = string.Empty;
            labelkValue.Content = string.Empty;
            if (mcParameters.n > 0)
            {
                labelFirstVarName.Content = "1.: " + mcParameters.getVarName(0);
                textBoxFirstVarValue.Text = mcParameters.m[0].diffVarScalar.getValueAsReadableString( MCOptions.MCPrecision.DISPLAY ,false);
                // The step size h is a plain number, not a scalar object, so it is formatted
                // directly with the display precision format.
                textBoxhValue.Text = MCExpression.getValueString(mcParameters.m[0].h, opts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
            else
            {
                labelFirstVarName.Content= "1.: -";
                textBoxFirstVarValue.Text = string.Empty;
                textBoxhValue.Text = string.Empty;
            }
            if (mcParameters.n > 1)
            {
                labelSecondVarName.Content = "2.: " + mcParameters.getVarName(1);
                if( mcParameters.hasEqualVarNames() )
                {
                    textBoxSecondVarValue.Visibility = Visibility.Hidden;
                    labelSecondValueEqual.Visibility = Visibility.Hidden;
                    labelSecondValue.Visibility = Visibility.Hidden;
                    textBoxkValue.Visibility = Visibility.Hidden;
                    labelkValue.Visibility = Visibility.Hidden;
                    labelkValueEqual.Visibility = Visibility.Hidden;
                }
                else
                {
                    textBoxSecondVarValue.Text = mcParameters.m[1].diffVarScalar.getValueAsReadableString(MCOptions.MCPrecision.DISPLAY, false);
                    textBoxkValue.Text = MCExpression.getValueString(mcParameters.m[1].h, opts.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
                }
            }
            else
            {
                labelSecondVarName.Content="2.: -";
                textBoxSecondVarValue.Text = string.Empty;
                textBoxkValue.Text = string.Empty;
            }
        }
        /// <summary>
        /// Evaluates the visible boxes in the order first value, second value, h, k. Each result
        /// that is a real scalar is written into cp at once, and each failure adds one German
        /// message line. All failures are shown together in one message box, and false is returned.
        /// cp can therefore be partly updated on failure; for example, a valid first value is
        /// already stored when h is rejected. This is harmless only because cp is the local copy.
        /// </summary>
        private bool getDataItem(MCNumericDerivativeParameters cp)
        {
            bool ok = true;
            MCOptions opts = MCOptions.getMainOptionElement();
            MCSymTab symTabResult;
            string message = string.Empty;
            labelFirstValue.Content = string.Empty;
            labelSecondValue.Content = string.Empty;
            labelhValue.Content = string.Empty;
            labelkValue.Content = string.Empty;
            if (cp.n > 0)
            {
                symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxFirstVarValue.Text),0);
                if (symTabResult.isRealScalar())
                {
                    cp.m[0].diffVarScalar = symTabResult.mcScalar.getCopy();
                    // The evaluated scalar carries the name of the expression result, not of the
                    // variable. Restoring the original name keeps the copy tied to the variable
                    // being differentiated.
                    cp.m[0].diffVarScalar.name = pOrg_mcParameters.m[0].diffVarScalar.name; // Name wieder zurückschreiben!
                    labelFirstValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                }
                else
                {
                    message += "\t-Der Wert der 1. Variablen ist kein reeller Skalar!\r\n";
                }
            }
            if ((cp.n > 1)&&(!pOrg_mcParameters.hasEqualVarNames()))
            {
                symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxSecondVarValue.Text),0);
                if (symTabResult.isRealScalar())
                {
                    cp.m[1].diffVarScalar = symTabResult.mcScalar.getCopy();
                    cp.m[1].diffVarScalar.name = pOrg_mcParameters.m[1].diffVarScalar.name; // Name wieder zurückschreiben!
                    labelSecondValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                }
                else
                {
                    message += "\t-Der Wert der 2. Variablen ist kein reeller Wert!\r\n";
                }
            }
            if (cp.n > 0)
            {
                symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxhValue.Text),0);
                if (symTabResult.isRealScalar())
                {
                    // Only the numeric value of the result is kept as the step size; the scalar
                    // object itself is dropped.
                    cp.m[0].h = symTabResult.mcScalar.d_value;
                    labelhValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                }
                else
                {
                    message += "\t-Der Wert der 1. Schrittweite h ist kein reeller Wert!\r\n";
                }
            }
            if ((cp.n > 1) && (!pOrg_mcParameters.hasEqualVarNames()))
            {
                symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxkValue.Text),0);
                if (symTabResult.isRealScalar())
                {
                    cp.m[1].h = symTabResult.mcScalar.d_value;
                    labelkValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                }
                else
                {
                    message += "\t-Der Wert der 2. Schrittweite k ist kein reeller Wert!\r\n";
                }
            }
            if (message.Length > 0)
            {
                // The second argument is the box caption; the collected error lines form the body.
                System.Windows.MessageBox.Show(message, "Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n");
                ok = false;
            }

            return ok;
        }
        /// <summary>
        /// Copies the validated values from local into the original. Only the value (d_value) and
        /// the step size cross over, and the name always comes from the original. The new scalar is
        /// copied into the existing object held by pOrg.m[i] rather than replacing that reference,
        /// so anything that already holds that object sees the new value.
        /// </summary>
        private void transferData(MCNumericDerivativeParameters local, MCNumericDerivativeParameters pOrg)
        {
            if( pOrg.n > 0 )
            {
                int i = 0;
                // Neuen Skalar mit altem Namen anlegen und ins Original kopieren. Die Mat könnten sich bereits auf diese Skalare beziehen!!
                MCScalar newScalar = new MCScalar(pOrg.m[i].diffVarScalar.name, local.m[i].diffVarScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);

                newScalar.copyTo(pOrg.m[i].diffVarScalar);

                pOrg.m[i].h = local.m[i].h;
            }
            // Mirrors the checks in getDataItem, so the second slot is transferred only when it
            // was also read from its box.
            if ((pOrg.n > 1) && (!pOrg_mcParameters.hasEqualVarNames()))
            {
                int i = 1;
                // Neuen Skalar mit altem Namen anlegen und ins Original kopieren. Die Mat könnten sich bereits auf diese Skalare beziehen!!
                MCScalar newScalar = new MCScalar(pOrg.m[i].diffVarScalar.name, local.m[i].diffVarScalar.d_value, MCScalar.MCScalarType.INTERMEDIATE);

                newScalar.copyTo(pOrg.m[i].diffVarScalar);

                pOrg.m[i].h = local.m[i].h;
            }
        }
        /// <summary>
        /// Preview only: each box is evaluated and shown in its label, but nothing is written into
        /// the local copy. isScalar is used instead of isRealScalar, so a value that Calc displays
        /// can still be rejected by OK. A result that is not a scalar leaves its label empty
        /// without any message.
        /// </summary>
        private void buttonCalc_Click(object sender, RoutedEventArgs e)
        {
            MCOptions opts = MCOptions.getMainOptionElement();
            MCSymTab symTabResult;
            // Tracks which of the four fields was being evaluated, so an exception names it. For
            // example, a failure in the h box reports "[3] von 4".
            int currentItem = 0;
            try
            {
                labelFirstValue.Content = string.Empty;
                labelSecondValue.Content = string.Empty;
                labelhValue.Content = string.Empty;
                labelkValue.Content = string.Empty;
                currentItem = 1;    // x Wert
                if (local_mcParameters.n > 0)
                {
                    symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxFirstVarValue.Text),0);
                    if (symTabResult.isScalar())
                    {
                        labelFirstValue.Content = symTabResult.mcScalar.getValueAsStringToShow( MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
                currentItem = 2;    // y Wert
                if ((local_mcParameters.n > 1)&&(!local_mcParameters.hasEqualVarNames()))
                {
                    symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxSecondVarValue.Text),0);
                    if (symTabResult.isScalar())
                    {
                        labelSecondValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
                currentItem = 3;
                if (local_mcParameters.n > 0)
                {
                    symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxhValue.Text),0);
                    if (symTabResult.isScalar())
                    {
                        labelhValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
                currentItem = 4;
                if ((local_mcParameters.n > 1)&&(!local_mcParameters.hasEqualVarNames()))
                {
                    symTabResult = mcExpressionEval.eval(MCExpression.prepareForProcessing(textBoxkValue.Text),0);
                    if (symTabResult.isScalar())
                    {
                        labelkValue.Content = symTabResult.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
                    }
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Exception im Feld [" + currentItem + "] von 4!");
            }
        }
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// Closes with DialogResult true only after both validation and transfer succeed. On
        /// invalid input the message from getDataItem is shown and the dialog stays open. An
        /// exception is reported, and the dialog also stays open.
        /// </summary>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (getDataItem(local_mcParameters))
                {
                    transferData(local_mcParameters, pOrg_mcParameters);
                    // A caller that opened the dialog with ShowDialog can test this true result to
                    // know the original parameters were changed.
                    this.DialogResult = true;
                    Close();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        /// <summary>
        /// F1 opens the help file at the keyword for differentiation. Escape reuses the Cancel
        /// handler, passing null event args, which that handler never reads.
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                Help.ShowHelp(null, "MCAnaHelp.chm", HelpNavigator.KeywordIndex, "Differenzieren");
                return;
            }
            if (e.Key == Key.Escape)
            {
                buttonCancel_Click(sender, null);
            }
        }
    }
}
