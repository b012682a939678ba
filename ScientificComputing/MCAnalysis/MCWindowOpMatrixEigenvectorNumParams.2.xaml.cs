/*
 * Lets the user edit six eigenvector-related tolerances stored in the localOpt of an
 * MCEvsParameters object. The constructor keeps the caller's object and edits a working object
 * obtained with getCopy. On OK, getDataItem parses the six text boxes into the working object, and
 * validationCheck requires each value to be at least 0. Only when both pass is copyTo used to
 * write into the caller's object and the window closed. Cancel and Escape close without writing,
 * and Default merely refills the text boxes.
 */
using System;
using System.Windows;

namespace MCAnalysis
{
    /// <summary>
    /// Interaktionslogik für MCWindowOpMatrixEigenvectorNumParams.xaml
    /// </summary>
    public partial class MCWindowOpMatrixEigenvectorNumParams : Window
    {
        /// <summary>
        /// The caller's parameter object; it changes only when buttonOk_Click reaches copyTo.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters pOrgEvsParameters;
        /// <summary>
        /// Working object that the text boxes are parsed into. A rejected entry therefore changes
        /// only this object and never the caller's.
        /// </summary>
        private MCWindowOpMatrixEigenvalues.MCEvsParameters localEvsParameters;

        public MCWindowOpMatrixEigenvectorNumParams(MCWindowOpMatrixEigenvalues.MCEvsParameters pOEP)
        {
            InitializeComponent();
            //
            System.Uri iconUri = new System.Uri(@"pack://application:,,,/MCAna_Icon28.png", System.UriKind.RelativeOrAbsolute);
            this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(iconUri);
            //
            this.pOrgEvsParameters = pOEP;
            // getCopy must run before fillData below, which reads the displayed values from this
            // working object.
            this.localEvsParameters = pOrgEvsParameters.getCopy();
            //
            fillData(this.localEvsParameters);
        }

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            // Shared exception reporting used by every catch block in this dialog.
            MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
        
        /// <summary>
        /// Shows the six tolerances of mcPara.localOpt, each formatted with the DISPLAY precision
        /// format of the main options. It takes its object as a parameter so buttonDefault_Click
        /// can display defaults without changing localEvsParameters.
        /// </summary>
        private void fillData( MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            MCOptions mco = MCOptions.getMainOptionElement();
            // tolerance for ganzzahliger Eigenwert
            textBoxeigenvaluesGanzzahlTolerance.Text = MCExpression.getValueString(mcPara.localOpt.eigenvaluesGanzzahlTolerance, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // tolerance for gleicher Eigenwert
            textBoxeigenvaluesDifferencePercentage.Text = MCExpression.getValueString(mcPara.localOpt.eigenvaluesDifferencePercentage, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // tolerance for Eigenvectors with Elimination
            textBoxToleranceEVecGJP.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsGJP, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // tolerance for Eigenvectors with PseudoInv
            textBoxToleranceEVecPseudoInv.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsPseudoInv, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // tolerance for Nullvektor
            textBoxNullvektorTolerance.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsIsNullvector, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            // tolerance for linear independence
            textBoxLinearIndependenceTolerance.Text = MCExpression.getValueString(mcPara.localOpt.toleranceForEigenvectorsLinearIndependence, mco.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
        }

        /// <summary>
        /// Parses the six text boxes into mcPara.localOpt in order, collecting one message line per
        /// unreadable box so that all problems appear together in one message box. Unlike the step
        /// counts of the eigenvalue dialog, every value here stays a double with no cast. Returns
        /// true only if no box failed and nothing threw.
        /// </summary>
        private bool getDataItem(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            double    erg;
            string    errMsg = string.Empty;            
            try
            {
                // ganzzahliger EW
                if (!MCExpression.getDoubleFromString(textBoxeigenvaluesGanzzahlTolerance.Text, out erg))
                    errMsg += "- nicht lesbare Ganzzahl-Toleranz für Eigenwerte.\r\n";
                // The field is assigned erg whether or not parsing succeeded; a failure makes the
                // method return false, so buttonOk_Click stops before copyTo.
                mcPara.localOpt.eigenvaluesGanzzahlTolerance = erg;
                // gleicher EW
                if (!MCExpression.getDoubleFromString(textBoxeigenvaluesDifferencePercentage.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für Gleichheit von Eigenwerten.\r\n";
                mcPara.localOpt.eigenvaluesDifferencePercentage = erg;
                // Eigenvectors GJP
                if (!MCExpression.getDoubleFromString(textBoxToleranceEVecGJP.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für Eigenvektorberechnung mit dem GJP-Verfahren.\r\n";
                mcPara.localOpt.toleranceForEigenvectorsGJP = erg;
                // Eigenvectors Pseudoinv
                if (!MCExpression.getDoubleFromString(textBoxToleranceEVecPseudoInv.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für Eigenvektorberechnung mit Pseudoinverser.\r\n";
                mcPara.localOpt.toleranceForEigenvectorsPseudoInv = erg;
                if (!MCExpression.getDoubleFromString(textBoxNullvektorTolerance.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für Nullvektoren.\r\n";
                mcPara.localOpt.toleranceForEigenvectorsIsNullvector = erg;
                // linear Independence
                if (!MCExpression.getDoubleFromString(textBoxLinearIndependenceTolerance.Text, out erg))
                    errMsg += "- nicht lesbare Toleranz für lineare Unabhängigkeit von Eigenvektoren.\r\n";
                mcPara.localOpt.toleranceForEigenvectorsLinearIndependence = erg;


                if (errMsg.Length > 0)
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\nEs konnten nicht alle Felder fehlerfrei eingelesen werden!\r\n\r\n" + errMsg, "Fehler");
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                return false;
            }
            return (errMsg.Length == 0);
        }

        /// <summary>
        /// Only lower bounds are checked: each of the six tolerances must be at least 0, so 0.0
        /// passes, -0.001 is rejected, and large values are accepted. All violations are shown in
        /// one message box, and the method returns false when any occurred or an exception was
        /// caught.
        /// </summary>
        private bool validationCheck(MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara)
        {
            string errMsg = string.Empty;
            bool success = true;
            try
            {
                // ganzzahlig Eigenwert
                if (mcPara.localOpt.eigenvaluesGanzzahlTolerance < 0.0) errMsg += "- Die Ganzzahl-Toleranz für Eigenwerte liegt unterhalb des zulässigen Werts [0.0].\r\n";
                // gleicher Eigenwert
                if (mcPara.localOpt.eigenvaluesDifferencePercentage < 0.0) errMsg += "- Die Toleranz für Gleichheit von Eigenwerten liegt unterhalb des zulässigen Werts [0.0].\r\n";
                // GJP-Verfahren
                if (mcPara.localOpt.toleranceForEigenvectorsGJP < 0.0) errMsg += "- Die Toleranz für Eigenvektoren-Berechnung mit GJP-Verfahren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                // Eigenvectors with Pseudoinv
                if (mcPara.localOpt.toleranceForEigenvectorsPseudoInv < 0.0) errMsg += "- Die Toleranz für Eigenvektor-Berechnung mit Pseudoinverser liegt unterhalb des zulässigen Werts [0.0].\r\n";
                // NullVector
                if (mcPara.localOpt.toleranceForEigenvectorsIsNullvector < 0.0) errMsg += "- Die Toleranz für Nullvektoren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                // linear independence
                if (mcPara.localOpt.toleranceForEigenvectorsLinearIndependence < 0.0) errMsg += "- Die Toleranz für lineare Unabhängigkeit von Eigenvektoren liegt unterhalb des zulässigen Werts [0.0].\r\n";
                //
                if (errMsg.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + errMsg, "Fehler");
                    success = false;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
                success = false;
            }
            return success;
        }
    
        private void buttonDefault_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A fresh MCOptions supplies the values shown. They reach localEvsParameters only
                // if OK is pressed afterwards, because getDataItem reads from the text boxes.
                MCWindowOpMatrixEigenvalues.MCEvsParameters mcPara = new MCWindowOpMatrixEigenvalues.MCEvsParameters(new MCOptions());   // with (some) default values
                fillData(mcPara);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// Closing without copyTo discards all edits made in the working object.
        /// </summary>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        { Close(); }

        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // check values
                if (!getDataItem(localEvsParameters)) return;
                // Validation reads what getDataItem just stored, so the order of these two calls
                // matters. On either failure the dialog stays open for correction.
                if (!validationCheck(localEvsParameters)) return;

                // Runs only after both checks, so the caller's object never receives a value that
                // failed parsing or was negative.
                localEvsParameters.copyTo(pOrgEvsParameters);

                Close();
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);                
            }
            return;
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F1)     // Help: "F1"
            {
                // F1 opens the help file's keyword index at the topic on eigenvalues and
                // eigenvectors of a matrix.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, @"Eigenwerte und -vektoren einer Matrix");
                return;
            }
            //
            if (e.Key == System.Windows.Input.Key.Escape)     // Escape: abort and "Cancel"
            {
                // Escape reuses the Cancel handler, which does not read its arguments, so passing
                // null is harmless.
                buttonCancel_Click(sender, null);
                return;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

    }
}
