/*
 * Runs a WPF settings dialog that edits an MCOptions object handed in by the caller. The
 * constructor keeps a copy of the caller's options, loads every control through fillData and shows
 * the first topic page. On Apply or OK, getDataItem reads the controls into a fresh MCOptions and
 * validationCheck range-checks it. Only after both succeed does applyData copy the result into the
 * caller's object with copyTo; OK then closes the window. Defaults reloads the controls from a
 * fresh MCOptions. On closing, DialogResult tells the caller whether the shared options now differ
 * from the opening copy.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;
using System.Text.RegularExpressions;

// Environment and Dialogs:
using System.ComponentModel;
using System.Numerics;
using System.Runtime;
using System.Xml.Schema;
using System.Windows.Media.Animation;

namespace MCAnalysis
{
    /// <summary>
    /// Interaction logic for MCWindowFileOptions.xaml
    /// </summary>
    public partial class MCWindowFileOptions : Window
    {
        // string-Element "+-Unendlich"
        private static string Const_pmInfinity = "±" + Double.PositiveInfinity.ToString();

        /// <summary>
        /// The caller's options object, held by reference rather than copied. applyData writes
        /// accepted settings into it with copyTo, so the caller sees them without any return value.
        /// Window_Closing compares it with pInitialOrgOptionsCopy to decide the DialogResult.
        /// </summary>
        private MCOptions pOrgOptions;
        /// <summary>
        /// Result of getCopy, taken in the constructor before fillData or any button can change
        /// pOrgOptions. Window_Closing passes it to isDifferentFrom, so DialogResult reflects every
        /// change applied during the window's lifetime, including changes applied before a later
        /// Cancel.
        /// </summary>
        private MCOptions pInitialOrgOptionsCopy;
        /// <summary>
        /// Taken from the caller's options. It is used only by validationCheck, as the format
        /// provider when Convert.ToInt32 turns the digit-only precision strings into numbers.
        /// </summary>
        private IFormatProvider cultureProvider;
        /// <summary>
        /// Topic pages in the same order as the entries of listBoxTopics.
        /// listBoxTopics_SelectionChanged uses the list index directly as an index into this array,
        /// so reordering only one of the two shows the wrong page for a topic.
        /// </summary>
        private StackPanel[] stackPanelArray;
        /// <summary>
        /// Index of the single page that is currently visible. listBoxTopics_SelectionChanged
        /// collapses this page before showing the newly selected one, so the value must always
        /// match the page actually shown.
        /// </summary>
        private int memSelection;
        /// <summary>
        /// A freshly constructed MCOptions that acts as the reference for defaults. fillData builds
        /// most '(default)' captions from it and compares each loaded value with it to choose
        /// between the default and the user-defined radio button. It also supplies the display
        /// format for user-defined numbers.
        /// </summary>
        private MCOptions mcAppOptions;

#region Constructors

        /// <summary>
        /// Builds the dialog around pOpts: it sets up the reference options and the opening copy,
        /// collapses all topic pages, loads the controls and then shows page 0. The order below
        /// matters because fillData needs mcAppOptions, and the checkbox sync needs the values
        /// fillData has loaded.
        /// </summary>
        public MCWindowFileOptions(MCOptions pOpts)
        {
            // InitializeComponent creates the named controls, and the later steps read them, so it
            // has to run before anything else touches a control.
            InitializeComponent();

            // The window icon is loaded from an application resource addressed by a pack URI and
            // set before the window is shown.
            Uri iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
            this.Icon = BitmapFrame.Create(iconUri);

            // This must be assigned before fillData runs, because every default caption and most
            // default comparisons read it.
            mcAppOptions = new MCOptions();
            
            // pOpts is stored, not copied. All later Apply and OK actions write into this same
            // object, and pOpts must not be null because its cultureProvider is read on the next
            // line.
            this.pOrgOptions = pOpts;
            this.cultureProvider = pOrgOptions.cultureProvider;

            // The copy is taken before any control can change the options, so it is the baseline
            // Window_Closing uses to tell whether the user applied anything.
            this.pInitialOrgOptionsCopy = pOrgOptions.getCopy();      

            // StackPanels
            stackPanelArray = new StackPanel[] { this.stackPanelAnzUndDar, this.stackPanelZeroTolForMatSin, this.stackPanelNumAdHocAlgs, this.stackPanelParamsSymAndNumCalcs, 
                                                 this.stackPanelParamsIterSolutions, this.stackPanelParamsEigenvalues, this.stackPanelParamsZeroDetection, this.stackPanelParamsForProducts, 
                                                 this.stackPanelParamsForSums, this.stackPanelNumDiff, this.stackPanelNumIntegration, this.stackPanelFileLoading, this.stackPanelDiverses};
            // Page 0, the display topic, is shown first, and the same index is pushed into the
            // list box at the end of the constructor.
            memSelection = 0;
            // Every page is collapsed first. After the loop, only the page at memSelection is made
            // visible, which keeps the one-visible-page rule that listBoxTopics_SelectionChanged
            // depends on.
            for (int i = 0; i < stackPanelArray.Length; i++)
            {
                stackPanelArray[i].Visibility = System.Windows.Visibility.Collapsed;
            }
            
            // Loads the caller's current values rather than the defaults. Passing null here would
            // make fillData fall back to a fresh MCOptions.
            fillData(this.pOrgOptions);

            // Called directly with each checkbox as sender so that the enabled state of its
            // dependent radio buttons and text box matches the value fillData just set. The
            // handler never reads the event args, so null is acceptable, and the five calls are
            // independent of one another.
            checkBoxes_Checked(this.checkBox_productExpandIfInfinity, null);
            checkBoxes_Checked(this.checkBox_productExpandIfLimited, null);
            checkBoxes_Checked(this.checkBox_sumExpandIfInfinity, null);
            checkBoxes_Checked(this.checkBox_sumExpandIfLimited, null);
            checkBoxes_Checked(this.checkBox_ggTActive, null);

            // initiales Füllen und Markieren des Themas: Anzeige & Darstellung
            stackPanelArray[memSelection].Visibility = System.Windows.Visibility.Visible;
            // The index is set after the page is already visible. If SelectionChanged fires, it
            // finds the index equal to memSelection and leaves the pages as they are.
            this.listBoxTopics.SelectedIndex = memSelection;
        }
        #endregion // Constructors
            
        #region Fehlermeldung
        /// <summary>
        /// Forwards to the shared MCVarious helper so that every handler in this window reports
        /// exceptions the same way. msgFirst defaults to an empty string when a caller gives no
        /// lead-in text.
        /// </summary>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
           MCVarious.showStdExceptionMessage(exc, msgFirst);
        }
#endregion Fehlermeldung
        
#region BUTTONS: [Widerrufen], [OK]DATA-MANAGEMENT: Fill Data and Input Data
        /// <summary>
        /// zeigt alle Daten aus dem MCOptions
        /// </summary>
        /// <param name="mcOpt">MCOptions</param>
        private void fillData(MCOptions mcOpt)
        {
            // A null argument, as passed by buttonDefaults_Click, is replaced by a fresh
            // MCOptions. Because mcAppOptions is also a fresh MCOptions, the comparisons against
            // it below then select the default buttons, as long as a fresh instance holds the same
            // values each time.
            if (mcOpt == null)
            {
                mcOpt = new MCOptions();
            }

            // ANZEIGE & DARSTELLUNG
            // Precision
            radioButton_PrecisionG8.Content = "8 Gleitkommastellen (default)";
            // Each setting follows one pattern. The default button's caption is rebuilt from
            // mcAppOptions, and the default button is checked when the loaded value equals the
            // reference. Otherwise the user-defined button is checked and its text box receives
            // the loaded value. Only the chosen button is set here, and a text box is written only
            // on the user-defined branch, so on the default branch it keeps whatever text it
            // already held.
            if (string.Compare(mcOpt.precisionDisplayNr, mcAppOptions.precisionDisplayNr) == 0)
            {
                radioButton_PrecisionG8.IsChecked = true;
            }
            else
            {
                radioButton_PrecisionUserDef.IsChecked = true;
                // The precision is stored as a string and shown verbatim. When it is read back,
                // getDataItem strips every character that is not a digit from whatever the user
                // typed here.
                textBox_PrecisionUserDef.Text = mcOpt.precisionDisplayNr;
            }
            // Complex Precision
            radioButton_ComplexPrecisionG4.Content = "4 Gleitkommastellen (default)";
            // The comparison uses string.Compare, which returns 0 for equal strings, so '4' and
            // '04' count as different and '04' lands on the user-defined button.
            if (string.Compare(mcOpt.precisionDisplayNrComplex, mcAppOptions.precisionDisplayNrComplex) == 0)
            {
                radioButton_ComplexPrecisionG4.IsChecked = true;
            }
            else
            {
                radioButton_ComplexPrecisionUserDef.IsChecked = true;
                textBox_ComplexPrecisionUserDef.Text = mcOpt.precisionDisplayNrComplex;
            }
            // Complex Format
            if (mcOpt.mcComplexFormat == MCScalar.MCScalarComplexFormat.POLAR)
            {
                // Only POLAR selects the polar button; any other stored format is shown as
                // Cartesian. getDataItem writes back only POLAR or CARTESIAN.
                radioButton_complexFormat_polar.IsChecked = true;
            }
            else
            {
                radioButton_complexFormat_kart.IsChecked = true;
            }

            // ZERO-TOLERANCE
            radioButton_toleranceInvDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForInverseCalculation, null) + " (default)";
            // Tolerances are doubles compared with ==, so the default button is chosen only when
            // the stored value equals the reference exactly. A value that differs even in its last
            // bit is shown as user-defined.
            if (mcOpt.toleranceForInverseCalculation == mcAppOptions.toleranceForInverseCalculation)
            {
                radioButton_toleranceInvDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceInvUserDef.IsChecked = true;
                // The user-defined text is formatted with the display format that mcAppOptions
                // returns for DISPLAY, not one taken from mcOpt. The default caption, by contrast,
                // passes null as the format.
                textBox_toleranceInvUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForInverseCalculation, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // Solver tolerance: same pattern as the inverse tolerance above, with its own default
            // caption, radio pair and text box.
            radioButton_toleranceSolverDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForSolver, null) + " (default)";
            if (mcOpt.toleranceForSolver == mcAppOptions.toleranceForSolver)
            {
                radioButton_toleranceSolverDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceSolverUserDef.IsChecked = true;
                textBox_toleranceSolverUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForSolver, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_toleranceDetDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForDeterminant, null) + " (default)";
            if (mcOpt.toleranceForDeterminant == mcAppOptions.toleranceForDeterminant)
            {
                radioButton_toleranceDetDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceDetUserDef.IsChecked = true;
                textBox_toleranceDetUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForDeterminant, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
           
            radioButton_toleranceRankDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForRank, null) + " (default)";
            // Rank tolerance: same exact-equality rule. The four tolerances in this group are
            // independent, so any mix of default and user-defined buttons can appear.
            if (mcOpt.toleranceForRank == mcAppOptions.toleranceForRank)
            {
                radioButton_toleranceRankDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceRankUserDef.IsChecked = true;
                textBox_toleranceRankUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForRank, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }


            // NUMERISCHE AD-HOC-ALGORITHMEN
            // Inverse-Algorithmus
            switch (mcOpt.algInverse)
            {
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_G:
                radioButton_CalcInv_G.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ:
                radioButton_CalcInv_GJ.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP:
                radioButton_CalcInv_GJP.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_DET:
                radioButton_CalcInv_Det.IsChecked = true;
                break;
              // Only G, GJ, GJP and DET have inverse buttons. Any other algInverse value,
              // including the GP, INVERSE and LR members that the solver group uses, falls through
              // to this branch and is shown as GJP.
              default:
                radioButton_CalcInv_GJP.IsChecked = true;
                break;
            }
            
            // Solver-Algorithmus
            switch (mcOpt.algSolver)
            {
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_G:
                radioButton_Solver_G.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ:
                radioButton_Solver_GJ.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_GP:
                radioButton_Solver_GP.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP:
                radioButton_Solver_GJP.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_INVERSE:
                radioButton_Solver_Inv.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_DET:
                radioButton_Solver_Det.IsChecked = true;
                break;
              case MCMat.MCMatSolveAlg.SOLVE_TYPE_LR:
                radioButton_Solver_LR.IsChecked = true;
                break;
              // Any algSolver value outside the seven listed members is shown as GJP, so reading
              // the controls back would store GJP instead.
              default:
                radioButton_Solver_GJP.IsChecked = true;
                break;
            }

            
            // PARAMETER FÜR GLEICHUNGS-SYSTEME
            // Tollerance
            radioButton_toleranceSymbolicDefault.Content    = MCExpression.getValueString(mcAppOptions.toleranceForSymbolic, null) + " (default)";
            // The symbolic tolerance uses the same exact comparison with mcAppOptions as the zero
            // tolerances.
            if (mcOpt.toleranceForSymbolic == mcAppOptions.toleranceForSymbolic)
            {
                radioButton_toleranceSymbolicDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceSymUserDef.IsChecked = true;
                textBox_toleranceSymUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForSymbolic, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // Real Precision
            radioButton_SymbolicPrecisionG8.Content    = "16 Gleitkommastellen (default)";
            // Unlike the display precision, this default is chosen by comparing with the literal
            // "16" rather than with mcAppOptions. The caption set just above names the same
            // number.
            if (string.Compare(mcOpt.precisionHighInternalCalcNr, "16") == 0)
            {
                radioButton_SymbolicPrecisionG8.IsChecked = true;
            }
            else
            {
                radioButton_SymbolicPrecisionUserDef.IsChecked = true;
                textBox_SymbolicPrecisionUserDef.Text = mcOpt.precisionHighInternalCalcNr;
            }
            // Complex Precision
            radioButton_ComplexSymbolicPrecisionG4.Content    = "8 Gleitkommastellen (default)";
            // Same literal comparison for the complex internal precision, here with "8", matching
            // the caption above.
            if (string.Compare(mcOpt.precisionHighInternalCalcNrComplex, "8") == 0)
            {
                radioButton_ComplexSymbolicPrecisionG4.IsChecked = true;
            }
            else
            {
                radioButton_ComplexSymbolicPrecisionUserDef.IsChecked = true;
                textBox_ComplexSymbolicPrecisionUserDef.Text = mcOpt.precisionHighInternalCalcNrComplex;
            }

            // ITERATIVE LÖSUNGSALGORITHMEN
            radioButton_iterativeSteps.Content = "maximal " + mcAppOptions.iterativeSteps.ToString() + " Schritte (default)";
            // Step counts are ints, compared exactly and shown with plain ToString, so no display
            // format applies to them.
            if (mcOpt.iterativeSteps == mcAppOptions.iterativeSteps)
            {
                radioButton_iterativeSteps.IsChecked = true;
            }
            else
            {
                radioButton_iterativeStepsUserDef.IsChecked = true;
                textBox_iterativeStepsUserDef.Text = mcOpt.iterativeSteps.ToString();
            }
            
            // The percentage caption passes a null format, while the user-defined text below uses
            // the DISPLAY format of mcAppOptions.
            radioButton_iterativeDelta.Content = MCExpression.getValueString(mcAppOptions.iterativeDeltaPercentage, null) + " % zwischen zwei Schritten (default)";
            if (mcOpt.iterativeDeltaPercentage == mcAppOptions.iterativeDeltaPercentage)
            {
                radioButton_iterativeDelta.IsChecked = true;
            }
            else
            {
                radioButton_iterativeDeltaUserDef.IsChecked = true;
                textBox_iterativeDeltaUserDef.Text = MCExpression.getValueString(mcOpt.iterativeDeltaPercentage, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_relaxationFactor.Content = "ω = " + MCExpression.getValueString(mcAppOptions.iterativeRelaxationFactor, null) + " (entspricht dem Gauss-Seidel-Verfahren) (default)";
            // The user-defined caption is reset to just the ω prefix on every call. The default
            // caption shows the reference ω from mcAppOptions.
            radioButton_relaxationFactorUserDef.Content = "ω = ";
            if (mcOpt.iterativeRelaxationFactor == mcAppOptions.iterativeRelaxationFactor)
            {
                radioButton_relaxationFactor.IsChecked = true;
            }
            else
            {
                radioButton_relaxationFactorUserDef.IsChecked = true;
                textBox_relaxationFactorUserDef.Text = MCExpression.getValueString(mcOpt.iterativeRelaxationFactor, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }


            // PARAMETER FÜR EIGENWERTE
            // RComplex-Eigenwerte
            radioButton_toleranceQREigenvaluesDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForQREigenvalues, null) + " (default)";
            // The eigenvalue settings follow the same pattern: QR tolerance, QR step count and QR
            // percentage, then the polynomial tolerance and steps, each compared with
            // mcAppOptions.
            if (mcOpt.toleranceForQREigenvalues == mcAppOptions.toleranceForQREigenvalues)
            {
                radioButton_toleranceQREigenvaluesDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceQREigenvaluesUserDef.IsChecked = true;
                textBox_toleranceQREigenvaluesUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForQREigenvalues, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_EigenvalueQRSteps.Content = "maximal " + mcAppOptions.qrSteps.ToString() + " Schritte (default)";
            if (mcOpt.qrSteps == mcAppOptions.qrSteps)
            {
                radioButton_EigenvalueQRSteps.IsChecked = true;
            }
            else
            {
                radioButton_EigenvalueQRStepsUserDef.IsChecked = true;
                textBox_EigenvalueQRStepsUserDef.Text = mcOpt.qrSteps.ToString();
            }

            radioButton_QRDelta.Content = MCExpression.getValueString(mcAppOptions.qrDeltaPercentage, null) + " % zwischen zwei Schritten (default)";
            if (mcOpt.qrDeltaPercentage == mcAppOptions.qrDeltaPercentage)
            {
                radioButton_QRDelta.IsChecked = true;
            }
            else
            {
                radioButton_QRDeltaUserDef.IsChecked = true;
                textBox_QRDeltaUserDef.Text = MCExpression.getValueString(mcOpt.qrDeltaPercentage, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // Real-Eigenwerte
            radioButton_tolerancePolNullEigenvaluesDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForPolynomEvs, null) + " (default)";
            if (mcOpt.toleranceForPolynomEvs == mcAppOptions.toleranceForPolynomEvs)
            {
                radioButton_tolerancePolNullEigenvaluesDefault.IsChecked = true;
            }
            else
            {
                radioButton_tolerancePolNullEigenvaluesUserDef.IsChecked = true;
                textBox_tolerancePolNullEigenvaluesUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForPolynomEvs, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // The polynomial step count is an int, so it is shown with ToString rather than
            // getValueString.
            radioButton_EigenvaluePolNullSteps.Content = "maximal " + mcAppOptions.maxPolynomEvsSteps.ToString() + " Schritte (default)";
            if (mcOpt.maxPolynomEvsSteps == mcAppOptions.maxPolynomEvsSteps)
            {
                radioButton_EigenvaluePolNullSteps.IsChecked = true;
            }
            else
            {
                radioButton_EigenvaluePolNullStepsUserDef.IsChecked = true;
                textBox_EigenvaluePolNullStepsUserDef.Text = mcOpt.maxPolynomEvsSteps.ToString();
            }

            // These two eigenvalue tolerances use the same default-or-user-defined pattern as the
            // others.
            radioButton_eigenvaluesGanzzahlToleranceDefault.Content = MCExpression.getValueString(mcAppOptions.eigenvaluesGanzzahlTolerance, null) + " (default)";
            if (mcOpt.eigenvaluesGanzzahlTolerance == mcAppOptions.eigenvaluesGanzzahlTolerance)
            {
                radioButton_eigenvaluesGanzzahlToleranceDefault.IsChecked = true;
            }
            else
            {
                radioButton_eigenvaluesGanzzahlToleranceUserDef.IsChecked = true;
                textBox_eigenvaluesGanzzahlToleranceUserDef.Text = MCExpression.getValueString(mcOpt.eigenvaluesGanzzahlTolerance, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
            
            radioButton_eigenvaluesDifferencePercentageDefault.Content = MCExpression.getValueString(mcAppOptions.eigenvaluesDifferencePercentage, null) + " (default)";
            if (mcOpt.eigenvaluesDifferencePercentage == mcAppOptions.eigenvaluesDifferencePercentage)
            {
                radioButton_eigenvaluesDifferencePercentageDefault.IsChecked = true;
            }
            else
            {
                radioButton_eigenvaluesDifferencePercentageUserDef.IsChecked = true;
                textBox_eigenvaluesDifferencePercentageUserDef.Text = MCExpression.getValueString(mcOpt.eigenvaluesDifferencePercentage, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }            
            
            
            // Eigenvektoren
            radioButton_toleranceEigenvektorGJPDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForEigenvectorsGJP, null) + " (default)";
            // The four eigenvector tolerances are loaded independently of one another, each with
            // its own exact comparison.
            if (mcOpt.toleranceForEigenvectorsGJP == mcAppOptions.toleranceForEigenvectorsGJP)
            {
                radioButton_toleranceEigenvektorGJPDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceEigenvektorGJPUserDef.IsChecked = true;
                textBox_toleranceEigenvektorGJPUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForEigenvectorsGJP, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_toleranceEigenvektorPseudoInvDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForEigenvectorsPseudoInv, null) + " (default)";
            if (mcOpt.toleranceForEigenvectorsPseudoInv == mcAppOptions.toleranceForEigenvectorsPseudoInv)
            {
                radioButton_toleranceEigenvektorPseudoInvDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceEigenvektorPseudoInvUserDef.IsChecked = true;
                textBox_toleranceEigenvektorPseudoInvUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForEigenvectorsPseudoInv, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_toleranceEigenvektorIsNullvectorDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForEigenvectorsIsNullvector, null) + " (default)";
            if (mcOpt.toleranceForEigenvectorsIsNullvector == mcAppOptions.toleranceForEigenvectorsIsNullvector)
            {
                radioButton_toleranceEigenvektorIsNullvectorDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceEigenvektorIsNullvectorUserDef.IsChecked = true;
                textBox_toleranceEigenvektorIsNullvectorUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForEigenvectorsIsNullvector, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
            
            radioButton_toleranceEigenvektorLinearIndependenceDefault.Content = MCExpression.getValueString(mcAppOptions.toleranceForEigenvectorsLinearIndependence, null) + " (default)";
            if (mcOpt.toleranceForEigenvectorsLinearIndependence == mcAppOptions.toleranceForEigenvectorsLinearIndependence)
            {
                radioButton_toleranceEigenvektorLinearIndependenceDefault.IsChecked = true;
            }
            else
            {
                radioButton_toleranceEigenvektorLinearIndependenceUserDef.IsChecked = true;
                textBox_toleranceEigenvektorLinearIndependenceUserDef.Text = MCExpression.getValueString(mcOpt.toleranceForEigenvectorsLinearIndependence, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            
            // PARAMETER FÜR ZERO DETECTION
            // Algorithmen
            switch (mcOpt.numZeroDetectionMethod)
            {
              case MCZeroDetection.MCDetectionMethod.INTERVALL:
                radioButton_numZeroDetectionMethod_Intervall.IsChecked = true;
                break;
              case MCZeroDetection.MCDetectionMethod.REGULA_FALSI:
                radioButton_numZeroDetectionMethod_RegulaFalsi.IsChecked = true;
                break;
              case MCZeroDetection.MCDetectionMethod.SECANT:
                radioButton_numZeroDetectionMethod_Sekanten.IsChecked = true;
                break;
              case MCZeroDetection.MCDetectionMethod.NEWTON:
                radioButton_numZeroDetectionMethod_Newton.IsChecked = true;
                break;
              case MCZeroDetection.MCDetectionMethod.BAIRSTOW:
                radioButton_numZeroDetectionMethod_Bairstow.IsChecked = true;
                break;
                case MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL:
                radioButton_numZeroDetectionMethod_BairstowAll.IsChecked = true;
                break;
              // Six detection methods have buttons. Any other value falls through to this branch
              // and is shown as Newton.
              default:
                radioButton_numZeroDetectionMethod_Newton.IsChecked = true;
                break;
            }


            // The zero-detection step count, percentage and function tolerance below are each
            // loaded with the usual pattern.
            radioButton_numZeroDetectionSteps.Content = "maximal " + mcAppOptions.numZeroDetectionMaxSteps.ToString() + " Schritte (default)";
            if (mcOpt.numZeroDetectionMaxSteps == mcAppOptions.numZeroDetectionMaxSteps)
            {
                radioButton_numZeroDetectionSteps.IsChecked = true;
            }
            else
            {
                radioButton_numZeroDetectionStepsUserDef.IsChecked = true;
                textBox_numZeroDetectionStepsUserDef.Text = mcOpt.numZeroDetectionMaxSteps.ToString();
            }
            
            radioButton_numZeroDetectionDelta.Content = MCExpression.getValueString(mcAppOptions.numZeroDetectionDeltaPercentage, null) + " % zwischen zwei Schritten (default)";
            if (mcOpt.numZeroDetectionDeltaPercentage == mcAppOptions.numZeroDetectionDeltaPercentage)
            {
                radioButton_numZeroDetectionDelta.IsChecked = true;
            }
            else
            {
                radioButton_numZeroDetectionDeltaUserDef.IsChecked = true;
                textBox_numZeroDetectionDeltaUserDef.Text = MCExpression.getValueString(mcOpt.numZeroDetectionDeltaPercentage, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            radioButton_numZeroDetectionFxToleranceDefault.Content = MCExpression.getValueString(mcAppOptions.numZeroDetectionTolerance, null) + " (default)";
            if (mcOpt.numZeroDetectionTolerance == mcAppOptions.numZeroDetectionTolerance)
            {
                radioButton_numZeroDetectionFxToleranceDefault.IsChecked = true;
            }
            else
            {
                radioButton_numZeroDetectionFxToleranceUserDef.IsChecked = true;
                textBox_numZeroDetectionFxToleranceUserDef.Text = MCExpression.getValueString(mcOpt.numZeroDetectionTolerance, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }


            // PARAMETER FÜR PRODUKTE 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            groupBox_productEvalMaxStepsIfInfinity.Header = ((string)groupBox_productEvalMaxStepsIfInfinity.Header).Replace("+-Unendlich", Const_pmInfinity);
            // The header line above replaces the placeholder text '+-Unendlich' with
            // Const_pmInfinity, whose symbol depends on the current culture's rendering of
            // positive infinity. After the first replacement the placeholder is gone, so later
            // calls such as the one from buttonDefaults_Click leave the header unchanged. The cast
            // requires the header to hold a string.
            radioButton_productEvalMaxStepsIfInfinityDefault.Content = mcAppOptions.productNumericMaxStepsIfInfinity.ToString() + " Schritte berechnen (default)";
            if (mcOpt.productNumericMaxStepsIfInfinity == mcAppOptions.productNumericMaxStepsIfInfinity)
            {
                radioButton_productEvalMaxStepsIfInfinityDefault.IsChecked = true;
            }
            else
            {
                radioButton_productEvalMaxStepsIfInfinityUserDef.IsChecked = true;
                textBox_productEvalMaxStepsIfInfinityUserDef.Text = mcOpt.productNumericMaxStepsIfInfinity.ToString();
            }

            // ohne ±-Unendlich
            groupBox_productEvalMaxStepsIfLimited.Header = ((string)groupBox_productEvalMaxStepsIfLimited.Header).Replace("+-Unendlich", Const_pmInfinity);
            // For limits without infinity, the caption calls the count an upper bound ('bis zu'),
            // while the infinite case above names a fixed number of steps.
            radioButton_productEvalMaxStepsIfLimitedDefault.Content = "bis zu " + mcAppOptions.productNumericMaxStepsIfLimited.ToString() + " Schritte berechnen (default)";
            if (mcOpt.productNumericMaxStepsIfLimited == mcAppOptions.productNumericMaxStepsIfLimited)
            {
                radioButton_productEvalMaxStepsIfLimitedDefault.IsChecked = true;
            }
            else
            {
                radioButton_productEvalMaxStepsIfLimitedUserDef.IsChecked = true;
                textBox_productEvalMaxStepsIfLimitedUserDef.Text = mcOpt.productNumericMaxStepsIfLimited.ToString();
            }

                               
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            groupBox_productExpandMaxStepsIfInfinity.Header = ((string)groupBox_productExpandMaxStepsIfInfinity.Header).Replace("+-Unendlich", Const_pmInfinity);
            // Only the checkbox value is set here; the IsEnabled state of its dependent controls
            // is not updated in this method. That is why the constructor calls checkBoxes_Checked
            // after fillData.
            checkBox_productExpandIfInfinity.IsChecked = mcOpt.productExpandIfInfinity;
            radioButton_productExpandMaxStepsIfInfinityDefault.Content = mcAppOptions.productExpandNrOfStepsIfInfinity.ToString() + " Schritte entpacken (default)";
            if (mcOpt.productExpandNrOfStepsIfInfinity == mcAppOptions.productExpandNrOfStepsIfInfinity)
            {
                radioButton_productExpandMaxStepsIfInfinityDefault.IsChecked = true;
            }
            else
            {
                radioButton_productExpandMaxStepsIfInfinityUserDef.IsChecked = true;
                textBox_productExpandMaxStepsIfInfinityUserDef.Text = mcOpt.productExpandNrOfStepsIfInfinity.ToString();
            }
                        
            // ohne ±-Unendlich
            groupBox_productExpandMaxStepsIfLimited.Header = ((string)groupBox_productExpandMaxStepsIfLimited.Header).Replace("+-Unendlich", Const_pmInfinity);
            checkBox_productExpandIfLimited.IsChecked = mcOpt.productExpandIfLimited;
            radioButton_productExpandMaxStepsIfLimitedDefault.Content = "bis zu " + mcAppOptions.productExpandNrOfStepsThreshold.ToString() + " Schritte entpacken (default)";
            if (mcOpt.productExpandNrOfStepsThreshold == mcAppOptions.productExpandNrOfStepsThreshold)
            {
                radioButton_productExpandMaxStepsIfLimitedDefault.IsChecked = true;
            }
            else
            {
                radioButton_productExpandMaxStepsIfLimitedUserDef.IsChecked = true;
                textBox_productExpandMaxStepsIfLimitedUserDef.Text = mcOpt.productExpandNrOfStepsThreshold.ToString();
            }


            // PARAMETER FÜR SUMMEN 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            groupBox_sumEvalMaxStepsIfInfinity.Header = ((string)groupBox_sumEvalMaxStepsIfInfinity.Header).Replace("+-Unendlich", Const_pmInfinity);
            // The sum section mirrors the product section field for field, with the same caption
            // texts, placeholder replacement and checkbox handling.
            radioButton_sumEvalMaxStepsIfInfinityDefault.Content = mcAppOptions.sumNumericMaxStepsIfInfinity.ToString() + " Schritte berechnen (default)";
            if (mcOpt.sumNumericMaxStepsIfInfinity == mcAppOptions.sumNumericMaxStepsIfInfinity)
            {
                radioButton_sumEvalMaxStepsIfInfinityDefault.IsChecked = true;
            }
            else
            {
                radioButton_sumEvalMaxStepsIfInfinityUserDef.IsChecked = true;
                textBox_sumEvalMaxStepsIfInfinityUserDef.Text = mcOpt.sumNumericMaxStepsIfInfinity.ToString();
            }
            
            // ohne ±-Unendlich
            groupBox_sumEvalMaxStepsIfLimited.Header = ((string)groupBox_sumEvalMaxStepsIfLimited.Header).Replace("+-Unendlich", Const_pmInfinity);
            radioButton_sumEvalMaxStepsIfLimitedDefault.Content = "bis zu " + mcAppOptions.sumNumericMaxStepsIfLimited.ToString() + " Schritte berechnen (default)";
            if (mcOpt.sumNumericMaxStepsIfLimited == mcAppOptions.sumNumericMaxStepsIfLimited)
            {
                radioButton_sumEvalMaxStepsIfLimitedDefault.IsChecked = true;
            }
            else
            {
                radioButton_sumEvalMaxStepsIfLimitedUserDef.IsChecked = true;
                textBox_sumEvalMaxStepsIfLimitedUserDef.Text = mcOpt.sumNumericMaxStepsIfLimited.ToString();
            }
            
            
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            groupBox_sumExpandMaxStepsIfInfinity.Header = ((string)groupBox_sumExpandMaxStepsIfInfinity.Header).Replace("+-Unendlich", Const_pmInfinity);
            // As with products, only IsChecked is set, and enabling the dependent step controls is
            // left to checkBoxes_Checked.
            checkBox_sumExpandIfInfinity.IsChecked = mcOpt.sumExpandIfInfinity;
            radioButton_sumExpandMaxStepsIfInfinityDefault.Content = mcAppOptions.sumExpandNrOfStepsIfInfinity.ToString() + " Schritte entpacken (default)";
            if (mcOpt.sumExpandNrOfStepsIfInfinity == mcAppOptions.sumExpandNrOfStepsIfInfinity)
            {
                radioButton_sumExpandMaxStepsIfInfinityDefault.IsChecked = true;
            }
            else
            {
                radioButton_sumExpandMaxStepsIfInfinityUserDef.IsChecked = true;
                textBox_sumExpandMaxStepsIfInfinityUserDef.Text = mcOpt.sumExpandNrOfStepsIfInfinity.ToString();
            }
            
            // ohne ±-Unendlich
            groupBox_sumExpandMaxStepsIfLimited.Header = ((string)groupBox_sumExpandMaxStepsIfLimited.Header).Replace("+-Unendlich", Const_pmInfinity);
            checkBox_sumExpandIfLimited.IsChecked = mcOpt.sumExpandIfLimited;
            radioButton_sumExpandMaxStepsIfLimitedDefault.Content = "bis zu " + mcAppOptions.sumExpandNrOfStepsThreshold.ToString() + " Schritte entpacken (default)";
            if (mcOpt.sumExpandNrOfStepsThreshold == mcAppOptions.sumExpandNrOfStepsThreshold)
            {
                radioButton_sumExpandMaxStepsIfLimitedDefault.IsChecked = true;
            }
            else
            {
                radioButton_sumExpandMaxStepsIfLimitedUserDef.IsChecked = true;
                textBox_sumExpandMaxStepsIfLimitedUserDef.Text = mcOpt.sumExpandNrOfStepsThreshold.ToString();
            }

            
            
            // NUMERISCHES DIFFERENZIEREN
            // numeric Differential Parameter
            radioButton_numDiffParameterHK.Content = "Parameter h und k = " + MCExpression.getValueString(mcAppOptions.numericDiff_h_value, null) + "  (default)";
            // The default is chosen only when both h and k equal their references, but only h is
            // shown in the user-defined box. getDataItem writes the typed number into both h and
            // k, so a stored pair with different h and k becomes a single value on the next Apply.
            if (mcOpt.numericDiff_h_value == mcAppOptions.numericDiff_h_value && mcOpt.numericDiff_k_value == mcAppOptions.numericDiff_k_value) 
            {
                radioButton_numDiffParameterHK.IsChecked = true;
            }
            else
            {
                radioButton_numDiffParameterHK_UserDef.IsChecked = true;                    
                textBox_numDiffParameterHK_UserDef.Text = MCExpression.getValueString(mcOpt.numericDiff_h_value, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // Only ALLWAYS_SYMBOLIC selects the symbolic button; every other value, including
            // NUMERIC_IN_EVAL, selects numeric differentiation.
            if (mcOpt.numericDiff_applyNumericIn_eval == MCOptions.MCNumericDecision.ALLWAYS_SYMBOLIC)
            {
                radioButton_numDiffapplySymDiff.IsChecked = true;
            }
            else
            {
                radioButton_numDiffapplyNumDiff.IsChecked = true;                    
            }

            // NUMERISCHE INTEGRATION
            // Integration Algorithmen
            switch (mcOpt.numericIntegrationMethod)
            {
            case MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig:
                radioButton_CalcIntegral_RechteckLinks.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig:
                radioButton_CalcIntegral_RechteckRechts.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Trapez:
                radioButton_CalcIntegral_Trapez.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt:
                radioButton_CalcIntegral_Mittelpunkt.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Simpson:
                radioButton_CalcIntegral_Simpson.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Romberg:
                radioButton_CalcIntegral_Romberg.IsChecked = true;
                break;
            case MCIntegrationParameters.MCIntegrationMethod.Adaptive:
                radioButton_CalcIntegral_Adaptive.IsChecked = true;
                break;
            // Any other integration method, including Method_undefined, is shown as Romberg.
            default:
                radioButton_CalcIntegral_Romberg.IsChecked = true;
                break;
            }

            // The interval count is shown as stored. Any adjustment to fit the chosen method
            // happens only when getDataItem reads it back.
            radioButton_IntegrationIntervalNDefault.Content = mcAppOptions.numericIntegrationIntervals.ToString() + " (default)";
            if (mcOpt.numericIntegrationIntervals == mcAppOptions.numericIntegrationIntervals)
            {
                radioButton_IntegrationIntervalNDefault.IsChecked = true;
            }
            else
            {
                radioButton_IntegrationIntervalNUserDef.IsChecked = true;
                textBox_IntegrationIntervalNUserDef.Text = mcOpt.numericIntegrationIntervals.ToString();
            }

            radioButton_numIntPrecision.Content = MCExpression.getValueString(mcAppOptions.numericIntegrationPrecision, null) + " % des Integralwerts (default)";
            if (mcOpt.numericIntegrationPrecision == mcAppOptions.numericIntegrationPrecision)
            {
                radioButton_numIntPrecision.IsChecked = true;
            }
            else
            {
                radioButton_numIntPrecisionUserDef.IsChecked = true;
                textBox_numIntPrecisionUserDef.Text = MCExpression.getValueString(mcOpt.numericIntegrationPrecision, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // The adaptive depth is an int and is shown with plain ToString.
            radioButton_numIntMaxDepth.Content = mcAppOptions.numericIntegration_adaptiveMaxDepth.ToString() + " als maximale Berechnungstiefe (default)";
            if (mcOpt.numericIntegration_adaptiveMaxDepth == mcAppOptions.numericIntegration_adaptiveMaxDepth)
            {
                radioButton_numIntMaxDepth.IsChecked = true;
            }
            else
            {
                radioButton_numIntMaxDepthUserDef.IsChecked = true;
                textBox_numIntMaxDepthUserDef.Text = mcOpt.numericIntegration_adaptiveMaxDepth.ToString();
            }

            
            // Verhalten der replaceElementsAtLoad
            if (mcOpt.replaceElementsAtLoad)
            {
                // The replace button is checked for true and the keep button for false; there is
                // no default caption for this choice.
                radioButton_replace.IsChecked = true;
            }
            else
            {
                radioButton_keep.IsChecked = true;
            }

            // Gleichungen
            radioButton_equationMinPrecisionForReducingDefault.Content = MCExpression.getValueString(mcAppOptions.equationMinPrecisionForReducing, null) + " (default)";
            // The tolerance for reducing removable zeros uses the usual exact comparison with
            // mcAppOptions.
            if (mcOpt.equationMinPrecisionForReducing == mcAppOptions.equationMinPrecisionForReducing)
            {
                radioButton_equationMinPrecisionForReducingDefault.IsChecked = true;
            }
            else
            {
                radioButton_equationMinPrecisionForReducingUserDef.IsChecked = true;
                textBox_equationMinPrecisionForReducingUserDef.Text = MCExpression.getValueString(mcOpt.equationMinPrecisionForReducing, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }

            // The ggT checkbox and its digit count are loaded independently. A digit count stays
            // in its text box even while the checkbox leaves the field disabled.
            checkBox_ggTActive.IsChecked = mcOpt.ggT_isActive;
            radioButton_ggTMaxShiftOfDigitsDefault.Content = mcAppOptions.ggT_maxShiftOfDigits.ToString() + " Nachkommastellen berücksichtigen (default)";
            if (mcOpt.ggT_maxShiftOfDigits == mcAppOptions.ggT_maxShiftOfDigits)
            {
                radioButton_ggTMaxShiftOfDigitsDefault.IsChecked = true;
            }
            else
            {
                radioButton_ggTMaxShiftOfDigitsUserDef.IsChecked = true;
                textBox_ggTMaxShiftOfDigitsUserDef.Text = mcOpt.ggT_maxShiftOfDigits.ToString();
            }

            // The default caption for the Stirling threshold goes on a separate label rather than
            // on radioButton_StirlingsFactDefault, whose content is not changed here.
            label_StirlingsFactDefault.Content = "für n ≥ " + MCExpression.getValueString(mcAppOptions.factorialStartOfStirling, null) + " Stirlings Formel anwenden (default)";
            if (mcOpt.factorialStartOfStirling == mcAppOptions.factorialStartOfStirling)
            {
                radioButton_StirlingsFactDefault.IsChecked = true;
            }
            else
            {
                radioButton_StirlingsFactUserDef.IsChecked = true;
                textBox_StirlingsFactUserDef.Text = MCExpression.getValueString(mcOpt.factorialStartOfStirling, mcAppOptions.getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY));
            }
        }
                
        /// <summary>
        /// nimmt alle abgefragten Daten aus der Optionsoberfläche.
        /// </summary>
        /// <returns>MCOptions</returns>
        private MCOptions getDataItem()
        {
            // neues Options-Item füllen
            MCOptions mcOpt = new MCOptions();

            // Regular Expression
            Regex regIsNotDigit = new Regex($@"[^0-9]");
            // Parse failures are collected in this string instead of being thrown one at a time,
            // so a single exception at the end lists every field that could not be read. mcOpt
            // starts as a fresh MCOptions. Every setting whose default button is checked, or whose
            // choice group has no button checked, therefore keeps the value a fresh instance
            // holds.
            string sbErrsMsg = String.Empty;

            // ANZEIGE & DARSTELLUNG
            // Precision          
            if (radioButton_PrecisionUserDef.IsChecked == true)
            {
                // The regex removes every character that is not 0 to 9, so '1.5' becomes '15',
                // '-3' becomes '3' and 'abc' becomes the empty string. No error is raised at this
                // point; validationCheck rejects an empty or out-of-range result.
                mcOpt.precisionDisplayNr = regIsNotDigit.Replace(textBox_PrecisionUserDef.Text, string.Empty);
            }
            // Complex Precision
            if (radioButton_ComplexPrecisionUserDef.IsChecked == true)
            {
                mcOpt.precisionDisplayNrComplex = regIsNotDigit.Replace(textBox_ComplexPrecisionUserDef.Text, string.Empty);
            }
            // ComplexStyle
            if (radioButton_complexFormat_polar.IsChecked == true)
            {
                // Polar only when its button is checked. Anything else, including neither button
                // being checked, is stored as CARTESIAN.
                mcOpt.mcComplexFormat = MCScalar.MCScalarComplexFormat.POLAR;
            }
            else
            {
                mcOpt.mcComplexFormat = MCScalar.MCScalarComplexFormat.CARTESIAN;
            }

            // ZERO-TOLERANCE
            if (radioButton_toleranceInvUserDef.IsChecked == true)
            {
                // getDoubleFromString reports success through its return value. On failure the
                // field keeps its fresh default and only a line is added to the error text. Each d
                // lives in the block of its own outer if, so the repeated name does not clash.
                if (MCExpression.getDoubleFromString(textBox_toleranceInvUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForInverseCalculation = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Inversberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            // Solver tolerance: a parse failure adds its own line, and processing continues with
            // the next field.
            if (radioButton_toleranceSolverUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceSolverUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForSolver = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Solver kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_toleranceDetUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceDetUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForDeterminant = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Determinantenberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            // The rank tolerance is parsed without a sign check; negative values pass here and are
            // rejected later by validationCheck.
            if (radioButton_toleranceRankUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceRankUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForRank = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Rang-Berechnung kann nicht zugewiesen werden!\r\n";
                }
            }

            
            // NUMERISCHE AD-HOC-ALGORITHMEN
            // Inverse-Algorithmus
            if (radioButton_CalcInv_G.IsChecked == true)
            {
                // If none of the four inverse buttons is checked, algInverse keeps the value of a
                // fresh MCOptions.
                mcOpt.algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_G;
            }
            else if (radioButton_CalcInv_GJ.IsChecked == true)
            {
                mcOpt.algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ;
            }
            else if (radioButton_CalcInv_GJP.IsChecked == true)
            {
                mcOpt.algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            }
            else if (radioButton_CalcInv_Det.IsChecked == true)
            {
                mcOpt.algInverse = MCMat.MCMatSolveAlg.SOLVE_TYPE_DET;
            }
            
            // Solver-Algorithmus
            if (radioButton_Solver_G.IsChecked == true)
            {
                // The solver chain works the same way. The first checked button wins, and with
                // none checked the fresh default remains.
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_G;
            }
            else if (radioButton_Solver_GJ.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJ;
            }
            else if (radioButton_Solver_GP.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GP;
            }
            else if (radioButton_Solver_GJP.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_GJP;
            }
            else if (radioButton_Solver_Inv.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_INVERSE;
            }
            else if (radioButton_Solver_Det.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_DET;
            }
            else if (radioButton_Solver_LR.IsChecked == true)
            {
                mcOpt.algSolver = MCMat.MCMatSolveAlg.SOLVE_TYPE_LR;
            }
            

            // PARAMETER FÜR GLEICHUNGS-SYSTEME
            // Tollerance
            if (radioButton_toleranceSymUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceSymUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForSymbolic = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für symbolische Berechnungen kann nicht zugewiesen werden!\r\n";
                }
            }
            // Real Precision
            if (radioButton_SymbolicPrecisionUserDef.IsChecked == true)
            {
                // Same digit filter as the display precision. validationCheck later limits the
                // resulting number to the range 2 to 24.
                mcOpt.precisionHighInternalCalcNr = regIsNotDigit.Replace(textBox_SymbolicPrecisionUserDef.Text, string.Empty);
            }
            // Complex Precision
            if (radioButton_ComplexSymbolicPrecisionUserDef.IsChecked == true)
            {
                mcOpt.precisionHighInternalCalcNrComplex = regIsNotDigit.Replace(textBox_ComplexSymbolicPrecisionUserDef.Text, string.Empty);
            }


            // ITERATIVE LÖSUNGSALGORITHMEN
            if (radioButton_iterativeStepsUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_iterativeStepsUserDef.Text, out double d) == true)
                {
                    // The count is parsed as a double and truncated by the int cast, so '12.9'
                    // stores 12 and '-0.5' stores 0. validationCheck then checks the int, not the
                    // text that was typed.
                    mcOpt.iterativeSteps = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Iterationsschritte kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_iterativeDeltaUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_iterativeDeltaUserDef.Text, out double d) == true)
                {
                    // The percentage is stored as typed; the range 0 to 100 is enforced only in
                    // validationCheck.
                    mcOpt.iterativeDeltaPercentage = d;
                }
                else
                {
                    sbErrsMsg += "- Prozentuale Iterationsgenauigkeit kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_relaxationFactorUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_relaxationFactorUserDef.Text, out double d) == true)
                {
                    // ω is stored unchecked here; validationCheck accepts only values strictly
                    // between 0 and 2.
                    mcOpt.iterativeRelaxationFactor = d;
                }
                else
                {
                    sbErrsMsg += "- Relaxationsparameter ω kann nicht zugewiesen werden!\r\n";
                }
            }
            

            // PARAMETER FÜR EIGENWERTE
            // RComplex-Eigenwerte
            if (radioButton_toleranceQREigenvaluesUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceQREigenvaluesUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForQREigenvalues = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Eigenwertberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_EigenvalueQRStepsUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_EigenvalueQRStepsUserDef.Text, out double d) == true)
                {
                    // Truncated to int like every step count, so '150.7' stores 150, which later
                    // passes the QR limit of 199.
                    mcOpt.qrSteps = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte für reele Eigenwerte-Bestimmung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_QRDeltaUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_QRDeltaUserDef.Text, out double d) == true)
                {
                    mcOpt.qrDeltaPercentage = d;
                }
                else
                {
                    sbErrsMsg += "- Prozentuale Genauigkeit der Eigenwerte-Bestimmung kann nicht zugewiesen werden!\r\n";
                }
            }
            
            // Real-Eigenwerte
            if (radioButton_tolerancePolNullEigenvaluesUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_tolerancePolNullEigenvaluesUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForPolynomEvs = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Eigenwertberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_EigenvaluePolNullStepsUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_EigenvaluePolNullStepsUserDef.Text, out double d) == true)
                {
                    // Polynomial eigenvalue steps use the same truncating cast and the same upper
                    // limit of 199 in validationCheck.
                    mcOpt.maxPolynomEvsSteps = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte für reele Eigenwerte-Bestimmung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_eigenvaluesGanzzahlToleranceUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_eigenvaluesGanzzahlToleranceUserDef.Text, out double d) == true)
                {
                    mcOpt.eigenvaluesGanzzahlTolerance = d;
                }
                else
                {
                    sbErrsMsg += "- Ganzzahl-Toleranz für Eigenwerte kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_eigenvaluesDifferencePercentageUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_eigenvaluesDifferencePercentageUserDef.Text, out double d) == true)
                {
                    mcOpt.eigenvaluesDifferencePercentage = d;
                }
                else
                {
                    sbErrsMsg += "- Gleichheits-Toleranz für Eigenwerte kann nicht zugewiesen werden!\r\n";
                }
            }
            

            // Eigenvektoren
            if (radioButton_toleranceEigenvektorGJPUserDef.IsChecked == true)
            {
                // The four eigenvector tolerances are read independently, and each failure adds
                // its own line.
                if (MCExpression.getDoubleFromString(textBox_toleranceEigenvektorGJPUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForEigenvectorsGJP = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Eigenvektorberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_toleranceEigenvektorPseudoInvUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceEigenvektorPseudoInvUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForEigenvectorsPseudoInv = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Eigenvektorberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_toleranceEigenvektorIsNullvectorUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceEigenvektorIsNullvectorUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForEigenvectorsIsNullvector = d;
                }
                else
                {
                    sbErrsMsg += "- Nullvektor-Toleranz für Eigenvektorberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            if (radioButton_toleranceEigenvektorLinearIndependenceUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_toleranceEigenvektorLinearIndependenceUserDef.Text, out double d) == true)
                {
                    mcOpt.toleranceForEigenvectorsLinearIndependence = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für die Überprüfung linearer Unabhängigkeit von Eigenvektoren kann nicht zugewiesen werden!\r\n";
                }
            }

            
            // PARAMETER FUER ZERO DETECTION
            // Algorithmen
            if (radioButton_numZeroDetectionMethod_Intervall.IsChecked == true)
            {
                // The zero-detection chain has no else branch. With no button checked, the method
                // of a fresh MCOptions remains.
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.INTERVALL;
            }
            else if (radioButton_numZeroDetectionMethod_RegulaFalsi.IsChecked == true)
            {
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.REGULA_FALSI;
            }
            else if (radioButton_numZeroDetectionMethod_Sekanten.IsChecked == true)
            {
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.SECANT;
            }
            else if (radioButton_numZeroDetectionMethod_Newton.IsChecked == true)
            {
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.NEWTON;
            }
            else if (radioButton_numZeroDetectionMethod_Bairstow.IsChecked == true)
            {
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.BAIRSTOW;
            }
            else if (radioButton_numZeroDetectionMethod_BairstowAll.IsChecked == true)
            {
                mcOpt.numZeroDetectionMethod = MCZeroDetection.MCDetectionMethod.BAIRSTOW_ALL;
            }

            
            if (radioButton_numZeroDetectionStepsUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numZeroDetectionStepsUserDef.Text, out double d) == true)
                {
                    // Truncated to int; validationCheck requires the result to lie between 1 and
                    // 500.
                    mcOpt.numZeroDetectionMaxSteps = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Iterationsschritte kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_numZeroDetectionDeltaUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numZeroDetectionDeltaUserDef.Text, out double d) == true)
                {
                    // The percentage is stored as typed; validationCheck later requires it to lie
                    // between 1e-15 and 100.
                    mcOpt.numZeroDetectionDeltaPercentage = d;
                }
                else
                {
                    sbErrsMsg += "- Prozentuale Iterationsgenauigkeit kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_numZeroDetectionFxToleranceUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numZeroDetectionFxToleranceUserDef.Text, out double d) == true)
                {
                    mcOpt.numZeroDetectionTolerance = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für Determinantenberechnung kann nicht zugewiesen werden!\r\n";
                }
            }
            

            // PARAMETER FÜR PRODUKTE 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            if (radioButton_productEvalMaxStepsIfInfinityUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_productEvalMaxStepsIfInfinityUserDef.Text, out double d) == true)
                {
                    // Numeric product steps are truncated to int and must later lie between 1 and
                    // 10000, whether or not the limit is infinite.
                    mcOpt.productNumericMaxStepsIfInfinity = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Produkten mit " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }

            // ohne ±-Unendlich
            if (radioButton_productEvalMaxStepsIfLimitedUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_productEvalMaxStepsIfLimitedUserDef.Text, out double d) == true)
                {
                    // Same truncation and the same 1 to 10000 range for products with finite
                    // limits.
                    mcOpt.productNumericMaxStepsIfLimited = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Produkten ohne " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }

            
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            mcOpt.productExpandIfInfinity = checkBox_productExpandIfInfinity.IsChecked == true;
            // The expand flag is read with == true, so an indeterminate checkbox (IsChecked null)
            // counts as off. The step count is still read while the flag is off, but
            // validationCheck checks its range only when the flag is on.
            if (radioButton_productExpandMaxStepsIfInfinityUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_productExpandMaxStepsIfInfinityUserDef.Text, out double d) == true)
                {
                    mcOpt.productExpandNrOfStepsIfInfinity = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (symbolischen) Produkten mit " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            
            // ohne ±-Unendlich
            mcOpt.productExpandIfLimited = checkBox_productExpandIfLimited.IsChecked == true;
            // Same rule for finite product limits: the flag and the count are stored separately.
            if (radioButton_productExpandMaxStepsIfLimitedUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_productExpandMaxStepsIfLimitedUserDef.Text, out double d) == true)
                {
                    mcOpt.productExpandNrOfStepsThreshold = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (symbolischen) Produkten ohne " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            

            // PARAMETER FÜR SUMMEN 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            if (radioButton_sumEvalMaxStepsIfInfinityUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_sumEvalMaxStepsIfInfinityUserDef.Text, out double d) == true)
                {
                    // Sum steps mirror product steps, with the same truncating cast and the same
                    // error-text format.
                    mcOpt.sumNumericMaxStepsIfInfinity = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Summen mit " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            
            // ohne ±-Unendlich
            if (radioButton_sumEvalMaxStepsIfLimitedUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_sumEvalMaxStepsIfLimitedUserDef.Text, out double d) == true)
                {
                    mcOpt.sumNumericMaxStepsIfLimited = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Summen ohne " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            
            
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            mcOpt.sumExpandIfInfinity = checkBox_sumExpandIfInfinity.IsChecked == true;
            // Sum expansion flag and count follow the product logic exactly.
            if (radioButton_sumExpandMaxStepsIfInfinityUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_sumExpandMaxStepsIfInfinityUserDef.Text, out double d) == true)
                {
                    mcOpt.sumExpandNrOfStepsIfInfinity = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (symbolischen) Summen mit " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            
            // ohne ±-Unendlich
            mcOpt.sumExpandIfLimited = checkBox_sumExpandIfLimited.IsChecked == true;
            if (radioButton_sumExpandMaxStepsIfLimitedUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_sumExpandMaxStepsIfLimitedUserDef.Text, out double d) == true)
                {
                    mcOpt.sumExpandNrOfStepsThreshold = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Schritte bei (symbolischen) Summen ohne " + Const_pmInfinity + " als Grenze kann nicht zugewiesen werden!\r\n";
                }
            }
            


            // NUMERISCHES DIFFERENZIEREN
            if (radioButton_numDiffParameterHK_UserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numDiffParameterHK_UserDef.Text, out double d) == true)
                {
                    // The single typed value is assigned to both h and k, which is why fillData
                    // shows only h.
                    mcOpt.numericDiff_h_value = d; mcOpt.numericDiff_k_value = d;
                }
                else
                {
                    sbErrsMsg += "- h- und k-Werte des numerischen Differenzierens können nicht zugewiesen werden!\r\n";
                }
            }


            // SYMBOLISCH-NUMERISCH-DIFFERENZIEREN
            if (radioButton_numDiffapplyNumDiff.IsChecked == true)
            {
                // NUMERIC_IN_EVAL only when the numeric button is checked. Both the symbolic
                // button and the case where neither is checked store ALLWAYS_SYMBOLIC.
                mcOpt.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.NUMERIC_IN_EVAL;
            }
            else if (radioButton_numDiffapplySymDiff.IsChecked == true)
            {
                mcOpt.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.ALLWAYS_SYMBOLIC;
            }
            else
            {
                mcOpt.numericDiff_applyNumericIn_eval = MCOptions.MCNumericDecision.ALLWAYS_SYMBOLIC;
            }

             
            // NUMERISCHE INTEGRATIONS-ALGORITHMEN
            // Algorithmen
            if (radioButton_CalcIntegral_RechteckLinks.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Rechteck_linksseitig;
            }
            else if (radioButton_CalcIntegral_RechteckRechts.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Rechteck_rechtsseitig;
            }
            else if (radioButton_CalcIntegral_Trapez.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Trapez;
            }
            else if (radioButton_CalcIntegral_Mittelpunkt.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Mittelpunkt;
            }
            else if (radioButton_CalcIntegral_Simpson.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Simpson;
            }
            else if (radioButton_CalcIntegral_Romberg.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Romberg;
            }
            else if (radioButton_CalcIntegral_Adaptive.IsChecked == true)
            {
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Adaptive;
            }
            else
            {
                // Method_undefined is stored when no integration button is checked, and it is what
                // alterIntervalsToCorrectValue receives next.
                mcOpt.numericIntegrationMethod = MCIntegrationParameters.MCIntegrationMethod.Method_undefined;
            }
            
            if (radioButton_IntegrationIntervalNUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_IntegrationIntervalNUserDef.Text, out double d) == true)
                {
                    // The interval count is truncated to int before alterIntervalsToCorrectValue
                    // sees it.
                    mcOpt.numericIntegrationIntervals = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der Intervalle für numerische Integrationen kann nicht zugewiesen werden!\r\n";
                }
            }
            // Check Input according to Method-settings
            if (MCIntegrationParameters.alterIntervalsToCorrectValue(mcOpt.numericIntegrationMethod, ref mcOpt.numericIntegrationIntervals) == true)
            {
                // alterIntervalsToCorrectValue receives the chosen method and the interval count
                // by ref, so it can change the count in mcOpt directly. A ref argument like this
                // must be a field of MCOptions, not a property. When the call reports a change,
                // the adjusted number is written into the user-defined text box even if the
                // default button is checked. This step has to come after both the method and the
                // count have been read.
                this.textBox_IntegrationIntervalNUserDef.Text = mcOpt.numericIntegrationIntervals.ToString();
            }

            if (radioButton_numIntPrecisionUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numIntPrecisionUserDef.Text, out double d) == true)
                {
                    // The integration precision is stored as typed; validationCheck later requires
                    // it to lie strictly between 0 and 100.
                    mcOpt.numericIntegrationPrecision = d;
                }
                else
                {
                    sbErrsMsg += "- Prozentuale Genauigkeit des Integralwerts kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_numIntMaxDepthUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_numIntMaxDepthUserDef.Text, out double d) == true)
                {
                    // Truncated to int; validationCheck later limits the adaptive depth to the
                    // range 1 to 16.
                    mcOpt.numericIntegration_adaptiveMaxDepth = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Maximale Berechnungstiefe für numerische adaptive Integration kann nicht zugewiesen werden!\r\n";
                }
            }

            
            // Verhalten der replaceElementsAtLoad
            if (radioButton_replace.IsChecked == true)
            {
                // With neither button checked, replaceElementsAtLoad keeps the value of a fresh
                // MCOptions.
                mcOpt.replaceElementsAtLoad = true;
            }
            else if (radioButton_keep.IsChecked == true)
            {
                mcOpt.replaceElementsAtLoad = false;
            }

            // Gleichungen
            if (radioButton_equationMinPrecisionForReducingUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_equationMinPrecisionForReducingUserDef.Text, out double d) == true)
                {
                    // The reducing tolerance only has a lower bound of 0, checked later.
                    mcOpt.equationMinPrecisionForReducing = d;
                }
                else
                {
                    sbErrsMsg += "- Toleranz für das Reduzieren hebbarer Nullstellen kann nicht zugewiesen werden!\r\n";
                }
            }
            
            // The ggT flag is stored independently of the digit count, and the count is read
            // whenever its user-defined button is checked.
            mcOpt.ggT_isActive = checkBox_ggTActive.IsChecked == true;
            if (radioButton_ggTMaxShiftOfDigitsUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_ggTMaxShiftOfDigitsUserDef.Text, out double d) == true)
                {
                    mcOpt.ggT_maxShiftOfDigits = (int)d;
                }
                else
                {
                    sbErrsMsg += "- Anzahl der maximal zu verschiebenden Kommastellen für ggT kann nicht zugewiesen werden!\r\n";
                }
            }

            if (radioButton_StirlingsFactUserDef.IsChecked == true)
            {
                if (MCExpression.getDoubleFromString(textBox_StirlingsFactUserDef.Text, out double d) == true)
                {
                    // The Stirling start stays a double, so fractional values such as 12.5 are
                    // kept.
                    mcOpt.factorialStartOfStirling = d;
                }
                else
                {
                    sbErrsMsg += "- Start n der Stirling-Formel für die Fakultäts-Berechnung kann nicht zugewiesen werden!\r\n";
                }
            }

            // The exception carries all collected lines. applyData does not catch it, so it
            // reaches the button handler, and nothing is copied to pOrgOptions.
            if (sbErrsMsg.Length > 0)
            {
                throw new Exception(sbErrsMsg);
            }
            // Returned only when every user-defined entry parsed; ranges have not been checked
            // yet.
            return mcOpt;
        }

        /// <summary>
        /// Prüft die abgefragten auf ihre Gültigkeit.
        /// </summary>
        /// <returns>true, wenn alle Eingaben gültig sind</returns>
        private bool validationCheck(MCOptions mcOpt)
        {
            // Gathers the message for every range rule mcOpt breaks, then shows them together in
            // one message box and returns false. Enum choices and boolean flags are not checked
            // here.
            bool retVal = true;
            String sbErrsMsg = String.Empty;
               
            // ZERO-TOLERANCE
            if (mcOpt.toleranceForInverseCalculation < 0)
            {
                // Tolerances only need to be non-negative: zero is accepted and there is no upper
                // bound.
                sbErrsMsg += "- Die Toleranz für Inversberechnung ist kleiner 0\r\n";
            }
            if (mcOpt.toleranceForSolver < 0)
            {
                sbErrsMsg += "- Die Toleranz für die Solver ist kleiner 0.\r\n";
            }
            if (mcOpt.toleranceForDeterminant < 0)
            {
                sbErrsMsg += "- Die Toleranz für Determinantenberechnung ist kleiner 0.\r\n";
            }
            if (mcOpt.toleranceForRank < 0)
            {
                sbErrsMsg += "- Die Toleranz für Rang-Berechnung ist kleiner 0.\r\n";
            }
            
            
            // ANZEIGE & DARSTELLUNG
            if ((mcOpt.precisionDisplayNr.Length == 0) ||
                     (Convert.ToInt32(mcOpt.precisionDisplayNr, cultureProvider) > 24) || 
                     (Convert.ToInt32(mcOpt.precisionDisplayNr, cultureProvider) < 2))
            {
                sbErrsMsg += "- Der Eintrag der Gleitkommagenauigkeit liegt außerhalb des zulässigen Bereichs.\r\n";
            }

            // Applies to this check and the one above. The Length test runs first and ||
            // short-circuits, so Convert.ToInt32 never sees an empty string. The accepted range is
            // 2 to 24 inclusive: '1' and '25' fail, while '2' and '24' pass. A digit string too
            // long for an int makes Convert.ToInt32 throw OverflowException, which leaves this
            // method and is reported by the calling button handler.
            if ((mcOpt.precisionDisplayNrComplex.Length == 0) ||
                     (Convert.ToInt32(mcOpt.precisionDisplayNrComplex, cultureProvider) > 24) || 
                     (Convert.ToInt32(mcOpt.precisionDisplayNrComplex, cultureProvider) < 2))
            {
                sbErrsMsg += "- Der Eintrag der komplexen Gleitkommagenauigkeit liegt außerhalb des zulässigen Bereichs.\r\n";
            }

            // PARAMETER FÜR GLEICHUNGS-SYSTEME
            // Tollerance
            if (mcOpt.toleranceForSymbolic < 0)
            {
                // The symbolic tolerance has a lower bound of 0 only.
                sbErrsMsg += "- Die Toleranz für symbolische Berechnungen ist kleiner 0.\r\n";
            }


            // ITERATIVE LÖSUNGSALGORITHMEN
            if (mcOpt.iterativeSteps < 1)
            {
                // Iteration steps must lie between 1 and 200 inclusive, checked as two separate
                // rules with separate messages.
                sbErrsMsg += "- Die Anzahl der Iterationsschritte ist kleiner als das Minimum [" + 1.ToString() + "].\r\n";
            }

            if (mcOpt.iterativeSteps > 200)
            {
                sbErrsMsg += "- Die Anzahl der Iterationsschritte ist größer als das Maximum [" + 200.ToString() + "].\r\n";
            }

            // The condition is written as the negation of the closed range [0, 100]. A NaN
            // percentage fails both comparisons and is therefore reported as well.
            if (!((mcOpt.iterativeDeltaPercentage >= 0) && (mcOpt.iterativeDeltaPercentage <= 100)))
            {
                sbErrsMsg += "- Die prozentuale Genauigkeit der Iterationen liegt außerhalb des zulässigen Bereichs [" + 0.0.ToString() + ", " + 100.0.ToString() + "].\r\n";
            }

            // Open interval: 0 and 2 themselves are rejected, while values between them such as
            // 1.5 pass.
            if (!((mcOpt.iterativeRelaxationFactor > 0) && (mcOpt.iterativeRelaxationFactor < 2)))
            {
                sbErrsMsg += "- der zulässige Bereich des Relaxationsparameters ist: [" + 0.0.ToString() + " < ω < " + 2.0.ToString() + "].\r\n";
            }


            // PARAMETER FÜR EIGENWERTE
            // RComplex-Eigenwerte
            if (mcOpt.toleranceForQREigenvalues < 0)
            {
                sbErrsMsg += "- Die Toleranz für Eigenwertberechnung im QR-Algorithmus ist kleiner 0.\r\n";
            }
            
            // QR step counts from 0 to 199 pass: 199 is accepted and 200 triggers the second
            // message.
            if (mcOpt.qrSteps < 0)
            {
                sbErrsMsg += "- Die Anzahl der reellen Eigenwertschritte im QR-Algorithmus ist kleiner 0.\r\n";
            }

            if (mcOpt.qrSteps >= 200)
            {
                sbErrsMsg += "- Die Anzahl der reellen Eigenwertschritte im QR-Algorithmus ist zu groß. Das Maximum wurde auf 199 festgelegt.\r\n";
            }

            // The QR percentage must lie in the closed range 0 to 100, checked as two plain
            // comparisons.
            if ((mcOpt.qrDeltaPercentage < 0) || (mcOpt.qrDeltaPercentage > 100))
            {
                sbErrsMsg += "- Die prozentuale Genauigkeit der Eigenwerte-Bestimmung im QR-Algorithmus liegt außerhalb des zulässigen Bereichs.\r\n";
            }

            // Real-Eigenwerte
            if (mcOpt.toleranceForPolynomEvs < 0)
            {
                sbErrsMsg += "- Die Toleranz für die Eigenwertberechnung im Polynom-Nullstellen-Verfahren ist kleiner 0.\r\n";
            }
            
            if (mcOpt.maxPolynomEvsSteps < 0)
            {
                sbErrsMsg += "- Die Anzahl der Eigenwertschritte im Polynom-Nullstellen-Verfahren ist kleiner 0.\r\n";
            }

            // Polynomial eigenvalue steps share the 0 to 199 range of the QR steps.
            if (mcOpt.maxPolynomEvsSteps >= 200)
            {
                sbErrsMsg += "- Die Anzahl der Eigenwertschritte im Polynom-Nullstellen-Verfahren ist zu groß. Das Maximum wurde auf 199 festgelegt.\r\n";
            }


            // Eigenvektoren
            if (mcOpt.toleranceForEigenvectorsGJP < 0)
            {
                sbErrsMsg += "- Die Toleranz für Eigenvektorberechnung im GJP-Verfahren ist kleiner 0.\r\n";
            }
            
            if (mcOpt.toleranceForEigenvectorsPseudoInv < 0)
            {
                sbErrsMsg += "- Die Toleranz für Eigenvektorberechnung im Verfahren mit Pseudoinversen ist kleiner 0.\r\n";
            }

            if (mcOpt.toleranceForEigenvectorsIsNullvector < 0)
            {
                sbErrsMsg += "- Die Nullvektor-Toleranz für Eigenvektorberechnung ist kleiner 0.\r\n";
            }

            if (mcOpt.toleranceForEigenvectorsLinearIndependence < 0)
            {
                sbErrsMsg += "- Die Toleranz für die Überprüfung linearer Unabhängigkeit von Eigenvektoren ist kleiner 0.\r\n";
            }

            // The two eigenvalue tolerances only need to be non-negative.
            if (mcOpt.eigenvaluesGanzzahlTolerance < 0)
            {
                sbErrsMsg += "- Die Ganzzahl-Toleranz für Eigenwerte ist kleiner 0.\r\n";
            }

            if (mcOpt.eigenvaluesDifferencePercentage < 0)
            {
                sbErrsMsg += "- Die Gleichheits-Toleranz für Eigenwerte ist kleiner 0.\r\n";
            }


            // Real Precision
            if ((mcOpt.precisionHighInternalCalcNr.Length == 0) ||
                     (Convert.ToInt32(mcOpt.precisionHighInternalCalcNr, cultureProvider) > 24) || 
                     (Convert.ToInt32(mcOpt.precisionHighInternalCalcNr, cultureProvider) < 2))
            {
                // The same 2 to 24 rule, with a short-circuiting empty check, applies to both
                // internal precision strings.
                sbErrsMsg += "- Der Eintrag der Gleitkommagenauigkeit für die symbolischen Substitute liegt außerhalb des zulässigen Bereichs.\r\n";
            }

            // Complex Precision
            if ((mcOpt.precisionHighInternalCalcNrComplex.Length == 0) ||
                     (Convert.ToInt32(mcOpt.precisionHighInternalCalcNrComplex, cultureProvider) > 24) || 
                     (Convert.ToInt32(mcOpt.precisionHighInternalCalcNrComplex, cultureProvider) < 2))
            {
                sbErrsMsg += "- Der Eintrag der komplexen Gleitkommagenauigkeit für die symbolischen Substitute liegt außerhalb des zulässigen Bereichs.\r\n";
            }

            
            // PARAMETER FUER ZERO DETECTION
            if (mcOpt.numZeroDetectionMaxSteps < 1)
            {
                sbErrsMsg += "- Die Anzahl der Schritte ist kleiner als das Minimum [" + 1.ToString() + "].\r\n";
            }

            // Zero-detection steps range from 1 to 500 inclusive.
            if (mcOpt.numZeroDetectionMaxSteps > 500)
            {
                sbErrsMsg += "- Die Anzahl der Schritte ist größer als das Maximum [" + 500.ToString() + "].\r\n";
            }

            // The lower bound is 1e-15 rather than 0, so a percentage of 0 is rejected. As with
            // the iteration percentage, NaN is reported too.
            if (!((mcOpt.numZeroDetectionDeltaPercentage >= 1e-15) && 
                (mcOpt.numZeroDetectionDeltaPercentage <= 100.0)))
            {
                sbErrsMsg += "- Die prozentuale Genauigkeit der Iterationen liegt außerhalb des zulässigen Bereichs [" + 1e-15.ToString() + ", " + 100.0.ToString() + "].\r\n";
            }

            if (mcOpt.numZeroDetectionTolerance < 0)
            {
                sbErrsMsg += "- Die Toleranz für numerische Nullstellen-Berechnung ist kleiner 0.\r\n";
            }
            

            // PARAMETER FÜR PRODUKTE 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            if ((mcOpt.productNumericMaxStepsIfInfinity < 1) ||
                    (mcOpt.productNumericMaxStepsIfInfinity > 10000))
            {
                sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Produkten mit " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 10000.ToString() + "].\r\n";
            }

            // ohne ±-Unendlich
            if ((mcOpt.productNumericMaxStepsIfLimited < 1) ||
                    (mcOpt.productNumericMaxStepsIfLimited > 10000))
            {
                sbErrsMsg += "- Anzahl der maximalen Schritte bei (numerischen) Produkten ohne " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 10000.ToString() + "].\r\n";
            }

            
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            if (mcOpt.productExpandIfInfinity == true)
            {
                // Expansion counts are range-checked only while the matching checkbox is on. With
                // it off, any count read by getDataItem passes through unchecked.
                if ((mcOpt.productExpandNrOfStepsIfInfinity < 1) ||
                        (mcOpt.productExpandNrOfStepsIfInfinity > 200))
                {
                    sbErrsMsg += "- Anzahl der zu entpackenden Schritte bei (symbolischen) Produkten mit " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 200.ToString() + "].\r\n";
                }
            }
            
            // ohne ±-Unendlich
            if (mcOpt.productExpandIfLimited == true)
            {
                // The finite-limit product expansion uses the same 1 to 200 range, under the same
                // checkbox condition.
                if ((mcOpt.productExpandNrOfStepsThreshold < 1) ||
                        (mcOpt.productExpandNrOfStepsThreshold > 200))
                {
                    sbErrsMsg += "- Anzahl der maximal zu entpackenden Schritte bei (symbolischen) Produkten ohne " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 200.ToString() + "].\r\n";
                }
            }
            

            // PARAMETER FÜR SUMMEN 
            // MAX-WERTE (NUMERISCH)
            // ±-Unendlich
            if ((mcOpt.sumNumericMaxStepsIfInfinity < 1) ||
                    (mcOpt.sumNumericMaxStepsIfInfinity > 10000))
            {
                // Numeric sum steps use the same 1 to 10000 range as products.
                sbErrsMsg += "- Anzahl der Schritte bei (numerischen) Summen mit " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 10000.ToString() + "].\r\n";
            }
            // ohne ±-Unendlich
            if ((mcOpt.sumNumericMaxStepsIfLimited < 1) ||
                    (mcOpt.sumNumericMaxStepsIfLimited > 10000))
            {
                sbErrsMsg += "- Anzahl der maximalen Schritte bei (numerischen) Summen ohne " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 10000.ToString() + "].\r\n";
            }
            
            
            // MAX-WERTE (SYMBOLISCH)
            // ±-Unendlich
            if (mcOpt.sumExpandIfInfinity == true)
            {
                // Sum expansion counts are checked against 1 to 200 only when the matching
                // checkbox is on.
                if ((mcOpt.sumExpandNrOfStepsIfInfinity < 1) ||
                        (mcOpt.sumExpandNrOfStepsIfInfinity > 200))
                {
                    sbErrsMsg += "- Anzahl der zu entpackenden Schritte bei (symbolischen) Summen mit " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 200.ToString() + "].\r\n";
                }
            }
            
            // ohne ±-Unendlich
            if (mcOpt.sumExpandIfLimited == true)
            {
                if ((mcOpt.sumExpandNrOfStepsThreshold < 1) ||
                        (mcOpt.sumExpandNrOfStepsThreshold > 200))
                {
                    sbErrsMsg += "- Anzahl der maximal zu entpackenden Schritte bei (symbolischen) Summen ohne " + Const_pmInfinity + " als Grenze liegt nicht im zulässigen Bereich [" + 1.ToString() + ", " + 200.ToString() + "].\r\n";
                }
            }


            // NUMERISCHE INTEGRATIONSMETHODEN
            if (mcOpt.numericIntegrationIntervals < 1)
            {
                // The interval count is checked after getDataItem has already let
                // alterIntervalsToCorrectValue adjust it. Accepted values run from 1 to 1024.
                sbErrsMsg += "- Die Anzahl der Integrationsintervalle ist kleiner [" + 1.ToString() + "].\r\n";
            }

             if (mcOpt.numericIntegrationIntervals > 1024)
            {
                sbErrsMsg += "- Die Anzahl der Integrationsintervalle ist zu groß. Das Maximum wurde auf [" + 1024.ToString() + "] festgelegt.\r\n";
            }

            // Open range: 0 and 100 both fail, while 0.5 passes.
            if ((mcOpt.numericIntegrationPrecision <= 0) || 
                (mcOpt.numericIntegrationPrecision >= 100))
            {
                sbErrsMsg += "- Die prozentuale Genauigkeit der Integralwerte-Bestimmung liegt außerhalb des zulässigen Bereichs.\r\n";
            }
            
            // Adaptive depth must lie between 1 and 16 inclusive.
            if (mcOpt.numericIntegration_adaptiveMaxDepth < 1)
            {
                sbErrsMsg += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist kleiner [" + 1.ToString() + "].\r\n";
            }

            if (mcOpt.numericIntegration_adaptiveMaxDepth > 16)
            {
                sbErrsMsg += "- Die maximale Integrationstiefe der adaptiven Quadraturmethode ist zu groß. Sie ist größer als [" + 16.ToString() + "].\r\n";
            }
             

            // ZUSÄTZLICHE ALGEBRAISCHE METHODEN
            if (mcOpt.equationMinPrecisionForReducing < 0)
            {
                sbErrsMsg += "- In den \"weiteren Optionen\": Die Toleranz für das Reduzieren hebbarer Nullstellen ist kleiner 0.\r\n";
            }

            // The range 0 to 10 is enforced even when ggT_isActive is false and the field is
            // disabled.
            if ((mcOpt.ggT_maxShiftOfDigits < 0) || 
                    (mcOpt.ggT_maxShiftOfDigits > 10))
            {
                sbErrsMsg += "- Anzahl der maximal zu berücksichtigenden Nachkommastellen im ggT-Algorithmus nicht im zulässigen Bereich [" + 0.ToString() + ", " + 10.ToString() + "].\r\n";
            }

            // Compared as doubles, so any value from 1.0 to 500.0 inclusive passes, including
            // fractions.
            if ((mcOpt.factorialStartOfStirling < 1.0) || (mcOpt.factorialStartOfStirling > 500.0))
            {
                sbErrsMsg += "- Start der Stirling-Formel für die Fakultäts-Berechnung nicht im zulässigen Bereich [" + 1.0.ToString() + ", " + 500.0.ToString() + "].\r\n";
            }

            if (sbErrsMsg.Length > 0)
            {
                // All violated rules appear in one box. The false result stops applyData before
                // copyTo, so pOrgOptions stays unchanged.
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + sbErrsMsg, "Fehler");
                retVal = false;
            }

            return retVal;
        }
                    
        /// <summary>
        /// lädt eingegebene Daten in den MCOptions
        /// </summary>
        private bool applyData()
        {
            // Daten einlesen
            MCOptions itemNew = getDataItem();

            // Order matters here. getDataItem may throw on unparsable text, and then
            // validationCheck never runs. validationCheck shows its own message and returns false
            // for range errors. Only after both succeed does copyTo write into the caller's
            // object, so a failed Apply leaves pOrgOptions as it was.
            if (validationCheck(itemNew)) // Eingaben prüfen
            {
                // neues Options-Item in die Struktur kopieren
                itemNew.copyTo(this.pOrgOptions);
                // True tells buttonOk_Click that the data was stored and the window may close.
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// default-Werte anzeigen
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Routed Event Args </param>
        private void buttonDefaults_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reloads only the controls, from a fresh MCOptions. pOrgOptions is untouched
                // until Apply or OK, so Cancel after Defaults keeps the previous settings.
                this.fillData(null);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
        
        /// <summary>
        /// Fenster schließen und beenden
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Routed Event Args </param>
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes without reading the controls. Settings written by an earlier Apply stay in
            // pOrgOptions, and Window_Closing still reports them through DialogResult.
            this.Close();
        }
        
        /// <summary>
        /// Datenänderung akzeptieren, aber Fenster offen lassen.
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Routed Event Args </param>
        private void buttonApply_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The bool result is ignored: on a range error validationCheck has already shown
                // its message, and on success the window stays open.
                this.applyData();
            }
            catch (Exception exc)
            {
                // Parse failures from getDataItem arrive here with every unreadable field listed,
                // behind the lead-in text.
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }

        /// <summary>
        /// Datenänderung akzeptieren und Fenster schließen.
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Routed Event Args </param>
        private void buttonOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes only when the data was both parsed and validated; on false the
                // user stays in the dialog to correct it.
                if (this.applyData() == true)
                {
                    this.Close();
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
            }
        }
#endregion BUTTONS: [Widerrufen], [OK]DATA-MANAGEMENT: Fill Data and Input Data

        /// <summary>
        /// F1 öffnet die Hilfe, Esc schließt das Fenster
        /// </summary>
        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(e.Key == System.Windows.Input.Key.F1) 
            {
                // Opens the compiled help file through Windows Forms' Help.ShowHelp with no parent
                // control, at the keyword index entry 'Einstellungen'.
                System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Einstellungen");
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                // Escape takes the same path as the Cancel button. Null event args are acceptable
                // because that handler ignores them.
                this.buttonCancel_Click(sender, null);
            }
        }

        /// <summary>
        /// Beim Schließen wird gemeldet, ob sich die Einstellungen geändert haben.
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Event Args </param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // isDifferentFrom compares the current caller options with the copy taken at
                // construction, so DialogResult reports whether any Apply or OK changed a setting.
                // WPF allows setting DialogResult only for a window opened with ShowDialog;
                // otherwise it throws InvalidOperationException, which the catch reports.
                this.DialogResult = pOrgOptions.isDifferentFrom(pInitialOrgOptionsCopy);
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

        /// <summary>
        /// wechseln innerhalb der Einstellungs-Seiten
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Selection Changed Event Args </param>
        private void listBoxTopics_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                int index = listBoxTopics.SelectedIndex;
                // SelectedIndex is -1 when nothing is selected. That value, an index past the
                // panel array, or a reselection of the current page is ignored.
                if ((index > -1) && (index < stackPanelArray.Length) && (index != memSelection))
                {
                    // The old page is collapsed before the new one is shown, and memSelection is
                    // updated last so that it always names the visible page.
                    stackPanelArray[memSelection].Visibility = Visibility.Collapsed;
                    stackPanelArray[index].Visibility = Visibility.Visible;
                    memSelection = index;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }

         /// <summary>
        /// aktiviert bzw. deaktiviert die von der Checkbox abhängigen Eingabefelder
        /// </summary>
        /// <param name="sender"> Control </param>
        /// <param name="e"> Routed Event Args </param>
        private void checkBoxes_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender decides which group is updated; a sender matching none of the five
                // checkboxes changes nothing. IsChecked is a nullable bool, so == true treats an
                // indeterminate state as off and disables the group.
                if (sender == this.checkBox_productExpandIfInfinity)
                {
                    radioButton_productExpandMaxStepsIfInfinityDefault.IsEnabled = checkBox_productExpandIfInfinity.IsChecked == true;
                    radioButton_productExpandMaxStepsIfInfinityUserDef.IsEnabled = checkBox_productExpandIfInfinity.IsChecked == true;
                    textBox_productExpandMaxStepsIfInfinityUserDef.IsEnabled     = checkBox_productExpandIfInfinity.IsChecked == true;
                }
                else if (sender == this.checkBox_productExpandIfLimited)
                {
                    // Finite-limit product expansion: the default button, the user-defined button
                    // and the text box are switched together.
                    radioButton_productExpandMaxStepsIfLimitedDefault.IsEnabled = checkBox_productExpandIfLimited.IsChecked == true;
                    radioButton_productExpandMaxStepsIfLimitedUserDef.IsEnabled = checkBox_productExpandIfLimited.IsChecked == true;
                    textBox_productExpandMaxStepsIfLimitedUserDef.IsEnabled     = checkBox_productExpandIfLimited.IsChecked == true;
                }
                else if (sender == this.checkBox_sumExpandIfInfinity)
                {
                    // The sum groups mirror the product groups, each tied to its own checkbox.
                    radioButton_sumExpandMaxStepsIfInfinityDefault.IsEnabled = checkBox_sumExpandIfInfinity.IsChecked == true;
                    radioButton_sumExpandMaxStepsIfInfinityUserDef.IsEnabled = checkBox_sumExpandIfInfinity.IsChecked == true;
                    textBox_sumExpandMaxStepsIfInfinityUserDef.IsEnabled     = checkBox_sumExpandIfInfinity.IsChecked == true;
                }
                else if (sender == this.checkBox_sumExpandIfLimited)
                {
                    radioButton_sumExpandMaxStepsIfLimitedDefault.IsEnabled = checkBox_sumExpandIfLimited.IsChecked == true;
                    radioButton_sumExpandMaxStepsIfLimitedUserDef.IsEnabled = checkBox_sumExpandIfLimited.IsChecked == true;
                    textBox_sumExpandMaxStepsIfLimitedUserDef.IsEnabled     = checkBox_sumExpandIfLimited.IsChecked == true;
                }
                else if (sender == this.checkBox_ggTActive)
                {
                    // Disabling affects input only. validationCheck still range-checks
                    // ggT_maxShiftOfDigits whether or not the checkbox is on.
                    radioButton_ggTMaxShiftOfDigitsDefault.IsEnabled = checkBox_ggTActive.IsChecked == true;
                    radioButton_ggTMaxShiftOfDigitsUserDef.IsEnabled = checkBox_ggTActive.IsChecked == true;
                    textBox_ggTMaxShiftOfDigitsUserDef.IsEnabled     = checkBox_ggTActive.IsChecked == true;
                }
            }
            catch (Exception exc)
            {
                showStdExceptionMessage(exc);
            }
        }
    }
}
