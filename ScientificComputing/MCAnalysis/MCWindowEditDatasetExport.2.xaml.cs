/*
 * Edits datasets in a dialog that works on copies of the model's scalar, matrix, function and
 * dataset lists, and writes them back only on Apply (as fresh copies) or OK (as the local objects
 * themselves). A dataset has five columns: column 1 names a scalar swept from x_min to x_max in a
 * given number of steps, linearly or logarithmically, and columns 2 to 5 name a function or scalar
 * evaluated at each point. Set stores the fields into the local dataset of the selected name;
 * Action computes that stored dataset in actionWorker on a background task, which sends progress
 * and its end reason back to the UI thread through the Dispatcher. While a run is active,
 * questionForCancellation makes the handlers return without changing anything. Results can be
 * viewed, saved as tab-separated text or dragged out, and a single dataset can be dropped in from
 * a file.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis
{
  /// <summary>
  /// Interaktionslogik für MCWindowEditDatasetExport.xaml
  /// </summary>
  public partial class MCWindowEditDatasetExport : Window
  {
    /// <summary>
    /// References to the model's own lists; only Apply and OK touch them again, replacing their
    /// contents.
    /// </summary>
    private List<MCScalar> pOrgScalarList;
    private List<MCMat> pOrgMatList;
    private List<MCFct> pOrgFctList;
    /// <summary>
    /// Working lists edited by this dialog and by the definition windows it opens; the model sees
    /// changes only after Apply or OK.
    /// </summary>
    private List<MCScalar> localScalarList;
    private List<MCMat> localMatList;
    private List<MCFct> localFctList;
    private List<MCDataset> pOrgDatasetList;
    private List<MCDataset> localDatasetList;
    /// <summary>
    /// Set by Apply and by a successful drop; Cancel and window closing pass it on as the
    /// DialogResult.
    /// </summary>
    private bool dialogDataChanged;
    private SaveFileDialog saveFileDialog1;
    /// <summary>
    /// Cursor saved at construction and restored when the dialog is enabled again after a run.
    /// </summary>
    private Cursor orgCursor;

    /// <summary>
    /// Column 0 is the swept abscissa, columns 1 to 4 are the evaluated ones.
    /// </summary>
    private const int Const_nrOfColumns = 5;
    private const int Const_minSteps = 1;
    /// <summary>
    /// Upper bound for steps in both validations; a run computes steps + 1 points.
    /// </summary>
    private const int Const_maxSteps = 1000;
    /// <summary>
    /// Shown when a run starts; during the run the progress value never drops below
    /// Const_ProgressBarMinValue, so step 0 already shows as started.
    /// </summary>
    private const double Const_ProgressBarStandbyValue = 1.0;
    private const double Const_ProgressBarMinValue = 1.0;
    /// <summary>
    /// Null until the first run; questionForCancellation looks at this task before a handler
    /// changes anything.
    /// </summary>
    private Task actionWorker_Task = null;

    public MCWindowEditDatasetExport(MCAnaModel mcAna)
    {
      InitializeComponent();
      var iconUri = new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute);
      Icon = BitmapFrame.Create(iconUri);

      this.orgCursor = this.Cursor;
      this.pOrgMatList = mcAna.mcMatList;
      this.pOrgScalarList = mcAna.mcScalarList;
      this.pOrgFctList = mcAna.mcFctList;
      this.pOrgDatasetList = mcAna.mcDatasetList;
      this.dialogDataChanged = false;

      this.localScalarList = new List<MCScalar>();
      this.localMatList = new List<MCMat>();
      this.localFctList = new List<MCFct>();

      this.saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();
      this.saveFileDialog1.DefaultExt = "txt";
      this.saveFileDialog1.AddExtension = true;
      this.saveFileDialog1.OverwritePrompt = true;
      this.saveFileDialog1.ValidateNames = true;
      this.saveFileDialog1.Filter = "Textdateien (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
      this.saveFileDialog1.Title = "Datenreihe speichern";

      // Defaults for a new sweep, -3.142 to 3.142 in 50 steps; fillData replaces them once a
      // dataset is selected.
      this.textBoxCol0From.Text = MCExpression.getValueString(-3.142, null);
      this.textBoxCol0To.Text = MCExpression.getValueString(3.142, null);
      this.textBoxCol0Steps.Text = 50.ToString();

      this.buttonDragAndDrop.Content = "Drag&Drop Pad";
      
      this.localDatasetList = new List<MCDataset>();
      // The local lists hold getCopy objects, so edits here don't reach the model before Apply or
      // OK; a null model list leaves its local list empty.
      if (this.pOrgDatasetList != null) foreach (MCDataset _mcDataset in this.pOrgDatasetList) this.localDatasetList.Add(_mcDataset.getCopy());
      if (this.pOrgScalarList != null) foreach (MCScalar _mcScalar in this.pOrgScalarList) this.localScalarList.Add(_mcScalar.getCopy());
      if (this.pOrgMatList != null) foreach (MCMat _mcMat in this.pOrgMatList) this.localMatList.Add(_mcMat.getCopy());
      if (this.pOrgFctList != null) foreach (MCFct _mcFct in this.pOrgFctList) this.localFctList.Add(_mcFct.getCopy());

      this.updateProgressBarValue(0.0);
    }


    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
      MCVarious.showStdExceptionMessage(exc, msgFirst);
    }

    /* #region ************* EVENTS and their action ********************************************************** */
    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
      // Selecting index 0 fires comboBoxDatasetName_SelectionChanged, which loads the first
      // dataset into the fields.
      try
      {
        this.updateComboBoxen();
        this.comboBoxDatasetName.SelectedIndex = 0;
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Rebuilds all selection boxes from the local lists; the five column boxes keep their choice,
    /// because the selected names are saved first and selected again after refilling.
    /// </summary>
    private void updateComboBoxen()
    {
      string s = this.comboBoxCol0Scalar.SelectedItem?.ToString() ?? string.Empty;
      string col1 = this.comboBoxCol1ScalarFct.SelectedItem?.ToString() ?? string.Empty;
      string col2 = this.comboBoxCol2ScalarFct.SelectedItem?.ToString() ?? string.Empty;
      string col3 = this.comboBoxCol3ScalarFct.SelectedItem?.ToString() ?? string.Empty;
      string col4 = this.comboBoxCol4ScalarFct.SelectedItem?.ToString() ?? string.Empty;

      this.comboBoxCol0Scalar.Items.Clear();
      this.comboBoxCol1ScalarFct.Items.Clear();
      this.comboBoxCol2ScalarFct.Items.Clear();
      this.comboBoxCol3ScalarFct.Items.Clear();
      this.comboBoxCol4ScalarFct.Items.Clear();

      foreach (MCScalar _mcScalar in this.localScalarList)
      {
        this.comboBoxCol0Scalar.Items.Add(_mcScalar.name);
      }

      // Boxes for columns 2 to 5 list the non-abstract functions first, then every scalar; the
      // column 1 box offers only scalars, because that column is swept.
      foreach (MCFct _mcFct in this.localFctList)
      {
        if (_mcFct.mcFctAbstract != MCFct.MCFctAbstract.IS_ABSTRACT)
        {
          this.comboBoxCol1ScalarFct.Items.Add(_mcFct.name);
          this.comboBoxCol2ScalarFct.Items.Add(_mcFct.name);
          this.comboBoxCol3ScalarFct.Items.Add(_mcFct.name);
          this.comboBoxCol4ScalarFct.Items.Add(_mcFct.name);
        }
      }
      foreach (MCScalar _mcScalar in this.localScalarList)
      {
        this.comboBoxCol1ScalarFct.Items.Add(_mcScalar.name);
        this.comboBoxCol2ScalarFct.Items.Add(_mcScalar.name);
        this.comboBoxCol3ScalarFct.Items.Add(_mcScalar.name);
        this.comboBoxCol4ScalarFct.Items.Add(_mcScalar.name);
      }
      // The dataset box is refilled without restoring its selection; callers select an entry
      // afterwards where needed.
      this.comboBoxDatasetName.Items.Clear();
      foreach (MCDataset _mcDataset in this.localDatasetList)
      {
        this.comboBoxDatasetName.Items.Add(_mcDataset.name);
      }

      this.comboBoxCol0Scalar.SelectedItem = s;
      this.comboBoxCol1ScalarFct.SelectedItem = col1;
      this.comboBoxCol2ScalarFct.SelectedItem = col2;
      this.comboBoxCol3ScalarFct.SelectedItem = col3;
      this.comboBoxCol4ScalarFct.SelectedItem = col4;
    }

    /// <summary>
    /// A double click opens the definition window for the element named in the box, or for a new
    /// one when the box is empty.
    /// </summary>
    private void comboBoxes_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        string s = ((ComboBox)sender).SelectedItem?.ToString() ?? string.Empty;
        Window win = null;
        // An empty column 1 box defines a new scalar, an empty box of columns 2 to 5 a new
        // function; a name found as a scalar is tested first, and a name in neither list opens
        // nothing.
        if (s.Length == 0 && sender == this.comboBoxCol0Scalar
          || this.localScalarList.Find(x => string.Compare(x.name, s) == 0) != null)
        {
          win = new MCWindowDefScalar(this.localScalarList, this.localMatList, this.localFctList, s);
        }
        else if (s.Length == 0 && sender != this.comboBoxCol0Scalar
          || this.localFctList.Find(x => string.Compare(x.name, s) == 0) != null)
        {
          win = new MCWindowDefFct(this.localScalarList, this.localMatList, this.localFctList, s);
        }

        if (win != null)
        {
          bool? bo = win.ShowDialog();
          if (bo == true)
          {
            // The definition windows work on the same local lists, so only a confirmed window
            // needs the boxes refreshed to show new or changed names.
            this.updateComboBoxen();
          }
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Called directly on the UI thread and, during a run, through the Dispatcher from
    /// actionWorker, since a WPF control may only be changed on its own thread.
    /// </summary>
    public void updateProgressBarValue(double z)
    {
      this.progressBarCalculation.Value = z;
    }

    /// <summary>
    /// Copies a dataset's settings into the controls; a dataset without a column array leaves the
    /// fields unchanged, otherwise five columns are expected.
    /// </summary>
    private void fillData(MCDataset mcDataset)
    {
      if (mcDataset.column == null) return;

      string doublePDF = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);
      this.comboBoxCol0Scalar.SelectedItem = mcDataset.column[0].fctOrScalarName;
      this.textBoxCol0From.Text = MCExpression.getValueString(mcDataset.x_min, null);
      this.textBoxCol0To.Text = MCExpression.getValueString(mcDataset.x_max, null);
      this.textBoxCol0Steps.Text = mcDataset.steps.ToString();

      if (mcDataset.scaleType == MCDataset.MCDatasetScaleType.LINEAR)
      {
        this.radioButtonLinear.IsChecked = true;
      }
      else
      {
        this.radioButtonLog.IsChecked = true;
      }

      this.comboBoxCol1ScalarFct.SelectedItem = mcDataset.column[1].fctOrScalarName;
      this.comboBoxCol2ScalarFct.SelectedItem = mcDataset.column[2].fctOrScalarName;
      this.comboBoxCol3ScalarFct.SelectedItem = mcDataset.column[3].fctOrScalarName;
      this.comboBoxCol4ScalarFct.SelectedItem = mcDataset.column[4].fctOrScalarName;

      this.checkBoxCol1Active.IsChecked = mcDataset.column[1].active;
      this.checkBoxCol2Active.IsChecked = mcDataset.column[2].active;
      this.checkBoxCol3Active.IsChecked = mcDataset.column[3].active;
      this.checkBoxCol4Active.IsChecked = mcDataset.column[4].active;

      if (mcDataset.column[1].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
      {
        this.radioButtonCol1Im.IsChecked = true;
      }
      else
      {
        this.radioButtonCol1Re.IsChecked = true;
      }
      if (mcDataset.column[2].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
      {
        this.radioButtonCol2Im.IsChecked = true;
      }
      else
      {
        this.radioButtonCol2Re.IsChecked = true;
      }
      if (mcDataset.column[3].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
      {
        this.radioButtonCol3Im.IsChecked = true;
      }
      else
      {
        this.radioButtonCol3Re.IsChecked = true;
      }
      if (mcDataset.column[4].reOrImType == MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
      {
        this.radioButtonCol4Im.IsChecked = true;
      }
      else
      {
        this.radioButtonCol4Re.IsChecked = true;
      }

      this.updateProgressBarValue(1.0);
    }

    /// <summary>
    /// Builds a new dataset from the controls; returns false if from, to or steps can't be parsed,
    /// but still fills in everything else. Steps are read as a double and truncated, e.g. "50.9"
    /// gives 50.
    /// </summary>
    private bool getDataItem(out MCDataset cp)
    {
      double tmp = 0.0;
      bool inRc = true;

      cp = new MCDataset();
      // The name is the selected dataset's, so Set overwrites that dataset; empty when nothing is
      // selected.
      cp.name = this.comboBoxDatasetName.SelectedItem == null ? string.Empty : this.comboBoxDatasetName.SelectedItem.ToString();

      if (!MCExpression.getDoubleFromString(this.textBoxCol0From.Text, out cp.x_min)) inRc = false;
      if (!MCExpression.getDoubleFromString(this.textBoxCol0To.Text, out cp.x_max)) inRc = false;
      if (!MCExpression.getDoubleFromString(this.textBoxCol0Steps.Text, out tmp)) inRc = false;
      cp.steps = (int)tmp;

      // Anything other than a checked Linear button counts as logarithmic.
      cp.scaleType = this.radioButtonLinear.IsChecked == true ? MCDataset.MCDatasetScaleType.LINEAR : MCDataset.MCDatasetScaleType.LOG;

      cp.column[0].active = true; //wird nicht von der UI bedient
      cp.column[0].fctOrScalarName = this.comboBoxCol0Scalar.SelectedItem != null ? this.comboBoxCol0Scalar.SelectedItem.ToString() : string.Empty;
      cp.column[0].reOrImType = MCDatasetColumn.MCDataColReOrImType.REAL; //wird nicht von der UI bedient

      cp.column[1].active = this.checkBoxCol1Active.IsChecked == true;
      cp.column[1].fctOrScalarName = this.comboBoxCol1ScalarFct.SelectedItem != null ? this.comboBoxCol1ScalarFct.SelectedItem.ToString() : string.Empty;
      // An unchecked Re button means imaginary, so every column gets one of the two types here.
      cp.column[1].reOrImType = this.radioButtonCol1Re.IsChecked == true ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

      cp.column[2].active = this.checkBoxCol2Active.IsChecked == true;
      cp.column[2].fctOrScalarName = this.comboBoxCol2ScalarFct.SelectedItem != null ? this.comboBoxCol2ScalarFct.SelectedItem.ToString() : string.Empty;
      cp.column[2].reOrImType = this.radioButtonCol2Re.IsChecked == true ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

      cp.column[3].active = this.checkBoxCol3Active.IsChecked == true;
      cp.column[3].fctOrScalarName = this.comboBoxCol3ScalarFct.SelectedItem != null ? this.comboBoxCol3ScalarFct.SelectedItem.ToString() : string.Empty;
      cp.column[3].reOrImType = this.radioButtonCol3Re.IsChecked == true ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

      cp.column[4].active = this.checkBoxCol4Active.IsChecked == true;
      cp.column[4].fctOrScalarName = this.comboBoxCol4ScalarFct.SelectedItem != null ? this.comboBoxCol4ScalarFct.SelectedItem.ToString() : string.Empty;
      cp.column[4].reOrImType = this.radioButtonCol4Re.IsChecked == true ? MCDatasetColumn.MCDataColReOrImType.REAL : MCDatasetColumn.MCDataColReOrImType.IMAGINARY;

      return inRc;
    }

    /// <summary>
    /// Collects every problem in rc_str instead of stopping at the first; true only if
    /// MCDataset.isValidName accepts the name and no text was added. Column 1's name is not checked
    /// here; actionWorker refuses it there if it isn't a scalar.
    /// </summary>
    private bool validationCheck(MCDataset mcDataset, out string rc_str)
    {
      rc_str = string.Empty;
      bool b = true;

      //1. Der Name der Datenreihe muss eindeutig sein
      b = MCDataset.isValidName(mcDataset.name, ref rc_str); ;
      //2. Der Laufbereich
      if (mcDataset.x_min >= mcDataset.x_max) rc_str += "- In den Laufgrenzen der Spalte 1 ist die untere Grenze gößer oder gleich der oberen Grenze!\r\n";
      if (mcDataset.steps < 1) rc_str += "- Die Anzahl der Schritte ist zu klein! - das Minimum ist [" + 1 + "].\r\n";
      if (mcDataset.steps > MCWindowEditDatasetExport.Const_maxSteps) rc_str += "- Die Anzahl der Schritte ist zu groß !- das Maximum ist [" + MCWindowEditDatasetExport.Const_maxSteps + "].\r\n";
      if (mcDataset.scaleType != MCDataset.MCDatasetScaleType.LINEAR && mcDataset.scaleType != MCDataset.MCDatasetScaleType.LOG) rc_str += "- Die Skala ist weder linear noch logarithmisch ausgewählt!\r\n";
      // A logarithmic sweep needs both bounds above 0, because actionWorker takes Log10 of them.
      if (mcDataset.scaleType == MCDataset.MCDatasetScaleType.LOG && (mcDataset.x_min <= 0.0 || mcDataset.x_max <= 0.0)) rc_str += "- Bei logarithmischer Skala müssen beide Laufgrenzen der Spalte 1 größer als 0 sein!\r\n";

      // Die 4 Spalten
      for (int i = 1; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++)
      {
        if (mcDataset.column[i].active)
        {
          MCFct _fct = this.localFctList.Find(x => string.Compare(x.name, mcDataset.column[i].fctOrScalarName) == 0);
          MCScalar _scalar = this.localScalarList.Find(x => string.Compare(x.name, mcDataset.column[i].fctOrScalarName) == 0);
          // A name must match exactly one list; missing from both, or present as both function and
          // scalar, is refused, because actionWorker would take the function.
          if ((_fct == null && _scalar == null) || (_fct != null && _scalar != null))
            rc_str += "- In Spalte [" + (i + 1) + "] lässt sich für [" + mcDataset.column[i].fctOrScalarName + "] nicht eindeutig eine Funktion oder ein Skalar ermitteln!\r\n";
          if (mcDataset.column[i].reOrImType != MCDatasetColumn.MCDataColReOrImType.REAL && mcDataset.column[i].reOrImType != MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
            rc_str += "- In Spalte [" + (i + 1) + "] ist nicht eindeutig zwischen realem oder imaginären Wert unterschieden!\r\n";
        }
      }
      b = b && rc_str.Length == 0;

      return b;
    }

    /// <summary>
    /// Also called directly with null arguments after a drop; it reads neither argument.
    /// </summary>
    private void comboBoxDatasetName_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      try
      {
        MCDataset _mcDataset = null;
        if (this.comboBoxDatasetName.SelectedItem != null)
        {
          string _nameString = this.comboBoxDatasetName.SelectedItem.ToString();
          _mcDataset = this.localDatasetList.Find(x => string.Compare(x.name, _nameString) == 0);
          if (_mcDataset != null) this.fillData(_mcDataset);
        }
        // The view button appears only when column 1 already holds computed values from an earlier
        // run.
        if (_mcDataset?.column?[0]?.d_value != null)
          this.buttonViewResult.Visibility = Visibility.Visible;
        else
          this.buttonViewResult.Visibility = Visibility.Hidden;
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// MCWindowEditDatasetName appends the new dataset to localDatasetList itself; a changed count
    /// is the only sign that it did.
    /// </summary>
    private void buttonNew_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        // Öffne Fenster zur Eingabe des Namens und hängt ihn in der localDatasetList an
        int orgElements = this.localDatasetList.Count;
        MCWindowEditDatasetName _mcWindowEditDatasetName = new MCWindowEditDatasetName(this.localDatasetList);
        _mcWindowEditDatasetName.ShowDialog();

        // wenn sich die Anzahl der Elemente in der Liste geändert hat, ändert sich die Combobox,
        // wir erzeugen ein Element und füllen die Felder mit default-Werten
        if (this.localDatasetList.Count != orgElements)
        {
          // The fields are read before the box is rebuilt, because selecting the new last entry
          // fires SelectionChanged and loads the new dataset; fillData then puts the read values
          // back, so the new entry shows the previous settings until Set stores them.
          this.getDataItem(out MCDataset _mcDataset);

          this.comboBoxDatasetName.Items.Clear();
          foreach (MCDataset _mcData in this.localDatasetList)
          {
            this.comboBoxDatasetName.Items.Add(_mcData.name);
          }

          // The new dataset is taken to be the last entry of the list.
          this.comboBoxDatasetName.SelectedIndex = this.comboBoxDatasetName.Items.Count - 1;
          this.fillData(_mcDataset);
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    private void buttonDelete_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        int idx = this.comboBoxDatasetName.SelectedIndex;
        // Removal uses List.Remove with a dataset built from the shown name, so which entry goes
        // depends on how MCDataset compares for equality.
        MCDataset _mcDataset = new MCDataset(this.comboBoxDatasetName.Text);
        this.localDatasetList.Remove(_mcDataset);

        this.comboBoxDatasetName.Items.Clear();
        foreach (MCDataset _mcScalar in this.localDatasetList)
        {
          this.comboBoxDatasetName.Items.Add(_mcScalar.name);
        }

        // Keeps the same position if it still exists, otherwise the new last entry: deleting index
        // 2 of 3 leaves 2 items and selects index 1; with no items left this gives -1, no
        // selection.
        this.comboBoxDatasetName.SelectedIndex = idx < this.comboBoxDatasetName.Items.Count ? idx : this.comboBoxDatasetName.Items.Count - 1;
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }

    }

    /// <summary>
    /// Stores the fields under the selected name: an existing dataset of that name receives the
    /// values through copyTo, otherwise the new dataset is appended.
    /// </summary>
    private void buttonSet_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        bool inRc;
        string s = string.Empty;

        inRc = this.getDataItem(out MCDataset _mcDataset);
        // validationCheck runs only after parsing succeeded, so a parse error is reported alone
        // and s stays empty.
        if (inRc && this.validationCheck(_mcDataset, out s))
        {
          MCDataset _mcDataset2 = this.localDatasetList.Find(x => string.Compare(x.name, _mcDataset.name) == 0);
          if (_mcDataset2 != null)
          {
            _mcDataset.copyTo(_mcDataset2);
          }
          else
          {
            this.localDatasetList.Add(_mcDataset);
          }

          // The result button stays hidden until the next run ends.
          this.buttonViewResult.Visibility = Visibility.Hidden;
          this.updateProgressBarValue(1.0);
        }
        else if (!inRc)
        {
          MessageBox.Show("Die TextBoxen der Spalte 1 konnte nicht gelesen werden! - also die Werte von \"von\", \"bis\" und/oder der \"Schritte\".", "Fehler!");
        }
        else if (s.Length > 0)
        {
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + s, "Fehler");
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
      }
    }

    /// <summary>
    /// Locks the selection boxes and shows the wait cursor while a run is active; the buttons stay
    /// enabled and rely on questionForCancellation instead.
    /// </summary>
    private void dialogIsEnabled(bool isEn)
    {
      this.comboBoxDatasetName.IsEnabled = isEn;
      this.comboBoxCol0Scalar.IsEnabled = isEn;
      this.comboBoxCol1ScalarFct.IsEnabled = isEn;
      this.comboBoxCol2ScalarFct.IsEnabled = isEn;
      this.comboBoxCol3ScalarFct.IsEnabled = isEn;
      this.comboBoxCol4ScalarFct.IsEnabled = isEn;

      this.Cursor = isEn == false ? Cursors.Wait : this.orgCursor;

      // Called on both disabling and enabling, so MCTask.resetCtsAndToken runs just before the
      // task is started with MCTask.cancellationToken.
      MCTask.resetCtsAndToken();
    }

    /// <summary>
    /// Handlers treat true as "do nothing now"; MCTask decides from the task of the current run.
    /// </summary>
    private bool questionForCancellation()
    {
      return MCTask.questionForCancellation(this.actionWorker_Task);
    }

    /// <summary>
    /// Only the selected name is passed to the worker, which looks the dataset up in
    /// localDatasetList; so the settings last stored by Set are computed, not unsaved field values.
    /// </summary>
    private void buttonAction_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        this.buttonViewResult.Visibility = Visibility.Hidden;

        string name = this.comboBoxDatasetName.SelectedItem == null ? string.Empty : this.comboBoxDatasetName.SelectedItem.ToString();

        MCObjPassed mcObjPassed = new MCObjPassed(name);

        this.updateProgressBarValue(MCWindowEditDatasetExport.Const_ProgressBarStandbyValue);

        this.dialogIsEnabled(false);

        // If starting fails, the catch below enables the dialog again; otherwise
        // showActionWorkerResult does so when the worker ends.
        this.actionWorker_Task = Task.Factory.StartNew(() => this.actionWorker(mcObjPassed), MCTask.cancellationToken);

      }
      catch (Exception exc)
      {
        this.dialogIsEnabled(true);
        this.showStdExceptionMessage(exc);
      }
    }

    private delegate void showActionWorkerResultDelegate(MCObjPassed objPassed);

    /// <summary>
    /// Runs on the UI thread through Dispatcher.Invoke when actionWorker ends; enables the dialog
    /// again, reports the end reason and resets the progress bar to 0.
    /// </summary>
    private void showActionWorkerResult(MCObjPassed mcObjPassed)
    {
      try
      {
        this.dialogIsEnabled(true);

        MCCalculationTaskEndReason res = mcObjPassed.rc;
        string ss = string.Empty;
        switch (res)
        {
          case MCCalculationTaskEndReason.CANCELLED_BY_USER:
            ss = "Berechnung abgebrochen!" + "\nrc = [" + res.ToString() + "]";
            break;
          case MCCalculationTaskEndReason.END_REACHED:
            ss = "Berechnung der Datenreihe beendet!" + "\nrc = [" + res.ToString() + "]";
            break;
          case MCCalculationTaskEndReason.ERROR_IN_DATA:
            ss = "Berechnung wegen unvollständigen Daten abgebrochen!" + "\nrc = [" + res.ToString() + "]";
            break;
          case MCCalculationTaskEndReason.EXCEPTION:
            // For exceptions the message text from the worker is shown instead of the reason code.
            ss = "Exception!" + "\r\n\r\n" + mcObjPassed.excStr;
            break;
          case MCCalculationTaskEndReason.UNDEF:
            ss = "Berechnung aus unbekanntem Grund beendet!" + "\nrc = [" + res.ToString() + "]";
            break;
          default:
            ss = "Berechnung aus unbekanntem Grund beendet!" + "\nrc = [" + res.ToString() + "]";
            break;
        }

        // The result button is shown for every end reason.
        this.buttonViewResult.Visibility = Visibility.Visible;

        if (ss.Length > 0)
        {
          MessageBox.Show(ss, "Berechnungshinweis!");
        }

        this.updateProgressBarValue(0.0);
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Carries the dataset name into the worker and its end reason and exception text back; the UI
    /// reads it only after the worker hands it over through Invoke.
    /// </summary>
    private class MCObjPassed
    {
      public string name;
      public MCCalculationTaskEndReason rc;
      public string excStr;

      public MCObjPassed(string n)
      {
        this.name = n;
        this.rc = MCCalculationTaskEndReason.UNDEF;
        this.excStr = string.Empty;
      }
    }

    private enum MCCalculationTaskEndReason
    {
      END_REACHED = 0,
      CANCELLED_BY_USER,
      EXCEPTION,
      ERROR_IN_DATA,
      UNDEF = 99
    }

    private delegate void updateProgressBarDelegate(double z);

    /// <summary>
    /// Runs on the background task. It resolves each column name to a function or scalar, then for
    /// j = 0 to steps sets the abscissa scalar to the j-th point, evaluates each active column and
    /// stores its real or imaginary part, and finally restores the abscissa scalar's earlier value.
    /// </summary>
    private void actionWorker(object obj_para)
    {
      MCObjPassed mcObjPassed = (MCObjPassed)obj_para;
      MCSymTab tmpMcSymTab = null;

      // Success is assumed first; the early exits and the catch overwrite it.
      mcObjPassed.rc = MCCalculationTaskEndReason.END_REACHED;
      MCScalar _mX_Scalar_1st = null;
      MCScalar _mX_Scalar_Work = null;

      MCOptions _mcOp = MCOptions.getMainOptionElement();

      string _exprString;

      MCDataset dSet = this.localDatasetList.Find(x => string.Compare(x.name, mcObjPassed.name) == 0);
      // Refuses a missing dataset, a column count other than five, or a logarithmic sweep with
      // x_min not above 0.
      if (dSet?.column == null || dSet.column.Length != MCWindowEditDatasetExport.Const_nrOfColumns || (dSet.scaleType == MCDataset.MCDatasetScaleType.LOG && !(dSet.x_min > 0)))
      {
        //das darf nicht sein
        mcObjPassed.rc = MCCalculationTaskEndReason.ERROR_IN_DATA;
        this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), mcObjPassed);
        return;
      }

      MCFct[] fctArr = new MCFct[MCWindowEditDatasetExport.Const_nrOfColumns];
      MCScalar[] sclArr = new MCScalar[MCWindowEditDatasetExport.Const_nrOfColumns];

      try
      {
        //beschaffe die MCFct- bzw. MCScalar-Adressen der einzelnen Spalten
        for (int i = 0; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++)
        {
          // Inactive columns 2 to 5 get no target; column 1 is always resolved.
          if (i != 0 && !dSet.column[i].active)
          {
            fctArr[i] = null;
            sclArr[i] = null;
          }
          else
          {
            // An active column without a name ends the run with ERROR_IN_DATA before anything is
            // computed.
            if (dSet.column[i].fctOrScalarName.Length == 0)
            {
              mcObjPassed.rc = MCCalculationTaskEndReason.ERROR_IN_DATA;
              this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), mcObjPassed);
              return;
            }
            // Functions are searched before scalars, so a name in both lists counts as a function.
            MCFct _mcFct = this.localFctList.Find(x => string.Compare(x.name, dSet.column[i].fctOrScalarName) == 0);
            if (_mcFct != null)
            {
              fctArr[i] = _mcFct;
              sclArr[i] = null;
            }
            else
            {
              MCScalar _mcScalar = this.localScalarList.Find(x => string.Compare(x.name, dSet.column[i].fctOrScalarName) == 0);
              if (_mcScalar != null)
              {
                fctArr[i] = null;
                sclArr[i] = _mcScalar;
              }
              else
              {
                throw new Exception("In Spalte " + (i + 1) + ": Konnte weder Funktion noch Skalar mit dem angegebenen Namen [" + dSet.column[i].fctOrScalarName + "] finden!");
              }
            }
          }
        }

        // Column 1 must be a scalar, because its value is overwritten at every step.
        if (sclArr[0] == null) throw new Exception("In Spalte 1: Für die Abszisse wurde kein existierender Skalar ausgewählt (Name: " + dSet.column[0].fctOrScalarName + ")! Anscheinend ist es eine Funktion. Es muss aber ein gültiger Skalar sein!");
        // _mX_Scalar_1st holds the abscissa scalar's earlier state for restoring at the end or
        // after an exception; _mX_Scalar_Work carries each step's value under the same name.
        _mX_Scalar_1st = new MCScalar(sclArr[0]);
        _mX_Scalar_Work= new MCScalar(sclArr[0].name, 0.0, MCScalar.MCScalarType.INTERMEDIATE);

        // eqNamePair[i, k] marks columns naming the same element, so one evaluation fills them
        // all: columns 2 and 4 both naming f, one Re and one Im, need f only once per step.
        bool[,] eqNamePair = new bool[MCWindowEditDatasetExport.Const_nrOfColumns, MCWindowEditDatasetExport.Const_nrOfColumns];
        for (int i = 0; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++)
          for (int j = 0; j < MCWindowEditDatasetExport.Const_nrOfColumns; j++)
            eqNamePair[i, j] = (string.Compare(dSet.column[i].fctOrScalarName, dSet.column[j].fctOrScalarName) == 0);

        MCExpressionEval mcExprEval = new MCExpressionEval(this.localScalarList, this.localMatList, this.localFctList);
        dSet.initializeColumnValues();

        bool[] calculated = new bool[MCWindowEditDatasetExport.Const_nrOfColumns];
        // Inclusive bound: steps intervals give steps + 1 points, both ends included, written to
        // d_value indices 0 to steps.
        for (int j = 0; j <= dSet.steps; j++)
        {
          if (dSet.scaleType == MCDataset.MCDatasetScaleType.LOG)
          {
            // Points are evenly spaced in log10: x_min 1, x_max 100, steps 2 give 1, 10, 100.
            _mX_Scalar_Work.d_value = Math.Pow(10.0, Math.Log10(dSet.x_min) + j * (Math.Log10(dSet.x_max) - Math.Log10(dSet.x_min)) / dSet.steps);
          }
          else
          {
            // E.g. -3.142 to 3.142 in 50 steps has spacing 0.12568, and j = 25 gives about 0.
            _mX_Scalar_Work.d_value = dSet.x_min + j * (dSet.x_max - dSet.x_min) / dSet.steps;
          }

          //Spalte 1
          dSet.column[0].d_value[j] = _mX_Scalar_Work.d_value;
          // The step value goes into column 1's scalar in localScalarList, which mcExprEval reads,
          // so the evaluations below see it.
          _mX_Scalar_Work.copyTo(sclArr[0]);

          for (int i = 0; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++) calculated[i] = false;

          for (int i = 1; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++)
          {
            if (dSet.column[i].active && !calculated[i])
            {
              if (fctArr[i] != null)
              {
                // Function columns are evaluated as functions; scalar columns evaluate the
                // scalar's display value string as an expression.
                tmpMcSymTab = mcExprEval.eval(fctArr[i], 0);
              }
              else if (sclArr[i] != null)
              {
                _exprString = MCExpression.prepareForProcessing(sclArr[i].getStringValue(MCOptions.MCPrecision.DISPLAY));
                tmpMcSymTab = mcExprEval.eval(_exprString, 0);
              }

              // Every active column must yield a scalar; any other result ends the run with an
              // exception.
              if (tmpMcSymTab.id != MCSymTab.MCExprId.MCScalar)
                throw new Exception("Im Berechnungsschritt [" + j + "] ist das Ergebnis in Spalte [" + (i + 1) + "] kein Skalar!");
              //funktionaler Spalten-Algorithmus
              for (int k = i; k < MCWindowEditDatasetExport.Const_nrOfColumns; k++)
              {
                if (eqNamePair[i, k] && dSet.column[k].active)
                {
                  if (tmpMcSymTab.mcScalar.valueType == MCScalar.MCScalarValueType.COMPLEX)
                  {
                    // isComplex is only ever set here, never cleared.
                    dSet.column[k].isComplex = true;
                  }
                  if (dSet.column[k].reOrImType == MCDatasetColumn.MCDataColReOrImType.REAL)
                  {
                    dSet.column[k].d_value[j] = MCScalar.Re(tmpMcSymTab.mcScalar);
                  }
                  else
                  {
                    dSet.column[k].d_value[j] = MCScalar.Im(tmpMcSymTab.mcScalar);
                  }
                  calculated[k] = true;
                }
              }
            }
          }

          //Fortschritt
          double prg = Math.Max(MCWindowEditDatasetExport.Const_ProgressBarMinValue, (100.0 * j / dSet.steps));
          // Dispatcher.Invoke waits until the UI thread has updated the bar.
          this.progressBarCalculation.Dispatcher.Invoke(new MCWindowEditDatasetExport.updateProgressBarDelegate(this.updateProgressBarValue), prg);
        }

        // Restores the abscissa scalar to its state before the run.
        _mX_Scalar_1st.copyTo(sclArr[0]);
      }
      catch (Exception exc)
      {
        // After an exception the abscissa scalar is restored too, once its saved copy exists.
        if (_mX_Scalar_1st != null) _mX_Scalar_1st.copyTo(sclArr[0]);

        mcObjPassed.excStr = exc.Message;
        // MCTask.isOperationCanceledException tells a cancellation apart from other failures.
        mcObjPassed.rc = MCTask.isOperationCanceledException(exc) ? MCCalculationTaskEndReason.CANCELLED_BY_USER : MCCalculationTaskEndReason.EXCEPTION;
      }

      // Single hand-back for the normal and the exception path; the early returns above make their
      // own call.
      this.Dispatcher.Invoke(new showActionWorkerResultDelegate(this.showActionWorkerResult), mcObjPassed);
    }

    /// <summary>
    /// Checks a dropped dataset against the name, range, step and scale rules and the column rules,
    /// adding every problem to rc_str.
    /// </summary>
    private bool validationCheckForDrop(MCDataset mcDataset, out string rc_str)
    {
      rc_str = string.Empty;
      bool b = true;

      //1. Der Name der Datenreihe muss eindeutig sein
      b = MCDataset.isValidName(mcDataset.name, ref rc_str); ;
      //2. Der Laufbereich
      if (mcDataset.x_min >= mcDataset.x_max) rc_str += "- In den Laufgrenzen der Spalte 1 ist die untere Grenze gößer oder gleich der oberen Grenze!\r\n";
      if (mcDataset.steps < 1) rc_str += "- Die Anzahl der Schritte ist zu klein! - das Minimum ist [" + 1 + "].\r\n";
      if (mcDataset.steps > MCWindowEditDatasetExport.Const_maxSteps) rc_str += "- Die Anzahl der Schritte ist zu groß !- das Maximum ist [" + MCWindowEditDatasetExport.Const_maxSteps + "].\r\n";
      if (mcDataset.scaleType != MCDataset.MCDatasetScaleType.LINEAR && mcDataset.scaleType != MCDataset.MCDatasetScaleType.LOG) rc_str += "- Die Skala ist weder linear noch logarithmisch ausgewählt!\r\n";
      b = b && rc_str.Length == 0;
      // Die 4 Spalten
      for (int i = 1; i < MCWindowEditDatasetExport.Const_nrOfColumns; i++)
      {
        if (mcDataset.column[i].active)
        {
          MCFct _fct = this.localFctList.Find(x => string.Compare(x.name, mcDataset.column[i].fctOrScalarName) == 0);
          MCScalar _scalar = this.localScalarList.Find(x => string.Compare(x.name, mcDataset.column[i].fctOrScalarName) == 0);
          if ((_fct == null && _scalar == null) || (_fct != null && _scalar != null))
            rc_str += "- In Spalte [" + (i + 1) + "] lässt sich für [" + mcDataset.column[i].fctOrScalarName + "] nicht eindeutig eine Funktion oder ein Skalar ermitteln!\r\n";
          if (mcDataset.column[i].reOrImType != MCDatasetColumn.MCDataColReOrImType.REAL && mcDataset.column[i].reOrImType != MCDatasetColumn.MCDataColReOrImType.IMAGINARY)
            rc_str += "- In Spalte [" + (i + 1) + "] ist nicht eindeutig zwischen realem oder imaginären Wert unterschieden!\r\n";
        }
      }


      return b;
    }

    /// <summary>
    /// Starts a drag of the selected dataset, placed alone in a new MCAnaModel; the dataset object
    /// itself is added, and MainWindow.dragMCAnaModel carries out the drag.
    /// </summary>
    private void buttonDragAndDrop_MouseDown(object sender, MouseButtonEventArgs e)
    {
      try
      {
        if (e.ChangedButton != MouseButton.Left) return;
        if (e.LeftButton != MouseButtonState.Pressed) return;

        if (this.questionForCancellation()) return;
        int tmpIndex = this.comboBoxDatasetName.SelectedIndex;
        // The index must also fit localDatasetList, which the box items mirror.
        if (tmpIndex < 0 || tmpIndex >= this.localDatasetList.Count) return;

        string dsName = this.comboBoxDatasetName.SelectedItem.ToString();
        MCDataset tmpMCDataset = this.localDatasetList.Find(x => (string.Compare(x.name, dsName) == 0));
        if (tmpMCDataset == null) return;

        MCAnaModel mcAnaModel = new MCAnaModel();
        mcAnaModel.mcDatasetList.Add(tmpMCDataset);

        MainWindow.dragMCAnaModel((Button)sender, mcAnaModel);

        e.Handled = true;
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }
    /// <summary>
    /// Effects start as None, so nothing can be dropped during a run; otherwise MainWindow.dragOver
    /// decides.
    /// </summary>
    private void buttonDragAndDrop_DragOver(object sender, DragEventArgs e)
    {
      try
      {
        e.Effects = DragDropEffects.None;
        if (this.questionForCancellation())
        {
          e.Handled = true;
          return;
        }

        MainWindow.dragOver(this, e);
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Loads only the first dropped file through MainWindow.dragAndDrop_FileLoad; it must hold
    /// exactly one dataset.
    /// </summary>
    private void buttonDragAndDrop_Drop(object sender, DragEventArgs e)
    {
      try
      {
        string[] aryString = (string[])e.Data.GetData(DataFormats.FileDrop, true);

        if (aryString != null && aryString.Length > 0)
        {
          if (MainWindow.dragAndDrop_FileLoad(aryString[0], out MCAnaModel mcAnaModel))
          {
            if (!mcAnaModel.hasDatasets())
            {
              MessageBox.Show("Hierher können nur Datenreihen gezogen werden!", "Hinweis", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
              return;
            }
            if (mcAnaModel.mcDatasetList.Count > 1)
            {
              MessageBox.Show("Es kann nur jeweils \"eine\" Datenreihe hierher gezogen werden!", "Hinweis", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
              return;
            }

            MCDataset mcDataset = mcAnaModel.mcDatasetList[0];
            string rc_str;
            if (this.validationCheckForDrop(mcDataset, out rc_str))
            {
              // A dataset of the same name receives the dropped values through copyTo; otherwise
              // the dropped object is appended.
              MCDataset _mcDataset2 = this.localDatasetList.Find(x => string.Compare(x.name, mcDataset.name) == 0);
              if (_mcDataset2 != null)
              {
                mcDataset.copyTo(_mcDataset2);
              }
              else
              {
                this.localDatasetList.Add(mcDataset);
              }

              this.buttonViewResult.Visibility = Visibility.Hidden;
              this.updateProgressBarValue(1.0);

              // Counts as a data change, so closing reports DialogResult true.
              this.dialogDataChanged = true;
              this.updateComboBoxen();
              this.comboBoxDatasetName.SelectedItem = mcDataset.name;
              // Loads the dropped dataset's fields and sets the result button for it.
              this.comboBoxDatasetName_SelectionChanged(null, null);
            }

            if (rc_str.Length > 0)
            {
              MessageBox.Show("Bitte prüfen Sie die Transfer-Daten! :\r\n\r\n" + rc_str, "Fehler");
            }
          }
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Opens the overview on the stored dataset object and disposes the window once it is closed.
    /// </summary>
    private void buttonViewResult_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        string name = this.comboBoxDatasetName.SelectedItem == null ? string.Empty : this.comboBoxDatasetName.SelectedItem.ToString();
        MCDataset tmpMCDataset = this.localDatasetList.Find(x => string.Compare(x.name, name) == 0);
        if (tmpMCDataset != null)
        {
          MCWindowEditDatasetOverview _mcWindowEditDatasetOverview = new MCWindowEditDatasetOverview(tmpMCDataset);
          _mcWindowEditDatasetOverview.ShowDialog();
          _mcWindowEditDatasetOverview.Dispose();
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Writes one line per computed point, the values of all five columns, active or not, separated
    /// by tabs in the display precision format.
    /// </summary>
    private void buttonSaveAs_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;
        string pDF = MCOptions.getMainOptionElement().getPrecisionDisplayFormat(MCOptions.MCPrecision.DISPLAY);

        string name = this.comboBoxDatasetName.SelectedItem == null ? string.Empty : this.comboBoxDatasetName.SelectedItem.ToString();
        string s;
        MCDataset tmpMCDataset = this.localDatasetList.Find(x => string.Compare(x.name, name) == 0);
        if (tmpMCDataset == null) return;

        if (this.saveFileDialog1.ShowDialog() == true)
        {
          // CreateText replaces an existing file; the dialog has already asked because of
          // OverwritePrompt.
          using (StreamWriter outputFile = File.CreateText(this.saveFileDialog1.FileName))
          {
          // The number of lines is taken from column 1's value array.
          for (int i = 0; i < tmpMCDataset.column[0].d_value.Length; i++)
          {
            s = string.Empty;
            for (int j = 0; j < tmpMCDataset.column.Length; j++)
            {
              s += tmpMCDataset.column[j].d_value[i].ToString(pDF);
              if (j < tmpMCDataset.column.Length - 1) s += "\t";
            }
            outputFile.WriteLine(s);
          }
          outputFile.Close();
          }
        }
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Replaces the model lists' contents with getCopy objects of the local lists, so later edits
    /// here stay local until the next Apply or OK.
    /// </summary>
    private void buttonApply_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;
        // The lists are cleared in place, so every holder of these list objects sees the new
        // contents.
        this.pOrgDatasetList.Clear();
        this.pOrgScalarList.Clear();
        this.pOrgMatList.Clear();
        this.pOrgFctList.Clear();

        foreach (MCDataset _mcDataset in this.localDatasetList) this.pOrgDatasetList.Add(_mcDataset.getCopy());
        foreach (MCScalar _mcScalar in this.localScalarList) this.pOrgScalarList.Add(_mcScalar.getCopy());
        foreach (MCMat _mcMat in this.localMatList) this.pOrgMatList.Add(_mcMat.getCopy());
        foreach (MCFct _mcFct in this.localFctList) this.pOrgFctList.Add(_mcFct.getCopy());

        this.dialogDataChanged = true;
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    /// <summary>
    /// Hands the local objects themselves to the model lists, not copies.
    /// </summary>
    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        this.pOrgDatasetList.Clear();
        this.pOrgScalarList.Clear();
        this.pOrgMatList.Clear();
        this.pOrgFctList.Clear();

        foreach (MCDataset _mcDataset in this.localDatasetList) this.pOrgDatasetList.Add(_mcDataset);
        foreach (MCScalar _mcScalar in this.localScalarList) this.pOrgScalarList.Add(_mcScalar);
        foreach (MCMat _mcMat in this.localMatList) this.pOrgMatList.Add(_mcMat);
        foreach (MCFct _mcFct in this.localFctList) this.pOrgFctList.Add(_mcFct);

        // Emptying the local lists afterwards leaves the model's lists untouched, since the items
        // were already added to them.
        this.localDatasetList.Clear();
        this.localScalarList.Clear();
        this.localMatList.Clear();
        this.localFctList.Clear();

        this.DialogResult = true;
        this.Close();
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        if (this.questionForCancellation()) return;

        // Local edits are dropped; DialogResult is true after Apply or a drop.
        this.localDatasetList.Clear();
        this.localScalarList.Clear();
        this.localMatList.Clear();
        this.localFctList.Clear();

        this.DialogResult = this.dialogDataChanged;
        this.Close();
      }
      catch (Exception exc)
      {
        this.showStdExceptionMessage(exc);
      }
    }

    private void Window_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.Key == Key.F1) // F1-Key
      {
        System.Windows.Forms.Help.ShowHelp(null, "MCAnaHelp.chm", System.Windows.Forms.HelpNavigator.KeywordIndex, "Datenreihen exportieren");
      }
      else if (e.Key == Key.Escape)
      {
        // Goes through Cancel, so a running calculation blocks Escape as well.
        this.buttonCancel_Click(sender, null);
      }
    }
    /// <summary>
    /// Closing is refused while a run is active; otherwise, after Apply or a drop, DialogResult is
    /// set true, so closing by the title bar reports it too.
    /// </summary>
    private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (this.questionForCancellation())
      {
        e.Cancel = true;
        return;
      }

      if (this.dialogDataChanged == false)
      {
        return;
      }
      else
      {
        this.DialogResult = true;
      }
    }
    /* #endregion ************************************************************************************************** */

  }
}
