using System;
using System.Globalization;
using System.Text.RegularExpressions;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// RalneMex's text helpers for the dialogs: numbers and expressions typed into a field, value
    /// texts, and the checks of constant, plot and graphics names. The expression work is done by
    /// MCAnalysis' MCExpression and MCExpressionEval.
    /// </summary>
    public static class MVExpression
    {
        public enum RCDouble
        {
            OK = 0, EMPTY_STRING, NOT_A_REAL_SCALAR, NOT_A_NUMBER, EVAL_ERROR,
            // OK: AddConst, Appearance, DglNGewInitialConditions, DglSystemGew, ParameterFunction, DglGewVerfahren. OKAY: Dgl1Gew. FCT_TRUE: DglNGew.
            // RC_OK: AppearancePlot, Dataset. INoError: Legend. Ok: LegendPlot. ok: Cosys. rcOK: Function
            OKAY = OK, FCT_TRUE = OK, RC_OK = OK, INoError = OK, Ok = OK, ok = OK, rcOK = OK,
        }

        public const int Const_MaxPlotNameLength = 48;
        public const int Const_MaxGraphicsNameLength = 48;
        // the line between the names of the current page and the others in the dialogs' name lists
        private const string Const_NameListSeparator = "--------------------";

        public static IFormatProvider cultureProvider = CultureInfo.InvariantCulture;

        /// <summary>
        /// A name of the user's symbols; also splits a list of names.
        /// </summary>
        public static Regex rxUserSymbol = MCExpression.rxUserSymbol;

        /// <summary>
        /// A plain number ('.' or ',' as decimal sign).
        /// </summary>
        public static bool getDoubleFromString(string s, out double d)
        {
            return MCExpression.getDoubleFromString(s, out d);
        }

        /// <summary>
        /// A number or an expression of the constants known to mcExpressionEval, e.g. "2*pi".
        /// </summary>
        public static RCDouble getDoubleFromStringWithErrorCode(string s, out double d, MCExpressionEval mcExpressionEval)
        {
            d = 0.0;
            string str = prepareForProcessing(s);
            if (str.Length == 0)
            {
                return RCDouble.EMPTY_STRING;
            }
            if (getDoubleFromString(str, out d))
            {
                return RCDouble.OK;
            }
            try
            {
                MCSymTab result = mcExpressionEval.eval(str, 0);
                if (!result.isRealScalar())
                {
                    return RCDouble.NOT_A_REAL_SCALAR;
                }
                d = result.mcScalar.d_value;
                return double.IsNaN(d) ? RCDouble.NOT_A_NUMBER : RCDouble.OK;
            }
            catch (Exception)
            {
                d = 0.0;
                return RCDouble.EVAL_ERROR;
            }
        }

        public static string getValueString(double d, string fmt = null)
        {
            return MCExpression.getValueString(d, fmt);
        }

        public static string getValueString(MCScalar s, string fmt = null)
        {
            return s.isReal() ? getValueString(s.d_value, fmt) : s.getValueAsStringToShow();
        }

        /// <summary>
        /// A number for an exported text file: always '.' as decimal sign.
        /// </summary>
        public static string getValueStringForTextFile(double d, string fmt)
        {
            return d.ToString(fmt, CultureInfo.InvariantCulture);
        }

        public static string prepareForProcessing(string s)
        {
            return MCExpression.prepareForProcessing(s);
        }

        public static string getPreparedNameString(string s)
        {
            return MCExpression.getPreparedNameString(s);
        }

        public static string getPreparedPlotNameString(string s)
        {
            return (s ?? string.Empty).Trim();
        }

        public static string getPreparedGraphicsNameString(string s)
        {
            return (s ?? string.Empty).Trim();
        }

        /// <summary>
        /// A name of a constant or variable; each fault is appended to err as a "- " line.
        /// </summary>
        public static bool isValidName(string s, ref string err, string label = null)
        {
            string msg = string.Empty;
            if (MCExpression.isValidName(s, ref msg, string.IsNullOrEmpty(label) ? null : label) == MCExpression.MCValidationNameCheckResult.IS_OK)
            {
                return true;
            }
            err += "- " + msg;
            return false;
        }

        public static bool isValidPlotName(string s, ref string err)
        {
            return isValidListName(s, ref err, "Plot-Name", Const_MaxPlotNameLength);
        }

        public static bool isValidGraphicsName(string s, ref string err)
        {
            return isValidListName(s, ref err, "Grafik-Name", Const_MaxGraphicsNameLength);
        }

        // plot and page names are free texts: not empty, not too long, no control characters
        private static bool isValidListName(string s, ref string err, string label, int maxLength)
        {
            if (string.IsNullOrEmpty(s) || string.Compare(s, Const_NameListSeparator) == 0)
            {
                err += "- " + label + " fehlt!\r\n";
                return false;
            }
            if (s.Length > maxLength)
            {
                err += "- " + label + " [" + s + "] ist länger als " + maxLength.ToString() + " Zeichen!\r\n";
                return false;
            }
            foreach (char c in s)
            {
                if (char.IsControl(c))
                {
                    err += "- " + label + " [" + s + "] enthält Steuerzeichen!\r\n";
                    return false;
                }
            }
            return true;
        }

        public static string limitedOnEPSL(string s, int maxLength)
        {
            return MCExpression.limitedOnEPSL(s, maxLength);
        }
    }
}
