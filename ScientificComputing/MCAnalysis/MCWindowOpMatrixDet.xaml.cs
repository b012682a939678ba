/*
 * Dialog that computes the determinant of a chosen square matrix and stores it as a named scalar.
 * The constructor fills local working lists with getCopy results of the caller's scalars, matrices
 * and functions, and every edit and result goes into these local lists. buttonAction_Click packs
 * its inputs into an MCObjPassed and starts actionWorker on a Task; the worker fills in the result
 * and error code, and Dispatcher.Invoke hands the object to showActionWorkerResult on the UI
 * thread. Only OK moves the local items into the caller's lists. Cancel and Escape discard them,
 * and closing is refused while MCTask.questionForCancellation reports true.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MCAnalysis.MCExpression;
using MCAnalysis.MCWindow;
using static MCAnalysis.MCException.MCException;
using static MCAnalysis.MCMat;
using static MCAnalysis.MCScalar;

namespace MCAnalysis;

public partial class MCWindowOpMatrixDet : Window, IComponentConnector
{
   /// <summary>
   /// Carries the inputs to the worker task and its outputs back, so the worker reads no controls
   /// and the UI thread reads the result only after the Invoke at the end of actionWorker.
   /// </summary>
   private class MCObjPassed
   {
      public MCMat mcMat_Passed;

      public MCMatDetAlg algDet;

      /// <summary>
      /// Passed by ref to MCMat.determinant, so after the call it may be a different object from
      /// the one buttonAction_Click created.
      /// </summary>
      public MCScalar mcScalar_Det;

      /// <summary>
      /// Stays UNDEF until the worker sets it from determinant or from a caught exception.
      /// </summary>
      public MCMatError rc;

      public string excStr;

      public MCObjPassed()
      {
         mcMat_Passed = null;
         mcScalar_Det = null;
         algDet = MCMatDetAlg.DET_TYPE_SYMBOLIC;
         rc = MCMatError.UNDEF;
         excStr = string.Empty;
      }
   }

   private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

   /// <summary>
   /// The caller's lists, written only in buttonOk_Click.
   /// </summary>
   private List<MCScalar> pOrgScalarList;

   private List<MCMat> pOrgMatList;

   private List<MCFct> pOrgFctList;

   /// <summary>
   /// Working lists; all dialogs opened from here and the worker use these, not the caller's lists.
   /// </summary>
   private List<MCScalar> localScalarList;

   private List<MCMat> localMatList;

   private List<MCFct> localFctList;

   /// <summary>
   /// Matrix last selected in comboBoxMatrix, looked up by name; null until a selection matches.
   /// </summary>
   private MCMat mcMat;

   private MCMatDetAlg algDet;

   /// <summary>
   /// Null until the first computation starts; handed to MCTask.questionForCancellation to decide
   /// whether a run is still active.
   /// </summary>
   private System.Threading.Tasks.Task? actionWorker_Task;

   private Cursor orgCursor;

   public MCWindowOpMatrixDet(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL)
   {
      InitializeComponent();
      Uri uri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
      base.Icon = BitmapFrame.Create(uri);
      actionWorker_Task = null;
      orgCursor = base.Cursor;
      pOrgFctList = pOFL;
      pOrgMatList = pOML;
      pOrgScalarList = pOSL;
      localScalarList = new List<MCScalar>();
      localMatList = new List<MCMat>();
      localFctList = new List<MCFct>();
      mcMat = null;
      // Each list may be null, in which case its local list stays empty.
      if (pOrgScalarList != null) foreach (MCScalar pOrgScalar in pOrgScalarList) localScalarList.Add(pOrgScalar.getCopy());
      if (pOrgMatList != null) foreach (MCMat pOrgMat in pOrgMatList) localMatList.Add(pOrgMat.getCopy());
      if (pOrgFctList != null) foreach (MCFct pOrgFct in pOrgFctList) localFctList.Add(pOrgFct.getCopy());
      textBoxDetName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
      textBoxDetName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
      textBoxDetName.Text = "det";
      // The index of the chosen entry is cast to MCMatDetAlg in
      // comboBoxDetMethod_SelectionChanged, so the entries must stay in enum order, with the
      // symbolic method at index 3.
      comboBoxDetMethod.Items.Add("automatische numerische Auswahl");
      comboBoxDetMethod.Items.Add("rekursives (Definitions-)Verfahren");
      comboBoxDetMethod.Items.Add("LR-Zerlegung");
      comboBoxDetMethod.Items.Add("symbolisches Verfahren");
      labelEqualSymbolic.Visibility = Visibility.Hidden;
      buttonViewResult.Visibility = Visibility.Hidden;
   }

   private void showStdExceptionMessage(Exception exc, string msgFirst = "")
   {
      MCVarious.showStdExceptionMessage(exc, msgFirst);
   }

   private void Window_Loaded(object sender, RoutedEventArgs e)
   {
      try
      {
         updateComboBoxMatrix();
         comboBoxMatrix.SelectedIndex = 0;
         comboBoxDetMethod.SelectedIndex = 0;
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void updateComboBoxMatrix()
   {
      // Remembers the selection by name because clearing the items drops it.
      string text = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
      comboBoxMatrix.Items.Clear();
      // Lists only matrices that pass isQuadratic, since a determinant needs a square matrix.
      foreach (MCMat localMat in localMatList)
         if (localMat.isQuadratic()) comboBoxMatrix.Items.Add(localMat.name);
      // Restores the earlier choice when that name is still listed. Changing the items can raise
      // comboBoxMatrix_SelectionChanged, which overwrites textBoxDetName, so callers save and
      // restore that text around this call.
      comboBoxMatrix.SelectedItem = text;
   }

   private void comboBoxMatrix_MouseDoubleClick(object sender, MouseButtonEventArgs e)
   {
      try
      {
         if (!questionForCancellation())
         {
            string text = comboBoxMatrix.SelectedItem?.ToString() ?? string.Empty;
            // The matrix editor works on the local lists, so matrices added or changed there
            // appear in the list only after updateComboBoxMatrix.
            MCWindowDefMatrix mCWindowDefMatrix = new MCWindowDefMatrix(localScalarList, localMatList, localFctList, text);
            if (mCWindowDefMatrix.ShowDialog() == true)
            {
               string text2 = textBoxDetName.Text;
               updateComboBoxMatrix();
               textBoxDetName.Text = text2;
            }
         }
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void comboBoxMatrix_SelectionChanged(object sender, SelectionChangedEventArgs e)
   {
      try
      {
         if (comboBoxMatrix.SelectedItem == null) return;
         string name = comboBoxMatrix.SelectedItem.ToString();
         // Exact, case-sensitive name match; with duplicate names Find returns the first.
         mcMat = localMatList.Find((MCMat x) => string.Compare(x.name, name) == 0);
         if (mcMat != null)
         {
            string text = MCExpression.MCExpression.limitedOnEPSL(mcMat.name);
            // In WPF label content a single underscore marks an access key and is not shown;
            // doubling it displays a literal underscore.
            text = text.Replace("_", "__");
            labelDet.Content = "Det( " + text + " )";
            labelDetValue.Content = string.Empty;
            // Proposes a default result name from the matrix name, replacing any name typed
            // before.
            textBoxDetName.Text = "det_" + mcMat.name;
         }
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void comboBoxDetMethod_SelectionChanged(object sender, SelectionChangedEventArgs e)
   {
      try
      {
         // With no selection the algorithm falls back to index 0.
         algDet = (MCMatDetAlg)((comboBoxDetMethod.SelectedItem != null) ? comboBoxDetMethod.SelectedIndex : 0);
         if (algDet == MCMatDetAlg.DET_TYPE_SYMBOLIC)
            checkBoxSymbolic.IsChecked = true;
         else
            checkBoxSymbolic.IsChecked = false;
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   /// <summary>
   /// Keeps the box and the method list in step. Checking it selects index 3 (symbolic), unchecking
   /// it while symbolic is selected selects index 0. The loop with the method handler stops because
   /// setting an unchanged value raises no further event.
   /// </summary>
   private void checkBoxSymbolic_Checked(object sender, RoutedEventArgs e)
   {
      if (checkBoxSymbolic.IsChecked == true)
         comboBoxDetMethod.SelectedIndex = 3;
      else if (comboBoxDetMethod.SelectedIndex == 3)
         comboBoxDetMethod.SelectedIndex = 0;
   }

   /// <summary>
   /// Unchecking runs the same logic; checkBoxSymbolic_Checked reads IsChecked, so one handler
   /// serves both events.
   /// </summary>
   private void checkBoxSymbolic_Unchecked(object sender, RoutedEventArgs e)
   {
      checkBoxSymbolic_Checked(sender, e);
   }

   private bool validationCheck(MCScalar cp)
   {
      string text = string.Empty;
      bool result = true;
      // isValidName returns nonzero for a rejected name and writes the reason into text, which the
      // message box shows.
      if (MCExpression.MCExpression.isValidName(cp.name, ref text) != 0)
      {
         System.Windows.MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + text, "Fehler");
         result = false;
      }
      return result;
   }

   /// <summary>
   /// Only the name is set, prepared by getPreparedNameString; this scalar is used for validation
   /// and lookup only.
   /// </summary>
   private MCScalar getDataItem()
   {
      return new MCScalar
      {
         name = MCExpression.MCExpression.getPreparedNameString(textBoxDetName.Text)
      };
   }

   private void buttonViewMatrix_Click(object sender, RoutedEventArgs e)
   {
      try
      {
         if (questionForCancellation()) return;

         if (comboBoxMatrix.SelectedItem != null)
         {
            string name = comboBoxMatrix.SelectedItem.ToString();
            // The matrix is looked up again from the current selection, not taken from mcMat.
            MCMat matToShow = localMatList.Find((MCMat x) => string.Compare(x.name, name) == 0);
            if (matToShow != null)
            {
               MCWindowDefMatrixData mCWindowDefMatrixData = new MCWindowDefMatrixData(localScalarList, localMatList, localFctList, matToShow);
               mCWindowDefMatrixData.ShowDialog();
               mCWindowDefMatrixData.Dispose();
            }
         }
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void buttonViewResult_Click(object sender, RoutedEventArgs e)
   {
      try
      {
         if (questionForCancellation()) return;
         MCOptions allOptions = MCOptions.getMainOptionElement();
         MCScalar item = getDataItem();
         // The result is found by the name now in textBoxDetName; if that text was edited since
         // the computation and no scalar matches, the click does nothing.
         MCScalar mCScalar = localScalarList.Find((MCScalar x) => string.Compare(x.name, item.name) == 0);
         if (mCScalar == null) return;
         string stringValue = mCScalar.getStringValue(MCOptions.MCPrecision.DISPLAY);
         MCWindowDefFctResultFunction mCWindowDefFctResultFunction = new MCWindowDefFctResultFunction(stringValue)
         {
            Title = ("Determinante " + mCScalar.name)
         };
         mCWindowDefFctResultFunction.ShowDialog();
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   /// <summary>
   /// Called with false before the worker starts and with true from showActionWorkerResult or when
   /// starting fails, so inputs stay locked and the wait cursor stays on for the whole run.
   /// </summary>
   private void dialogIsEnabled(bool isEn)
   {
      comboBoxMatrix.IsEnabled = isEn;
      comboBoxDetMethod.IsEnabled = isEn;
      checkBoxSymbolic.IsEnabled = isEn;
      base.Cursor = (isEn ? orgCursor : System.Windows.Input.Cursors.Wait);
      MCTask.resetCtsAndToken();
   }

   /// <summary>
   /// Every handler that would change data or close the window returns early when this gives true.
   /// </summary>
   private bool questionForCancellation()
   {
      return MCTask.questionForCancellation(actionWorker_Task);
   }

   private void buttonAction_Click(object sender, RoutedEventArgs e)
   {
      try
      {
         if (questionForCancellation()) return;

         MCOptions allOptions = MCOptions.getMainOptionElement();
         if (mcMat == null) return;
         MCScalar item = getDataItem();
         if (!validationCheck(item)) return;
         // A fresh scalar to receive the result; it is not yet in any list and is placed only
         // after a successful run.
         MCScalar mCScalar = new MCScalar(item.name, MCScalarType.INTERMEDIATE, MCScalarValueType.REAL);
         labelDetValue.Content = string.Empty;
         labelEqualSymbolic.Visibility = Visibility.Hidden;
         buttonViewResult.Visibility = Visibility.Hidden;

         MCExpressionEval mCEval = new MCExpressionEval(localScalarList, localMatList, localFctList);
         if (mcMat != null)
         {
            // When MCVarious.symbolicNumericGegencheck returns false, the action stops before the
            // dialog is disabled and before any task starts.
            if (!MCVarious.symbolicNumericGegencheck(mCEval, mcMat)) return;
         }
         MCObjPassed mCObjPassed = new MCObjPassed();
         mCObjPassed.mcMat_Passed = mcMat;
         mCObjPassed.mcScalar_Det = mCScalar;
         mCObjPassed.algDet = algDet;
         // The controls are locked before the task starts, so the selection and method cannot
         // change while the worker runs.
         dialogIsEnabled(isEn: false);
         // The token comes from MCTask, reset in dialogIsEnabled; the worker also gets the local
         // lists for the simplifier.
         actionWorker_Task = System.Threading.Tasks.Task.Factory.StartNew(delegate
         {
            actionWorker(mCObjPassed);
         }, MCTask.cancellationToken);
      }
      catch (Exception exc)
      {
         dialogIsEnabled(isEn: true);
         showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
      }
   }

   private void showActionWorkerResult(MCObjPassed mcObjPassed)
   {
      try
      {
         // Re-enabled first, so the dialog is usable again whether the run succeeded, failed or
         // was cancelled.
         dialogIsEnabled(isEn: true);
         MCOptions.getMainOptionElement();
         MCScalar mcScalar_Det = mcObjPassed.mcScalar_Det;
         MCMatError rc = mcObjPassed.rc;
         if (rc == MCMatError.NO_ERROR)
         {
            // The result is placed only if MCVarious.validationCheck accepts it for the local
            // lists; otherwise nothing is stored or shown.
            if (MCVarious.validationCheck(localScalarList, localMatList, localFctList, mcScalar_Det))
            {
               // Placing the scalar can change the matrix list, as reported by matListChanged; the
               // combo box is then rebuilt, and the typed name is kept as in
               // comboBoxMatrix_MouseDoubleClick.
               if (MCVarious.placeMCScalarInList(localScalarList, localMatList, localFctList, mcScalar_Det).matListChanged)
               {
                  string text = textBoxDetName.Text;
                  updateComboBoxMatrix();
                  textBoxDetName.Text = text;
               }

               // A symbolic result can be long, so the button for viewing it in full is shown only
               // for the symbolic method.
               if (mcObjPassed.algDet == MCMatDetAlg.DET_TYPE_SYMBOLIC)
               {
                  labelEqualSymbolic.Visibility = Visibility.Visible;
                  buttonViewResult.Visibility = Visibility.Visible;
               }
               labelDetValue.Content = mcScalar_Det.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
            }
         }
         else if (rc == MCMatError.EXCEPTION)
         {
            System.Windows.MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + mcObjPassed.excStr + "]", "Fehler");
         }
         else
         {
            System.Windows.MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + mcObjPassed.excStr, "Fehler aufgetreten!");
         }
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   /// <summary>
   /// Runs on a pool thread and must not touch controls; all outcomes, including exceptions and
   /// cancellation, are written into the passed object.
   /// </summary>
   private void actionWorker(object obj_para)
   {
      MCObjPassed mcObjPassed = (MCObjPassed)obj_para;
      try
      {
         MCOptions allOptions = MCOptions.getMainOptionElement();

         MCExpressionSimplify? expSimplify = null;
         // Only the symbolic method gets a simplifier; for numeric methods determinant receives
         // null.
         if (mcObjPassed.algDet == MCMatDetAlg.DET_TYPE_SYMBOLIC)
         {
            expSimplify = new MCExpressionSimplify(localScalarList, localMatList, localFctList);
         }

         mcObjPassed.rc = MCMat.determinant(mcObjPassed.mcMat_Passed, ref mcObjPassed.mcScalar_Det, mcObjPassed.algDet, allOptions.toleranceForDeterminant, expSimplify);
         if (mcObjPassed.rc != 0)
         {
            mcObjPassed.excStr = "Die Operation konnte nicht durchgeführt werden!";
         }
         else
         {
            if (expSimplify != null)
            {
               MCExpressionPlausibility expPlausibility = new MCExpressionPlausibility(expSimplify, MCExpressionPlausibility.MCPlbPurpose.NOT_SPECIAL);
               // For symbolic results the displayed string is passed through checkPlausibility and
               // stored back as str_value.
               mcObjPassed.mcScalar_Det.str_value = expPlausibility.checkPlausibility(mcObjPassed.mcScalar_Det.getStringValue(MCOptions.MCPrecision.DISPLAY));
            }
         }
      }
      catch (Exception ex)
      {
         mcObjPassed.excStr = ex.Message;
         // Cancellation is told apart from other exceptions, so showActionWorkerResult reports
         // OPERATION_CANCELED through the general error-code message, not the exception one.
         mcObjPassed.rc = MCTask.isOperationCanceledException(ex) ? MCMatError.OPERATION_CANCELED : MCMatError.EXCEPTION;
      }
      // Invoke runs the result handler on the UI thread and blocks this thread until it returns;
      // it runs after both the normal and the exception path.
      base.Dispatcher.Invoke(new showActionWorkerResultDelegate(showActionWorkerResult), mcObjPassed);
   }

   private void buttonCancel_Click(object sender, RoutedEventArgs e)
   {
      try
      {
         if (questionForCancellation()) return;

         // Only the working lists are cleared; the caller's lists are left as they were and
         // DialogResult is not set.
         localScalarList.Clear();
         localMatList.Clear();
         localFctList.Clear();
         Close();
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void buttonOk_Click(object sender, RoutedEventArgs e)
   {
      try
      {
         if (questionForCancellation()) return;

         // The caller's lists are emptied and refilled with the same objects as the local lists,
         // so the caller receives the edited items themselves.
         pOrgScalarList.Clear();
         pOrgMatList.Clear();
         pOrgFctList.Clear();
         foreach (MCScalar localScalar in localScalarList) pOrgScalarList.Add(localScalar);
         foreach (MCMat localMat in localMatList) pOrgMatList.Add(localMat);
         foreach (MCFct localFct in localFctList) pOrgFctList.Add(localFct);
         // Clearing the local lists after the transfer leaves the items held only by the caller's
         // lists.
         localScalarList.Clear();
         localMatList.Clear();
         localFctList.Clear();
         base.DialogResult = true;
         Close();
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }

   private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
   {
      if (e.Key == System.Windows.Input.Key.F1)
      {
         System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Determinante einer Matrix");
         return;
      }
      if (e.Key == System.Windows.Input.Key.Escape)
      {
         // Escape acts like Cancel; buttonCancel_Click does not use its event argument, so null is
         // passed.
         buttonCancel_Click(sender, null);
         return;
      }
   }

   private void Window_Closing(object sender, CancelEventArgs e)
   {
      try
      {
         // Refuses to close while MCTask.questionForCancellation reports true, which also covers
         // Cancel and OK through Close().
         if (questionForCancellation()) e.Cancel = true;
      }
      catch (Exception exc)
      {
         showStdExceptionMessage(exc);
      }
   }
}
