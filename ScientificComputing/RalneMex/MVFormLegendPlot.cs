/*
 * Edits the legend entry (active flag, text, integer position) of exactly one plot. The
 * constructor takes a copy of the plot and fills comboBoxName with its single name. Selecting that
 * name rebuilds comboBoxMethod, which in turn loads the matching legend into the fields. For a
 * plot where isDglGew is true, the method box lists the method type names, then a separator line
 * and the drawable add functions, and separatorIndex plus localAddFctList map the selected index
 * back to a legend object. "setzen" writes the parsed fields into that legend on the copy, and ok
 * stores the copy in the caller's array slot.
 */
using MCAnalysis;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RalneMex;

public partial class MVFormLegendPlot : Form
{
    private MVModel pOrgModel;
    private MVSinglePlot localPlot;
    /// <summary>
    /// The caller's one-element array; buttonOk_Click replaces its element, which is how the edited
    /// plot reaches the caller.
    /// </summary>
    private MVSinglePlot[] org_mvSp_Array;
    /// <summary>
    /// Drawable add functions in the order they appear after the separator in comboBoxMethod, so
    /// box index separatorIndex+1 maps to element 0.
    /// </summary>
    private List<MVAddDglFct> localAddFctList;
    /// <summary>
    /// -1 until a method list is built, then the count of method entries, which is also the
    /// separator's box index. Example: 3 methods give indices 0..2, the separator at 3, and box
    /// index 5 maps to localAddFctList[5-3-1] = [1].
    /// </summary>
    private int separatorIndex;
    /// <summary>
    /// Set only when "setzen" actually changed a legend; decides whether ok returns
    /// DialogResult.OK.
    /// </summary>
    private bool dialogDataChanged;
    private MCExpressionEval mcExpressionEval;
    private const int Const_maxLegendTextLength = 32;
    /// <summary>
    /// Throws unless pOSP_Array holds exactly one plot. SelectedIndex = 0 raises
    /// comboBoxName_SelectedIndexChanged, which fills comboBoxMethod and separatorIndex, so the
    /// search loop below depends on that assignment coming first.
    /// </summary>
    public MVFormLegendPlot(object sender, MVModel pOM, MVSinglePlot[] pOSP_Array, string addFctName)
    {
        this.InitializeComponent();
        base.Icon = new System.Drawing.Icon(base.GetType(), "RalneMex_Icon18.ico");
        this.comboBoxName.MaxLength = MVFormMain.Const_ComboBoxName_MaxLength;
        this.pOrgModel = pOM;
        if (pOSP_Array == null || pOSP_Array.Length != 1)
        {
            throw new Exception("Interner Fehler in den Übergabeparametern: [Array" + ((pOSP_Array == null) ? "=null" : (".Length=" + pOSP_Array.Length + "!=1")) + "]!");
        }
        this.org_mvSp_Array = pOSP_Array;
        // Edits go to the object returned by getCopy, not to the array element, until ok stores it
        // back.
        this.localPlot = this.org_mvSp_Array[0].getCopy();
        this.localAddFctList = new List<MVAddDglFct>();
        this.separatorIndex = -1;
        this.mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);
        this.textBoxTextGreek.Height = 21;
        this.textBoxTextGreek.MaxLength = Const_maxLegendTextLength;
        this.dialogDataChanged = false;
        this.labelAddFctType.Text = string.Empty;
        this.updateComboBoxName();
        this.comboBoxName.SelectedIndex = 0;
        if (!this.localPlot.isDglGew() || addFctName.Length <= 0)
        {
            return;
        }
        // Starts after the separator, so only add-function entries are matched against addFctName
        // in the form the box displays it.
        for (int i = this.separatorIndex + 1; i < this.comboBoxMethod.Items.Count; i++)
        {
            if (string.Compare(this.comboBoxMethod.Items[i].ToString(), this.getAddFctMethodBoxString(this.localPlot, addFctName)) == 0)
            {
                this.comboBoxMethod.SelectedIndex = i;
                break;
            }
        }
    }
    private void showStdExceptionMessage(Exception exc, string msgFirst = "")
    {
        MVVarious.showStdExceptionMessage(exc, msgFirst, "");
    }
    private void updateComboBoxName()
    {
        this.comboBoxName.Items.Clear();
        this.comboBoxName.Items.Add(this.localPlot.name);
    }
    /// <summary>
    /// Always returns a data item; rc_Str stays empty on success and gets a header plus one line
    /// per failed field otherwise. The position is taken from d even when parsing failed, and the
    /// cast to int truncates, so a parsed 2.7 becomes 2.
    /// </summary>
    private MVLegendData getDataItem(out string rc_Str)
    {
        MVLegendData mVLegendData = new MVLegendData();
        string text = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\n";
        rc_Str = string.Empty;
        mVLegendData.active = this.checkBoxActive.Checked;
        mVLegendData.text = this.textBoxTextGreek.Text.Trim();
        MVExpression.RCDouble rCDouble;
        if ((rCDouble = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxPosition.Text, out var d, this.mcExpressionEval)) != MVExpression.RCDouble.Ok)
        {
            rc_Str = rc_Str + "- Position \t- ErrorCode [" + rCDouble.ToString() + "]\r\n";
        }
        mVLegendData.position = (int)d;
        if (rc_Str.Length > 0)
        {
            rc_Str = text + rc_Str;
        }
        return mVLegendData;
    }

    /// <summary>
    /// A null legend leaves every field as it is.
    /// </summary>
    private void fillData(MVLegendData mvLegend)
    {
        if (mvLegend == null)
        {
            return;
        }
        this.checkBoxActive.Checked = mvLegend.active;
        this.textBoxTextGreek.Text = mvLegend.text;
        this.textBoxPosition.Text = mvLegend.position.ToString();
    }
    private bool validationCheck(out string rc_Str)
    {
        rc_Str = string.Empty;
        return rc_Str.Length == 0;
    }
    /// <summary>
    /// Appends " (AddFct)" only when the name equals a method type name of this plot, so an add
    /// function "Euler" beside a method "Euler" is shown as "Euler (AddFct)" and the two entries
    /// stay distinct.
    /// </summary>
    private string getAddFctMethodBoxString(MVSinglePlot pt, string addFctName)
    {
        if (pt.isDglGew())
        {
            foreach (RalneMexMethod mvMethod in ((RalneMexGew)pt).mvMethodList)
            {
                if (string.Compare(mvMethod.typeName, addFctName) == 0)
                {
                    return addFctName + " (AddFct)";
                }
            }
        }
        return addFctName;
    }

    /// <summary>
    /// Resets the add-function mapping before rebuilding. For a plot with methods, the final
    /// SelectedIndex assignment raises comboBoxMethod_SelectedIndexChanged, which loads the fields.
    /// Other plots fill the fields directly from their own legend.
    /// </summary>
    private void comboBoxName_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            MVSinglePlot mVSinglePlot = this.localPlot;
            if (mVSinglePlot == null)
            {
                return;
            }
            MVLegendData mvLegendData = mVSinglePlot.mvLegend;
            this.localAddFctList.Clear();
            this.separatorIndex = -1;
            if (mVSinglePlot.isDglGew())
            {
                this.comboBoxMethod.SelectedIndex = -1;
                this.comboBoxMethod.Items.Clear();
                foreach (RalneMexMethod mvMethod in ((RalneMexGew)mVSinglePlot).mvMethodList)
                {
                    this.comboBoxMethod.Items.Add(mvMethod.typeName);
                }
                this.separatorIndex = this.comboBoxMethod.Items.Count;
                // The separator is added only if at least one add function is drawable. Otherwise
                // separatorIndex equals Items.Count and matches no selectable entry.
                if (((RalneMexGew)mVSinglePlot).mvAddFctList.Count((MVAddDglFct x) => x.isDrawable()) > 0)
                {
                    this.comboBoxMethod.Items.Add("--------------------");
                    foreach (MVAddDglFct mvAddFct in ((RalneMexGew)mVSinglePlot).mvAddFctList)
                    {
                        if (mvAddFct.isDrawable())
                        {
                            this.comboBoxMethod.Items.Add(this.getAddFctMethodBoxString(mVSinglePlot, mvAddFct.name));
                            this.localAddFctList.Add(mvAddFct);
                        }
                    }
                }
                this.comboBoxMethod.SelectedIndex = ((this.comboBoxMethod.Items.Count > 0) ? 0 : (-1));
            }
            else
            {
                this.comboBoxMethod.SelectedIndex = -1;
                this.comboBoxMethod.Items.Clear();
                this.fillData(mvLegendData);
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Clears the type label first, so it shows text only for an add-function entry.
    /// </summary>
    private void comboBoxMethod_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            MVSinglePlot mVSinglePlot = this.localPlot;
            if (mVSinglePlot == null)
            {
                return;
            }
            MVLegendData mVLegendData = mVSinglePlot.mvLegend;
            this.labelAddFctType.Text = string.Empty;
            if (mVSinglePlot.isDglGew())
            {
                // Choosing the separator line leaves the fields unchanged.
                if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                {
                    return;
                }
                // This branch also covers SelectedIndex -1: the item text is empty, Find finds no
                // method, and fillData(null) changes nothing.
                if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                {
                    string text2 = ((this.comboBoxMethod.SelectedItem != null) ? this.comboBoxMethod.SelectedItem.ToString() : string.Empty);
                    mVLegendData = ((RalneMexGew)mVSinglePlot).mvMethodList.Find((RalneMexMethod x) => string.Compare(x.typeName, text2) == 0)?.mvLegend;
                }
                else
                {
                    MVAddDglFct mVAddDglFct = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1];
                    mVLegendData = mVAddDglFct.mvLegend;

                    this.labelAddFctType.Text = mVAddDglFct.getAddFctTypeInfoString();
                }
            }
            this.fillData(mVLegendData);
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Parse errors stop before anything is written. The target legend is found the same way as in
    /// comboBoxMethod_SelectedIndexChanged, but method entries are matched through
    /// comboBoxMethod.Text. Data is copied only when it differs from the target, so pressing
    /// "setzen" with unchanged fields leaves dialogDataChanged false.
    /// </summary>
    private void buttonSet_Click(object sender, EventArgs e)
    {
        try
        {
            MVLegendData dataItem = this.getDataItem(out var rc_Str);
            if (rc_Str.Length > 0)
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\n" + rc_Str, "Fehler");
                return;
            }
            if (!this.validationCheck(out rc_Str))
            {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!");
                return;
            }
            MVSinglePlot mVSinglePlot = this.localPlot;
            MVLegendData mVLegendData = ((mVSinglePlot != null) ? mVSinglePlot.mvLegend : null);
            if (mVSinglePlot != null && mVSinglePlot.isDglGew())
            {
                if (this.comboBoxMethod.SelectedIndex == this.separatorIndex)
                {
                    return;
                }
                if (this.comboBoxMethod.SelectedIndex < this.separatorIndex)
                {
                    mVLegendData = ((RalneMexGew)mVSinglePlot).mvMethodList.Find((RalneMexMethod x) => string.Compare(x.typeName, this.comboBoxMethod.Text) == 0)?.mvLegend;
                }
                else
                {
                    mVLegendData = this.localAddFctList[this.comboBoxMethod.SelectedIndex - this.separatorIndex - 1].mvLegend;
                }
            }
            if (mVLegendData != null && dataItem.isDifferentFrom(mVLegendData))
            {
                dataItem.copyTo(mVLegendData);
                this.dialogDataChanged = true;
            }
            else if (mVLegendData == null)
            {
                MessageBox.Show("Wählen Sie zuerst eine Funktion, Datenreihe oder Differentialgleichung mit ggf. einem Verfahren aus! Es konnte keine Legenden-Auswahl erkannt werden!");
            }
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
        }
    }

    private void buttonCancel_Click(object sender, EventArgs e)
    {
        try
        {
            this.localAddFctList.Clear();
            base.Close();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }

    /// <summary>
    /// Stores the local plot in the caller's array whether or not anything was set. DialogResult
    /// becomes OK only after a changed "setzen".
    /// </summary>
    private void buttonOk_Click(object sender, EventArgs e)
    {
        try
        {
            this.org_mvSp_Array[0] = this.localPlot;
            this.localAddFctList.Clear();
            if (this.dialogDataChanged)
            {
                base.DialogResult = DialogResult.OK;
            }
            base.Close();
        }
        catch (Exception exc)
        {
            this.showStdExceptionMessage(exc);
        }
    }
    /// <summary>
    /// KeyPreview is enabled on the form, so these keys are seen even while a child control has
    /// focus. Escape reuses the cancel handler with null event arguments, and F1 opens the help
    /// file's keyword index at "Legende".
    /// </summary>
    private void MVLegendForm_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.KeyCode == Keys.F1)
        {
            Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Legende");
        }
        else if (e.KeyCode == Keys.Escape)
        {
            this.buttonCancel_Click(sender, null);
        }
    }
}
