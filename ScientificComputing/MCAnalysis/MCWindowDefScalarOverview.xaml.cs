/*
 * A WPF dialog for editing the scalar list. It works on copies of the four lists it is given, so
 * that changes can be kept or thrown away. The grid shows a fixed set of built-in constants
 * followed by the user scalars that pass the type checkboxes. Edits go through a modal sub-dialog,
 * delete, or a file drop. A value update runs as a background task, and its result comes back to
 * the UI thread through the Dispatcher. Most handlers first call questionForCancellation and stop
 * when it returns true. OK writes the copies back into the caller's lists; Cancel discards them.
 */
using System; using System.Windows.Controls.Primitives;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MCAnalysis
{
  public partial class MCWindowDefScalarOverview : Window
  {
    /// <summary>
    /// The caller's lists, held by reference; they are only written in buttonOk_Click.
    /// </summary>
    private List<MCScalar> pOrgScalarList;
    private List<MCMat> pOrgMatList;
    private List<MCFct> pOrgFctList;
    private List<VAElement> pOrgVAList;

    /// <summary>
    /// Working copies filled in the constructor; every edit, drop and value update acts on these.
    /// </summary>
    private List<MCScalar> localScalarList;
    private List<MCMat> localMatList;
    private List<MCFct> localFctList;
    private List<VAElement> localVAList;

    /// <summary>
    /// One grid row: display name, numeric text, symbolic text shortened to maxSymbolicStrLength,
    /// and an origin type that ConvertMCScalarItemToColorOfDataGridRow uses for the row color.
    /// </summary>
    public class MCRowElement
    {
      public string name { get; set; }
      public string num { get; set; }
      public string str { get; set; }
      public MCType mcType { get; set; }

      public MCRowElement(string na, string nu, string s, MCType mct = MCType.UNDEF)
      {
        name = na;
        num = nu;
        str = s;
        mcType = mct;
      }

      public enum MCType
      {
        UNDEF, INTERNAL, USER_DEFINED
      }
    }

    /// <summary>
    /// Stays null until Window_Loaded runs, so an earlier updateWindowDataGrid call shows no
    /// built-in rows.
    /// </summary>
    private MCRowElement[] internalScalarRowElementsArray;
    /// <summary>
    /// The built-in rows are added first, so grid indices below this count are built-in;
    /// dataGridMCScalars_MouseDown uses it to refuse dragging them.
    /// </summary>
    private int nrOfInternalScalarsShown;

    private System.Windows.Input.Cursor orgCursor;
    private delegate void showUpdateActionWorkerResultDelegate (MCVarious.MCValueUpdateObjPassed objPassed);
    private Task valueUpdateActionWorker_Task;

    /// <summary>
    /// Static so that the row-number converter can reach the grid. It is set in the constructor and
    /// cleared in Window_Closing; the most recently constructed window owns it.
    /// </summary>
    public static DataGrid st_dataGridMCScalars;
    private const int maxSymbolicStrLength = 32;

    /// <summary>
    /// Each element is copied with getCopy, so edits never reach the caller's objects before OK. A
    /// null list argument leaves the matching local list empty.
    /// </summary>
    public MCWindowDefScalarOverview(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL)
    {
      pOrgScalarList = pOSL;
      pOrgMatList = pOML;
      pOrgFctList = pOFL;
      pOrgVAList = pOVAL;

      localScalarList = new List<MCScalar>();
      localMatList = new List<MCMat>();
      localFctList = new List<MCFct>();
      localVAList = new List<VAElement>();

      valueUpdateActionWorker_Task = null;
      orgCursor = this.Cursor;

      // Must run before st_dataGridMCScalars is assigned, because it creates dataGridMCScalars.
      InitializeComponent();

      System.Uri uri = new System.Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
      this.Icon = System.Windows.Media.Imaging.BitmapFrame.Create(uri);
      st_dataGridMCScalars = dataGridMCScalars;

      if (pOrgFctList != null)
      {
        foreach (MCFct pOFi in pOrgFctList)
          localFctList.Add(pOFi.getCopy());
      }

      if (pOrgMatList != null)
      {
        foreach (MCMat pOMi in pOrgMatList)
          localMatList.Add(pOMi.getCopy());
      }

      if (pOrgScalarList != null)
      {
        foreach (MCScalar pOSi in pOrgScalarList)
          localScalarList.Add(pOSi.getCopy());
      }

      if (pOrgVAList != null)
      {
        foreach (VAElement pOVAi in pOrgVAList)
          localVAList.Add(pOVAi.getCopy());
      }
    }

    private void showStdExceptionMessage (Exception exc, string msgFirst = "")
    {
      MCVarious.showStdExceptionMessage (exc, msgFirst);
    }

    private void Window_Loaded (object sender, RoutedEventArgs e)
    {
      try
      {
        const int internalPrecision = 24;
        // Gives format "G24" for the built-in numeric values.
        string toStrFmt = "G" + internalPrecision.ToString();

        internalScalarRowElementsArray = new MCRowElement[]
        {
          new MCRowElement("pi, π",  MCExpression.getValueString (System.Math.PI, toStrFmt), string.Empty,                        mct: MCRowElement.MCType.INTERNAL),
          new MCRowElement("e",      MCExpression.getValueString (System.Math.E, toStrFmt),  string.Empty,                        mct: MCRowElement.MCType.INTERNAL),
          new MCRowElement("i, j",   "i * i = -1",                                           string.Empty,                        mct: MCRowElement.MCType.INTERNAL),
          new MCRowElement("inf, " + MCExpression.mcInf_SysStr, double.PositiveInfinity.ToString(), string.Empty,                  mct: MCRowElement.MCType.INTERNAL),
          new MCRowElement("Ceu",    MCExpression.getValueString (0.5772156649015329, toStrFmt),   string.Empty,                   mct: MCRowElement.MCType.INTERNAL)
        };

        updateWindowDataGrid();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }
    
    private void updateWindowDataGrid()
    {
      // Checkbox events can fire while the window is still being built, before every named
      // checkbox is assigned; the rebuild is skipped until all exist.
      if ((null == checkBoxConst) || (null == checkBoxVar) || (null == checkBoxInter) || (null == checkBoxRawNr) 
          || (null == checkBoxDrafts))
      {
        return;
      }

      MCRowElement selectedRowElem = null;
      // Rows are recreated on every rebuild, so the selection is remembered by name and matched
      // again below.
      string mcScalarSel = (dataGridMCScalars.SelectedItem as MCRowElement)?.name ?? string.Empty;
      
      MCOptions.MCMainOptionElement mainOptions = MCOptions.getMainOptionElement();
      List<MCRowElement> rowElementsList = new List<MCRowElement>();

      nrOfInternalScalarsShown = 0;
      // The built-in constants are tied to the Const checkbox, the same one that filters CONSTANT
      // scalars.
      if ((true == checkBoxConst.IsChecked) && internalScalarRowElementsArray != null)
      {
        foreach(MCRowElement row in internalScalarRowElementsArray)
          rowElementsList.Add(row);

        nrOfInternalScalarsShown = internalScalarRowElementsArray.Length;
      }

      // A scalar is dropped only when its type matches one of the five checkboxes and that
      // checkbox is unchecked; any other type is always shown.
      foreach (MCScalar mcScal in localScalarList)
      {
        if ((MCScalar.MCScalarType.CONSTANT == mcScal.scalarType) && (false == checkBoxConst.IsChecked))
          continue;
        if ((MCScalar.MCScalarType.VARIABLE == mcScal.scalarType) && (false == checkBoxVar.IsChecked))
          continue;
        if ((MCScalar.MCScalarType.INTERMEDIATE == mcScal.scalarType) && (false == checkBoxInter.IsChecked))
          continue;
        if ((MCScalar.MCScalarType.RAW_NUMBER == mcScal.scalarType) && (false == checkBoxRawNr.IsChecked))
          continue;
        if ((MCScalar.MCScalarType.DRAFT == mcScal.scalarType) && (false == checkBoxDrafts.IsChecked))
          continue;

        string scalStrToShow = mcScal.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false);
        MCRowElement rowElem = new MCRowElement(mcScal.name, scalStrToShow, MCExpression.limitedOnEPSL(mcScal.str_value, maxSymbolicStrLength), MCRowElement.MCType.USER_DEFINED);

        rowElementsList.Add(rowElem);
        if (string.Compare(mcScalarSel, rowElem.name) == 0)
          selectedRowElem = rowElem;
      }

      // The list is replaced on each rebuild. If the previously selected scalar is now filtered
      // out, selectedRowElem is null and the selection is cleared.
      dataGridMCScalars.ItemsSource = rowElementsList;
      dataGridMCScalars.SelectedItem = selectedRowElem;
    }

    /// <summary>
    /// Double-click opens the same edit dialog as Add, with the clicked row preselected.
    /// </summary>
    private void dataGridMCScalars_MouseDoubleClick (object sender, MouseButtonEventArgs e)
    {
      buttonAdd_Click(sender, e);
    }

    private void checkBoxScalarType_Checked (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        updateWindowDataGrid();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void buttonAdd_Click (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        string mcScalarSel = (dataGridMCScalars.SelectedItem as MCRowElement)?.name ?? string.Empty;
        // The sub-dialog gets the local lists themselves, not copies, so its changes become part
        // of the working set. The grid is rebuilt after the modal dialog returns.
        MCWindowDefScalar mcDlg = new MCWindowDefScalar (localScalarList, localMatList, localFctList, mcScalarSel);

        mcDlg.ShowDialog();
        updateWindowDataGrid();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void buttonDelete_Click (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        deleteSelectedItem();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Removal goes through a temporary MCScalar carrying only the selected name, so it relies on
    /// MCScalar equality matching that scalar. For reselection, with 6 rows and index 5 deleted, 5
    /// rows remain and Min(5, 4) = 4 selects the new last row. An empty grid gives Min(idx, -1) =
    /// -1, which clears the selection.
    /// </summary>
    private void deleteSelectedItem()
    {
      if (dataGridMCScalars.SelectedIndex == -1)
        return;

      int selectedIdx = dataGridMCScalars.SelectedIndex;
      MCScalar mcScal = new MCScalar();
      mcScal.name = (dataGridMCScalars.SelectedItem as MCRowElement)?.name ?? string.Empty;

      localScalarList.Remove(mcScal);
      updateWindowDataGrid();
      dataGridMCScalars.SelectedIndex = Math.Min(selectedIdx, dataGridMCScalars.Items.Count - 1);
      dataGridMCScalars.CurrentItem = dataGridMCScalars.SelectedItem;
    }

    private void dataGridMCScalars_KeyDown (object sender, KeyEventArgs e)
    {
      try
      {
        if (e.Key == Key.Delete && false == e.IsRepeat)
        {
          if (questionForCancellation())
            return;

          deleteSelectedItem();
        }
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void dialogIsEnabled (bool isEn)
    {
      // The token is reset both when disabling and when enabling. buttonValueUpdate_Click disables
      // before it reads MCTask.cancellationToken, so the task gets the freshly reset token.
      this.Cursor = isEn ? orgCursor : Cursors.Wait;
      MCTask.resetCtsAndToken();
    }

    private bool questionForCancellation()
    {
      string mess = "Angewählter Vorgang nicht möglich! Werte-Update der Skalare und Matrizen dauert noch an!"
                    + "\r\n\r\n"
                    + "Soll das Update abgebrochen werden?";

      // The German message asks whether the running scalar and matrix update should be cancelled;
      // callers abort their action whenever this returns true.
      return MCTask.questionForCancellation(valueUpdateActionWorker_Task, mess);
    }
    
    private void buttonValueUpdate_Click (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        // The worker gets the same local list objects, not copies. That is why the other handlers
        // check questionForCancellation before touching them while the task runs.
        MCVarious.MCValueUpdateObjPassed mcObjPassed = new MCVarious.MCValueUpdateObjPassed();
        mcObjPassed.mcScalarList = localScalarList;
        mcObjPassed.mcMatList = localMatList;
        mcObjPassed.mcFctList = localFctList;
        mcObjPassed.mcVAElementList = localVAList;

        dialogIsEnabled (false);
        // Returns at once; the result is shown later by valueUpdateActionWorker through the
        // Dispatcher.
        valueUpdateActionWorker_Task = Task.Factory.StartNew(() => valueUpdateActionWorker(mcObjPassed), MCTask.cancellationToken);
      }
      catch (Exception exc)
      {
        // Restores the normal cursor, since the task may never have started.
        dialogIsEnabled(true);
        showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
        return;
      }
    }

    /// <summary>
    /// Runs on the UI thread. It maps rc to a message: EXCEPTION shows the error text, 0 shows
    /// excStr as information, CANCELLED_BY_USER shows the code only, and any other code shows a
    /// warning. The grid is then rebuilt so updated values appear.
    /// </summary>
    private void showValueUpdateActionWorkerResult (MCVarious.MCValueUpdateObjPassed mcObjPassed)
    {
      try
      {
        dialogIsEnabled (true);
        MCVarious.MCValueUpdateObjPassed.RCCode rc = mcObjPassed.rc;

        if (MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION == rc)
        {
          MessageBox.Show("Exception im Werte-Update aufgetreten!"
                          + "\r\nrc=[" + rc.ToString() + "]"
                          + "\r\n" + mcObjPassed.excStr,
                          "Fehler");
        }
        else if (0 == (int)rc)
        {
          MessageBox.Show(mcObjPassed.excStr, "Nachricht:", MessageBoxButton.OK, MessageBoxImage.Information);
        }
        else if (MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER == rc)
        {
          MessageBox.Show("Fehler im Werte-Update aufgetreten!\r\n\n"
                          + "rc=[" + rc.ToString() + "]" + "\r\n",
                          "Fehler", MessageBoxButton.OKCancel);
        }
        else
        {
          MessageBox.Show("Fehler im Werte-Update aufgetreten!"
                          + "\r\nrc=[" + rc.ToString() + "]"
                          + "\r\n" + mcObjPassed.excStr,
                          "Fehler", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
        }

        updateWindowDataGrid();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Runs on a pool thread. Any exception is turned into excStr plus rc, with a cancellation
    /// exception mapped to CANCELLED_BY_USER. Dispatcher.Invoke blocks this thread until the result
    /// handler, including its message box, has finished.
    /// </summary>
    private void valueUpdateActionWorker (object obj_para)
    {
      MCVarious.MCValueUpdateObjPassed mcObjPassed = (MCVarious.MCValueUpdateObjPassed)obj_para;

      try
      {
        MCVarious.valueUpdate (mcObjPassed);
      }
      catch(Exception exc)
      {
        mcObjPassed.excStr = "Unerwartete Exception:\r\n\n" + exc.Message;
        mcObjPassed.rc = MCTask.isOperationCanceledException (exc) ? 
                         MCVarious.MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER : MCVarious.MCValueUpdateObjPassed.RCCode.EXCEPTION;
      }

      this.Dispatcher.Invoke (new showUpdateActionWorkerResultDelegate (showValueUpdateActionWorkerResult), new object[] { mcObjPassed });
    }

    /// <summary>
    /// Starts dragging one user scalar from its row header; the sender is expected to be a
    /// DataGridRowHeader.
    /// </summary>
    private void dataGridMCScalars_MouseDown (object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (e.ChangedButton != MouseButton.Left)
          return;
        if (e.LeftButton != MouseButtonState.Pressed)
          return;

        if (questionForCancellation())
          return;

        int idx = dataGridMCScalars.Items.IndexOf((sender as DataGridRowHeader).DataContext as MCRowElement);
        
        // With the constants shown (5 built-in rows), indices 0 to 4 are refused. A row not found
        // gives IndexOf = -1, which is below the count even when it is 0.
        if (idx < nrOfInternalScalarsShown || idx >= dataGridMCScalars.Items.Count)
        {
          //interne Skalare oder Titelzeile werden nicht bearbeitet!
          return;
        }

        dataGridMCScalars.SelectedItem = (sender as DataGridRowHeader).DataContext as MCRowElement;
        string scalarName = ((sender as DataGridRowHeader).DataContext as MCRowElement).name;

        // The live object from the local list is put into the drag model, not a copy.
        MCScalar mcOLD = localScalarList.Find (x => string.Compare (x.name, scalarName) == 0);
        if (null == mcOLD)
          return;

        MCAnaModel mcObjPassed = new MCAnaModel();
        mcObjPassed.mcScalarList.Add(mcOLD);
        MainWindow.dragMCAnaModel ((sender as DataGridRowHeader), mcObjPassed);

        e.Handled = true;
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void dataGridMCScalars_DragOver (object sender, DragEventArgs e)
    {
      try
      {
        // Defaults to no drop; MainWindow.dragOver sets the allowed effect when no update is
        // running.
        e.Effects = DragDropEffects.None;
        if (questionForCancellation())
        {
          e.Handled = true;
          return;
        }

        MainWindow.dragOver (this, e);
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void dataGridMCScalars_Drop (object sender, DragEventArgs e)
    {
      try
      {
        // Only file drops are handled, and only the first file is loaded.
        string[] filenames = (string[])(e.Data.GetData(DataFormats.FileDrop, true));
        MCAnaModel dragObjPassed = null;
        if (null == filenames || 0 == filenames.Length || false == MainWindow.dragAndDrop_FileLoad(filenames[0], out dragObjPassed))
          return;

        int nrReceivedAndAdded = 0;
        // A loaded model without constants is rejected with a notice.
        if (false == dragObjPassed.hasConstants())
        {
          MessageBox.Show ("Hierher können nur Skalare gezogen werden!", "Hinweis", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
          return;
        }

        foreach (MCScalar mcs in dragObjPassed.mcScalarList)
        {
          // Each dropped scalar is checked against all local lists before placement; failing ones
          // are skipped, and the grid is rebuilt only if at least one was added.
          if (MCVarious.validationCheck (localScalarList, localMatList, localFctList, mcs))
          {
            MCVarious.placeMCScalarInList (localScalarList, localMatList, localFctList, mcs);
            nrReceivedAndAdded++;
          }
        }

        if (0 < nrReceivedAndAdded)
          updateWindowDataGrid();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void buttonCancel_Click (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        // Only the copies are cleared; the caller's lists stay as they were and DialogResult is
        // not set.
        localScalarList.Clear();
        localMatList.Clear();
        localFctList.Clear();
        localVAList.Clear();

        this.Close();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void buttonOk_Click (object sender, RoutedEventArgs e)
    {
      try
      {
        if (questionForCancellation())
          return;

        // The caller's list objects are refilled rather than replaced, so references held
        // elsewhere see the new contents.
        pOrgScalarList.Clear();
        foreach (MCScalar mcS in localScalarList)
          pOrgScalarList.Add(mcS);
        pOrgMatList.Clear();
        foreach (MCMat mcM in localMatList)
          pOrgMatList.Add(mcM);
        pOrgFctList.Clear();
        foreach (MCFct mcF in localFctList)
          pOrgFctList.Add(mcF);
        pOrgVAList.Clear();
        foreach (VAElement mcVa in localVAList)
          pOrgVAList.Add(mcVa);

        // The elements now live in the caller's lists; clearing empties only the local containers.
        localScalarList.Clear();
        localMatList.Clear();
        localFctList.Clear();
        localVAList.Clear();

        this.DialogResult = true;
        this.Close();
      }
      catch (Exception exc)
      {
        showStdExceptionMessage(exc);
      }
    }

    private void Window_KeyDown (object sender, KeyEventArgs e)
    {
      if (Key.F1 == e.Key)
      {
        System.Windows.Forms.Help.ShowHelp (null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Skalare definieren");
      }
      else if (Key.Escape == e.Key)
      {
        // Escape takes the Cancel path, including its running-update check.
        buttonCancel_Click (sender, null);
      }
    }

    private void Window_Closing (object sender, System.ComponentModel.CancelEventArgs e)
    {
      // Releases the static grid so the converters stop using a closed window's grid.
      st_dataGridMCScalars = null;
    }
  }

  /// <summary>
  /// Gives a 1-based row label, for example "1.  " for the first item. An item not found gives "0.
  /// ". A null grid, or any other exception, gives "xx.  ".
  /// </summary>
  public class ConvertMCScalarItemToIndexOfDataGridRow : System.Windows.Data.IValueConverter
  {
    public object Convert (object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      try
      {
        int idx = MCWindowDefScalarOverview.st_dataGridMCScalars.Items.IndexOf(value) + 1;
        return idx.ToString() + ".  ";
      }
      catch
      {
        return "xx.  ";
      }
    }

    /// <summary>
    /// The binding is one-way; conversion back is not supported.
    /// </summary>
    public object ConvertBack (object value, System.Type targetType,
        object parameter, System.Globalization.CultureInfo culture)
    {
      throw new System.NotSupportedException();
    }
  }

  /// <summary>
  /// Built-in rows are LightSteelBlue and user rows are White. A value that is not an MCRowElement
  /// throws inside the try and gets LightGray.
  /// </summary>
  public class ConvertMCScalarItemToColorOfDataGridRow : System.Windows.Data.IValueConverter
  {
    public object Convert (object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      try
      {
        return (value as MCWindowDefScalarOverview.MCRowElement).mcType == MCWindowDefScalarOverview.MCRowElement.MCType.INTERNAL ? Brushes.LightSteelBlue : Brushes.White;
      }
      catch
      {
        return Brushes.LightGray;
      }
    }

    /// <summary>
    /// One-way binding only, as with the index converter.
    /// </summary>
    public object ConvertBack (object value, Type targetType, 
        object parameter, System.Globalization.CultureInfo culture)
    {
      throw new System.NotSupportedException();
    }
  }
}
