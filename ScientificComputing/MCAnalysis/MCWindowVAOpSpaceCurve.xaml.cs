/*
 * Builds a space curve from a chosen position vector r(t) and a scalar parameter t, computes its
 * tangent and ds/dt in a background task, and shows them. All work happens on the local copies
 * held by MCWindowVAOpLists. buttonAction_Click checks the inputs, disables the controls and
 * starts symbolicActionWorker with MCTask's cancellation token. The worker hands its result back
 * to the UI thread through Dispatcher.Invoke. There showSymbolicActionWorkerResult replaces any
 * space curve of the same name and fills the labels. Apply and OK write the local lists back to
 * the caller. Each button and the closing handler first ask questionForCancellation about the
 * running task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MCAnalysis;

/// <summary>
/// Interaktionslogik für MCWindowVAOpSpaceCurve.xaml: eine Raumkurve r(t) aus einem parametrisierten
/// Vektor und dem Parameter t setzen; angezeigt werden dr/dt und ds/dt.
/// </summary>
public partial class MCWindowVAOpSpaceCurve : Window
{
    /// <summary>
    /// The caller's lists change only through lists.transferBack, in Apply or OK; everything else
    /// edits the copies.
    /// </summary>
    private readonly MCWindowVAOpLists lists;
    /// <summary>
    /// Kept so that dialogIsEnabled(true) can restore the cursor after the wait cursor.
    /// </summary>
    private readonly Cursor orgCursor;
    /// <summary>
    /// The running calculation, if any; questionForCancellation passes it to MCTask before a button
    /// or closing may act.
    /// </summary>
    private Task symbolicActionWorker_Task;
    /// <summary>
    /// Set by Apply, so that Window_Closing still reports DialogResult true after a later Cancel or
    /// close box.
    /// </summary>
    private bool dialogDataChanged;

    public MCWindowVAOpSpaceCurve(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, List<VAElement> pOVAL, string name)
    {
        InitializeComponent();
        Icon = BitmapFrame.Create(new Uri("pack://application:,,,/MCAna_Icon28.png", UriKind.RelativeOrAbsolute));
        orgCursor = Cursor;

        lists = new MCWindowVAOpLists(pOSL, pOML, pOFL, pOVAL);
        // Only position vectors that are not drafts and whose coordinate system is not a draft can
        // be chosen.
        lists.names(x => x.isPosVector()).ForEach(n => comboBox_rt.Items.Add(n));
        lists.S.ForEach(s => comboBox_t.Items.Add(s.name));
        // If name is an existing space curve, it becomes the selection; otherwise SelectedItem
        // stays null and the default branch below applies.
        updateComboBoxName(name);
        if (comboBoxName.SelectedItem == null)
        {
            comboBoxName.Text = name;
            if (comboBox_rt.Items.Count > 0) comboBox_rt.SelectedIndex = 0;
            if (comboBox_t.Items.Count > 0) comboBox_t.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Rebuilds the list from lists.VA; a name that is not a space curve leaves SelectedItem null.
    /// </summary>
    private void updateComboBoxName(string name)
    {
        comboBoxName.Items.Clear();
        foreach (VAElement v in lists.VA)
            if (v.isSpaceCurve()) comboBoxName.Items.Add(v.name);
        comboBoxName.SelectedItem = name;
    }

    // eine vorhandene Raumkurve zeigt ihren Vektor und ihren Parameter
    private void comboBoxName_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        VASpaceCurve curve = (VASpaceCurve)lists.find(x => x.isSpaceCurve(), comboBoxName.SelectedItem?.ToString() ?? string.Empty);
        if (curve == null) return;
        comboBox_rt.SelectedItem = curve.a?.name;
        // curve.t is the parameter's name, matched against the scalar names in comboBox_t.
        comboBox_t.SelectedItem = curve.t;
        // The old results belong to the previously computed curve, so they are cleared.
        labelTangent.Content = string.Empty;
        labelDsdt.Content = string.Empty;
    }

    private bool questionForCancellation()
    {
        // Each handler returns at once when this is true.
        return MCTask.questionForCancellation(symbolicActionWorker_Task);
    }

    private void dialogIsEnabled(bool isEn)
    {
        comboBoxName.IsEnabled = isEn;
        comboBox_rt.IsEnabled = isEn;
        comboBox_t.IsEnabled = isEn;
        Cursor = isEn ? orgCursor : Cursors.Wait;
        // Called before a task starts as well as after it, so the token passed to StartNew comes
        // after this reset.
        MCTask.resetCtsAndToken();
    }

    private void buttonAction_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            if (questionForCancellation()) return;

            string err = string.Empty;
            string name = MCExpression.getPreparedNameString(comboBoxName.Text);
            // Only the text appended to err counts; the return value is not used.
            MCExpression.isValidName(name, ref err);
            // A name may be reused only by a space curve, which is then replaced by the new one.
            if (lists.VA.Exists(x => string.Compare(x.name, name) == 0 && !x.isSpaceCurve()))
                err += "- Der Name [" + name + "] gehört bereits zu einem anderen Vektoranalysis-Element.\r\n";
            VAPosVector rt = (VAPosVector)lists.find(x => x.isPosVector(), comboBox_rt.SelectedItem?.ToString() ?? string.Empty);
            if (rt == null) err += "- Es ist kein parametrisierter Vektor r(t) ausgewählt.\r\n";
            string t = comboBox_t.SelectedItem?.ToString();
            if (t == null) err += "- Es ist kein Parameter t ausgewählt.\r\n";
            if (err.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + err, "Fehler");
                return;
            }

            // The curve gets rt.getCopy() as its vector and t as a name string.
            VASpaceCurve curve = new VASpaceCurve(name, (VAPosVector)rt.getCopy(), t);
            // The controls are disabled before the task starts, because the worker runs off the UI
            // thread.
            dialogIsEnabled(false);
            symbolicActionWorker_Task = Task.Factory.StartNew(() => symbolicActionWorker(curve), MCTask.cancellationToken);
        }
        catch (Exception exc)
        {
            // Re-enables the controls if starting the task threw after they were disabled.
            dialogIsEnabled(true);
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Läuft als Task: dr/dt und ds/dt bestimmen und an der Stelle des aktuellen t auswerten.
    /// </summary>
    private void symbolicActionWorker(VASpaceCurve curve)
    {
        // ch stays null on failure, which the result handler takes as the error case; rc then
        // chooses the message.
        VASpaceCurve.VACharacteristics ch = null;
        string excStr = string.Empty;
        VASpaceCurve.VACurveError rc = VASpaceCurve.VACurveError.NO_ERROR;
        try
        {
            MCExpressionEval mcEval = new MCExpressionEval(lists.S, lists.M, lists.F);
            rc = curve.calc_CharacteristicsTo_dsdt(mcEval, curve.t, out ch);
            if (rc == VASpaceCurve.VACurveError.NO_ERROR)
            {
                // Evaluates the tangent components and ds/dt numerically with the current value of
                // t in lists.S; ds/dt keeps its string and gets a numeric value as well.
                MCMatSymbolic.evalMat(mcEval, ch.T.v_kart);
                ch.dsdt.getNumericValueFrom(mcEval.eval(MCExpression.prepareForProcessing(ch.dsdt.getStringValue())).mcScalar);
            }
        }
        catch (Exception exc)
        {
            ch = null;
            excStr = exc.Message;
        }
        // Runs on the UI thread in every case, also after an exception, so the controls are
        // re-enabled.
        Dispatcher.Invoke(() => showSymbolicActionWorkerResult(curve, rc, ch, excStr));
    }

    private void showSymbolicActionWorkerResult(VASpaceCurve curve, VASpaceCurve.VACurveError rc, VASpaceCurve.VACharacteristics ch, string excStr)
    {
        try
        {
            dialogIsEnabled(true);
            if (ch == null)
            {
                // The two known codes get their own texts; any other failure shows the exception
                // message.
                string ss = rc == VASpaceCurve.VACurveError.PARAMETER_NOSCALAR_ERROR ? "Der Parameter t ist kein Skalar!"
                          : rc == VASpaceCurve.VACurveError.DATA_NULL_ERROR ? "Der Vektor r(t) hat kein (vollständiges) Koordinatensystem!"
                          : excStr;
                MCWindowVAOpLists.showCalculationError(rc, ss);
                return;
            }

            // zuerst setzen: die Auswahl in der Namensliste leert die Anzeige
            VAElement old = lists.find(x => x.isSpaceCurve(), curve.name);
            // Keeps space-curve names unique: a curve of the same name is replaced.
            if (old != null) lists.VA.Remove(old);
            lists.VA.Add(curve);
            updateComboBoxName(curve.name);

            string[] c = new string[3];
            // The three Cartesian components of the tangent, rows 0 to 2 of the column vector.
            for (int k = 0; k < 3; k++) c[k] = ch.T.v_kart.m[k, 0].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true);
            labelTangent.Content = "( " + string.Join(" ; ", c) + " )";
            labelDsdt.Content = ch.dsdt.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, true)
                              + " = " + ch.dsdt.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY);
        }
        catch (Exception exc)
        {
            MCVarious.showStdExceptionMessage(exc);
        }
    }

    private void buttonApply_Click(object sender, RoutedEventArgs e)
    {
        if (questionForCancellation()) return;
        // Apply hands back copies, so later edits in this window do not reach the caller until the
        // next Apply or OK.
        lists.transferBack(true);
        dialogDataChanged = true;
    }

    private void buttonCancel_Click(object sender, RoutedEventArgs e)
    {
        if (questionForCancellation()) return;
        Close();
    }

    private void buttonOk_Click(object sender, RoutedEventArgs e)
    {
        if (questionForCancellation()) return;
        // OK hands over the local objects themselves, because the window closes.
        lists.transferBack(false);
        DialogResult = true;
        Close();
    }

    private void Window_Closing(object sender, CancelEventArgs e)
    {
        if (questionForCancellation())
        {
            e.Cancel = true;
            return;
        }
        // After Apply the caller's lists have changed, so closing in any other way still reports
        // true.
        if (dialogDataChanged && DialogResult != true) DialogResult = true;
    }
}
