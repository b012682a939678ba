/*
 * A Windows Forms dialog that evaluates a function expression, optionally with one variable set to
 * a value, and shows the result as a real or complex number. The constructor copies the caller's
 * scalars and plots into local lists, so evaluation works on the copies. Picking a function in the
 * combo box fills the expression, variable name and start value. The calculate button reads and
 * checks the fields, disables the inputs and runs actionWorker on a background task. The worker
 * posts its result back to the UI thread through BeginInvoke, where showActionWorkerResult waits
 * for the task, re-enables the dialog and writes the result labels.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Threading.Tasks;
using MCAnalysis;

namespace RalneMex;

public class MVFormCalculator : Form
{
    /// <summary>
    /// Its mcScalarList is used to evaluate the variable's value text, and mvGraphics.name decides
    /// which functions are listed first in the combo box.
    /// </summary>
    MVModel pOrgModel;
    /// <summary>
    /// The original lists are read only in the constructor, to build the local copies.
    /// </summary>
    List<MVSinglePlot> pOrgPlotList;            // Original
    List<MCScalar> pOrgScalarList;              // Original
    /// <summary>
    /// The worker changes localScalarList for the length of one evaluation and restores it in its
    /// finally block.
    /// </summary>
    List<MVSinglePlot> localPlotList;           // Local copy of parameters
    List<MCScalar> localScalarList;             // Local copy of parameters

    /// <summary>
    /// Stays null until the first calculation; MCTask.questionForCancellation and
    /// MCTask.waitForTask receive it to check or wait on a running evaluation.
    /// </summary>
    Task? actionWorker_Task;
    /// <summary>
    /// Restored by dialogIsEnabled(true) after the wait cursor.
    /// </summary>
    Cursor orgCursor;

    private IContainer? components = null;
    private Label labelFunction;
    private ComboBox comboBoxName;
    private Label labelExpression;
    private Button buttonDoCalculation;
    private Label labelResultTag;
    private Label labelResultRe;
    private Button buttonOk;
    private Label labelSetVariable;
    private TextBox textBoxVariableValue;
    private Label labelResultIm;
    private MVTextBoxGreek textBoxFctGreek;
    private MVTextBoxGreek textBoxVariableGreek;

    /// <summary>
    /// Carries the input to the worker thread and the outcome back to the UI thread; the worker
    /// writes rc, result and excStr.
    /// </summary>
    private class MVObjPassed
    {
        /// <summary>
        /// rc starts as UNDEF, and the worker sets NO_ERROR before evaluating; negative codes mean
        /// failure, and NO_SCALAR means the expression did not give a scalar.
        /// </summary>
        public enum RCCode
        {
            CANCELLED_BY_USER   = -3,
            EXCEPTION           = -2,
            UNDEF               = -1,
            NO_ERROR            =  0,
            NO_SCALAR           =  1
        }

        public string fctStr = string.Empty;
        public MCScalar? x0 = null;
        public MCScalar? result = null;
        public RCCode rc = RCCode.UNDEF;
        public string excStr = string.Empty;
    }

    #region Load/Leave/Cancel Dialog
    public MVFormCalculator(object sender, MVModel pOM, List<MCScalar> pOSL, List<MVSinglePlot> pOSPL)
    {
        InitializeComponent();
        Icon = new System.Drawing.Icon(GetType(), "RalneMex_Icon18.ico");
        comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;

        actionWorker_Task = null;
        orgCursor = Cursor;
        pOrgModel = pOM;
        pOrgPlotList = pOSPL;
        pOrgScalarList = pOSL;

        localPlotList = new List<MVSinglePlot>();
        localScalarList = new List<MCScalar>();

        // A null source list leaves the matching local list empty instead of throwing.
        if (pOrgScalarList != null)
            foreach (MCScalar mvOr in pOrgScalarList)
                localScalarList.Add(mvOr.getCopy());

        if (pOrgPlotList != null)
            foreach (MVSinglePlot mvOr in pOrgPlotList)
                localPlotList.Add(mvOr.getCopy());

        textBoxFctGreek.setStyleToFormulaBox();
        textBoxFctGreek.MaxLength = MVFormMain.Const_greekFormula_maxLength;
        textBoxVariableGreek.Height = 21;       // == single Line (21 pixel)
        textBoxVariableGreek.MaxLength = 16;

        // Selects the first entry, or the second if the first is the separator; setting
        // SelectedIndex raises comboBoxName_SelectedIndexChanged, which fills the fields.
        updateComboBoxName();
        if (comboBoxName.Items.Count > 0)
        {
            if (string.Compare(comboBoxName.Items[0].ToString(), "--------------------") == 0)
            {
                if (comboBoxName.Items.Count > 1)
                    comboBoxName.SelectedIndex = 1;
            }
            else
                comboBoxName.SelectedIndex = 0;
        }
        return;
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }
    #endregion
    #region Basic functions

    void showStdExceptionMessage(Exception exc, string msgFirst = "")
        => MVVarious.showStdExceptionMessage(exc, msgFirst, "");

    #endregion
    #region dialog data
    /// <summary>
    /// Lists the function plots that belong to the current graphic, then a separator, then the
    /// other function plots, and tries to keep the previous selection; for example, A and C in the
    /// graphic and B outside it give A, C, separator, B.
    /// </summary>
    private void updateComboBoxName()
    {
        string? actStr = (string?)comboBoxName.SelectedItem;

        comboBoxName.Items.Clear();      // Liste löschen
        foreach (MVSinglePlot mvPl in localPlotList)      // alle Plotnamen aus Graphik 
            if (mvPl.isFunction())
                if (mvPl.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    comboBoxName.Items.Add(mvPl.name);

        // The separator is added only when both groups have entries.
        if ((comboBoxName.Items.Count > 0) &&
            (localPlotList.Count(x => (x.isFunction() && !x.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))) > 0))
        {
            comboBoxName.Items.Add("--------------------");
        }
        foreach (MVSinglePlot mvPl in localPlotList)        // nachher die ohne Graphiknamen in diesem Model
            if (mvPl.isFunction())
                if (!mvPl.mvGraphicNamesList.Contains(pOrgModel.mvGraphics.name))
                    comboBoxName.Items.Add(mvPl.name);

        comboBoxName.SelectedItem = actStr;
    }
    /// <summary>
    /// The function's xmin becomes the suggested value of the variable.
    /// </summary>
    private void fillData(MVFctDefinition mvFctDef)
    {
        textBoxFctGreek.Text = mvFctDef.mcFct.fctStr;
        textBoxVariableGreek.Text = mvFctDef.variable;
        textBoxVariableValue.Text = MVExpression.getValueString(mvFctDef.xmin, null);
    }
    #endregion

    #region Validation
    /// <summary>
    /// A variable is bound only when both its name and its value text are non-empty after
    /// preparation; otherwise the expression is evaluated without binding anything.
    /// </summary>
    private bool isWithVariable() => MVExpression.getPreparedNameString(textBoxVariableGreek.Text).Length > 0
                                  && MVExpression.prepareForProcessing(textBoxVariableValue.Text).Length > 0;

    /// <summary>
    /// The value text may itself be an expression; it is evaluated against the model's scalars. x0
    /// stays null when no variable is given or evaluation fails, and rc_Str is non-empty only on
    /// failure, with the header in front.
    /// </summary>
    private MVFctDefinition getDataItem(out MCScalar? x0, out string rc_Str)
    {
        MVFctDefinition mvFctD = new MVFctDefinition();
        string header = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

        rc_Str = string.Empty;
        x0 = null;

        MCExpressionEval mcEval = new MCExpressionEval(pOrgModel.mcScalarList, null, null);

        mvFctD.mcFct.fctStr = MVExpression.prepareForProcessing(textBoxFctGreek.Text);
        mvFctD.variable = MVExpression.getPreparedNameString(textBoxVariableGreek.Text);
        string x0Str = MVExpression.prepareForProcessing(textBoxVariableValue.Text);

        if (isWithVariable())
            try
            {
                MCSymTab mcS = mcEval.eval(x0Str, 0);
                if (mcS.isScalar())
                {
                    // The new scalar takes the variable's name, and its numeric value is copied
                    // from the evaluated result.
                    x0 = new MCScalar(mvFctD.variable, x0Str);
                    x0.getNumericValueFrom(mcS.mcScalar);
                }
                else
                    rc_Str += "- Wert der Variablen! - Message: [\"kein Skalar\"]";
            }
            catch (Exception exc)
            {
                rc_Str += "- Wert der Variablen! - Message: [\"" + exc.Message + "\"]";
            }
        if (rc_Str.Length > 0)
            rc_Str = header + rc_Str;

        return mvFctD;
    }

    /// <summary>
    /// isValidName appends its messages to rc_Str by reference, so the result is true only if no
    /// check added text.
    /// </summary>
    private bool validationCheck(MVFctDefinition mvFctDef, out string rc_Str)
    {
        rc_Str = string.Empty;
        if (mvFctDef.mcFct.fctStr.Length == 0)
            rc_Str += "- Keine Funktion eingegeben!\r\n";
        if (isWithVariable())
            MVExpression.isValidName(mvFctDef.variable, ref rc_Str, "");
        return rc_Str.Length == 0;
    }
    #endregion
    #region Event Handler

    private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            // When questionForCancellation reports a running evaluation, the selection change is
            // ignored.
            if (questionForCancellation())
                return;
            string name = comboBoxName.SelectedItem?.ToString() ?? string.Empty;
            MVFctDefinition? mvFct = (MVFctDefinition?)localPlotList.Find(x => (string.Compare(x.name, name) == 0) && x.isFunction());
            // Selecting the separator finds no plot and shows no message.
            if (mvFct is not null)
                fillData(mvFct);
            else if (string.Compare(name, "--------------------") != 0)
                MessageBox.Show("Ausgewählte Daten konnten nicht gefunden werden!");
        }
        catch (Exception exc)
        {
            showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// buttonOk stays enabled, so the dialog can still be closed while a calculation runs.
    /// </summary>
    private void dialogIsEnabled(bool isEn)
    {
        buttonDoCalculation.Enabled = isEn;

        comboBoxName.Enabled = isEn;
        textBoxFctGreek.Enabled = isEn;
        textBoxVariableGreek.Enabled = isEn;
        textBoxVariableValue.Enabled = isEn;

        this.Cursor = isEn ? orgCursor : Cursors.WaitCursor;
        // Resets the cancellation source each time the state changes.
        MCTask.resetCtsAndToken();
    }

    private bool questionForCancellation() => MCTask.questionForCancellation(actionWorker_Task, string.Empty);

    #region Evaluation in a Task

    private void buttonDoCalculation_Click(object sender, EventArgs e)
    {
        try
        {
            if (questionForCancellation())
                return;

            MVFctDefinition mvFD = getDataItem(out MCScalar? x0, out string message);
            if (message.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! Daten konnten nicht gelesen werden!\r\n\r\n" + message, "Error");
                return;
            }
            if (!this.validationCheck(mvFD, out message))
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\nMathematischer Ausdruck oder Variable ungültig.\r\n" + message, "Error");
                return;
            }

            MVObjPassed objPassed = new MVObjPassed();
            objPassed.fctStr = mvFD.mcFct.fctStr;
            objPassed.x0 = x0;

            // Must come before StartNew, because it resets the cancellation source, and the task
            // then receives the fresh MCTask.cancellationToken.
            dialogIsEnabled(false);

            actionWorker_Task = Task.Factory.StartNew(() => actionWorker(objPassed), MCTask.cancellationToken);
        }
        catch (Exception exc)
        {
            dialogIsEnabled(true);
            showStdExceptionMessage(exc, "Bitte überprüfen Sie Ihre Eingaben!");
        }
    }

    private delegate void showActionWorkerResultDelegate(MVObjPassed objPassed);

    /// <summary>
    /// Runs on a thread-pool thread. For example, if the local scalar x holds 5 and the user sets x
    /// = 2, w is that list entry, wOrg keeps 5, and x0 is copied into w so the expression sees 2;
    /// finally copies 5 back. If no x exists, x0 is added and then removed.
    /// </summary>
    private void actionWorker(object? obj_para)
    {
        MVObjPassed objPassed = (MVObjPassed)obj_para!;
        MCScalar? w = null;
        MCScalar? wOrg = null;
        try
        {
            objPassed.rc = MVObjPassed.RCCode.NO_ERROR;

            MCScalar? x0 = objPassed.x0;
            if (x0 is not null)
            {
                // localScalarList lokale Kopie mit allen Skalaren (inkl. vielleicht identisch name-Eigenschaft x0)
                w = localScalarList.Find(x => string.Compare(x.name, x0.name) == 0);
                if (w is not null)
                {
                    wOrg = w.getCopy();
                    x0.copyTo(w);
                }
                else
                {
                    w = x0;
                    localScalarList.Add(w);
                }
            }
            MCExpressionEval mcEval = new MCExpressionEval(localScalarList, null, null);
            MCSymTab mcS = mcEval.eval(objPassed.fctStr, 0);
            if (!mcS.isScalar())
                objPassed.rc = MVObjPassed.RCCode.NO_SCALAR;
            else
                objPassed.result = mcS.mcScalar;
        }
        catch (Exception exc)
        {
            objPassed.excStr = exc.Message;
            // A cancellation exception is reported as CANCELLED_BY_USER, and any other exception
            // as EXCEPTION.
            objPassed.rc = MCTask.isOperationCanceledException(exc) ? MVObjPassed.RCCode.CANCELLED_BY_USER : MVObjPassed.RCCode.EXCEPTION;
        }
        finally
        {
            if (w is not null)                      // falls ein Skalar angelegt, regeln Sie diese Situation
            {
                if (wOrg is not null)               // wenn der Skalar vorher schon vorhanden, stellen Sie ihn bei 'w' wieder her
                    wOrg.copyTo(w);
                else                                // sonst entfernen Sie den neu angelegten Skalaren aus 'localScalarList'
                    localScalarList.Remove(w);
            }
        }
        // Posts the result to the UI thread without waiting, after the finally block has restored
        // localScalarList.
        this.BeginInvoke(new showActionWorkerResultDelegate(showActionWorkerResult), objPassed);
    }

    private void showActionWorkerResult(MVObjPassed objPassed)
    {
        try
        {
            // The worker posts this call just before it returns, so the task may still be
            // finishing; the wait covers that gap. If the task did not complete, the dialog is
            // re-enabled and no result is shown.
            bool taskCompleted = MCTask.waitForTask(actionWorker_Task, MCTask.MCCancelWaitErrorMsg.TIMING_ERROR_MSG);

            dialogIsEnabled(true);

            if (!taskCompleted)
                return;

            MVObjPassed.RCCode rc = objPassed.rc;
            // Exceptions and other non-zero codes, such as NO_SCALAR or CANCELLED_BY_USER, are
            // reported with the code name and the exception text.
            if (rc == MVObjPassed.RCCode.EXCEPTION)
                MessageBox.Show("Exception aufgetreten!\r\n\nrc = [" + rc.ToString() + "]\r\n[" + objPassed.excStr + "]", "Fehler");
            else if (rc != MVObjPassed.RCCode.NO_ERROR)
                MessageBox.Show("Berechnung kehrt mit Fehlercode zurück!\r\n\nrc = [" + rc.ToString() + "]\r\n" + objPassed.excStr, "Fehler aufgetreten!");
            else
            {
                MCScalar vRes = objPassed.result!;
                if (vRes.isReal())
                {
                    labelResultRe.Text = MVExpression.getValueString(vRes.d_value, null);
                    labelResultIm.Text = string.Empty;
                }
                else if (vRes.isComplex())
                {
                    // Signs are written separately and the values are shown as absolute values;
                    // for example, Re = -1.5 and Im = 2 give "- " plus 1.5 on the first line and
                    // "+  i * " plus 2 on the second.
                    labelResultRe.Text = (MCScalar.Re(vRes) >= 0.0) ? "  " : "- ";
                    labelResultRe.Text += MVExpression.getValueString(Math.Abs(MCScalar.Re(vRes)), null);
                    labelResultIm.Text = (MCScalar.Im(vRes) >= 0.0) ? "+  " : "-  ";
                    labelResultIm.Text += "i * " + MVExpression.getValueString(Math.Abs(MCScalar.Im(vRes)), null);
                }
                else
                    throw new Exception("Das Ergebnis der Funktion ist weder ein reeller noch ein komplexer Skalar!");
            }
        }
        catch (Exception exc)
        {
            showStdExceptionMessage(exc);
        }
    }
    #endregion

    #region Click events
    /// <summary>
    /// Refuses to close while questionForCancellation reports a running evaluation.
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
        try
        {
            if (questionForCancellation())
                return;

            Close();
        }
        catch (Exception exc)
        {
            showStdExceptionMessage(exc);
        }
    }
    #endregion

    /// <summary>
    /// KeyPreview lets the form see keys before its controls. Escape acts like the close button,
    /// and plain Enter starts a calculation; SuppressKeyPress keeps the key from reaching the text
    /// box. The handlers get null for their EventArgs because they do not read it.
    /// </summary>
    private void MVCalculatorForm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F1)
            Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Online-Rechner");
        else if (e.KeyCode == Keys.Escape)
            buttonOk_Click(sender, null!);
        else if ((e.KeyCode == Keys.Enter) && (e.Modifiers == Keys.None))
        {
            buttonDoCalculation_Click(sender, null!);
            e.SuppressKeyPress = true;
        }
    }

    /// <summary>
    /// Cancels closing while questionForCancellation reports a running evaluation, so the form does
    /// not close under a live worker.
    /// </summary>
    private void MVFormCalculator_FormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            if (questionForCancellation())
                e.Cancel = true;
        }
        catch (Exception exc)
        {
            showStdExceptionMessage(exc);
        }
    }
  
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Sets up the fixed-size layout, with equal minimum and maximum sizes. The constructor later
    /// replaces the MaxLength values of comboBoxName, textBoxFctGreek and textBoxVariableGreek set
    /// here.
    /// </summary>
    private void InitializeComponent()
    {
        labelFunction = new Label();
        comboBoxName = new ComboBox();
        labelExpression = new Label();
        buttonDoCalculation = new Button();
        labelResultTag = new Label();
        labelResultRe = new Label();
        buttonOk = new Button();
        labelSetVariable = new Label();
        textBoxVariableValue = new TextBox();
        labelResultIm = new Label();
        textBoxFctGreek = new MVTextBoxGreek();
        textBoxVariableGreek = new MVTextBoxGreek();
        SuspendLayout();
        // 
        // labelFunction
        // 
        labelFunction.AutoSize = true;
        labelFunction.Location = new Point(42, 41);
        labelFunction.Name = "labelFunction";
        labelFunction.Size = new Size(51, 13);
        labelFunction.TabIndex = 0;
        labelFunction.Text = "Funktion:";
        // 
        // comboBoxName
        // 
        comboBoxName.FormattingEnabled = true;
        comboBoxName.Location = new Point(112, 38);
        comboBoxName.MaxLength = 48;
        comboBoxName.Name = "comboBoxName";
        comboBoxName.Size = new Size(239, 21);
        comboBoxName.TabIndex = 1;
        comboBoxName.SelectedIndexChanged += comboBoxName_SelectedIndexChanged;
        // 
        // labelExpression
        // 
        labelExpression.AutoSize = true;
        labelExpression.Location = new Point(42, 86);
        labelExpression.Name = "labelExpression";
        labelExpression.Size = new Size(55, 13);
        labelExpression.TabIndex = 2;
        labelExpression.Text = "Ausdruck:";
        // 
        // buttonDoCalculation
        // 
        buttonDoCalculation.Location = new Point(44, 293);
        buttonDoCalculation.Name = "buttonDoCalculation";
        buttonDoCalculation.Size = new Size(124, 23);
        buttonDoCalculation.TabIndex = 7;
        buttonDoCalculation.Text = "berechnen";
        buttonDoCalculation.UseVisualStyleBackColor = true;
        buttonDoCalculation.Click += buttonDoCalculation_Click;
        // 
        // labelResultTag
        // 
        labelResultTag.AutoSize = true;
        labelResultTag.Location = new Point(208, 298);
        labelResultTag.Name = "labelResultTag";
        labelResultTag.Size = new Size(60, 13);
        labelResultTag.TabIndex = 8;
        labelResultTag.Text = "Ergebnis = ";
        // 
        // labelResultRe
        // 
        labelResultRe.Location = new Point(263, 298);
        labelResultRe.Name = "labelResultRe";
        labelResultRe.Size = new Size(227, 13);
        labelResultRe.TabIndex = 9;
        // 
        // buttonOk
        // 
        buttonOk.Location = new Point(415, 339);
        buttonOk.Name = "buttonOk";
        buttonOk.Size = new Size(75, 23);
        buttonOk.TabIndex = 11;
        buttonOk.Text = "Schließen";
        buttonOk.UseVisualStyleBackColor = true;
        buttonOk.Click += buttonOk_Click;
        // 
        // labelSetVariable
        // 
        labelSetVariable.AutoSize = true;
        labelSetVariable.Location = new Point(172, 248);
        labelSetVariable.Name = "labelSetVariable";
        labelSetVariable.Size = new Size(13, 13);
        labelSetVariable.TabIndex = 5;
        labelSetVariable.Text = "=";
        // 
        // textBoxVariableValue
        // 
        textBoxVariableValue.Location = new Point(201, 245);
        textBoxVariableValue.MaxLength = 128;
        textBoxVariableValue.Name = "textBoxVariableValue";
        textBoxVariableValue.Size = new Size(102, 20);
        textBoxVariableValue.TabIndex = 6;
        // 
        // labelResultIm
        // 
        labelResultIm.Location = new Point(263, 318);
        labelResultIm.Name = "labelResultIm";
        labelResultIm.Size = new Size(227, 13);
        labelResultIm.TabIndex = 10;
        // 
        // textBoxFctGreek
        // 
        textBoxFctGreek.AcceptsReturn = false;
        textBoxFctGreek.AcceptsTab = false;
        textBoxFctGreek.Font = new Font("Microsoft Sans Serif", 8.25F);
        textBoxFctGreek.ImeMode = ImeMode.NoControl;
        textBoxFctGreek.IsReadOnly = false;
        textBoxFctGreek.Location = new Point(112, 82);
        textBoxFctGreek.Margin = new Padding(0);
        textBoxFctGreek.MaxLength = 32767;
        textBoxFctGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
        textBoxFctGreek.Name = "textBoxFctGreek";
        textBoxFctGreek.ScrollBars = ScrollBars.None;
        textBoxFctGreek.Size = new Size(378, 137);
        textBoxFctGreek.TabIndex = 3;
        textBoxFctGreek.WordWrap = false;
        // 
        // textBoxVariableGreek
        // 
        textBoxVariableGreek.AcceptsReturn = false;
        textBoxVariableGreek.AcceptsTab = false;
        textBoxVariableGreek.Font = new Font("Microsoft Sans Serif", 8.25F);
        textBoxVariableGreek.ImeMode = ImeMode.NoControl;
        textBoxVariableGreek.IsReadOnly = false;
        textBoxVariableGreek.Location = new Point(44, 243);
        textBoxVariableGreek.Margin = new Padding(0);
        textBoxVariableGreek.MaxLength = 32767;
        textBoxVariableGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
        textBoxVariableGreek.Name = "textBoxVariableGreek";
        textBoxVariableGreek.ScrollBars = ScrollBars.None;
        textBoxVariableGreek.Size = new Size(108, 21);
        textBoxVariableGreek.TabIndex = 4;
        textBoxVariableGreek.WordWrap = false;
        // 
        // MVFormCalculator
        // 
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        ClientSize = new Size(556, 399);
        Controls.Add(textBoxVariableGreek);
        Controls.Add(textBoxFctGreek);
        Controls.Add(labelResultIm);
        Controls.Add(textBoxVariableValue);
        Controls.Add(labelSetVariable);
        Controls.Add(buttonOk);
        Controls.Add(labelResultRe);
        Controls.Add(labelResultTag);
        Controls.Add(buttonDoCalculation);
        Controls.Add(labelExpression);
        Controls.Add(comboBoxName);
        Controls.Add(labelFunction);
        Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        KeyPreview = true;
        MaximumSize = new Size(572, 438);
        MinimumSize = new Size(572, 438);
        Name = "MVFormCalculator";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Online-Rechner";
        FormClosing += MVFormCalculator_FormClosing;
        KeyDown += MVCalculatorForm_KeyDown;
        ResumeLayout(false);
        PerformLayout();
    }
    #endregion
}
