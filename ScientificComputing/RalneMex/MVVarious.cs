/*
 * Holds shared RalneMex helpers and data types, plus a bridge that moves data from a RalneMex
 * model into an MCAnalysis model. MVVarious shows exception dialogs, styles grid headers and keeps
 * the default list of differential-equation plot methods. MVVersionNumber stores a four-part
 * version and an application id, and writes them to a binary stream as tag/value int pairs that
 * end with a terminator tag; readFromFile reads that format back. MCAddDglFct, MCLinearDglFct and
 * MCDglFct carry the symbolic and linearised data of a differential equation.
 * ImportRalneMex_TransferBridge copies exactly one function or one scalar into MCAnalysis and
 * otherwise returns an error code with a German message.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RalneMex
{
    static public class MVVarious
    {
        /// <summary>
        /// Builds the dialog text in up to three parts: an optional caller prefix, the fixed
        /// warning with the exception message, and an optional suffix after an extra line break. An
        /// empty msgFirst puts the fixed warning first. Otherwise msgFirst comes first and the
        /// warning follows it.
        /// </summary>
        public static void showStdExceptionMessage(Exception exc, string msgFirst = "", string msgPast = "")
        {
            string msg = string.Empty;
            if (msgFirst.Length == 0)
            {
                // Environment.NewLine followed by "\n" produces an extra line break, which leaves
                // a blank-looking gap before the exception message.
                msg = "Unerwarteter Fehler aufgetreten!" + System.Environment.NewLine + "\n" + exc.Message + System.Environment.NewLine;
            }
            else
            {
                msg = msgFirst + System.Environment.NewLine + "\nUnerwarteter Fehler aufgetreten!" + System.Environment.NewLine + exc.Message + System.Environment.NewLine;
            }
            // The suffix is only appended when it is non-empty, so the default call ends right
            // after the exception message.
            if (msgPast.Length > 0)
            {
                msg += System.Environment.NewLine + msgPast;
            }
            MessageBox.Show(msg, "Exception!", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
        }

        public static void setDataGridsHeaderStyles(DataGridView dataGridView)
        {
            // unwichtig, prinzipiell nur visuelle Anpassung
            // Achtung! diese Anweisung muss unbedingt vor den folgenden Zuweisungen stehen,
            // sonst greifen die folgenden Header-Styles nicht
            dataGridView.EnableHeadersVisualStyles = false;

            dataGridView.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            dataGridView.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            // The header styles start as clones of the row template's default style, so headers
            // get the same font and colors as the rows. Because they are clones, the changes below
            // leave the row template itself unchanged.
            dataGridView.RowHeadersDefaultCellStyle = dataGridView.RowTemplate.DefaultCellStyle.Clone();
            // Row and column headers get the same selection colors, so a selected header stays
            // readable with black text on the inactive-caption background.
            dataGridView.RowHeadersDefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridView.RowHeadersDefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            dataGridView.ColumnHeadersDefaultCellStyle = dataGridView.RowTemplate.DefaultCellStyle.Clone();
            dataGridView.ColumnHeadersDefaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.GradientInactiveCaption;
            dataGridView.ColumnHeadersDefaultCellStyle.SelectionForeColor = System.Drawing.Color.Black;
            dataGridView.ColumnHeadersDefaultCellStyle.Padding = new System.Windows.Forms.Padding(3);
        }

        // RalneMex Defaults bzw First Time Installation

        // DglPlot methods:
        // define next methods using the constructor:
        // public RalneMexMethod(MVMethodType t, string c, float lw, DashStyle ds, string text, Int16 id)
        private static RalneMexMethod dgl_directionFieldMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.DIRECTION_FIELD,
            "DarkGray", 3.0f, DashStyle.Solid, "$y Richtungsfeld", 1);
        /// <summary>
        /// Each default method is built from its type, color name, line width, dash style, label
        /// text and id. The ids run from 1 to 11 in the same order as ralneMexMethodList.
        /// </summary>
        private static RalneMexMethod dgl_eulerMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.EULER,
            "LightBlue", 1.0f, DashStyle.Solid, "$y Euler", 2);
        private static RalneMexMethod dgl_eulerImprovedMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.EULER_IMPROVED,
            "LightGreen", 1.0f, DashStyle.Solid, "$y verb. Euler", 3);
        private static RalneMexMethod dgl_heunMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.HEUN,
            "Green", 1.0f, DashStyle.Solid, "$y Heun", 4);
        private static RalneMexMethod dgl_rungeKuttaMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.RUNGE_KUTTA,
            "OrangeRed", 1.0f, DashStyle.Solid, "$y Runge-Kutta", 5);

        /// <summary>
        /// The three multistep-style methods reuse the colors of improved Euler, Heun and
        /// Runge-Kutta but are drawn dashed, so the line style alone tells the two groups apart.
        /// </summary>
        private static RalneMexMethod dgl_midPointMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.MIDPOINT,
            "LightGreen", 1.0f, DashStyle.Dash, "$y Mittelpunkt", 6);
        private static RalneMexMethod dgl_milneSimpsonMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.MILNE_SIMPSON,
            "Green", 1.0f, DashStyle.Dash, "$y Milne-Simpson", 7);
        private static RalneMexMethod dgl_adamsBashforthMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.ADAMS_BASHFORTH,
            "OrangeRed", 1.0f, DashStyle.Dash, "$y Adams-Bashforth", 8);

        /// <summary>
        /// The symbolic exact solution and the full solution share the color Blue and a solid line,
        /// and differ only in type, label and id.
        /// </summary>
        private static RalneMexMethod dgl_symbolicAddMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.SYMBOLIC,
            "Blue", 1.0f, DashStyle.Solid, "$y symbolisch exakt", 9);
        private static RalneMexMethod dgl_numericAddMethod = new RalneMexMethod(RalneMexMethod.MVMethodType.NUMERIC_ADDFCT,
            "LightBlue", 1.0f, DashStyle.Solid, "$y numerisch", 10);
        private static RalneMexMethod dgl_symbolicAddFullSolution = new RalneMexMethod(RalneMexMethod.MVMethodType.SYMBOLIC_FULL_SOLUTION,
            "Blue", 1.0f, DashStyle.Solid, "$y vollst. Lsg.", 11);

        // also add defined methods to the list below
        // AND KEEP THE ORDER IN SYNC WITH THE MVMethodType LIST
        public static List<RalneMexMethod> ralneMexMethodList = new List<RalneMexMethod>()
        { dgl_directionFieldMethod, dgl_eulerMethod, dgl_eulerImprovedMethod, dgl_heunMethod,
            dgl_rungeKuttaMethod, dgl_midPointMethod, dgl_milneSimpsonMethod, dgl_adamsBashforthMethod,
            dgl_symbolicAddMethod, dgl_numericAddMethod, dgl_symbolicAddFullSolution };
    }











    /// <summary>
    /// Every constructor sets the application id to mvAppId_current (9401), which lies inside this
    /// application's range 9400..9419. Only readFromFile can change it to another value.
    /// </summary>
    public class MVVersionNumber
    {
        private int mvMainVersion;
        private int mvSubVersion;
        private int mvBuild;
        private int mvRevision;
        private int mvAppId;

        private const int mvAppId_Min = 9400; // RalneMex: 94xx
        private const int mvAppId_Max = 9419;
        private const int mvAppId_current = 9401;

        /// <summary>
        /// These predicates classify the stored id by fixed numeric ranges. An id outside every
        /// range, for example 9500, makes all of them return false.
        /// </summary>
        public bool isMVs2Application() { return mvAppId >= 9000 && mvAppId <= 9199; } // MVs2d: 90xx, MVs3d: 91xx
        public bool isMVc2Application() { return mvAppId >= 9200 && mvAppId <= 9399; } // MVs2c: 92xx
        public bool isRalneMexApplication() { return mvAppId >= mvAppId_Min && mvAppId <= mvAppId_Max; } // RalneMex: 94xx
        public bool isMCAnaApplication() { return mvAppId >= 9600 && mvAppId <= 9799; } // MCAnalysis: 96xx
        public bool isMTuApplication() { return mvAppId >= 9800 && mvAppId <= 9819; } // MTuring: 98xx

        public MVVersionNumber()
        {
            // initial Konstruktor ohne Parameter -> alle Versionsnummern=0
            mvMainVersion = 0;
            mvSubVersion = 0;
            mvBuild = 0;
            mvRevision = 0;
            mvAppId = mvAppId_current;
        }
        public MVVersionNumber(int mainVer, int subVer, int build, int revision)
        {
            // Konstruktor mit Parameter
            mvMainVersion = mainVer;
            mvSubVersion = subVer;
            mvBuild = build;
            mvRevision = revision;
            mvAppId = mvAppId_current;
        }

        public int getMainVersionNr() { return mvMainVersion; }
        public int getSubVersionNr() { return mvSubVersion; }
        public int getBuildNr() { return mvBuild; }
        public int getRevisionNr() { return mvRevision; }
        public int getAppIdNr() { return mvAppId; }

        public string getVersionString()
        {
            string vs = mvMainVersion.ToString() + "." + mvSubVersion.ToString() + "." +
                mvBuild.ToString() + "." + mvRevision.ToString();
            return vs;
        }

        public static int VersionCompare(MVVersionNumber first, MVVersionNumber second)
        {
            if (first.mvMainVersion != second.mvMainVersion)
            {
                // Vorzeichen des Vergleichs MainVersion bestimmt Ergebnis
                return first.mvMainVersion.CompareTo(second.mvMainVersion) * 4;
            }
            else if (first.mvSubVersion != second.mvSubVersion)
            {
                // Vorzeichen des Vergleichs SubVersion bestimmt Ergebnis
                return first.mvSubVersion.CompareTo(second.mvSubVersion) * 3;
            }
            else if (first.mvBuild != second.mvBuild)
            {
                // Vorzeichen des Vergleichs Build bestimmt Ergebnis
                return first.mvBuild.CompareTo(second.mvBuild) * 2;
            }
            else if (first.mvRevision != second.mvRevision)
            {
                // Vorzeichen des Vergleichs Revision bestimmt Ergebnis
                return first.mvRevision.CompareTo(second.mvRevision);
            }
            else
            {
                // alle Versions-Bestandteile identisch!
                return 0;
            }
        }

        /// <summary>
        /// Uses the same bounds as isRalneMexApplication, so both return the same value for any id.
        /// </summary>
        public bool isThisApplication() { return mvAppId >= mvAppId_Min && mvAppId <= mvAppId_Max; }

        /// <summary>
        /// Writes each field as an int tag followed by its int value, in the order app id, main,
        /// sub, build, revision, and ends with the FID_END tag alone. readFromFile expects exactly
        /// this framing.
        /// </summary>
        public void writeToFile(BinaryWriter binWriter)
        {
            // Anwendungs Id
            binWriter.Write((int)MVVersionNumberFid.FID_APP_ID);
            binWriter.Write(mvAppId);
            // MainVersion
            binWriter.Write((int)MVVersionNumberFid.FID_MAINVERSION);
            binWriter.Write(mvMainVersion);
            // SubVersion
            binWriter.Write((int)MVVersionNumberFid.FID_SUBVERSION);
            binWriter.Write(mvSubVersion);
            // Build
            binWriter.Write((int)MVVersionNumberFid.FID_BUILD);
            binWriter.Write(mvBuild);
            // Revision
            binWriter.Write((int)MVVersionNumberFid.FID_REVISION);
            binWriter.Write(mvRevision);
            binWriter.Write((int)MVVersionNumberFid.FID_END);
        }

        /// <summary>
        /// Reads tags until FID_END and stores the value that follows each known tag. Tags may
        /// arrive in any order, and a field whose tag never appears keeps its current value. An
        /// unknown tag returns false at once; fields read before it stay assigned, and the stream
        /// is left just after that tag. A stream that ends before FID_END makes BinaryReader throw.
        /// </summary>
        public bool readFromFile(BinaryReader binReader)
        {
            MVVersionNumberFid fid1;
            do
            {
                fid1 = (MVVersionNumberFid)binReader.ReadInt32();
                switch (fid1)
                {
                    // This break only leaves the switch; the loop condition is what stops reading
                    // on FID_END.
                    case MVVersionNumberFid.FID_END:
                        // sauber abgeschlossen
                        break;
                    case MVVersionNumberFid.FID_APP_ID:
                        mvAppId = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_MAINVERSION:
                        mvMainVersion = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_SUBVERSION:
                        mvSubVersion = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_BUILD:
                        mvBuild = binReader.ReadInt32();
                        break;
                    case MVVersionNumberFid.FID_REVISION:
                        mvRevision = binReader.ReadInt32();
                        break;
                    default:
                        return false;
                }
            } while (fid1 != MVVersionNumberFid.FID_END);
            return true;
        }


        /// <summary>
        /// These numeric values are what writeToFile stores, so they make up the file format.
        /// Renumbering them would make readFromFile misread streams written with the old values.
        /// </summary>
        private enum MVVersionNumberFid { FID_APP_ID = 0, FID_MAINVERSION, FID_SUBVERSION, FID_BUILD, FID_REVISION, FID_END = 999 };
    }
    #region MVMCAnaDglBridge

    /// <summary>
    /// Describes one extra function attached to a differential equation: its RalneMex name, its
    /// kind, its symbolic function and its scalar parameters.
    /// </summary>
    public class MCAddDglFct
    {
        public string yName; // RalneMex-Name von self.yH, yP, yF, etc. für Wiederherstellung von RalneMexBridge!
        public MCAddFctType mcAddFctType;
        // self.yH, yP, yF und self.df_dx, df_d2x, ... können nicht RW sein, nur indirekt über mcFct!
        public MCAnalysis.MCFct mcFct; // self.yH, yP, yF und self.df_dx, df_d2x, ... -> symbolische Fcts!
        public List<MCAnalysis.MCScalar> mcScalarList; // self.mcHomFctScalParamList | self.mcNonHomFctScalParamList

        public MCAddDglFct() : this(string.Empty) { }
        public const string Const_yHom_Name = "yH";
        public const string Const_yNonHom_Name = "yP";
        public const string Const_yFullSolution_Name = "yF";
        /// <summary>
        /// A new instance starts with an empty MCFct, type UNDEF and an empty scalar list, so none
        /// of its references start out null.
        /// </summary>
        public MCAddDglFct(string n) { yName = n; mcFct = new MCAnalysis.MCFct(); mcAddFctType = MCAddFctType.UNDEF; mcScalarList = new List<MCAnalysis.MCScalar>();  }
        /// <summary>
        /// Copies from cp into this object, which makes the new instance a deep copy of cp.
        /// </summary>
        public MCAddDglFct(MCAddDglFct cp) { cp.copyTo(this); }
        public MCAddDglFct getCopy() { MCAddDglFct cp = new MCAddDglFct(); copyTo(cp); return cp; }
        /// <summary>
        /// The function and every scalar are duplicated through getCopy, so the copy shares no
        /// mutable MCFct or MCScalar with the source. A null function or a null list stays null in
        /// the copy rather than being replaced by an empty one.
        /// </summary>
        public void copyTo(MCAddDglFct cp) {
            cp.yName = yName;
            cp.mcAddFctType = mcAddFctType;
            if (mcFct != null) cp.mcFct = mcFct.getCopy(); else cp.mcFct = null;
            if (mcScalarList != null) {
                cp.mcScalarList = new List<MCAnalysis.MCScalar>();
                foreach (MCAnalysis.MCScalar item in mcScalarList)
                {
                    cp.mcScalarList.Add(item.getCopy());
                }
            }
            else
            {
                cp.mcScalarList = null;
            }
        }

        // nach root_locus bzw case "1" (1DGL ~ entspr. Funktion in Python
        // und nach root_locus_2ndDGL() bzw case "2" (2DGL ~ entspr. Funktion in Python
        public enum MCAddFctType { UNDEF = 0, USERS_SYMBOLIC_FCT, 
                PRIM_NUM_ADDFCT, COMPUTED_HOM_SOL, COMPUTED_NONHOM_SOL, COMPUTED_FULL_SOL };
    }

    // linearer Anteil, frei übernommen aus Eigenschaften der RalneMex-Klasse MVFct
    // hier nur für MCAnalysis
    public class MCLinearDglFct
    {
        public string[] coeff = null; // a0(x) ... an(x) coeff[0..n]
        public string[] xik = null; // x0 ... xn xik[0..n] x0^k x1^k ... xn^k
        public string rt = string.Empty; // rechte seite r(t)

        public MCLinearDglFct() { coeff = null; xik = null; rt = string.Empty; }
        /// <summary>
        /// nth_p1 is the order plus one, so both arrays hold indices 0..n. Their entries stay null
        /// until a caller fills them.
        /// </summary>
        public MCLinearDglFct(int nth_p1) { coeff = new string[nth_p1]; xik = new string[nth_p1]; rt = string.Empty; }
    }

    /// <summary>
    /// Holds one n-th order differential equation: the dependent variable name, the order, the
    /// initial values, the user's equation in zero form and an optional linearised form.
    /// </summary>
    public class MCDglFct
    {
        // name der abh. variablen, e. g. y -> y0, y1, ..., yn  bzw. Xp(0), Xp(1), ..., Xp(n)
        public string yName;
        // differential equation of nth order
        public int nth_order;
        // anfangswert y0, der auf nth_order auszudehnen ist
        public MCAnalysis.MCScalar[] y0;
        // Eigenschaften der wie vom Nutzer angegebenen Differentialgleichung nach Compilierung symbolisch.
        // e. g. y_1 some_coef_a(x) y + some_coef_b(x) y' + ... + zero = r(x)
        public MCAnalysis.MCFct mcOrgFct;
        // DGL ist aus dem User-String in lineare Form serialisiert/ diskretisert worden,
        // nachfolgend ist die entsprechende funktionale structure abgelegt, es wird festgelegt
        // welche Koeffizienten wie vom Nutzer angegeben vorliegen: "x", "y", bzw. "yn", y^n, y', y'', y''', y^(5), 29+11*y, ...
        // z. B. y_2 := y_1 + 2*y + 3*y' + exp(-0.1*x) -> xik[0]="x", xik[1]="y", xik[2]="yd1", xik[3]="yd2"
        // in py *_complete_fct_serialised_DICT with "x", "y", "y^n", y^n, y', y'', y''', y^(5), 29+11*y, ...
        // { x, y_1, y_2, ..., y_n, xfct, y_1_fct,  ..., y_n_fct,  y_2_rel (y_1, x), ..., y_n_rel (y_1, ..., y_n, x),  right_hand_side_funct }
        // wenn not serialisierbar dann entspr. Eigenschaft mcLinearDglFct = null;
        public MCLinearDglFct mcLinearDglFct;

        public MCDglFct()
        {
            yName = string.Empty; nth_order = 0; y0 = null; mcOrgFct = null; mcLinearDglFct = null;
        }

        /// <summary>
        /// yName is assigned before getDiff_N_name is called, because that method builds the
        /// highest derivative's name from it. y0 gets one null slot per order. With a function,
        /// mcOrgFct becomes the symbolic difference of that derivative name and the function; for
        /// example, name "y" and order 2 subtract mcFct.fctStr from "yd2". Without one, mcOrgFct
        /// stays a new empty MCFct.
        /// </summary>
        public MCDglFct(string yN, int order, MCAnalysis.MCFct mcFct)
        {
            yName = yN; nth_order = order; y0 = new MCAnalysis.MCScalar[nth_order];
            mcOrgFct = new MCAnalysis.MCFct();
            if (mcFct != null)
            {
                MCAnalysis.MCExpression.doOperation(out mcOrgFct.fctStr, MCAnalysis.MCExpression.MCExprSymbolicOp.MCOP_MINUS, getDiff_N_name(nth_order), mcFct.fctStr); // move left to right side -> fct == 0
            }
            mcLinearDglFct = null;
        }

        /// <summary>
        /// Exactly one of these predicates holds for an order of 1 or more; an order of 0 or a
        /// negative order matches none of them.
        /// </summary>
        public bool isDgl1Gew() { return nth_order == 1;  }
        public bool isDgl2Gew() { return nth_order == 2;  }
        public bool isDglNGew() { return nth_order >  2;  }

        /// <summary>
        /// Builds the name of the i-th derivative as base name + "d" + i, or the bare base name for
        /// i = 0. A null yName falls back to "y", so i = 2 gives "yd2", while yName "z" with i = 3
        /// gives "zd3". The "D1" format only sets a minimum of one digit, so i = 12 gives "d12". An
        /// empty but non-null yName is kept as is and gives e.g. "d3".
        /// </summary>
        public string getDiff_N_name(int i)
        {
            if (yName is null)
            {
                if (i != 0)
                {
                    return "yd" + i.ToString("D1");
                }
                else
                {
                    return "y";
                }
            }
            else
            {
                if (i != 0)
                {
                    return yName + "d" + i.ToString("D1");
                }
                else
                {
                    return yName;
                }
            }
        }
    }


    #endregion
}

namespace MCAnalysis
{
    #region MVMCAnaBridge

    /// <summary>
    /// Moves data from a RalneMex model into an MCAnalysis model in a single step.
    /// </summary>
    public static class ImportRalneMex_TransferBridge
    {
        public const string Const_MCFctImportDefaultName = "RalneMexFct"; // der Name darf nicht länger als 16 Zeichen sein! (MCFct-Limit)
        /// <summary>
        /// The model is checked in a fixed priority: single plots first, then constants, then
        /// graphics, and only the first branch that applies runs. A model with none of these
        /// returns NO_ERROR with an empty rcStr and adds nothing.
        /// </summary>
        public static ImportRalneMexError transfer(MCAnaModel mcAnaModel, RalneMex.MVModel ralneMexModel, out string rcStr)
        {
            ImportRalneMexError rc = ImportRalneMexError.NO_ERROR;
            rcStr = string.Empty;
            // Funktion, Konstanten, Grafik (RalneMex -> MCAnalysis)
            if (ralneMexModel.hasSinglePlots())
            {
                // Exactly one FUNCTION plot is required. With none, the message names the type of
                // the first plot in the list instead.
                int cnt = ralneMexModel.mvSinglePlotList.Where(x => x.getSinglePlotType() == RalneMex.MVSinglePlot.MVSinglePlotType.FUNCTION).Count();
                if (cnt != 1)
                {
                    if (cnt > 1)
                    {
                        rcStr = "Es kann nur eine Funktion pro Vorgang transferiert werden!" + "\r\n\r\n" +
                                    "Mehrere (" + cnt.ToString() + ") Funktionen zu verschieben ist nicht möglich!";
                        return ImportRalneMexError.MULTIPLE_FCTS_NOT_SUPPORTED;
                    }
                    else if (cnt == 0)
                    {
                        rcStr = "Es können nur Funktionen transferiert werden!" + "\r\n\r\n" +
                                    "Einen Plot vom Typ [" + ralneMexModel.mvSinglePlotList[0].getSinglePlotType().ToString() + "] aus RalneMex heraus" + " " +
                                    "hierher nach MCAnalysis zu verschieben ist nicht möglich!";
                        return ImportRalneMexError.RALNEMEX_PLOTTYPE_NOT_SUPPORTED;
                    }
                }
                // Once the count is known to be 1, Find returns that single function plot. The
                // cast relies on FUNCTION plots being MVFctDefinition instances.
                RalneMex.MVFctDefinition fctDef = (RalneMex.MVFctDefinition)ralneMexModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == RalneMex.MVSinglePlot.MVSinglePlotType.FUNCTION);
                if (fctDef is null)
                {
                    rcStr = "Interner Datenfehler beim Auslesen einer RalneMex-Funktion!";
                    return ImportRalneMexError.RALNEMEX_FUNCTION_NOT_FOUND;
                }
                // default is the original function
                string defName = string.Empty;
                // When an additional function exists, only its name replaces the original one. The
                // imported expression below still comes from fctDef.mcFct.fctStr.
                if (ralneMexModel.hasAddFct())
                {
                    // the mc function is an additional function, take the function name and overrule the original function
                    RalneMex.MVSinglePlot addfct = ralneMexModel.mvSinglePlotList.Find(x => x.getSinglePlotType() == RalneMex.MVSinglePlot.MVSinglePlotType.DGLADDFCT);
                    if (addfct is null)
                    {
                        rcStr = "Interner Datenfehler beim Auslesen einer RalneMex-AddFct!";
                        return ImportRalneMexError.RALNEMEX_ADDFCT_NOT_FOUND;
                    }
                    defName = getValidNameForMCFct(addfct.name);
                }
                else
                {
                    // no additional function, take the original function name
                    defName = getValidNameForMCFct(fctDef.name);
                }
                // after deciding what to import, do it!
                MCFct mc_fct = new MCFct(defName, fctDef.mcFct.fctStr);
                mcAnaModel.mcFctList.Add(mc_fct);
            }
            else if (ralneMexModel.hasConstants())
            {
                // A model with more than one scalar is rejected before anything is added, so a
                // failed call leaves mcAnaModel unchanged. Zero or one scalar passes.
                if (ralneMexModel.mcScalarList.Count > 1)
                {
                    rcStr = "Es kann nur ein Skalar pro Vorgang transferiert werden!" + "\r\n\r\n" +
                                 "Mehrere (" + ralneMexModel.mcScalarList.Count.ToString() + ") Skalare zu verschieben ist nicht möglich!";
                    return ImportRalneMexError.MULTIPLE_SCALARS_NOT_SUPPORTED;
                }
                foreach (MCScalar mcScal in ralneMexModel.mcScalarList)
                {
                    mcAnaModel.mcScalarList.Add(mcScal);
                }
            }
            else if (ralneMexModel.hasGraphics())
            {
                rcStr = "Ein Transfer von Grafiken aus RalneMex heraus" + " " +
                        "hierher nach MCAnalysis ist nicht möglich!"; 
                return ImportRalneMexError.RALNEMEX_GRAPHICS_NOT_SUPPORTED;
            }
            return rc;
        }

        /// <summary>
        /// Keeps a name that already validates. Otherwise it drops every character except ASCII
        /// letters and digits, cuts the result to the 16-character MCFct limit and validates again;
        /// if that still fails it falls back to Const_MCFctImportDefaultName. Example: "y'(x) Lsg"
        /// becomes "yxLsg", and a 20-letter name keeps its first 16 letters.
        /// </summary>
        private static string getValidNameForMCFct(string inNameStr)
        {
            string resultStr = string.Empty;
            Regex rx = new Regex("[^a-zA-Z0-9]");
            string errStr = string.Empty;
            if (MCExpression.isValidName(inNameStr, ref errStr) == MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                resultStr = inNameStr;
            }
            else
            {
                resultStr = rx.Replace(inNameStr, string.Empty);
                if (resultStr.Length > 16)
                {
                    resultStr = resultStr.Substring(0, 16);
                }
                if (MCExpression.isValidName(resultStr, ref errStr) != MCExpression.MCValidationNameCheckResult.IS_OK)
                {
                    resultStr = Const_MCFctImportDefaultName;
                }
            }
            return resultStr;
        }

        /// <summary>
        /// transfer returns NO_ERROR or one of the codes 2 to 7; it never returns EXCEPTION itself.
        /// </summary>
        public enum ImportRalneMexError { EXCEPTION = -1, NO_ERROR = 0,
                MULTIPLE_FCTS_NOT_SUPPORTED = 2, RALNEMEX_PLOTTYPE_NOT_SUPPORTED = 3,
                RALNEMEX_FUNCTION_NOT_FOUND = 4, RALNEMEX_ADDFCT_NOT_FOUND = 5, MULTIPLE_SCALARS_NOT_SUPPORTED = 6,
                RALNEMEX_GRAPHICS_NOT_SUPPORTED = 7,
        };
    }

    #endregion
}
