/*
 * Edits the coordinate system of the model's current graphic and writes the result into one or
 * more graphics of the model. The constructor reads the current graphic's coordinate system into
 * the controls through fillData. buttonOk_Click first parses every text field with getDataItem and
 * then checks ranges with validationCheck. Only when both pass does it copy the new values into
 * each graphic named in checkedGraphicsList. That list starts with the current graphic's name and
 * is handed to the graphics selection dialog. F1 opens the help file and Escape closes the form
 * through the cancel handler.
 */
namespace RalneMex
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Windows.Input;
    using MCAnalysis;

    /// <summary>
    /// MVFormCosys.
    /// Form zum Einstellen der Eigenschaft eines Koordinatensystems im Modell.
    /// </summary>
    public class MVFormCosys : Form
    {
        /// <summary>
        /// Aktuelles Diagramm/Model
        /// </summary>
        private MVModel pOrgModel;
        /// <summary>
        /// Orginal-Koordinatensystem.
        /// </summary>
        private MVCoordSys csOrg;
        /// <summary>
        /// Liste der beim letzten mal ausgewählten Diagramme zum verteilen des Koordinatensystemes.
        /// </summary>
        private List<string> checkedGraphicsList;
        /// <summary>
        /// Maximale Länge der Bezeichnung eines Koordinatensystems.
        /// </summary>
        private const int Const_maxLabelLength = 16;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelAxis;
        private System.Windows.Forms.Label labelX0x;
        private System.Windows.Forms.TextBox textBoxX0x;
        private System.Windows.Forms.Label labelX0y;
        private System.Windows.Forms.TextBox textBoxX0y;
        private System.Windows.Forms.Label labelRange;
        private System.Windows.Forms.Label labelXmin;
        private System.Windows.Forms.TextBox textBoxXmin;
        private System.Windows.Forms.Label labelXmax;
        private System.Windows.Forms.TextBox textBoxXmax;
        private System.Windows.Forms.Label labelYmin;
        private System.Windows.Forms.TextBox textBoxYmin;
        private System.Windows.Forms.Label labelYmax;
        private System.Windows.Forms.TextBox textBoxYmax;
        private System.Windows.Forms.Label labelStyle;
        private System.Windows.Forms.RadioButton radioButtonXlinear;
        private System.Windows.Forms.RadioButton radioButtonXlog;
        private System.Windows.Forms.RadioButton radioButtonYlinear;
        private System.Windows.Forms.RadioButton radioButtonYlog;
        private System.Windows.Forms.Label labelGrid;
        private System.Windows.Forms.Label labelXstart;
        private System.Windows.Forms.TextBox textBoxXstart;
        private System.Windows.Forms.Label labelXdelta;
        private System.Windows.Forms.TextBox textBoxXdelta;
        private System.Windows.Forms.Label labelYstart;
        private System.Windows.Forms.TextBox textBoxYstart;
        private System.Windows.Forms.Label labelYdelta;
        private System.Windows.Forms.TextBox textBoxYdelta;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.GroupBox groupBoxYStyle;
        private System.Windows.Forms.GroupBox groupBoxXStyle;
        private System.Windows.Forms.Label labelx;
        private System.Windows.Forms.Label labely;
        private System.Windows.Forms.CheckBox checkBoxGridLines;
        private System.Windows.Forms.Button buttonGraphics;
        private System.Windows.Forms.CheckBox checkBoxYdB;
        /// <summary>
        /// Label x-Achse.
        /// </summary>
        private MVTextBoxGreek textBoxLabelxGreek;
        /// <summary>
        /// Label y-Achse.
        /// </summary>
        private MVTextBoxGreek textBoxLabelyGreek;
        /// <summary>
        /// Built over the model's scalar list in the constructor and passed into every parse call
        /// in getDataItem, so all ten numeric fields are evaluated by the same evaluator.
        /// </summary>
        private MCAnalysis.MCExpressionEval mcExpressionEval;
        /// <summary>
        /// Konstruktor MVFormCosys.
        /// </summary>
        /// <param name="sender">Object (Assoziation).</param>
        /// <param name="pOM">Aktuelles Modell.</param>
        public MVFormCosys(object sender, MVModel pOM)
        {
            // Must run first, because every following line sets properties on controls that
            // InitializeComponent creates.
            this.InitializeComponent();

            // verwendete Icon-Bild
            this.Icon = new System.Drawing.Icon(this.GetType(), "RalneMex_Icon18.ico");

            this.pOrgModel = pOM;                     // zugewiesenes Model

            // The dialog only reads its initial values from this object; edits reach a coordinate
            // system only through copyTo in buttonOk_Click.
            this.csOrg = this.pOrgModel.mvGraphics.cs;    // Zuweisung orginal Coordinatensystem

            mcExpressionEval = new MCExpressionEval(this.pOrgModel.mcScalarList, null, null);

            // Die Höhe des Controls wird nicht immer richtig in Designer aktualisiert,
            // deshalb wird es hier im Programmcode gesetzt.
            this.textBoxLabelxGreek.Height = 21;
            // max. Länge des Textes
            this.textBoxLabelxGreek.MaxLength = MVFormCosys.Const_maxLabelLength;
            // Die Höhe des Controls wird nicht immer richtig in Designer aktualisiert,
            // deshalb wird es hier im Programmcode gesetzt.
            this.textBoxLabelyGreek.Height = 21;
            // max. Länge des Textes
            this.textBoxLabelyGreek.MaxLength = MVFormCosys.Const_maxLabelLength;

            // Liste der Diagrame in der die Einstellung des Koordinatensystemes aktuallisiert werden soll.
            // initial nur das aktuelle Diagramm. Änderung = Diagramme in denen ebenfalls das Koordinatensystem aktulasiert werden soll.
            this.checkedGraphicsList = new List<string> { this.pOrgModel.mvGraphics.name };

            // Called last, after the controls exist and csOrg is set.
            this.fillData(this.csOrg);

        } // Ende Konstruktor

        /// <summary>
        /// Anzeige einer Standardfehlermeldung.
        /// </summary>
        /// <param name="exc">Exception.</param>
        /// <param name="msgFirst">Meldungstext, der vor dem eigentlichen Exception-Text angedruckt wird.</param>
        private void showStdExceptionMessage(Exception exc, string msgFirst = "")
        {
             // Forwards to the shared helper and passes an empty string as its third argument.
             MVVarious.showStdExceptionMessage(exc, msgFirst, "");
        }

        /// <summary>
        /// Befüllung der Eingabedialogzeilen.
        /// </summary>
        /// <param name="cp">Struktur des Koordinatensystemes.</param>
        private void fillData(MVCoordSys cp)
        {
            // Every numeric value is turned back into text with a null second argument, the same
            // pattern used for all ten fields below.
            this.textBoxX0x.Text = MVExpression.getValueString(cp.x0[0], null);
            this.textBoxX0y.Text = MVExpression.getValueString(cp.x0[1], null);

            this.textBoxXmin.Text = MVExpression.getValueString(cp.xmin, null);
            this.textBoxXmax.Text = MVExpression.getValueString(cp.xmax, null);
            this.textBoxYmin.Text = MVExpression.getValueString(cp.ymin, null);
            this.textBoxYmax.Text = MVExpression.getValueString(cp.ymax, null);

            this.textBoxXstart.Text = MVExpression.getValueString(cp.grid_xstart, null);
            this.textBoxXdelta.Text = MVExpression.getValueString(cp.grid_xdelta, null);
            this.textBoxYstart.Text = MVExpression.getValueString(cp.grid_ystart, null);
            this.textBoxYdelta.Text = MVExpression.getValueString(cp.grid_ydelta, null);

            this.textBoxLabelxGreek.Text = cp.labelx;
            this.textBoxLabelyGreek.Text = cp.labely;

            // Any style other than LOGARITHM, whatever it is, is shown as linear.
            if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                this.radioButtonXlog.Checked = true;
            else
                this.radioButtonXlinear.Checked = true;
            if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
                this.radioButtonYlog.Checked = true;
            else
                this.radioButtonYlinear.Checked = true;
            // Set after the radio buttons, so the CheckedChanged handler of radioButtonYlinear,
            // which clears this box, cannot overwrite the stored flag.
            this.checkBoxYdB.Checked = cp.yStyle_dB;

            this.checkBoxGridLines.Checked = cp.grid_LinesVisible;
        }

        /// <summary>
        /// Liest die aktuellen Eingaben in Datenstruktur.
        /// </summary>
        /// <param name="rc_Str">Inhalt eventueller Fehlermeldungen.</param>
        /// <returns>Datenstruktur für Koordinatensystem.</returns>
        private MVCoordSys getDataItem(out string rc_Str)
        {
            // A fresh object whose numeric fields are filled directly through the out parameters
            // below; a field that fails to parse keeps whatever the parse call wrote.
            MVCoordSys cp = new MVCoordSys();

            // Prepended only when at least one field failed, so an empty rc_Str tells callers that
            // all fields parsed.
            string header = "Es konnten nicht alle Felder fehlerfrei eingelesen werden:\r\n\r\n";

            //--------------------------ab hier wird überprüft, ob einer der Rückgabewerte vom string einen Double wert ergibt.-----------------------------------------------
            rc_Str = string.Empty;
            MVExpression.RCDouble rcD;
            // Each field is parsed on its own and a failure does not stop the rest, so one message
            // lists every bad field; for example, bad x_min and y_delta produce two lines, each
            // with its RCDouble code.
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxX0x.Text, out cp.x0[0], this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- x0.x \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxX0y.Text, out cp.x0[1], this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- x0.y \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxXmin.Text, out cp.xmin, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- x_min \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxXmax.Text, out cp.xmax, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- x_max \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxYmin.Text, out cp.ymin, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- y_min \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxYmax.Text, out cp.ymax, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- y_max \t\t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxXstart.Text, out cp.grid_xstart, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- Gitter x_start \t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxXdelta.Text, out cp.grid_xdelta, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- Gitter x_delta \t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxYstart.Text, out cp.grid_ystart, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- Gitter y_start \t- ErrorCode [{rcD}]\r\n";
            }
            if ((rcD = MVExpression.getDoubleFromStringWithErrorCode(this.textBoxYdelta.Text, out cp.grid_ydelta, this.mcExpressionEval)) != MVExpression.RCDouble.ok)
            {
                rc_Str += $"- Gitter y_delta \t- ErrorCode [{rcD}]\r\n";
            }
            // The checkbox, radio button and label values are copied even when parsing failed,
            // though callers drop cp in that case.
            cp.grid_LinesVisible = this.checkBoxGridLines.Checked;

            cp.xStyle = this.radioButtonXlog.Checked ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
            cp.yStyle = this.radioButtonYlog.Checked ? MVCoordSys.mvCSStyle.LOGARITHM : MVCoordSys.mvCSStyle.LINEAR;
            cp.yStyle_dB = this.checkBoxYdB.Checked;

            cp.labelx = this.textBoxLabelxGreek.Text;
            cp.labely = this.textBoxLabelyGreek.Text;

            // A non-empty result is header plus one line per failed field.
            if (rc_Str.Length > 0)
            {
                rc_Str = header + rc_Str;
            }
            return cp;
        }

        /// <summary>
        /// Prüft die eingaben auf Überschreitung von Bereichen etc.
        /// </summary>
        /// <param name="cp">Struktur der einzugebenden Werten.</param>
        /// <param name="rc_Str">Inhalt eventueller Fehlermeldungen.</param>
        /// <returns>true: ok.</returns>
        private bool validationCheck(MVCoordSys cp, out string rc_Str)
        {

            rc_Str = string.Empty;

            //----------------------------------Ab hier wird überprüft, ob die inhalte der textboxen im jeweiligen Bereich Plausibel sind (also er überprüft auf bsp. xmin>xmax, etc.-------
            if (cp.xmin >= cp.xmax)
                rc_Str += "- x_min größer oder gleich x_max!\r\n";
            if (cp.ymin >= cp.ymax)
                rc_Str += "- y_min größer oder gleich y_max!\r\n";
            // The bounds are inclusive, so an origin exactly on xmin or xmax is accepted.
            if ((cp.x0[0] > cp.xmax) || (cp.x0[0] < cp.xmin))
                rc_Str += "- x-Ursprung (x0.x) nicht im Bereich x_min, x_max!\r\n";
            if ((cp.x0[1] > cp.ymax) || (cp.x0[1] < cp.ymin))
                rc_Str += "- y-Ursprung (x0.y) nicht im Bereich y_min, y_max!\r\n";
            if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM)
            {
                // On a log axis the minimum must be strictly positive; xmin = 0 is rejected.
                if (cp.xmin <= 0.0)
                    rc_Str += "- x-Achsen log-Skala und x_min kleiner oder gleich 0!\r\n";
            }
            if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM)
            {
                if (cp.ymin <= 0.0)
                    rc_Str += "- y-Achsen log-Skala und y_min kleiner oder gleich 0!\r\n";
            }
            // The grid start is checked only when delta is positive; for example, xstart = -1 with
            // xdelta = 0 passes.
            if (cp.xStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.grid_xstart <= 0 && cp.grid_xdelta > 0.0)
            {
                rc_Str += "- x-Achsen log-Skala und Gitter x_start kleiner oder gleich 0!\r\n";
            }
            if (cp.yStyle == MVCoordSys.mvCSStyle.LOGARITHM && cp.grid_ystart <= 0 && cp.grid_ydelta > 0.0)
            {
                rc_Str += "- y-Achsen log-Skala und Gitter y_start kleiner oder gleich 0!\r\n";
            }
            // Again only with a positive delta; a start equal to xmax is allowed.
            if (cp.grid_xstart > cp.xmax && cp.grid_xdelta > 0.0)
            {
                rc_Str += "- Gitter x_start größer als x_max!\r\n";
            }
            if (cp.grid_ystart > cp.ymax && cp.grid_ydelta > 0.0)
            {
                rc_Str += "- Gitter y_start größer als y_max!\r\n";
            }
            // The line count comes from MVCoordSys itself and is compared against a limit of 400
            // per axis.
            if (cp.getNrOfGrid_xLines() > 400.0)
            {
                rc_Str += "- Anzahl der x-Gitterlinien oder x-Achsenmarkierungen größer als [400]!\r\n";
            }
            if (cp.getNrOfGrid_yLines() > 400.0)
            {
                rc_Str += "- Anzahl der y-Gitterlinien oder y-Achsenmarkierungen größer als [400]!\r\n";
            }

            // The message is shown here, so buttonOk_Click acts only on the return value and shows
            // nothing of its own.
            if (rc_Str.Length > 0) MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rc_Str, "Fehler");

            // True only if none of the checks above added a line.
            return (rc_Str.Length == 0);
        }

        /// <summary>
        /// Button: Auswahl der in welchen Grafiken die aktuellen CS-Zuweisungen angewendet werden sollen.
        /// </summary>
        private void buttonGraphics_Click(object sender, EventArgs e)
        {
            try
            {
                using MVFormPlotGraphics formPlotGraphics = new MVFormPlotGraphics(this.pOrgModel.mvGraphicsList, string.Empty, this.checkedGraphicsList)
                {
                    Text = "Auswahl der Grafikseiten",
                };
                formPlotGraphics.ShowDialog();

            } // try buttonGraphics_Click
            catch (Exception exc)
            {
                // Exception-Behandlung Standard
                this.showStdExceptionMessage(exc);
            }

        } // Ende buttonGraphics_Click

        /// <summary>
        /// Button: Abbrechen.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            // Closes without setting DialogResult, and no graphic is changed.
            this.Close();
        }
        /// <summary>
        /// Button: OK.
        /// </summary>
        private void buttonOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                MVCoordSys cp;
                string rcHeader;

                cp = this.getDataItem(out rcHeader);
                // Parse errors return early with the form still open, so validationCheck never
                // sees half-parsed values.
                if (rcHeader.Length > 0)
                {
                    MessageBox.Show("Bitte prüfen Sie Ihre Eingaben!\r\n\r\n" + rcHeader, "Fehler");
                    return;
                }
                // On false the form stays open and the user can correct the input.
                if (this.validationCheck(cp, out rcHeader))
                {
                    foreach (var grName in this.checkedGraphicsList)
                    {
                        MVGraphics graphic;

                        // string.Compare with two arguments is culture-sensitive and
                        // case-sensitive; Find returns the first graphic whose name matches.
                        graphic = this.pOrgModel.mvGraphicsList.Find(x => string.Compare(x.name, grName) == 0);
                        // A missing name ends the loop with the form kept open, while graphics
                        // handled earlier in the loop have already received cp.
                        if (graphic == null)
                        {
                            MessageBox.Show(
                                $"Interner Datenfehler: Grafik [ {grName} ] nicht gefunden!\r\n\r\nWählen Sie die Grafik-Seiten, in denen diese Koordinatensystem-Definition übernommen werden soll, erneut aus!"
                                , "Hinweis");
                            this.DialogResult = DialogResult.None;
                            return;

                        }
                        // Only coordinate systems that differ are overwritten, so DialogResult
                        // becomes OK only when at least one graphic actually changed.
                        if (cp.differsFrom(graphic.cs))
                        {
                            cp.copyTo(graphic.cs);

                            this.DialogResult = DialogResult.OK;
                        }
                    }
                    // Reached after every listed graphic was found, whether or not any of them
                    // changed.
                    this.Close();
                }
            } // try buttonOk_Click
            catch (Exception exc)
            {
                // Exception-Behandlung Standard
                this.showStdExceptionMessage(exc, "Bitte prüfen Sie Ihre Eingaben!");
            }

        } // Ende buttonOk_Click

        #region help_functions

        /// <summary>
        /// Tastenmanagement für Textbox "Label x" und "Label y"
        /// </summary>
        private void greekUserControl_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Uses System.Windows.Input key codes, unlike MVCosysForm_KeyDown, which uses Windows
            // Forms Keys; both open the same help keyword and send Escape to the cancel handler.
            if (e.Key == Key.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Koordinatensystem");
            }
            else if (e.Key == Key.Escape)
                this.buttonCancel_Click(sender, null);
            return;
        }

        #endregion help_functions

        /// <summary>
        /// Konsistenz-Logik für CheckBox (dB) an y-Achse.
        /// </summary>
        private void radioButtonYlinear_CheckedChanged(object sender, EventArgs e)
        {
            // Returning the y axis to linear clears dB, but choosing log does not set it, and dB
            // can still be ticked by hand while the axis is linear.
            if (this.radioButtonYlinear.Checked)
                this.checkBoxYdB.Checked = false;
        }

        /// <summary>
        /// MVCosysForm_KeyDown
        /// Tastenmanagement.
        /// </summary>
        private void MVCosysForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // The designer sets KeyPreview to true, so the form sees these keys before the control
            // that has focus.
            if (e.KeyCode == Keys.F1)
            {
                Help.ShowHelp(this, "RalneMexHelp.chm", HelpNavigator.KeywordIndex, "Koordinatensystem");
            }
            else if (e.KeyCode == Keys.Escape)
                this.buttonCancel_Click(sender, null);
        }

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">true, wenn verwaltete Ressourcen gelöscht werden sollen.</param>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer component container, if there is one, before the base class
            // disposes the form and its controls.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelAxis = new System.Windows.Forms.Label();
            this.labelX0x = new System.Windows.Forms.Label();
            this.textBoxX0x = new System.Windows.Forms.TextBox();
            this.labelX0y = new System.Windows.Forms.Label();
            this.textBoxX0y = new System.Windows.Forms.TextBox();
            this.labelRange = new System.Windows.Forms.Label();
            this.labelXmin = new System.Windows.Forms.Label();
            this.textBoxXmin = new System.Windows.Forms.TextBox();
            this.labelXmax = new System.Windows.Forms.Label();
            this.textBoxXmax = new System.Windows.Forms.TextBox();
            this.labelYmin = new System.Windows.Forms.Label();
            this.textBoxYmin = new System.Windows.Forms.TextBox();
            this.labelYmax = new System.Windows.Forms.Label();
            this.textBoxYmax = new System.Windows.Forms.TextBox();
            this.labelStyle = new System.Windows.Forms.Label();
            this.radioButtonXlinear = new System.Windows.Forms.RadioButton();
            this.radioButtonXlog = new System.Windows.Forms.RadioButton();
            this.radioButtonYlinear = new System.Windows.Forms.RadioButton();
            this.radioButtonYlog = new System.Windows.Forms.RadioButton();
            this.labelGrid = new System.Windows.Forms.Label();
            this.labelXstart = new System.Windows.Forms.Label();
            this.textBoxXstart = new System.Windows.Forms.TextBox();
            this.labelXdelta = new System.Windows.Forms.Label();
            this.textBoxXdelta = new System.Windows.Forms.TextBox();
            this.labelYstart = new System.Windows.Forms.Label();
            this.textBoxYstart = new System.Windows.Forms.TextBox();
            this.labelYdelta = new System.Windows.Forms.Label();
            this.textBoxYdelta = new System.Windows.Forms.TextBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.groupBoxYStyle = new System.Windows.Forms.GroupBox();
            this.checkBoxYdB = new System.Windows.Forms.CheckBox();
            this.groupBoxXStyle = new System.Windows.Forms.GroupBox();
            this.labelx = new System.Windows.Forms.Label();
            this.labely = new System.Windows.Forms.Label();
            this.checkBoxGridLines = new System.Windows.Forms.CheckBox();
            this.buttonGraphics = new System.Windows.Forms.Button();
            this.textBoxLabelxGreek = new MVTextBoxGreek();
            this.textBoxLabelyGreek = new MVTextBoxGreek();
            this.groupBoxYStyle.SuspendLayout();
            this.groupBoxXStyle.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAxis
            // 
            this.labelAxis.AutoSize = true;
            this.labelAxis.Location = new System.Drawing.Point(36, 32);
            this.labelAxis.Name = "labelAxis";
            this.labelAxis.Size = new System.Drawing.Size(46, 13);
            this.labelAxis.TabIndex = 0;
            this.labelAxis.Text = "Achsen:";
            // 
            // labelX0x
            // 
            this.labelX0x.AutoSize = true;
            this.labelX0x.Location = new System.Drawing.Point(92, 32);
            this.labelX0x.Name = "labelX0x";
            this.labelX0x.Size = new System.Drawing.Size(29, 13);
            this.labelX0x.TabIndex = 1;
            this.labelX0x.Text = "x0.x:";
            // 
            // textBoxX0x
            // 
            this.textBoxX0x.Location = new System.Drawing.Point(143, 29);
            this.textBoxX0x.MaxLength = 64;
            this.textBoxX0x.Name = "textBoxX0x";
            this.textBoxX0x.Size = new System.Drawing.Size(64, 20);
            this.textBoxX0x.TabIndex = 1;
            // 
            // labelX0y
            // 
            this.labelX0y.AutoSize = true;
            this.labelX0y.Location = new System.Drawing.Point(260, 32);
            this.labelX0y.Name = "labelX0y";
            this.labelX0y.Size = new System.Drawing.Size(29, 13);
            this.labelX0y.TabIndex = 3;
            this.labelX0y.Text = "x0.y:";
            // 
            // textBoxX0y
            // 
            this.textBoxX0y.Location = new System.Drawing.Point(311, 29);
            this.textBoxX0y.MaxLength = 64;
            this.textBoxX0y.Name = "textBoxX0y";
            this.textBoxX0y.Size = new System.Drawing.Size(64, 20);
            this.textBoxX0y.TabIndex = 11;
            // 
            // labelRange
            // 
            this.labelRange.AutoSize = true;
            this.labelRange.Location = new System.Drawing.Point(36, 113);
            this.labelRange.Name = "labelRange";
            this.labelRange.Size = new System.Drawing.Size(46, 13);
            this.labelRange.TabIndex = 5;
            this.labelRange.Text = "Bereich:";
            // 
            // labelXmin
            // 
            this.labelXmin.AutoSize = true;
            this.labelXmin.Location = new System.Drawing.Point(92, 113);
            this.labelXmin.Name = "labelXmin";
            this.labelXmin.Size = new System.Drawing.Size(37, 13);
            this.labelXmin.TabIndex = 6;
            this.labelXmin.Text = "x_min:";
            // 
            // textBoxXmin
            // 
            this.textBoxXmin.Location = new System.Drawing.Point(143, 110);
            this.textBoxXmin.MaxLength = 64;
            this.textBoxXmin.Name = "textBoxXmin";
            this.textBoxXmin.Size = new System.Drawing.Size(64, 20);
            this.textBoxXmin.TabIndex = 3;
            // 
            // labelXmax
            // 
            this.labelXmax.AutoSize = true;
            this.labelXmax.Location = new System.Drawing.Point(92, 148);
            this.labelXmax.Name = "labelXmax";
            this.labelXmax.Size = new System.Drawing.Size(40, 13);
            this.labelXmax.TabIndex = 8;
            this.labelXmax.Text = "x_max:";
            // 
            // textBoxXmax
            // 
            this.textBoxXmax.Location = new System.Drawing.Point(143, 145);
            this.textBoxXmax.MaxLength = 64;
            this.textBoxXmax.Name = "textBoxXmax";
            this.textBoxXmax.Size = new System.Drawing.Size(64, 20);
            this.textBoxXmax.TabIndex = 4;
            // 
            // labelYmin
            // 
            this.labelYmin.AutoSize = true;
            this.labelYmin.Location = new System.Drawing.Point(260, 113);
            this.labelYmin.Name = "labelYmin";
            this.labelYmin.Size = new System.Drawing.Size(37, 13);
            this.labelYmin.TabIndex = 10;
            this.labelYmin.Text = "y_min:";
            // 
            // textBoxYmin
            // 
            this.textBoxYmin.Location = new System.Drawing.Point(311, 110);
            this.textBoxYmin.MaxLength = 64;
            this.textBoxYmin.Name = "textBoxYmin";
            this.textBoxYmin.Size = new System.Drawing.Size(64, 20);
            this.textBoxYmin.TabIndex = 13;
            // 
            // labelYmax
            // 
            this.labelYmax.AutoSize = true;
            this.labelYmax.Location = new System.Drawing.Point(260, 148);
            this.labelYmax.Name = "labelYmax";
            this.labelYmax.Size = new System.Drawing.Size(40, 13);
            this.labelYmax.TabIndex = 12;
            this.labelYmax.Text = "y_max:";
            // 
            // textBoxYmax
            // 
            this.textBoxYmax.Location = new System.Drawing.Point(311, 145);
            this.textBoxYmax.MaxLength = 64;
            this.textBoxYmax.Name = "textBoxYmax";
            this.textBoxYmax.Size = new System.Drawing.Size(64, 20);
            this.textBoxYmax.TabIndex = 14;
            // 
            // labelStyle
            // 
            this.labelStyle.AutoSize = true;
            this.labelStyle.Location = new System.Drawing.Point(36, 194);
            this.labelStyle.Name = "labelStyle";
            this.labelStyle.Size = new System.Drawing.Size(37, 13);
            this.labelStyle.TabIndex = 14;
            this.labelStyle.Text = "Skala:";
            // 
            // radioButtonXlinear
            // 
            this.radioButtonXlinear.AutoSize = true;
            this.radioButtonXlinear.Checked = true;
            this.radioButtonXlinear.Location = new System.Drawing.Point(48, 21);
            this.radioButtonXlinear.Name = "radioButtonXlinear";
            this.radioButtonXlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonXlinear.TabIndex = 6;
            this.radioButtonXlinear.TabStop = true;
            this.radioButtonXlinear.Text = "linear";
            this.radioButtonXlinear.UseVisualStyleBackColor = true;
            // 
            // radioButtonXlog
            // 
            this.radioButtonXlog.AutoSize = true;
            this.radioButtonXlog.Location = new System.Drawing.Point(48, 44);
            this.radioButtonXlog.Name = "radioButtonXlog";
            this.radioButtonXlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonXlog.TabIndex = 7;
            this.radioButtonXlog.Text = "log";
            this.radioButtonXlog.UseVisualStyleBackColor = true;
            // 
            // radioButtonYlinear
            // 
            this.radioButtonYlinear.AutoSize = true;
            this.radioButtonYlinear.Checked = true;
            this.radioButtonYlinear.Location = new System.Drawing.Point(48, 21);
            this.radioButtonYlinear.Name = "radioButtonYlinear";
            this.radioButtonYlinear.Size = new System.Drawing.Size(50, 17);
            this.radioButtonYlinear.TabIndex = 15;
            this.radioButtonYlinear.TabStop = true;
            this.radioButtonYlinear.Text = "linear";
            this.radioButtonYlinear.UseVisualStyleBackColor = true;
            this.radioButtonYlinear.CheckedChanged += new System.EventHandler(this.radioButtonYlinear_CheckedChanged);
            // 
            // radioButtonYlog
            // 
            this.radioButtonYlog.AutoSize = true;
            this.radioButtonYlog.Location = new System.Drawing.Point(48, 44);
            this.radioButtonYlog.Name = "radioButtonYlog";
            this.radioButtonYlog.Size = new System.Drawing.Size(39, 17);
            this.radioButtonYlog.TabIndex = 16;
            this.radioButtonYlog.Text = "log";
            this.radioButtonYlog.UseVisualStyleBackColor = true;
            // 
            // labelGrid
            // 
            this.labelGrid.AutoSize = true;
            this.labelGrid.Location = new System.Drawing.Point(36, 260);
            this.labelGrid.Name = "labelGrid";
            this.labelGrid.Size = new System.Drawing.Size(35, 13);
            this.labelGrid.TabIndex = 19;
            this.labelGrid.Text = "Gitter:";
            // 
            // labelXstart
            // 
            this.labelXstart.AutoSize = true;
            this.labelXstart.Location = new System.Drawing.Point(92, 260);
            this.labelXstart.Name = "labelXstart";
            this.labelXstart.Size = new System.Drawing.Size(41, 13);
            this.labelXstart.TabIndex = 20;
            this.labelXstart.Text = "x_start:";
            // 
            // textBoxXstart
            // 
            this.textBoxXstart.Location = new System.Drawing.Point(143, 257);
            this.textBoxXstart.MaxLength = 64;
            this.textBoxXstart.Name = "textBoxXstart";
            this.textBoxXstart.Size = new System.Drawing.Size(64, 20);
            this.textBoxXstart.TabIndex = 8;
            // 
            // labelXdelta
            // 
            this.labelXdelta.AutoSize = true;
            this.labelXdelta.Location = new System.Drawing.Point(92, 295);
            this.labelXdelta.Name = "labelXdelta";
            this.labelXdelta.Size = new System.Drawing.Size(33, 13);
            this.labelXdelta.TabIndex = 22;
            this.labelXdelta.Text = "delta:";
            // 
            // textBoxXdelta
            // 
            this.textBoxXdelta.Location = new System.Drawing.Point(143, 292);
            this.textBoxXdelta.MaxLength = 64;
            this.textBoxXdelta.Name = "textBoxXdelta";
            this.textBoxXdelta.Size = new System.Drawing.Size(64, 20);
            this.textBoxXdelta.TabIndex = 9;
            // 
            // labelYstart
            // 
            this.labelYstart.AutoSize = true;
            this.labelYstart.Location = new System.Drawing.Point(260, 260);
            this.labelYstart.Name = "labelYstart";
            this.labelYstart.Size = new System.Drawing.Size(41, 13);
            this.labelYstart.TabIndex = 24;
            this.labelYstart.Text = "y_start:";
            // 
            // textBoxYstart
            // 
            this.textBoxYstart.Location = new System.Drawing.Point(311, 257);
            this.textBoxYstart.MaxLength = 64;
            this.textBoxYstart.Name = "textBoxYstart";
            this.textBoxYstart.Size = new System.Drawing.Size(64, 20);
            this.textBoxYstart.TabIndex = 18;
            // 
            // labelYdelta
            // 
            this.labelYdelta.AutoSize = true;
            this.labelYdelta.Location = new System.Drawing.Point(260, 295);
            this.labelYdelta.Name = "labelYdelta";
            this.labelYdelta.Size = new System.Drawing.Size(33, 13);
            this.labelYdelta.TabIndex = 26;
            this.labelYdelta.Text = "delta:";
            // 
            // textBoxYdelta
            // 
            this.textBoxYdelta.Location = new System.Drawing.Point(311, 292);
            this.textBoxYdelta.MaxLength = 64;
            this.textBoxYdelta.Name = "textBoxYdelta";
            this.textBoxYdelta.Size = new System.Drawing.Size(64, 20);
            this.textBoxYdelta.TabIndex = 19;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(61, 375);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(130, 23);
            this.buttonCancel.TabIndex = 21;
            this.buttonCancel.Text = "abbrechen";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Location = new System.Drawing.Point(263, 375);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(130, 23);
            this.buttonOk.TabIndex = 22;
            this.buttonOk.Text = "ok";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // groupBoxYStyle
            // 
            this.groupBoxYStyle.Controls.Add(this.checkBoxYdB);
            this.groupBoxYStyle.Controls.Add(this.radioButtonYlinear);
            this.groupBoxYStyle.Controls.Add(this.radioButtonYlog);
            this.groupBoxYStyle.Location = new System.Drawing.Point(263, 171);
            this.groupBoxYStyle.Name = "groupBoxYStyle";
            this.groupBoxYStyle.Size = new System.Drawing.Size(143, 80);
            this.groupBoxYStyle.TabIndex = 16;
            this.groupBoxYStyle.TabStop = false;
            // 
            // checkBoxYdB
            // 
            this.checkBoxYdB.AutoSize = true;
            this.checkBoxYdB.Location = new System.Drawing.Point(98, 45);
            this.checkBoxYdB.Name = "checkBoxYdB";
            this.checkBoxYdB.Size = new System.Drawing.Size(39, 17);
            this.checkBoxYdB.TabIndex = 17;
            this.checkBoxYdB.Text = "dB";
            this.checkBoxYdB.UseVisualStyleBackColor = true;
            // 
            // groupBoxXStyle
            // 
            this.groupBoxXStyle.Controls.Add(this.radioButtonXlog);
            this.groupBoxXStyle.Controls.Add(this.radioButtonXlinear);
            this.groupBoxXStyle.Location = new System.Drawing.Point(95, 171);
            this.groupBoxXStyle.Name = "groupBoxXStyle";
            this.groupBoxXStyle.Size = new System.Drawing.Size(112, 80);
            this.groupBoxXStyle.TabIndex = 5;
            this.groupBoxXStyle.TabStop = false;
            // 
            // labelx
            // 
            this.labelx.AutoSize = true;
            this.labelx.Location = new System.Drawing.Point(92, 67);
            this.labelx.Name = "labelx";
            this.labelx.Size = new System.Drawing.Size(44, 13);
            this.labelx.TabIndex = 5;
            this.labelx.Text = "Label x:";
            // 
            // labely
            // 
            this.labely.AutoSize = true;
            this.labely.Location = new System.Drawing.Point(260, 67);
            this.labely.Name = "labely";
            this.labely.Size = new System.Drawing.Size(44, 13);
            this.labely.TabIndex = 6;
            this.labely.Text = "Label y:";
            // 
            // checkBoxGridLines
            // 
            this.checkBoxGridLines.AutoSize = true;
            this.checkBoxGridLines.Checked = true;
            this.checkBoxGridLines.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxGridLines.Location = new System.Drawing.Point(39, 294);
            this.checkBoxGridLines.Name = "checkBoxGridLines";
            this.checkBoxGridLines.Size = new System.Drawing.Size(54, 17);
            this.checkBoxGridLines.TabIndex = 10;
            this.checkBoxGridLines.Text = "Linien";
            this.checkBoxGridLines.UseVisualStyleBackColor = true;
            // 
            // buttonGraphics
            // 
            this.buttonGraphics.Location = new System.Drawing.Point(263, 337);
            this.buttonGraphics.Name = "buttonGraphics";
            this.buttonGraphics.Size = new System.Drawing.Size(130, 23);
            this.buttonGraphics.TabIndex = 20;
            this.buttonGraphics.Text = "in Grafiken...";
            this.buttonGraphics.UseVisualStyleBackColor = true;
            this.buttonGraphics.Click += new System.EventHandler(this.buttonGraphics_Click);
            // 
            // textBoxLabelxGreek
            // 
            this.textBoxLabelxGreek.AcceptsReturn = false;
            this.textBoxLabelxGreek.AcceptsTab = false;
            this.textBoxLabelxGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxLabelxGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxLabelxGreek.IsReadOnly = false;
            this.textBoxLabelxGreek.Location = new System.Drawing.Point(143, 63);
            this.textBoxLabelxGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxLabelxGreek.MaxLength = 32767;
            this.textBoxLabelxGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxLabelxGreek.Name = "textBoxLabelxGreek";
            this.textBoxLabelxGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxLabelxGreek.Size = new System.Drawing.Size(95, 23);
            this.textBoxLabelxGreek.TabIndex = 2;
            this.textBoxLabelxGreek.WordWrap = false;
            // 
            // textBoxLabelyGreek
            // 
            this.textBoxLabelyGreek.AcceptsReturn = false;
            this.textBoxLabelyGreek.AcceptsTab = false;
            this.textBoxLabelyGreek.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxLabelyGreek.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.textBoxLabelyGreek.IsReadOnly = false;
            this.textBoxLabelyGreek.Location = new System.Drawing.Point(311, 63);
            this.textBoxLabelyGreek.Margin = new System.Windows.Forms.Padding(0);
            this.textBoxLabelyGreek.MaxLength = 32767;
            this.textBoxLabelyGreek.mvGreekLetterOrder = MVTextBoxGreek.MVGreekLetterOrder.smallFirst;
            this.textBoxLabelyGreek.Name = "textBoxLabelyGreek";
            this.textBoxLabelyGreek.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.textBoxLabelyGreek.Size = new System.Drawing.Size(95, 23);
            this.textBoxLabelyGreek.TabIndex = 12;
            this.textBoxLabelyGreek.WordWrap = false;
            // 
            // MVFormCosys
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(445, 425);
            this.Controls.Add(this.textBoxLabelyGreek);
            this.Controls.Add(this.textBoxLabelxGreek);
            this.Controls.Add(this.buttonGraphics);
            this.Controls.Add(this.checkBoxGridLines);
            this.Controls.Add(this.labely);
            this.Controls.Add(this.labelx);
            this.Controls.Add(this.groupBoxXStyle);
            this.Controls.Add(this.groupBoxYStyle);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.textBoxYdelta);
            this.Controls.Add(this.labelYdelta);
            this.Controls.Add(this.textBoxYstart);
            this.Controls.Add(this.labelYstart);
            this.Controls.Add(this.textBoxXdelta);
            this.Controls.Add(this.labelXdelta);
            this.Controls.Add(this.textBoxXstart);
            this.Controls.Add(this.labelXstart);
            this.Controls.Add(this.labelGrid);
            this.Controls.Add(this.labelStyle);
            this.Controls.Add(this.textBoxYmax);
            this.Controls.Add(this.labelYmax);
            this.Controls.Add(this.textBoxYmin);
            this.Controls.Add(this.labelYmin);
            this.Controls.Add(this.textBoxXmax);
            this.Controls.Add(this.labelXmax);
            this.Controls.Add(this.textBoxXmin);
            this.Controls.Add(this.labelXmin);
            this.Controls.Add(this.labelRange);
            this.Controls.Add(this.textBoxX0y);
            this.Controls.Add(this.labelX0y);
            this.Controls.Add(this.textBoxX0x);
            this.Controls.Add(this.labelX0x);
            this.Controls.Add(this.labelAxis);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeyPreview = true;
            this.MaximumSize = new System.Drawing.Size(461, 464);
            this.MinimumSize = new System.Drawing.Size(461, 464);
            this.Name = "MVFormCosys";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Koordinatensystem";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MVCosysForm_KeyDown);
            this.groupBoxYStyle.ResumeLayout(false);
            this.groupBoxYStyle.PerformLayout();
            this.groupBoxXStyle.ResumeLayout(false);
            this.groupBoxXStyle.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    } // class MVFormCosys
} // namespace RalneMex
