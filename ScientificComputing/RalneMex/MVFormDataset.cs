/*
 * Lets the user browse, add, replace and delete dataset plots, each defined by a file path, column
 * numbers and graphics pages, working on copies of a caller's plot list. Choosing a name in the
 * combo box loads that entry into the fields through fillData. Add runs getDataItem, then
 * validationCheck, then updates or inserts the entry in the working list, and Delete removes an
 * entry by name. checkedGraphicsList carries the page selection from fillData through the graphics
 * dialog to getDataItem. Ok moves the working list into the caller's list and reports OK only if
 * Add or Delete ran.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MCAnalysis;

namespace RalneMex
{
  /// <summary>
  /// Edits copies of the caller's plots and writes them back only on Ok; Cancel or Escape leaves
  /// the caller's list untouched.
  /// </summary>
  public class MVFormDataset : Form
  {
    /// <summary>
    /// Source of the scalar list for the evaluator, the current graphics page name and the list of
    /// all graphics pages.
    /// </summary>
    private MVModel pOrgModel;
    /// <summary>
    /// Working copies. Add and Delete change only this list until Ok.
    /// </summary>
    private List<MVSinglePlot> localPlotList;
    /// <summary>
    /// The caller's list. Ok empties it and refills it with the working entries.
    /// </summary>
    private List<MVSinglePlot> pOrgPlotList;
    /// <summary>
    /// Set by Add and Delete. Ok sets DialogResult.OK only when this is true.
    /// </summary>
    private Boolean dialogDataChanged;
    /// <summary>
    /// Passed to the parser of the three column fields and built on the model's scalar list, not on
    /// a copy.
    /// </summary>
    private MCExpressionEval mcExpressionEval;
    /// <summary>
    /// Page names for the entry being edited. It starts as the current page only, is replaced by
    /// fillData on selection, and is reset to the current page when Add inserts a new entry.
    /// </summary>
    private List<string> checkedGraphicsList;
    //
    private IContainer components;
    private Label labelFile;
    private Button buttonSelect;
    private Label labelColumnNr;
    /// <summary>
    /// Limited to three characters in the designer, as are the x and y column boxes.
    /// </summary>
    private TextBox textBoxColumns;
    private Label labelXColumn;
    private TextBox textBoxXColumn;
    private Label labelYColumn;
    private TextBox textBoxYColumn;
    private Label labelSeparator;
    /// <summary>
    /// Disabled in the designer, so it only shows the default text or the separator of the loaded
    /// definition.
    /// </summary>
    private TextBox textBoxSeparator;
    private ComboBox comboBoxName;
    private Button buttonCancel;
    private Button buttonOk;
    private Button buttonAdd;
    private Button buttonDelete;
    private Label labelName;
    private TextBox textBoxFilename;
    private CheckBox checkBoxVisible;
    /// <summary>
    /// Configured in the constructor. Only its FileName is read, by the Select button.
    /// </summary>
    private OpenFileDialog openFileDialogDataset;
    private Button buttonGraphics;
    //
    public MVFormDataset(object sender, MVModel pOM, List<MVSinglePlot> pOSPL, string plotName = null)
    {
      // Must run first, because every following line sets properties on controls it creates.
      InitializeComponent();
      //
      this.Icon = new Icon(GetType(), "RalneMex_Icon18.ico");
      //
      this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;
      //
      pOrgModel = pOM;
      // Kept by reference because Ok clears and refills this same list, so the caller sees the
      // result without a return value.
      pOrgPlotList = pOSPL;
      // Filled below with getCopy results, so edits never reach the caller's plot objects before
      // Ok.
      localPlotList = new List<MVSinglePlot>();
      dialogDataChanged = false;
      //
      mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);
      //
      // Work on local list copies
      // ------------------
      if (pOrgPlotList != null)
        foreach (MVSinglePlot plot in pOrgPlotList) localPlotList.Add(plot.getCopy());
      //
      // Fill Dialog
      textBoxSeparator.Text = "Tab/ /;";
      //
      checkedGraphicsList = new List<System.String>() { pOrgModel.mvGraphics.name };
      // Builds the list as: datasets on the current graphics page, then the separator, then all
      // other datasets.
      updateComboBoxName();
      // If no name is given, the first entry is selected. If that entry is the separator, the
      // current page has no datasets, so the first dataset after it is taken.
      if (comboBoxName.Items.Count > 0)
      {
        if (plotName?.Length > 0)
          comboBoxName.SelectedItem = plotName;
        else
          if (string.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
            comboBoxName.SelectedIndex = 0;
          else
            if (comboBoxName.Items.Count > 1) comboBoxName.SelectedIndex = 1;
      }
      //
      openFileDialogDataset.DefaultExt = "txt";
      // Each filter pair is a description followed by a pattern, giving text files and all files.
      openFileDialogDataset.Filter = "MVDatenreihendatei (*.txt)|*.txt|Alle Dateien (*.*)|*.*";
      // With this set, the dialog returns only paths of files that exist.
      openFileDialogDataset.CheckFileExists = true;
      openFileDialogDataset.Title = "Dateiauswahl";
      //
    }
    // ------------------------------------------------------------------------
    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
      // Passes an empty third argument to the shared message helper.
      MVVarious.showStdExceptionMessage(exc, msgFirst, "");
    }
    //  -----------------------------------------------------------------------
    /// <summary>
    /// update list of plot functions in comboBox
    /// </summary>
    // -------------------------
    private void updateComboBoxName()
    {
      // Saved and restored around Clear so a rebuild after Add or Delete keeps the user's
      // selection where the name still exists.
      string nameSelected = (string)comboBoxName.SelectedItem;
      // Every item is rebuilt from localPlotList, so the list always mirrors the working copies.
      comboBoxName.Items.Clear();
      //
      // first dataset referenced in graphics page
      foreach (MVSinglePlot pPF in localPlotList)
        if (pPF.isDataset() && pPF.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) comboBoxName.Items.Add(pPF.name);
      // This literal is also compared in the constructor and in the selection handler; all three
      // must stay identical.
      comboBoxName.Items.Add("--------------------");
      // Each group keeps the order of localPlotList. With datasets A and C on the current page and
      // B elsewhere, the list is A, C, separator, B.
      foreach (MVSinglePlot pPF in localPlotList)
        if (pPF.isDataset() && !pPF.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name)) comboBoxName.Items.Add(pPF.name);
      //
      comboBoxName.SelectedItem = nameSelected;
    }
    //  -----------------------------------------------------------------------
    /// <summary>
    /// display data in MVDatasetDefinition as list on dialog
    /// </summary>
    // --------------------------
    void fillData(MVDatasetDefinition mvDatasetDef)
    {
      textBoxFilename.Text = mvDatasetDef.path;
      textBoxSeparator.Text = mvDatasetDef.separator;
      // Numbers are shown as plain integer text and parsed back by getDataItem through the
      // evaluator.
      textBoxColumns.Text = mvDatasetDef.total_columns.ToString();
      textBoxXColumn.Text = mvDatasetDef.x_column.ToString();
      textBoxYColumn.Text = mvDatasetDef.y_column.ToString();
      // Every field is overwritten, so nothing from the previously selected entry stays in the
      // form.
      checkBoxVisible.Checked = mvDatasetDef.visible;
      // Copied so that edits from the graphics dialog do not reach the stored definition before
      // Add is pressed.
      checkedGraphicsList = new List<System.String>(mvDatasetDef.mvGraphicNamesList);
    }
    //  -----------------------------------------------------------------------
    /// <summary>
    /// build MVDatasetDefinition from dialog
    /// </summary>
    // --------------------------
    MVDatasetDefinition getDataItem(out string rc_Str)
    {
      // Every field is parsed even after an earlier one fails, so one message can list all
      // unreadable fields. A non-empty rc_Str tells the caller to discard the result.
      Double dbl;
      // A fresh definition. Its pen and legend are the defaults unless Add copies them from an
      // existing entry.
      MVDatasetDefinition mvDatasetDef = new MVDatasetDefinition();
      String szErr = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";
      // Empty means success. The header from szErr is prepended only when at least one field
      // failed.
      rc_Str = String.Empty;
      //
      mvDatasetDef.name = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
      // Taken as typed. Only files picked through the Select button are checked for existence.
      mvDatasetDef.path = textBoxFilename.Text;
      //
      // gesamte Spaltenzahl
      MVExpression.RCDouble rcDouble;
      // Column fields go through the model's scalar evaluator, not a plain number parse.
      if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxColumns.Text, out dbl, mcExpressionEval)) != MVExpression.RCDouble.RC_OK)
        rc_Str += "- gesamte Spaltenzahl \t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
      // The cast truncates toward zero, e.g. 2.9 becomes column 2.
      mvDatasetDef.total_columns = (int)dbl;
      //
      // x-Spalte
      if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxXColumn.Text, out dbl, mcExpressionEval)) != MVExpression.RCDouble.RC_OK)
        rc_Str += "- x-Spalte \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
      // Same truncation as for the total, so "1.5" becomes column 1.
      mvDatasetDef.x_column = (int)dbl;
      //
      // y-Spalte
      if ((rcDouble = MVExpression.getDoubleFromStringWithErrorCode(textBoxYColumn.Text, out dbl, mcExpressionEval)) != MVExpression.RCDouble.RC_OK)
        rc_Str += "- y-Spalte \t\t- ErrorCode [" + rcDouble.ToString() + "]\r\n";
      // The truncated values are range-checked later by validationCheck, not here.
      mvDatasetDef.y_column = (int)dbl;
      //
      // Graphics
      mvDatasetDef.visible = checkBoxVisible.Checked;
      // Copied so that later changes to checkedGraphicsList do not alter this definition.
      mvDatasetDef.mvGraphicNamesList = new List<System.String>(checkedGraphicsList);
      //
      // --
      if (rc_Str.Length > 0) rc_Str = szErr + rc_Str;
      //
      return mvDatasetDef;
    }
    //  -----------------------------------------------------------------------
    /// <summary>
    /// check if entered data are valid
    /// </summary>
    // ----------------------------
    private bool validationCheck(MVDatasetDefinition mvDatasetDef, out string rc_Str)
    {
      // Collects every rule violation and shows them in one message box. Returns true only when
      // none were found.
      rc_Str = String.Empty;
      // ----------------------
      // Name
      MVExpression.isValidPlotName(mvDatasetDef.name, ref rc_Str);
      //
      if (mvDatasetDef.path.Length == 0) rc_Str += "- Fehlender Dateiname oder -pfad!\r\n";
      // Checks the separator the definition holds. The separator box is disabled and not read by
      // getDataItem.
      if (mvDatasetDef.separator.Length == 0) rc_Str += "- Fehlender Separator!\r\n";
      //
      if (mvDatasetDef.x_column < 1 || mvDatasetDef.y_column < 1 || mvDatasetDef.total_columns < 1) rc_Str += "- Ein Spaltenwert kleiner als 1!\r\n";
      // Columns are 1-based and bounded by the total, e.g. total 3 with x 4 is rejected.
      if (mvDatasetDef.x_column > mvDatasetDef.total_columns) rc_Str += "- x-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
      // The lower bound of 1 for all three values is checked on the line above.
      if (mvDatasetDef.y_column > mvDatasetDef.total_columns) rc_Str += "- y-Spaltenwert größer als Gesamtspaltenzahl!\r\n";
      //
      if (mvDatasetDef.mvGraphicNamesList == null) rc_Str += "- Grafik-Seiten-Objekt nicht definiert!\r\n";
      //
      // --
      if (rc_Str.Length > 0) MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");
      //
      return rc_Str.Length == 0;
    }
    //  -----------------------------------------------------------------------//  -----------------------------------------------------------------------
    // Event Handler
    // ---------------------------
    private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Any exception while loading a selection is shown in a message box instead of leaving the
      // handler.
      try
      {
        // selected name
        string szName = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
        // find plot according to name
        MVDatasetDefinition mvPlotData = (MVDatasetDefinition)localPlotList.Find(x => { return string.Compare(x.name, szName) == 0 && x.isDataset(); });
        //
        if (mvPlotData != null)
          fillData(mvPlotData);
        else
          if (string.Compare(szName, "--------------------") != 0) MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void buttonSelect_Click(object sender, EventArgs e)
    {
      try
      {
        // If the user cancels the file dialog, the filename box keeps its text.
        if (openFileDialogDataset.ShowDialog() == DialogResult.OK)
        {
          // Only the path is copied. Columns and separator are not read from the file.
          textBoxFilename.Text = openFileDialogDataset.FileName;
        }
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void buttonGraphics_Click(object sender, EventArgs e)
    {
      try
      {
        // Prepared the same way as in getDataItem, so the graphics dialog sees the name Add would
        // store.
        string szPlotName = MVExpression.getPreparedPlotNameString(comboBoxName.Text);
        // For an existing dataset, whatever checkedGraphicsList holds when Add is pressed is what
        // gets stored. A new dataset starts on the current page only, as new plots do in the other forms.
        using (MVFormPlotGraphics dlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, szPlotName, checkedGraphicsList))
          dlg.ShowDialog();
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void buttonDelete_Click(object sender, EventArgs e)
    {
      try
      {
        // Deletion goes by the selected list entry, not by text typed into the box.
        if (comboBoxName.SelectedItem == null) return;
        // A selected separator line removes nothing, since no plot carries that name.
        string szName = comboBoxName.SelectedItem.ToString();
        //
        localPlotList.Remove(new MVSinglePlot(szName));
        // Rebuilds the list from the working copies so the deleted name no longer appears.
        updateComboBoxName();
        // Causes Ok to report DialogResult.OK.
        dialogDataChanged = true;
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void buttonAdd_Click(object sender, EventArgs e)
    {
      MVDatasetDefinition mvDatasetDef;
      // Holds the entry with the same name, if any, whatever its plot type.
      MVSinglePlot pSDT = null;
      //
      try
      {
        // get and check entered data
        mvDatasetDef = getDataItem(out string rc_Str);
        // Parse errors are reported first, so validation never runs on unparsed values.
        if (rc_Str.Length > 0)
        {
          // rc_Str already begins with the header from getDataItem, and this adds a general first
          // line.
          MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\n\r\n" + rc_Str, "Fehler");
          return;
        }
        // validationCheck shows its own message box, so a failure only needs to return here.
        if (!validationCheck(mvDatasetDef, out rc_Str))
          return;
        //
        // seek if plot already exists
        pSDT = localPlotList.Find(x => { return string.Compare(x.name, mvDatasetDef.name) == 0; });
        //
        if (pSDT != null && pSDT.isDataset())
        {
          // copy graphic attributes from existing SinglePlotDataTable object
          pSDT.mvPen.copyTo(mvDatasetDef.mvPen);
          // Pen and legend are taken from the stored entry before copyTo overwrites it, so its
          // line style and legend survive the update.
          pSDT.mvLegend.copyTo(mvDatasetDef.mvLegend);
          // copy data to existing object
          mvDatasetDef.copyTo((MVDatasetDefinition)pSDT);
        }
        else
        {
          // remove existing dataset or dgl-plot
          if (pSDT != null)
            localPlotList.Remove(pSDT);
          else if (localPlotList.Count >= MVModel.Const_MaxPlots)
          {
            // The insertion is refused whichever button the user presses.
            MessageBox.Show("Die maximale Anzahl [300] von Plots ist bereits erreicht! Die Datenreihe kann nicht in die Liste aufgenommen werden!", "Hinweis",
                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            // Leaves the list and checkedGraphicsList unchanged.
            return;
          }
          //
          // GraphicName
          //
          checkedGraphicsList = new List<System.String>() { pOrgModel.mvGraphics.name };
          //
          // data to new object
          mvDatasetDef.mvGraphicNamesList = new List<System.String>(checkedGraphicsList);
          // add new SinglePlotDataTable object
          localPlotList.Add(mvDatasetDef);
        }
        // The new or updated name shows up, and the previous selection is restored by name.
        updateComboBoxName();
        // Marks the working list as changed for Ok.
        dialogDataChanged = true;
      }
      catch (Exception exc) { showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!"); }
    }
    // ---------------------------
    private void buttonCancel_Click(object sender, EventArgs e)
    {
      // Any exception while closing is shown rather than thrown to the caller.
      try
      {
        // Discards the working copies; the caller's list was never modified.
        localPlotList.Clear();
        // No DialogResult is set, and closing a modal form this way yields Cancel.
        Close();
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void buttonOk_Click(object sender, EventArgs e)
    {
      // Nothing is validated here. Entries were validated when Add stored them.
      try
      {
        //
        pOrgPlotList.Clear();
        //
        foreach (MVSinglePlot plot in localPlotList) pOrgPlotList.Add(plot);
        // The entries now belong to the caller's list, and only the working list is emptied.
        localPlotList.Clear();
        //
        if (dialogDataChanged) DialogResult = DialogResult.OK;
        // Without changes DialogResult stays unset, so the caller sees Cancel even though the list
        // was rewritten.
        Close();
      }
      catch (Exception exc) { showStdExceptionMessage(exc, ""); }
    }
    // ---------------------------
    private void MVDatasetForm_KeyDown(object sender, KeyEventArgs e)
    {
      // F1 opens the help file at the keyword index entry for datasets.
      if (e.KeyCode == Keys.F1)
      {
        // open file, relative to startup-path
        Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Datenreihen");
      }
      else if (e.KeyCode == Keys.Escape)
      {
        // KeyPreview lets the form see Escape before the focused control, and Escape follows the
        // same discard path as the Cancel button.
        buttonCancel_Click(sender, null);
      }
      //      
    }
    //  -----------------------------------------------------------------------
    protected override void Dispose(bool disposing)
    {
      // components holds designer-created non-control components and may be null when there are
      // none.
      if (disposing && components != null)
      {
        components.Dispose();
      }
      // The base class disposes the form and its child controls.
      base.Dispose(disposing);
    }
    //  -----------------------------------------------------------------------
    private void InitializeComponent()
    {
      labelFile = new Label();
      buttonSelect = new Button();
      labelColumnNr = new Label();
      textBoxColumns = new TextBox();
      labelXColumn = new Label();
      textBoxXColumn = new TextBox();
      labelYColumn = new Label();
      textBoxYColumn = new TextBox();
      labelSeparator = new Label();
      textBoxSeparator = new TextBox();
      comboBoxName = new ComboBox();
      buttonCancel = new Button();
      buttonOk = new Button();
      buttonAdd = new Button();
      buttonDelete = new Button();
      labelName = new Label();
      textBoxFilename = new TextBox();
      checkBoxVisible = new CheckBox();
      openFileDialogDataset = new OpenFileDialog();
      buttonGraphics = new Button();
      SuspendLayout();
      //
      // labelFile
      //
      labelFile.AutoSize = true;
      labelFile.Location = new Point(44, 115);
      labelFile.Name = "labelFile";
      labelFile.Size = new Size(35, 13);
      labelFile.TabIndex = 3;
      labelFile.Text = "Datei:";
      //
      // buttonSelect
      //
      buttonSelect.Location = new Point(332, 110);
      buttonSelect.Name = "buttonSelect";
      buttonSelect.Size = new Size(75, 23);
      buttonSelect.TabIndex = 5;
      buttonSelect.Text = "Auswahl";
      buttonSelect.UseVisualStyleBackColor = true;
      buttonSelect.Click += new EventHandler(buttonSelect_Click);
      //
      // labelColumnNr
      //
      labelColumnNr.AutoSize = true;
      labelColumnNr.Location = new Point(44, 152);
      labelColumnNr.Name = "labelColumnNr";
      labelColumnNr.Size = new Size(108, 13);
      labelColumnNr.TabIndex = 6;
      labelColumnNr.Text = "gesamte Spaltenzahl:";
      //
      // textBoxColumns
      //
      textBoxColumns.Location = new Point(155, 149);
      textBoxColumns.MaxLength = 3;
      textBoxColumns.Name = "textBoxColumns";
      textBoxColumns.Size = new Size(57, 20);
      textBoxColumns.TabIndex = 7;
      //
      // labelXColumn
      //
      labelXColumn.AutoSize = true;
      labelXColumn.Location = new Point(44, 189);
      labelXColumn.Name = "labelXColumn";
      labelXColumn.Size = new Size(63, 13);
      labelXColumn.TabIndex = 8;
      labelXColumn.Text = "Spalte x( t ):";
      //
      // textBoxXColumn
      //
      textBoxXColumn.Location = new Point(155, 186);
      textBoxXColumn.MaxLength = 3;
      textBoxXColumn.Name = "textBoxXColumn";
      textBoxXColumn.Size = new Size(57, 20);
      textBoxXColumn.TabIndex = 9;
      //
      // labelYColumn
      //
      labelYColumn.AutoSize = true;
      labelYColumn.Location = new Point(44, 226);
      labelYColumn.Name = "labelYColumn";
      labelYColumn.Size = new Size(63, 13);
      labelYColumn.TabIndex = 10;
      labelYColumn.Text = "Spalte y( t ):";
      //
      // textBoxYColumn
      //
      textBoxYColumn.Location = new Point(155, 223);
      textBoxYColumn.MaxLength = 3;
      textBoxYColumn.Name = "textBoxYColumn";
      textBoxYColumn.Size = new Size(57, 20);
      textBoxYColumn.TabIndex = 11;
      //
      // labelSeparator
      //
      labelSeparator.AutoSize = true;
      labelSeparator.Location = new Point(270, 152);
      labelSeparator.Name = "labelSeparator";
      labelSeparator.Size = new Size(56, 13);
      labelSeparator.TabIndex = 12;
      labelSeparator.Text = "Separator:";
      //
      // textBoxSeparator
      //
      textBoxSeparator.Enabled = false;
      textBoxSeparator.Location = new Point(332, 149);
      textBoxSeparator.MaxLength = 16;
      textBoxSeparator.Name = "textBoxSeparator";
      textBoxSeparator.Size = new Size(57, 20);
      textBoxSeparator.TabIndex = 13;
      //
      // comboBoxName
      //
      comboBoxName.FormattingEnabled = true;
      comboBoxName.Location = new Point(126, 42);
      comboBoxName.MaxLength = 48;
      comboBoxName.Name = "comboBoxName";
      comboBoxName.Size = new Size(186, 21);
      comboBoxName.TabIndex = 2;
      comboBoxName.SelectedIndexChanged += new EventHandler(comboBoxName_SelectedIndexChanged);
      //
      // buttonCancel
      //
      buttonCancel.Location = new Point(47, 294);
      buttonCancel.Name = "buttonCancel";
      buttonCancel.Size = new Size(150, 23);
      buttonCancel.TabIndex = 18;
      buttonCancel.Text = "abbrechen";
      buttonCancel.UseVisualStyleBackColor = true;
      buttonCancel.Click += new EventHandler(buttonCancel_Click);
      //
      // buttonOk
      //
      buttonOk.Location = new Point(257, 294);
      buttonOk.Name = "buttonOk";
      buttonOk.Size = new Size(150, 23);
      buttonOk.TabIndex = 19;
      buttonOk.Text = "ok";
      buttonOk.UseVisualStyleBackColor = true;
      buttonOk.Click += new EventHandler(buttonOk_Click);
      //
      // buttonAdd
      //
      buttonAdd.Location = new Point(332, 40);
      buttonAdd.Name = "buttonAdd";
      buttonAdd.Size = new Size(75, 23);
      buttonAdd.TabIndex = 16;
      buttonAdd.Text = "setzen";
      buttonAdd.UseVisualStyleBackColor = true;
      buttonAdd.Click += new EventHandler(buttonAdd_Click);
      //
      // buttonDelete
      //
      buttonDelete.Location = new Point(332, 69);
      buttonDelete.Name = "buttonDelete";
      buttonDelete.Size = new Size(75, 23);
      buttonDelete.TabIndex = 17;
      buttonDelete.Text = "löschen";
      buttonDelete.UseVisualStyleBackColor = true;
      buttonDelete.Click += new EventHandler(buttonDelete_Click);
      //
      // labelName
      //
      labelName.AutoSize = true;
      labelName.Location = new Point(44, 45);
      labelName.Name = "labelName";
      labelName.Size = new Size(38, 13);
      labelName.TabIndex = 1;
      labelName.Text = "Name:";
      //
      // textBoxFilename
      //
      textBoxFilename.Location = new Point(126, 112);
      textBoxFilename.MaxLength = 1024;
      textBoxFilename.Name = "textBoxFilename";
      textBoxFilename.Size = new Size(186, 20);
      textBoxFilename.TabIndex = 4;
      //
      // checkBoxVisible
      //
      checkBoxVisible.AutoSize = true;
      checkBoxVisible.Checked = true;
      checkBoxVisible.CheckState = CheckState.Checked;
      checkBoxVisible.Location = new Point(273, 225);
      checkBoxVisible.Name = "checkBoxVisible";
      checkBoxVisible.Size = new Size(56, 17);
      checkBoxVisible.TabIndex = 14;
      checkBoxVisible.Text = "Visible";
      checkBoxVisible.UseVisualStyleBackColor = true;
      //
      // buttonGraphics
      //
      buttonGraphics.Location = new Point(332, 221);
      buttonGraphics.Name = "buttonGraphics";
      buttonGraphics.Size = new Size(75, 23);
      buttonGraphics.TabIndex = 15;
      buttonGraphics.Text = "in Grafiken...";
      buttonGraphics.UseVisualStyleBackColor = true;
      buttonGraphics.Click += new EventHandler(buttonGraphics_Click);
      //
      // MVFormDataset
      //
      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      ClientSize = new Size(455, 361);
      Controls.Add(buttonGraphics);
      Controls.Add(checkBoxVisible);
      Controls.Add(textBoxFilename);
      Controls.Add(labelName);
      Controls.Add(buttonDelete);
      Controls.Add(buttonAdd);
      Controls.Add(buttonOk);
      Controls.Add(buttonCancel);
      Controls.Add(comboBoxName);
      Controls.Add(textBoxSeparator);
      Controls.Add(labelSeparator);
      Controls.Add(textBoxYColumn);
      Controls.Add(labelYColumn);
      Controls.Add(textBoxXColumn);
      Controls.Add(labelXColumn);
      Controls.Add(textBoxColumns);
      Controls.Add(labelColumnNr);
      Controls.Add(buttonSelect);
      Controls.Add(labelFile);
      Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
      KeyPreview = true;
      MaximumSize = new Size(471, 400);
      MinimumSize = new Size(471, 400);
      Name = "MVFormDataset";
      StartPosition = FormStartPosition.CenterParent;
      Text = "Definition Datenreihen";
      KeyDown += new KeyEventHandler(MVDatasetForm_KeyDown);
      ResumeLayout(false);
      PerformLayout();
    }
  }
}
