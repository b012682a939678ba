/*
 * Implements a modal dialog that edits the legend entries of a model's plots and the legend
 * visibility and frame flags of graphics pages. The constructor copies each plot into a private
 * list, so every edit made with the Set button lands in those copies. OK replaces the model's plot
 * list with the copies and writes the two flags to each graphic named in checkedGraphicsList;
 * Cancel or Escape discards the copies. Choosing a plot rebuilds the method box for ODE plots,
 * where separatorIndex tells method entries from drawable add-function entries, and choosing an
 * entry loads its legend into the fields. DialogResult becomes OK only when something actually
 * changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using MCAnalysis;

namespace RalneMex
{
    public class MVFormLegend : Form
    {
        /// <summary>
        /// Model being edited; it supplies the plot list, the graphics list, the scalars for
        /// expression evaluation and the current graphic's name.
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// Working copies of the model's plots; every legend edit goes here and reaches the model
        /// only through buttonOk_Click, which moves these objects into pOrgPlotList.
        /// </summary>
        private List<MVSinglePlot> localPlotList;
        /// <summary>
        /// The model's own plot list; it is left untouched until OK, then cleared and refilled.
        /// </summary>
        private List<MVSinglePlot> pOrgPlotList;
        private MVSettings pOrgSettings;
        /// <summary>
        /// Drawable add-functions of the selected ODE plot, in the order they follow the separator
        /// in comboBoxMethod, so combo index i maps to list index i - separatorIndex - 1.
        /// </summary>
        private List<MVAddDglFct> localAddFctList;
        private int separatorIndex; // [separatorIndex, separatorIndex+1] ..bzw. (separatorIndex + localPlotList.Count) ist die Trennlinie zwischen der Auswahl der Differentialgleichungen und der AddFct-Funktionen

	    private System.ComponentModel.IContainer components;
        private Button buttonOk;
        private Button buttonCancel;
        private Button buttonSet;
        private ComboBox comboBoxName;
        private Label labelText;
        private Label labelPlot;
        private Label labelActive;
        private CheckBox checkBoxActive;
        private TextBox textBoxPosition;
        private Label labelPosition;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Button buttonGraphics;
        private CheckBox checkBoxFrame;
        private Label labelVisible;
        private Label labelFrame;
        private CheckBox checkBoxLegendVisible;
        private ComboBox comboBoxMethod;
        private Label labelMethod;
        /// <summary>
        /// Set when Set copies differing legend data or OK finds different legend flags; it decides
        /// whether the dialog ends with DialogResult.OK.
        /// </summary>
        private bool dialogDataChanged;
        /// <summary>
        /// Names of the graphics pages whose legend flags OK will set; it starts with just the
        /// current graphic.
        /// </summary>
        private List<string> checkedGraphicsList;
        private Label labelAddFctType;
        private MVTextBoxGreek textBoxTextGreek;
        /// <summary>
        /// Evaluates the position field as an expression, with the model's scalars available and no
        /// matrices or functions.
        /// </summary>
        MCAnalysis.MCExpressionEval mcExpressionEval;

        /// <summary>
        /// Upper limit for the legend text, applied to the text box in the constructor.
        /// </summary>
        public const int Const_maxLegendTextLength = 32;
        
        public MVFormLegend(object sender, MVModel pOM)
    	{
            InitializeComponent();
            Icon = new Icon(GetType(), "RalneMex_Icon18.ico");
            this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

            pOrgModel = pOM;
            pOrgPlotList = pOrgModel.mvSinglePlotList;
            pOrgSettings = pOrgModel.mvGraphics.mvSettings;
            localPlotList = new List<MVSinglePlot>();
            localAddFctList = new List<MVAddDglFct>();
            separatorIndex = -1;
            // Built from the model's scalars, so the position input may be an expression rather
            // than a plain number.
            this.mcExpressionEval = new MCExpressionEval(pOrgModel.mcScalarList, (List<MCMat>)null, (List<MCFct>)null);

            if (pOrgPlotList != null)
            {
                foreach (MVSinglePlot pt in pOrgPlotList)
                {
                    // A copy rather than the original, so Cancel can drop every edit simply by
                    // discarding localPlotList.
                    localPlotList.Add(pt.getCopy());
                }
            }

            textBoxTextGreek.Height = 21;
            // Overrides the MaxLength set in InitializeComponent.
            textBoxTextGreek.MaxLength = Const_maxLegendTextLength;

            checkedGraphicsList = new List<string>() { pOrgModel.mvGraphics.name };
            // Both flags start from the current graphic's settings, not from the other pages in
            // checkedGraphicsList.
            checkBoxLegendVisible.Checked = pOrgSettings.legendVisible;
            checkBoxFrame.Checked = pOrgSettings.legendFrameDraw;

            dialogDataChanged = false;
            labelAddFctType.Text = string.Empty;

            updateComboBoxName();

            // updateComboBoxName always adds the separator, so Items.Count is at least one. When
            // the current graphic has no plots, the separator is item 0 and the first plot of
            // another graphic, index 1, is chosen instead. Setting SelectedIndex raises
            // comboBoxName_SelectedIndexChanged, which loads the fields.
            if (comboBoxName.Items.Count > 0)
            {
                if (string.Compare(comboBoxName.Items[0].ToString(), "--------------------") != 0)
                {
                    comboBoxName.SelectedIndex = 0;
                    return;
                }
                else
                {
                    if (comboBoxName.Items.Count > 1) comboBoxName.SelectedIndex = 1;
                }
            }
    	}

        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
            MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Rebuilds the plot box with the current graphic's plots first, then the separator, then
        /// all other plots, each group in localPlotList order. It then restores the prior
        /// selection; with none, as in the constructor, nothing stays selected.
        /// </summary>
        private void updateComboBoxName()
        {
            // so sorgt man dafür, dass die SelectedItems gleich bleiben und so sortiert wird wie das interne localPlotList:

            string selectedItem = comboBoxName.SelectedItem as string;

            comboBoxName.Items.Clear();

            foreach (MVSinglePlot pt in localPlotList)
            {
                if( pt.mvGraphicNamesList.Contains( pOrgModel.mvGraphics.name )) comboBoxName.Items.Add(pt.name);
            }

            comboBoxName.Items.Add("--------------------");

            foreach (MVSinglePlot pt in localPlotList)
            {
                if (!pt.mvGraphicNamesList.Contains( pOrgModel.mvGraphics.name )) comboBoxName.Items.Add(pt.name);
            }

            comboBoxName.SelectedItem = selectedItem;
        }

        /// <summary>
        /// Reads the three legend fields into a new MVLegendData and returns error text in rc_Str,
        /// which is empty when the position parsed. The text is trimmed, and the position is
        /// evaluated as a double and truncated by the int cast, e.g. "2.9" gives 2.
        /// </summary>
        private MVLegendData getDataItem(out string rc_Str)
        { 
            // die Form entspricht gerade der Datenstruktur und der Überprüfung  --> bei anderer Form muss hier die Initialisiserung später stattfinden

            MVLegendData dataItem = new MVLegendData();
            const  string errMsg_First = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
            rc_Str    = string.Empty;
            MVExpression.RCDouble expressionErrorCode;
            double result;

            dataItem.active = checkBoxActive.Checked;
            dataItem.text = textBoxTextGreek.Text.Trim();

            if( (expressionErrorCode = MVExpression.getDoubleFromStringWithErrorCode(textBoxPosition.Text, out result, mcExpressionEval))!= MVExpression.RCDouble.INoError ) rc_Str += "- Position " + "\t- ErrorCode [" + expressionErrorCode.ToString() + "]\r\n";
            dataItem.position = (int)result;

            // The header is prefixed only when at least one field failed, so callers can test
            // rc_Str.Length.
            if (rc_Str.Length > 0) rc_Str = errMsg_First + rc_Str;

            return dataItem;
        }
        
        private void fillData(MVLegendData mvLegend)
        {
            // Null returns without touching the controls, so a failed lookup leaves the previous
            // values visible.
            if (mvLegend == null) return;

            checkBoxActive.Checked    = mvLegend.active;
            textBoxTextGreek.Text     = mvLegend.text;
            textBoxPosition.Text      = mvLegend.position.ToString();
        }
        
        private bool validationCheck(out string rc_Str)
        {
            rc_Str = string.Empty;

            return rc_Str.Length == 0;
        }
        
        /// <summary>
        /// Returns the add-function's name as shown in the method box. " (AddFct)" is appended when
        /// the ODE plot has a method with the same type name, e.g. add-function "A" beside method
        /// "A" shows as "A (AddFct)".
        /// </summary>
        private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName)
        {
            // verhindert gleiche Namen bei verschiedenen Verfahren von Methodenname und AddFctName:

            if (pt.isDglGew())
            {
                foreach (RalneMexMethod m in ((RalneMexGew)pt).mvMethodList)
                {
                    if (string.Compare(m.typeName, addFctName) == 0) { return addFctName + " (AddFct)";  }
                }
            }

            return addFctName;
        }

        private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
	            string ts       = comboBoxName.SelectedItem == null ? string.Empty : comboBoxName.SelectedItem.ToString();

                // Plots are looked up by display text, so selecting the separator finds no plot
                // and returns with the fields unchanged.
                MVSinglePlot pt = localPlotList.Find(x => string.Compare(x.name, ts) == 0);
                if ( pt == null) return;

                MVLegendData dataItem = pt.mvLegend;

                localAddFctList.Clear();
                // Reset before SelectedIndex = -1 below, so the method handler that line raises
                // sees SelectedIndex equal to separatorIndex (-1) and returns at once.
                separatorIndex = -1;

                if (pt.isDglGew())
                {
                    comboBoxMethod.SelectedIndex = -1;
                    comboBoxMethod.Items.Clear();

                    foreach (RalneMexMethod m in ((RalneMexGew)pt).mvMethodList) comboBoxMethod.Items.Add(m.typeName);

                    // Methods occupy indices 0 to separatorIndex-1, and the separator, if added,
                    // sits at separatorIndex. Example: 3 methods give separatorIndex 3, the
                    // separator at 3 and the first add-function at 4.
                    separatorIndex = comboBoxMethod.Items.Count;

                    // The separator and add-functions appear only when at least one add-function
                    // is drawable; otherwise index separatorIndex does not exist in the box.
                    if (((RalneMexGew)pt).mvAddFctList.Count((x) => x.isDrawable())  > 0 )
                    {
                        comboBoxMethod.Items.Add("--------------------");
                        foreach (MVAddDglFct addFct in ((RalneMexGew)pt).mvAddFctList)
                        {
                            if (addFct.isDrawable())
                            {
                                comboBoxMethod.Items.Add(getAddFctMethodBoxString(pt, addFct.name));
                                localAddFctList.Add(addFct);
                            }
                        }
                    }

                    // Selecting index 0 raises comboBoxMethod_SelectedIndexChanged, which fills
                    // the fields; with an empty box the fields keep their old values.
                    comboBoxMethod.SelectedIndex = comboBoxMethod.Items.Count > 0 ? 0 : -1;
                }
                else
                {
                    comboBoxMethod.SelectedIndex = -1;
                    comboBoxMethod.Items.Clear();
                    // Non-ODE plots have a single legend, which is loaded directly.
                    fillData(dataItem);
                }
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// Loads the legend of the chosen method or add-function into the fields; for non-ODE plots
        /// it reloads the plot's own legend.
        /// </summary>
        private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string ts = comboBoxName.SelectedItem == null ? string.Empty : comboBoxName.SelectedItem.ToString();

                MVSinglePlot pt = localPlotList.Find(x => string.Compare(x.name, ts) == 0);
                if (pt == null) return;

                MVLegendData dataItem = pt.mvLegend;
                labelAddFctType.Text = string.Empty;

                if (pt.isDglGew())
                {
                    // The separator line has no legend behind it.
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;


                    if (comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        string typeName = comboBoxMethod.SelectedItem == null ? string.Empty : comboBoxMethod.SelectedItem.ToString();
                        // Method entries are matched by type name; no match yields null, and
                        // fillData then leaves the fields as they were.
                        dataItem = ((RalneMexGew)pt).mvMethodList.Find(x => string.Compare(x.typeName, typeName) == 0)?.mvLegend;
                    }
                    else
                    {   // index der Angewählten AddFct in localAddFctList:
                        // Example: separatorIndex 3 and SelectedIndex 4 give 4-3-1 = 0, the first
                        // drawable add-function.
                        MVAddDglFct addFct = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1];
                        dataItem = addFct.mvLegend;
                        labelAddFctType.Text = addFct.getAddFctTypeInfoString();
                    }
                }

                fillData(dataItem);
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
        }

        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                string singleGraphicPlotTypeStr = string.Empty;

                // The dialog receives checkedGraphicsList itself; OK later applies the legend
                // flags to whatever names that list then holds.
                using (MVFormPlotGraphics dlg = new MVFormPlotGraphics(pOrgModel.mvGraphicsList, singleGraphicPlotTypeStr, checkedGraphicsList) { Text = "Auswahl der Grafikseiten" })
                    dlg.ShowDialog();
            }
            catch (Exception ex)  /* bei  Abbrechen falsche Exception -> abfangen sonst störend! */
            {
                showStdExceptionMessage(ex);
            }
        }

        /// <summary>
        /// The target record is located as in comboBoxMethod_SelectedIndexChanged, but the method
        /// is matched by comboBoxMethod.Text. Writes go into localPlotList objects, so they stay
        /// reversible until OK.
        /// </summary>
        private void buttonSet_Click(object sender, EventArgs e)
        {  //   übertragen der Formulardaten in die Daten-Struktur
            try
            {

                // One item means only the separator is present, i.e. there are no plots at all.
                if (comboBoxName.Items.Count == 1) return;
                string rc_Str;

                MVLegendData newData = getDataItem(out rc_Str);        // einlesen und einer Default-AddSettings-Struktur zuweisen wegen der Felder die nicht im Dialog eingelesen werden

                // Parse errors are reported before validationCheck runs, and nothing is written.
                if (rc_Str.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                    return;
                }
                if (!validationCheck(out rc_Str))                     // Überprüfung der Formulardaten
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!");
                    return;
                }

                
                // Matched on comboBoxName.Text; the separator text finds no plot, so dataItem
                // stays null and the message below is shown.
                MVSinglePlot pt = localPlotList.Find(x => string.Compare(x.name, comboBoxName.Text) == 0);
                MVLegendData dataItem = pt?.mvLegend;

	            // Für plot2D und Dgl ggf. Verfahren rausfiltern, ggf. AddFct:

                if (pt?.isDglGew() == true)      // f.Dgl und AddFct oder f. AddFct
                    {
                    // The separator entry has no legend to write to.
                    if (comboBoxMethod.SelectedIndex == separatorIndex) return;

                    if (comboBoxMethod.SelectedIndex < separatorIndex)
                    {
                        dataItem = (( RalneMexGew)pt).mvMethodList.Find(x => string.Compare(x.typeName, comboBoxMethod.Text) == 0)?.mvLegend;
                    }
                    else
                    {
                        dataItem = localAddFctList[comboBoxMethod.SelectedIndex - separatorIndex - 1].mvLegend;
                    }
                }

                if (dataItem != null)
                {
                    // Data is copied only on a real difference, so dialogDataChanged reflects
                    // actual edits.
                    if (newData.isDifferentFrom(dataItem))
                    {
                        newData.copyTo(dataItem);
                        dialogDataChanged = true;
                    }
                }
                else MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Legenden-Auswahl erkannt werden!");
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex, "Bitte prüfen Sie Ihre Eingaben!");
            }
        }

	    /// <summary>
	    /// Discards all edits by emptying the local copies; the model's plot list and graphics
	    /// settings stay as they were, and DialogResult is not set here.
	    /// </summary>
	    private void buttonCancel_Click(object sender, EventArgs e)
	    {   // Auslesen des aktuellen Zustandes
            try
            {
                localPlotList.Clear();
                localAddFctList.Clear();
                Close();
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
	}
	
	    private void buttonOk_Click(object sender, EventArgs e)
	    {
            try
            {
                // Graphics are checked and updated one at a time. An unknown name stops with a
                // message before the plot list is replaced; by then, flags for graphics earlier in
                // the list have already been written.
                foreach (string grName in checkedGraphicsList)
                {
                    MVGraphics graphic = pOrgModel.mvGraphicsList.Find(x => string.Compare(x.name, grName) == 0);

                    if (graphic == null)
                    {
                        MessageBox.Show("Interner Datenfehler: Grafik [ " + grName + " ] nicht gefunden!\r\n\n" +
                                        "Wählen Sie die Grafik-Seiten, in denen diese Legenden-Definition übernommen werden soll, erneut aus!", "Hinweis");
                        return;
                    }

                    // Any single graphic whose flags differ marks the dialog as changed.
                    if (graphic.mvSettings.legendVisible != checkBoxLegendVisible.Checked ||
                        graphic.mvSettings.legendFrameDraw != checkBoxFrame.Checked) dialogDataChanged = true;

                    graphic.mvSettings.legendVisible = checkBoxLegendVisible.Checked;
                    graphic.mvSettings.legendFrameDraw = checkBoxFrame.Checked;
                }

                // The edited copies replace the model's plots inside the same list instance, so
                // every holder of pOrgPlotList sees them.
                pOrgPlotList.Clear();
                foreach (MVSinglePlot pt in localPlotList) pOrgPlotList.Add(pt);

                // Cleared so the dialog no longer holds the plot objects that now belong to the
                // model.
                localPlotList.Clear();
                localAddFctList.Clear();

                // A dialog with no changes closes without DialogResult.OK.
                if (dialogDataChanged) DialogResult = DialogResult.OK;  // um die globale Stelle mit den Temp-Graphics zu benachrichtigen (neu zeichnen)

                Close();
            }
            catch (Exception ex)
            {
                showStdExceptionMessage(ex);
            }
	    }

        // dieses Event funktioniert leider auch bei Umschaltungen und   Buttons mit  KeyPreview = true;     !!!!!
        private void MVLegendForm_KeyDown( object sender, KeyEventArgs e)
        {
            // F1 opens the help file at the keyword index. KeyPreview, set in InitializeComponent,
            // lets the form see keys before its controls do.
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Legende");
            }
            else if (e.KeyCode == Keys.Escape)
            { 
                // Escape behaves exactly like the Cancel button; the handler never reads the null
                // EventArgs.
                this.buttonCancel_Click(sender, null);
            }
        }

        #region Windows Form Designer generated code

	    /// <summary>
	    /// Clean up any resources being used.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
		    // The component container is released only on managed disposal, while the base call
		    // always runs.
		    if (disposing)
		    {
			    if (components != null) 
			    {
				    components.Dispose();
			    }
		    }
		    base.Dispose(disposing);
	    }

	    /// <summary>
	    /// Required method for Designer support - do not modify
	    /// the contents of this method with the code editor.
	    /// </summary>
        private void InitializeComponent()
        {
            this.buttonOk = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonSet = new System.Windows.Forms.Button();
            this.comboBoxName = new System.Windows.Forms.ComboBox();
            this.labelText = new System.Windows.Forms.Label();
            this.labelPlot = new System.Windows.Forms.Label();
            this.labelActive = new System.Windows.Forms.Label();
            this.checkBoxActive = new System.Windows.Forms.CheckBox();
            this.textBoxPosition = new System.Windows.Forms.TextBox();
            this.labelPosition = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.textBoxTextGreek = new RalneMex.MVTextBoxGreek();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.checkBoxFrame = new System.Windows.Forms.CheckBox();
            this.labelVisible = new System.Windows.Forms.Label();
            this.labelFrame = new System.Windows.Forms.Label();
            this.checkBoxLegendVisible = new System.Windows.Forms.CheckBox();
            this.comboBoxMethod = new System.Windows.Forms.ComboBox();
            this.labelMethod = new System.Windows.Forms.Label();
            this.labelAddFctType = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(298, 349);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(160, 23);
            this.buttonOk.TabIndex = 20;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(67, 349);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(160, 23);
            this.buttonCancel.TabIndex = 19;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonSet
            // 
            this.buttonSet.Location = new System.Drawing.Point(396, 124);
            this.buttonSet.Name = "buttonSet";
            this.buttonSet.Size = new System.Drawing.Size(75, 21);
            this.buttonSet.TabIndex = 18;
            this.buttonSet.Text = "setzen";
            this.buttonSet.UseVisualStyleBackColor = true;
            this.buttonSet.Click += new System.EventHandler(this.buttonSet_Click);
            // 
            // comboBoxName
            // 
            this.comboBoxName.FormattingEnabled = true;
            this.comboBoxName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.comboBoxName.Location = new System.Drawing.Point(151, 124);
            this.comboBoxName.MaxLength = 48;
            this.comboBoxName.Name = "comboBoxName";
            this.comboBoxName.Size = new System.Drawing.Size(198, 21);
            this.comboBoxName.TabIndex = 8;
            this.comboBoxName.SelectedIndexChanged += new System.EventHandler(this.comboBoxName_SelectedIndexChanged);
            // 
            // labelText
            // 
            this.labelText.AutoSize = true;
            this.labelText.Location = new System.Drawing.Point(9, 58);
            this.labelText.Name = "labelText";
            this.labelText.Size = new System.Drawing.Size(31, 13);
            this.labelText.TabIndex = 14;
            this.labelText.Text = "Text:";
            // 
            // labelPlot
            // 
            this.labelPlot.AutoSize = true;
            this.labelPlot.Location = new System.Drawing.Point(58, 127);
            this.labelPlot.Name = "labelPlot";
            this.labelPlot.Size = new System.Drawing.Size(28, 13);
            this.labelPlot.TabIndex = 7;
            this.labelPlot.Text = "Plot:";
            // 
            // labelActive
            // 
            this.labelActive.AutoSize = true;
            this.labelActive.Location = new System.Drawing.Point(9, 28);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new System.Drawing.Size(33, 13);
            this.labelActive.TabIndex = 12;
            this.labelActive.Text = "aktiv:";
            // 
            // checkBoxActive
            // 
            this.checkBoxActive.AutoSize = true;
            this.checkBoxActive.Location = new System.Drawing.Point(102, 28);
            this.checkBoxActive.Name = "checkBoxActive";
            this.checkBoxActive.Size = new System.Drawing.Size(15, 14);
            this.checkBoxActive.TabIndex = 13;
            this.checkBoxActive.UseVisualStyleBackColor = true;
            // 
            // textBoxPosition
            // 
            this.textBoxPosition.Location = new System.Drawing.Point(102, 85);
            this.textBoxPosition.MaxLength = 3;
            this.textBoxPosition.Name = "textBoxPosition";
            this.textBoxPosition.Size = new System.Drawing.Size(58, 20);
            this.textBoxPosition.TabIndex = 17;
            // 
            // labelPosition
            // 
            this.labelPosition.AutoSize = true;
            this.labelPosition.Location = new System.Drawing.Point(9, 88);
            this.labelPosition.Name = "labelPosition";
            this.labelPosition.Size = new System.Drawing.Size(47, 13);
            this.labelPosition.TabIndex = 16;
            this.labelPosition.Text = "Position:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.textBoxTextGreek);
            this.groupBox1.Controls.Add(this.labelActive);
            this.groupBox1.Controls.Add(this.labelText);
            this.groupBox1.Controls.Add(this.checkBoxActive);
            this.groupBox1.Controls.Add(this.labelPosition);
            this.groupBox1.Controls.Add(this.textBoxPosition);
            this.groupBox1.Location = new System.Drawing.Point(51, 197);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(322, 127);
            this.groupBox1.TabIndex = 11;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Legendeneintrag";
            // 
            // textBoxTextGreek
            // 
            this.textBoxTextGreek.AcceptsReturn = false;
            this.textBoxTextGreek.AcceptsTab = false;
            this.textBoxTextGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxTextGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxTextGreek.IsReadOnly = false;
            this.textBoxTextGreek.Location = new System.Drawing.Point(102, 51);
            this.textBoxTextGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxTextGreek.MaxLength = 32767;
            this.textBoxTextGreek.mvGreekLetterOrder = RalneMex.MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxTextGreek.Name = "textBoxTextGreek";
            this.textBoxTextGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxTextGreek.Size = new System.Drawing.Size(172, 23);
            this.textBoxTextGreek.TabIndex = 15;
            this.textBoxTextGreek.WordWrap = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.buttonGraphics);
            this.groupBox2.Controls.Add(this.checkBoxFrame);
            this.groupBox2.Controls.Add(this.labelVisible);
            this.groupBox2.Controls.Add(this.labelFrame);
            this.groupBox2.Controls.Add(this.checkBoxLegendVisible);
            this.groupBox2.Location = new System.Drawing.Point(51, 9);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(322, 91);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Allgemein";
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(168, 22);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(130, 23);
            this.buttonGraphics.TabIndex = 4;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // checkBoxFrame
            // 
            this.checkBoxFrame.AutoSize = true;
            this.checkBoxFrame.Location = new System.Drawing.Point(102, 57);
            this.checkBoxFrame.Name = "checkBoxFrame";
            this.checkBoxFrame.Size = new System.Drawing.Size(15, 14);
            this.checkBoxFrame.TabIndex = 6;
            this.checkBoxFrame.UseVisualStyleBackColor = true;
            // 
            // labelVisible
            // 
            this.labelVisible.AutoSize = true;
            this.labelVisible.Location = new System.Drawing.Point(9, 27);
            this.labelVisible.Name = "labelVisible";
            this.labelVisible.Size = new System.Drawing.Size(92, 13);
            this.labelVisible.TabIndex = 2;
            this.labelVisible.Text = "Legende sichtbar:";
            // 
            // labelFrame
            // 
            this.labelFrame.AutoSize = true;
            this.labelFrame.Location = new System.Drawing.Point(9, 57);
            this.labelFrame.Name = "labelFrame";
            this.labelFrame.Size = new System.Drawing.Size(50, 13);
            this.labelFrame.TabIndex = 5;
            this.labelFrame.Text = "Rahmen:";
            // 
            // checkBoxLegendVisible
            // 
            this.checkBoxLegendVisible.AutoSize = true;
            this.checkBoxLegendVisible.Location = new System.Drawing.Point(102, 28);
            this.checkBoxLegendVisible.Name = "checkBoxLegendVisible";
            this.checkBoxLegendVisible.Size = new System.Drawing.Size(15, 14);
            this.checkBoxLegendVisible.TabIndex = 3;
            this.checkBoxLegendVisible.UseVisualStyleBackColor = true;
            // 
            // comboBoxMethod
            // 
            this.comboBoxMethod.FormattingEnabled = true;
            this.comboBoxMethod.Location = new System.Drawing.Point(210, 160);
            this.comboBoxMethod.MaxLength = 48;
            this.comboBoxMethod.Name = "comboBoxMethod";
            this.comboBoxMethod.Size = new System.Drawing.Size(139, 21);
            this.comboBoxMethod.TabIndex = 10;
            this.comboBoxMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxMethod_SelectedIndexChanged);
            // 
            // labelMethod
            // 
            this.labelMethod.AutoSize = true;
            this.labelMethod.Location = new System.Drawing.Point(148, 163);
            this.labelMethod.Name = "labelMethod";
            this.labelMethod.Size = new System.Drawing.Size(56, 13);
            this.labelMethod.TabIndex = 9;
            this.labelMethod.Text = "Verfahren:";
            // 
            // labelAddFctType
            // 
            this.labelAddFctType.AutoSize = true;
            this.labelAddFctType.Location = new System.Drawing.Point(366, 163);
            this.labelAddFctType.Name = "labelAddFctType";
            this.labelAddFctType.Size = new System.Drawing.Size(67, 13);
            this.labelAddFctType.TabIndex = 21;
            this.labelAddFctType.Text = "addFct-Type";
            // 
            // MVFormLegend
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(529, 401);
            this.Controls.Add(this.labelAddFctType);
            this.Controls.Add(this.comboBoxMethod);
            this.Controls.Add(this.labelMethod);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonSet);
            this.Controls.Add(this.comboBoxName);
            this.Controls.Add(this.labelPlot);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(545, 440);
            this.MinimumSize = new System.Drawing.Size(545, 440);
            this.Name = "MVFormLegend";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Legende";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVLegendForm_KeyDown);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		#endregion
	}

}
