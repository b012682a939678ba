using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Collections.Generic;       // für List<>

using MCAnaRoot;
using MCExpressionCalculus;             // für MCExpressionEval
using MCScalarCalculus;                 // für MCScalar
using MCMatrixCalculus;                 // für MCMat
using MCFunctionCalculus;               // für MCFct
using MCExpression;                     // für MCExpression

using System.Threading.Tasks;           // für background task

namespace MCAnalysis
{
  /// <summary>
  /// Window zum Anlegen und Bearbeiten eines Skalars.
  /// </summary>
  public partial class MCWindowDefScalar : Window
  {
    // Klasse zur Kommunikation mit Worker-Task.
    private class MCObjPassed
    {
      public string name;
      public string fctStr;
      public MCScalar.MCScalarType scalarType;
      public bool substituteFlag;
      public MCScalar mcScalar;
      public enum RCCode
      {
        /// <summary>
        /// Negative codes are failures of the run itself; NO_SCALAR is a positive code for a valid
        /// run with the wrong result type.
        /// </summary>
        CANCELLED_BY_USER = -3,
        EXCEPTION = -2,
        UNDEF = -1,
        NO_ERROR = 0,
        NO_SCALAR = 1
      }
      public RCCode rc;
      public string excStr;

      public MCObjPassed()
      {
        name = string.Empty;
        fctStr = string.Empty;
        scalarType = MCScalar.MCScalarType.CONSTANT;
        substituteFlag = false;
        mcScalar = null;
        rc = RCCode.UNDEF;
        excStr = string.Empty;
      }
    }

    private List<MCScalar> pOrgScalarList = null;       // orginal-Liste
    private List<MCMat> pOrgMatList = null;             // orginal-Liste
    private List<MCFct> pOrgFctList = null;             // orginal-Liste
    private List<MCScalar> localScalarList = null;      // lokale Liste
    private Task actionWorker_Task;                     // Task for calcThread
    private Cursor orgCursor;
    /// <summary>
    /// Volatile because it is read from the dispatched result handler while Window_Closing sets it.
    /// </summary>
    private volatile bool closeInProgress;              // flag, true if closing of Window is in progress
    private bool dialogDataChanged;                     // flag, true if new data where passed back

    /// <summary>
    /// Konstruktor.
    /// </summary>
    /// <param name="pOSL"></param>
    /// <param name="selectedName"></param>
    public MCWindowDefScalar(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, string selectedName)
    {
      InitializeComponent();

      this.Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
      actionWorker_Task = null;
      orgCursor = this.Cursor;
      closeInProgress = false;
      dialogDataChanged = false;

      pOrgScalarList = pOSL;
      pOrgMatList = pOML;
      pOrgFctList = pOFL;
      localScalarList = new List<MCScalar>();
      if (pOrgScalarList != null)
      { // Skalarenliste vorhanden einfach in lokale Liste kopieren
        // Work on copies, so the caller's list changes only through placeMCScalarInList after a
        // successful validation.
        foreach (MCScalar item in pOrgScalarList)
          localScalarList.Add(item.getCopy());
      }

      // Auswahl Greek Letters ausfüllen
      textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
      textBoxName.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);
      textBoxValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.SMALL);
      textBoxValue.fillGreek(MCGreekSymbolLetter.MCGreekLetterType.CAPITAL);

      // Defaults for a new scalar. fillData overrides them when selectedName (which must not be
      // null) matches an entry.
      radioButtonConst.IsChecked = true;
      checkBoxSubstitute.IsChecked = false;

      // selektierte Variable suchen und Dialog zur Bearbeitung öffnen
      if (selectedName.Length > 0)
      { // Skalar-Name suchen
        MCScalar foundDef = localScalarList.Find(delegate (MCScalar x)
        { // Skalarliste durchsuchen
          // Exact, case-sensitive match on the name.
          return string.Compare(x.name, selectedName) == 0;
        });

        if (foundDef != null)
        { // gefunden
          fillData(foundDef);
        }
      }
      textBoxName.textBox.Focus();
    }

    /// <summary>
    /// zeigt eine Msg-Box mit der Exception msg an
    /// </summary>
    /// <param name="exc"></param>
    /// <param name="msgFirst"></param>
    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
      MCVarious.showStdExceptionMessage(exc, msgFirst, "");
    }

    /// <summary>
    /// fill data
    /// </summary>
    /// <param name="mcScalar"></param>
    private void fillData(MCScalar mcScalar)
    {
      textBoxName.Text = mcScalar.name;
      // The field is refilled with the stored value at high precision, not the formula it was
      // entered with.
      textBoxValue.Text = mcScalar.getStringValue(MCOptions.MCPrecision.HIGH);
      if (mcScalar.scalarType == MCScalar.MCScalarType.CONSTANT)
        radioButtonConst.IsChecked = true;
      else if (mcScalar.scalarType == MCScalar.MCScalarType.VARIABLE)
        radioButtonVar.IsChecked = true;
      checkBoxSubstitute.IsChecked = mcScalar.substituteFlag;
    }

    /// <summary>
    /// setzt alle Controls auf enable (true) oder disable (false)
    /// </summary>
    /// <param name="isEn"></param>
    private void dialogIsEnabled(bool isEn)
    {
      textBoxName.IsEnabled = isEn;
      textBoxValue.IsEnabled = isEn;
      groupBoxScalarType.IsEnabled = isEn;
      groupBoxSubstitute.IsEnabled = isEn;
      this.Cursor = (isEn ? orgCursor : Cursors.Wait);
      // The token is reset on both enabling and disabling. buttonOk_Click disables before
      // StartNew, so each worker task gets a fresh token.
      MCTask.resetCtsAndToken();
    }

    /// <summary>
    /// fragt ob eine Canceletion angeforder werden kann
    /// </summary>
    private bool questionForCancellation()
    {
      return MCTask.questionForCancellation(actionWorker_Task, string.Empty);
    }

    /// <summary>
    /// Übernehmen-Button-Click. kümmert sich um das Eintragen und Anzeigen der gewünschten Variablen auf der DataGrid
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        // True means a running worker blocks this click, so no second task is started.
        if (questionForCancellation())
          return;

        // Daten auslesen
        MCObjPassed objPassed = new MCObjPassed();
        objPassed.name = MCExpression.MCExpression.getPreparedNameString(textBoxName.Text);
        objPassed.fctStr = MCExpression.MCExpression.prepareForProcessing(textBoxValue.Text);
        objPassed.scalarType = (radioButtonVar.IsChecked == true ?
                                  MCScalar.MCScalarType.VARIABLE : MCScalar.MCScalarType.CONSTANT);
        objPassed.substituteFlag = checkBoxSubstitute.IsChecked == true;

        // call worker with task
        dialogIsEnabled(false);
        actionWorker_Task = Task.Factory.StartNew(
          () =>
          {
            actionWorker(objPassed);
          }, MCTask.cancellationToken);
      }
      catch (Exception exc)
      {
        // Re-enable the controls, since a failure while reading input or starting the task leaves
        // no worker to do it.
        dialogIsEnabled(true);
        showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
      }

      return;
    }

    // delegate für den Aufruf durch worker-Task
    private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

    private void showActionWorkerResult(MCObjPassed objPassed)
    {
      try
      {
        bool taskFinishOkay;

        // wait for worker task to stop
        taskFinishOkay = MCTask.waitForTask(actionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

        // nun können Eingaben in Dialog wieder zugelassen werden
        dialogIsEnabled(true);
        // If the worker did not finish within the wait, nothing is stored and the dialog stays
        // open.
        if (!taskFinishOkay)
          return;

        // judge after argument
        MCObjPassed.RCCode rc = objPassed.rc;
        if (rc == MCObjPassed.RCCode.EXCEPTION)
        { // Fehler in Threadbearbeitung
          MessageBox.Show("Exception aufgetreten!" +
                                "\r\n\nrc = [" + rc.ToString() + "]" +
                                "\r\n[" + objPassed.excStr + "]", "Fehler");
          return;
        }
        else if (rc != MCObjPassed.RCCode.NO_ERROR)
        { // Fehler
          MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!" +
                                "\r\n\nrc = [" + rc.ToString() + "]" +
                                "\r\n" + objPassed.excStr, "Fehler aufgetreten!");
          return;
        }

        MCScalar actMCScalar = objPassed.mcScalar;
        // The name is checked against the local scalar copies and the original matrix and function
        // lists. The result is then placed in the original scalar list, which is what the caller
        // sees.
        if (MCVarious.validationCheck(localScalarList, pOrgMatList, pOrgFctList, actMCScalar) == false)
          return;
        MCVarious.placeMCScalarInList(pOrgScalarList, pOrgMatList, pOrgFctList, actMCScalar);

        // Change to true as new data passed back
        dialogDataChanged = true;

        // Close is skipped while Window_Closing is running. WPF rejects a Close call made from
        // inside the Closing handler, and that handler sets DialogResult itself.
        if (!closeInProgress)
        {
          // Drop the local copies before closing; they are never written back.
          localScalarList.Clear();
          this.Close();
        }
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc, "");
      }
    }

    /// <summary>
    /// worker method for worker task
    /// </summary>
    /// <param name="obj_para"></param>
    private void actionWorker(object obj_para)
    {
      MCObjPassed objPassed = (MCObjPassed)obj_para;
      try
      {
        // Set first; the branches below overwrite it on failure, so UNDEF never reaches
        // showActionWorkerResult.
        objPassed.rc = MCObjPassed.RCCode.NO_ERROR;

        // Analyse Formelstring
        MCExpressionEval mcEval = new MCExpressionEval(localScalarList, null, null);
        // Only the local scalar copies are passed to the evaluator; the matrix and function lists
        // are given as null.
        MCSymTab symTabPar = mcEval.eval(objPassed.fctStr, 0);
        // Any non-scalar result, such as a matrix, is rejected with NO_SCALAR rather than
        // converted.
        if (symTabPar.id != MCSymTab.MCExprId.MCScalar)
        { // Ergebnis ist kein Skalar
          objPassed.excStr = "Das Berechnungsergebnis ist kein Skalar " +
                              "(id=[" + symTabPar.id.ToString() + "]) und konnte nicht zugewiesen werden!";
          objPassed.rc = MCObjPassed.RCCode.NO_SCALAR;
        }
        else
        { // Ergebnis ist ein Skalar
          // Copy the result before injecting name and flags, so the object held by the symbol
          // table is left unchanged.
          MCScalar actMCScalar = symTabPar.mcScalar.getCopy();

          // inject data
          actMCScalar.name = objPassed.name;
          // str_value keeps the prepared formula text, not the evaluated number.
          actMCScalar.str_value = objPassed.fctStr;
          actMCScalar.scalarType = objPassed.scalarType;
          actMCScalar.substituteFlag = objPassed.substituteFlag;

          // in obj übergeben
          objPassed.mcScalar = actMCScalar;
        }
      }
      catch (Exception exc)
      { // Exception abgefangen
        objPassed.excStr = exc.Message;
        // Cancellation through the token is reported as CANCELLED_BY_USER, any other exception as
        // EXCEPTION. In every case the result is then posted back to the UI thread through the
        // Dispatcher.
        objPassed.rc = (MCTask.isOperationCanceledException(exc)
                                ? MCObjPassed.RCCode.CANCELLED_BY_USER : MCObjPassed.RCCode.EXCEPTION);
      }
      // Work done
      this.Dispatcher.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
    }

    /// <summary>
    /// Cancel-Button-Click.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        localScalarList.Clear();
        this.Close();
        return;
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc, "");
      }
    }

    #region *** textBox-Changes ***
    /// <summary>
    /// textBoxName_KeyDown
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void textBoxName_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
        textBoxValue.textBox.Focus();
    }
    /// <summary>
    /// textBoxValue_KeyDown
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void textBoxValue_KeyDown(object sender, KeyEventArgs e)
    {
      // Enter without modifiers submits, just like the OK button.
      if (e.Key == Key.Enter && e.KeyboardDevice.Modifiers == ModifierKeys.None)
        buttonOk_Click(this, null);
    }
    /// <summary>
    /// Window_KeyDown
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.F1)
      {
        System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm",
                    System.Windows.Forms.HelpNavigator.KeywordIndex, "Skalare definieren");
        return;
      }
      else if (e.Key == Key.Escape)
      {
        // Escape goes through the same running-task query as the Cancel button.
        buttonCancel_Click(sender, null);
        return;
      }
    }
    #endregion
    #region events

    /// <summary>
    /// Window_Closing
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      try
      {
        closeInProgress = true;

        // DialogResult is true only if a scalar was stored in this session.
        if (questionForCancellation())
          e.Cancel = true;    // cancel Closing Window
        else
          this.DialogResult = dialogDataChanged;

        // closing done
        closeInProgress = false;
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc, "");
      }
    }
    #endregion
  }
}
