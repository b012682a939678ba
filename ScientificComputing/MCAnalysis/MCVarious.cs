/*
 * Static helpers for the calculator's element lists and their value updates, with state shared
 * through static fields: a random generator, the core count and the coordinate-system instances.
 * deltaPrecision overloads measure the relative difference 2|a-b|/(|a|+|b|) between doubles,
 * scalars, matrices and symbol-table results. The symbolicNumericGegencheck methods use that
 * measure through scalarGegencheckNotOk to compare a stored symbolic value against a fresh
 * evaluation, and ask the user in a message box whether to go on. The place* methods put a scalar,
 * matrix or function into its list by name, drop same-named entries from the other two lists and
 * report what happened in an MCReg. valueUpdate re-evaluates symbolic scalars, then matrices in
 * repeated passes, then vector-analysis elements, and returns its status and report text in an
 * MCValueUpdateObjPassed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MCAnalysis
    {
    public static class MCVarious
        {
        /// <summary>
        /// A single generator is shared by every caller of the class; casting the tick count to int
        /// keeps only its low 32 bits in the default unchecked context.
        /// </summary>
        public static Random rdm = new Random((int)(DateTime.Now.Ticks));
        /// <summary>
        /// Math.Max guarantees at least one core even if the environment reports zero or less.
        /// </summary>
        public static int nrOfProcessorCores = Math.Max(1, Environment.ProcessorCount);

        #region Values of valueUpdate:

        /// <summary>
        /// Upper bound of the relative difference: for finite reals 2|a-b|/(|a|+|b|) never exceeds
        /// 2 (triangle inequality). deltaPrecision also returns this value for infinities of
        /// opposite sign.
        /// </summary>
        public const double Const_MaxDeltaPrecision = 2.0;
        /// <summary>
        /// Caps how many error messages an update run writes into the report; errors past the cap
        /// are only counted and summarised at the end.
        /// </summary>
        public const int Const_MaxErrorsInUpdateValuesList = 12;
        /// <summary>
        /// Used by scalarGegencheckNotOk both as the relative-difference limit and as the minimum
        /// magnitude below which two values count as equal.
        /// </summary>
        private const double Const_symNumGegencheck_precisionThreshold = 0.0001;

        #endregion


        #region Register of MC-List changes
        /// <summary>
        /// Counters returned by the place* methods and merged with Add. The boolean properties are
        /// derived from them, so a caller can ask whether list membership changed or whether any
        /// element at all changed.
        /// </summary>
        public class MCReg // MC_elemente_register
            {
            public int scalarAdded;       // wenn größer 0, dann wurde in MCScalarList ein Element hinzugefügt 
            public int matAdded;        // wenn größer 0, dann wurde in MCMatList ein Element hinzugefügt 
            public int fctAdded;        // wenn größer 0, dann wurde in MCFctList ein Element hinzugefügt

            public int scalarRemoved;       // wenn größer 0, dann wurde aus MCScalarList ein Element entfernt bzw. wurde für den Skalar [mcScalar] bereits ein Skalarelement mit gleichem Namen in der Skalarliste gefunden
            public int matRemoved;        // wenn größer 0, dann wurde aus MCMatList ein Element entfernt bzw. wurde für die Matrix [mcMat] bereits ein Matrixelement mit gleichem Namen in der Matrixliste gefunden
            public int fctRemoved;        // wenn größer 0, dann wurde aus MCFctList ein Element entfernt bzw. wurde für die Funktion [mcFct] bereits ein Funktionselement mit gleichem Namen in der Funktionsliste gefunden

            public int scalarChanged;     // wenn größer 0, dann wurde ein Element in MCScalarList abgeändert
            public int matChanged;      // wenn größer 0, dann wurde ein Element in MCMatList abgeändert
            public int fctChanged;      // wenn größer 0, dann wurde ein Element in MCFctList abgeändert

            /// <summary>
            /// Only added or removed elements count here; an element replaced in place
            /// (scalarChanged) leaves list membership unchanged and is seen only by
            /// scalarOrScalarListChanged.
            /// </summary>
            public bool scalarListChanged  // wenn true, dann wurde die MCScalarList bei der letzten Eingabe (border_entering) geändert
                {
                get
                    {
                    return (scalarAdded > 0 || scalarRemoved > 0) ? true : false;
                    }
                }

            public bool matListChanged     // wenn true, dann wurde die MCMatList bei der letzten Eingabe (border_entering) geändert 
                {
                get
                    {
                    return (matAdded > 0 || matRemoved > 0) ? true : false;
                    }
                }

            public bool fctListChanged // wenn true, dann wurde die MCFctList bei der letzten Eingabe (border_entering) geändert
                {
                get
                    {
                    return (fctAdded > 0 || fctRemoved > 0) ? true : false;
                    }
                }

            /// <summary>
            /// True when the membership of any of the three lists changed; pure value replacements
            /// are not included.
            /// </summary>
            public bool anyListChanged     // generelle Überprüfung ob eine der Listen geändert wurden
                {
                get
                    {
                    return (scalarListChanged || matListChanged || fctListChanged) ? true : false;
                    }
                }

            /// <summary>
            /// Broader than scalarListChanged: an in-place replacement also counts. For example,
            /// scalarChanged=1 with the rest at 0 gives true here but false for scalarListChanged.
            /// </summary>
            public bool scalarOrScalarListChanged // wenn true, dann wurden /die scalarList oder ein Scalar skalar angepasst
                {
                get
                    {
                    return (scalarChanged > 0 || scalarAdded > 0 || scalarRemoved > 0) ? true : false;
                    }
                }

            public bool matOrMatListChanged // wenn true, dann wurden /die matList oder ein Scalar mcMat angepasst
                {
                get
                    {
                    return (matChanged > 0 || matAdded > 0 || matRemoved > 0) ? true : false;
                    }
                }

            public bool fctOrFctListChanged // wenn true, dann wurden /die FctList oder eine Funktion mcFct angepasst
                {
                get
                    {
                    return (fctChanged > 0 || fctAdded > 0 || fctRemoved > 0) ? true : false;
                    }
                }

            /// <summary>
            /// Combines the three broader properties, so any non-zero counter of the nine makes
            /// this true.
            /// </summary>
            public bool anyElementOrAnyListChanged // generelle Überprüfung ob eine der Listen geändert wurden
                {
                get
                    {
                    return (scalarOrScalarListChanged || matOrMatListChanged || fctOrFctListChanged) ? true : false;
                    }
                }


            /// <summary>
            /// All counters start at zero, so every derived property is false until a place* method
            /// or Add raises a counter.
            /// </summary>
            public MCReg()     // Konstruktor
                {
                scalarAdded = 0;   // wenn größer 0, dann wurde in MCScalarList ein Element hinzugefügt 
                matAdded = 0;    // wenn größer 0, dann wurde in MCMatList ein Element hinzugefügt 
                fctAdded = 0;    // wenn größer 0, dann wurde in MCFctList ein Element hinzugefügt

                scalarRemoved = 0;   // wenn größer 0, dann wurde aus MCScalarList ein Element entfernt bzw. wurde für den Skalar [mcScalar] bereits ein Skalarelement mit gleichem Namen in der Skalarliste gefunden
                matRemoved = 0;    // wenn größer 0, dann wurde aus MCMatList ein Element entfernt bzw. wurde für die Matrix [mcMat] bereits ein Matrixelement mit gleichem Namen in der Matrixliste gefunden
                fctRemoved = 0;    // wenn größer 0, dann wurde aus MCFctList ein Element entfernt bzw. wurde für die Funktion [mcFct] bereits ein Funktionselement mit gleichem Namen in der Funktionsliste gefunden

                scalarChanged = 0; // wenn größer 0, dann wurde ein Element in MCScalarList abgeändert
                matChanged = 0;  // wenn größer 0, dann wurde ein Element in MCMatList abgeändert
                fctChanged = 0;  // wenn größer 0, dann wurde ein Element in MCFctList abgeändert
                }

            /// <summary>
            /// Adds each of the nine counters of right onto this instance, e.g. to collect the
            /// effect of several place* calls; right must not be null.
            /// </summary>
            public void Add(MCReg right)
                {
                scalarAdded += right.scalarAdded;
                matAdded += right.matAdded;
                fctAdded += right.fctAdded;

                scalarRemoved += right.scalarRemoved;
                matRemoved += right.matRemoved;
                fctRemoved += right.fctRemoved;

                scalarChanged += right.scalarChanged;
                matChanged += right.matChanged;
                fctChanged += right.fctChanged;
                }
            };
        #endregion


        #region object with values for the valueUpdate

        /// <summary>
        /// Carries the input lists for valueUpdate and its results (rc, excStr). The lists start as
        /// null and valueUpdate reads their Count, so the caller must set all four before the call.
        /// </summary>
        public class MCValueUpdateObjPassed
            {
            public List<MCScalar> mcScalarList;
            public List<MCMat> mcMatList;
            public List<MCFct> mcFctList;
            public List<VAElement> mcVAElementList;

            /// <summary>
            /// Negative codes mean cancellation, an exception or no result yet; 0 means success; a
            /// positive code means at least one element failed to calculate.
            /// </summary>
            public enum RCCode
                {
                CANCELLED_BY_USER = -3,

                // errors:
                EXCEPTION = -2,

                UNDEF = -1,

                // no error:
                NO_ERROR = 0,

                // calculation non-successful:
                CALCULATION_ERROR = 1
                };

            public string excStr;
            public RCCode rc;


            /// <summary>
            /// rc stays UNDEF until valueUpdate has run and overwritten it.
            /// </summary>
            public MCValueUpdateObjPassed()
                {
                mcScalarList = null;
                mcMatList = null;
                mcFctList = null;
                mcVAElementList = null;
                rc = RCCode.UNDEF;
                excStr = string.Empty;
                }
            }

        #endregion


        #region Sonstiges

        public const double Const_zero_Tolerance_For_ValueUpdate = 0.0;

        /// <summary>
        /// Returns the relative difference 2|x1-x2|/(|x1|+|x2|), in the range 0 to 2. Example:
        /// x1=1, x2=3 gives 2*2/4 = 1.0; x1=100, x2=101 gives 2/201 ≈ 0.00995. Two infinities are
        /// handled first: opposite signs give 2.0 and equal signs give 0.0.
        /// </summary>
        public static double deltaPrecision(double x1, double x2)
            {
            if (Double.IsInfinity(x1) && Double.IsInfinity(x2))
                {
                // (1) x1 = +oo and x2 = +oo -> Ergebnis NaN
                // (2) x1 = -oo and x2 = +oo or
                // (3) x1 = +oo and x2 = -oo -> delta = oo
                // (4) ansonsten: delta ist definiert zu 0

                if ((Double.IsNegativeInfinity(x1) && Double.IsPositiveInfinity(x2)) || (Double.IsPositiveInfinity(x1) && Double.IsNegativeInfinity(x2)))
                    return Const_MaxDeltaPrecision;
                else
                    return 0.0;
                }

            // If exactly one operand is infinite, this is infinity/infinity = NaN. The check below
            // then turns it into 2.0, the same result as for opposite infinities.
            double Ergebnis = 2.0 * Math.Abs(x1 - x2) / (Math.Abs(x1) + Math.Abs(x2));

            // NaN covers 0/0, one infinite operand and NaN inputs. Infinity arises when 2|x1-x2|
            // overflows while the denominator stays finite, e.g. 1e308 and -5e307. The true ratio
            // is still at most 2, so 2.0 is used.
            if (Double.IsNaN(Ergebnis) || Double.IsInfinity(Ergebnis))
                {
                // Delta is 2.0 if both x1 and x2  are 0.0
                Ergebnis = 2.0;
                }
            return Ergebnis;
            }

        /// <summary>
        /// Real pairs go to the double overload. When both scalars report isInfinity, the result is
        /// 0.0 and signs are not compared. All other cases use MCScalar subtraction and
        /// MCScalar.abs in the same ratio and the same NaN/infinity fallback to 2.0.
        /// </summary>
        public static double deltaPrecision(MCScalar x1, MCScalar x2)
            {
            if (x1.isReal() && x2.isReal())
                return deltaPrecision(x1.d_value, x2.d_value);

            if (x1.isInfinity() && x2.isInfinity())
                {
                return 0.0;
                }

            double Ergebnis = 2.0 * MCScalar.abs((x1 - x2)) / (MCScalar.abs(x1) + MCScalar.abs(x2));

            if (Double.IsNaN(Ergebnis) || Double.IsInfinity(Ergebnis))
                {
                // Delta is 2.0 if both x1 and x2  are 0.0
                Ergebnis = 2.0;
                }
            return Ergebnis;
            }

        /// <summary>
        /// Returns true when the two values count as different: the ratio exceeds minPrecision and
        /// at least one magnitude exceeds minPrecision. Infinities of opposite sign give true;
        /// infinities of the same sign give false.
        /// </summary>
        public static bool deltaPrecision(double x1, double x2, double minPrecision)
            {
            if (Double.IsInfinity(x1) && Double.IsInfinity(x2))
                {
                // (1) x1 = +oo and x2 = +oo -> Ergebnis NaN
                // (2) x1 = -oo and x2 = +oo or
                // (3) x1 = +oo and x2 = -oo -> delta = oo
                // (4) ansonsten: delta ist definiert zu 0

                if ((Double.IsNegativeInfinity(x1) && Double.IsPositiveInfinity(x2)) || (Double.IsPositiveInfinity(x1) && Double.IsNegativeInfinity(x2)))
                    return true;
                else
                    return false;
                }

            double Ergebnis = 2.0 * Math.Abs(x1 - x2) / (Math.Abs(x1) + Math.Abs(x2));
            if (Double.IsNaN(Ergebnis) || Double.IsInfinity(Ergebnis))
                {
                // Delta is 2.0 if both x1 and x2  are 0.0
                Ergebnis = 2.0;
                }
            // The magnitude test treats values near zero as equal. With minPrecision 0.0001,
            // x1=1e-6 and x2=2e-6 give a ratio of 0.667 but return false, and 0.0 and 0.0 (ratio
            // forced to 2.0) also return false. By contrast, 1.0 and 1.001 (ratio ≈ 0.0009995)
            // return true, and 1.0 and 1.00001 (≈ 1e-5) return false.
            return (Ergebnis > minPrecision) && ((Math.Abs(x1) > minPrecision) || (Math.Abs(x2) > minPrecision));     // der zurückgegebene Fehler soll größer als die Maschinengenauigkeit sein - ansonsten "Fehler" zurückgeben
            }

        /// <summary>
        /// Same rule as the double overload, carried out with MCScalar arithmetic. Any pair that
        /// both report isInfinity counts as equal (false).
        /// </summary>
        public static bool deltaPrecision(MCScalar x1, MCScalar x2, double minPrecision)
            {
            if (x1.isReal() && x2.isReal())     // real values
                return deltaPrecision(x1.d_value, x2.d_value, minPrecision);

            if (x1.isInfinity() && x2.isInfinity())     // x1 is +oo or -oo and x2 is +oo or -oo
                {
                return false;
                }

            double Ergebnis = 2.0 * MCScalar.abs((x1 - x2)) / (MCScalar.abs(x1) + MCScalar.abs(x2));

            if (Double.IsNaN(Ergebnis) || Double.IsInfinity(Ergebnis))
                {
                // Delta is 2.0 if both x1 and x2  are 0.0
                Ergebnis = 2.0;
                }
            return (Ergebnis > minPrecision) && ((MCScalar.abs(x1) > minPrecision) || (MCScalar.abs(x2) > minPrecision));     // der zurückgegebene Fehler soll größer als die Maschinengenauigkeit sein - ansonsten "Fehler" zurückgeben
            }

        /// <summary>
        /// Returns null when the dimensions differ. Otherwise it returns true at the first element
        /// pair that differs, checking row by row with the element overload, and false if none
        /// differ, including for a 0x0 matrix.
        /// </summary>
        public static bool? deltaPrecision(MCMat A1, MCMat A2, double minPrecision)
            {
            if (A1.rows != A2.rows || A1.columns != A2.columns)
                return null;
            for (int row = 0; row < A1.rows; row++)
                {
                for (int column = 0; column < A1.columns; column++)
                    {
                    bool? result1 = deltaPrecision(A1.m[row, column], A2.m[row, column], minPrecision);
                    if (result1 == true)
                        return true;
                    }
                }

            return false;
            }

        /// <summary>
        /// Returns null for a null argument or when the two tables are not both scalars or both
        /// matrices; a scalar compared with a matrix also gives null.
        /// </summary>
        public static bool? deltaPrecision(MCSymTab mcSymTab_org, MCSymTab mcSymTab_evaledResult, double minPrecision)
            {
            if (mcSymTab_org == null || mcSymTab_evaledResult == null)
                return null;

            if (mcSymTab_org.isScalar() && mcSymTab_evaledResult.isScalar())
                return deltaPrecision(mcSymTab_org.mcScalar, mcSymTab_evaledResult.mcScalar, minPrecision);

            if (mcSymTab_org.isMatrix() && mcSymTab_evaledResult.isMatrix())
                return deltaPrecision(mcSymTab_org.mcMat, mcSymTab_evaledResult.mcMat, minPrecision);

            return null;
            }

        /// <summary>
        /// Stays null until resetVACoordSys_List is first called.
        /// </summary>
        public static List<VACoordSys> vaCoordSys_List;
        /// <summary>
        /// Each call assigns a new list holding the nine shared instances below, so anything added
        /// to or removed from the previous list is dropped. vaCoordSys_BasicKartesian is the same
        /// object as vaCoordSys_Kartesian, so the Cartesian system appears only once.
        /// </summary>
        public static void resetVACoordSys_List()
            {
            vaCoordSys_List = new List<VACoordSys>
                {
                vaCoordSys_Kartesian,   // vaCoordSys_BasicKartesian nicht mitnehmen, da das schon declariert ist
                vaCoordSys_Cylinder_greek,
                vaCoordSys_Cylinder_written,
                vaCoordSys_Spherical_greek,
                vaCoordSys_Spherical_written,
                vaCoordSys_Elliptic,
                vaCoordSys_Torus,
                vaCoordSys_RotParabolisch,
                vaCoordSys_Parabolisch
                };
            }

        /// <summary>
        /// Created once during type initialization and shared through every list built by
        /// resetVACoordSys_List. The greek and written variants of the same class differ only in
        /// their variable names and their id.
        /// </summary>
        public static VACoordSys_Kartesian vaCoordSys_Kartesian = new VACoordSys_Kartesian("Kartesisch", new string[] { "x", "y", "z" }, VACoordSys.VACoordSys_Id.KARTESIAN);
        public static VACoordSys_Cylindrical vaCoordSys_Cylinder_greek = new VACoordSys_Cylindrical("Zylinder_Greek", new string[] { "r", "φ", "z" }, VACoordSys.VACoordSys_Id.CYLINDER_GREEK);
        public static VACoordSys_Cylindrical vaCoordSys_Cylinder_written = new VACoordSys_Cylindrical("Zylinder", new string[] { "r", "phi", "z" }, VACoordSys.VACoordSys_Id.CYLINDER_WRITTEN);
        public static VACoordSys_Spherical vaCoordSys_Spherical_greek = new VACoordSys_Spherical("Kugel_Greek", new string[] { "r", "ϑ", "φ" }, VACoordSys.VACoordSys_Id.SPHERICAL_GREEK);
        public static VACoordSys_Spherical vaCoordSys_Spherical_written = new VACoordSys_Spherical("Kugel", new string[] { "r", "theta", "phi" }, VACoordSys.VACoordSys_Id.SPHERICAL_WRITTEN);

        public static VACoordSys_Elliptic vaCoordSys_Elliptic = new VACoordSys_Elliptic("Elliptisch", new string[] { "ξ", "φ", "z" }, VACoordSys.VACoordSys_Id.ELLIPTIC);
        public static VACoordSys_Torus vaCoordSys_Torus = new VACoordSys_Torus("Torus", new string[] { "r", "ϑ", "φ" }, VACoordSys.VACoordSys_Id.TORUS);
        public static VACoordSys_RotParabolisch vaCoordSys_RotParabolisch = new VACoordSys_RotParabolisch("Rot.Parabolisch", new string[] { "u", "v", "φ" }, VACoordSys.VACoordSys_Id.ROT_PARABOLISCH);
        public static VACoordSys_Parabolisch vaCoordSys_Parabolisch = new VACoordSys_Parabolisch("Parabolisch", new string[] { "u", "v", "z" }, VACoordSys.VACoordSys_Id.PARABOLISCH);

        /// <summary>
        /// Static initializers run in textual order, so this field receives the instance created
        /// above; moved above that declaration it would be null.
        /// </summary>
        public static VACoordSys_Kartesian vaCoordSys_BasicKartesian = vaCoordSys_Kartesian;                              // kartesian coordinates


        /// <summary>
        /// Evaluates the matrix again and compares each currently symbolic element with its
        /// counterpart in the result. Returns true when nothing deviates or the user answers Yes at
        /// the first deviation. Returns false for No, Cancel or any exception.
        /// </summary>
        public static bool symbolicNumericGegencheck(MCExpressionEval mcExpressionEval, MCMat mcMat)
            {
            bool proceedWithTasks = true; // generell

            // alle Operationen mit Überprüfung der die Operation Cancel-Exception abfangen
            try
                {
                MCOptions.getMainOptionElement();

                // ein weiterer Berechnungsaufruf mit CALC_SYM_AND_NUM
                MCSymTab mcSymTab_Gegencheck = mcExpressionEval.eval(mcMat, 0);
                // Guards the element access below; a result of a smaller size would instead throw
                // on indexing and end in the catch block with false.
                if (mcSymTab_Gegencheck.isMatrix() == false)
                    throw new Exception("Das Ergebnis der Matrixberechnung von [" + mcMat.name + "] ist keine Matrix mehr!");

                for (int row = 0; row < mcMat.rows; row++)
                    {
                    for (int column = 0; column < mcMat.columns; column++)
                        {
                        // Numeric elements are skipped, so only elements holding a symbolic value
                        // at this moment are checked.
                        if (mcMat.m[row, column].isSymbolic())  // nur die aktuell symbolischen (nicht die  bei draft ursprünglich symbolischen) zählen
                            {
                            if (scalarGegencheckNotOk(mcMat.m[row, column], mcSymTab_Gegencheck.mcMat.m[row, column]))
                                {
                                // Only the first deviating element is shown and the method returns
                                // right after the dialog; No and Cancel both return false.
                                return MessageBox.Show("Bei dem Vergleich der symbolischen Werte mit den numerischen (zwecks Gegencheck) ist bei " +
                                                    (mcMat.isVector() ? "dem Vektor " : "der Matrix ") + "[" + mcMat.name + "] eine Abweichung aufgetreten!\r\n" +
                                                    "\n[" + mcMat.m[row, column].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]" +
                                                    " und\r\n[" + mcSymTab_Gegencheck.mcMat.m[row, column].getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n" +
                                                    "\nDas könnte bei der gerade angewählten Berechnung zu zwei unterschiedlichen Ergebnissen führen, dem numerischen und dem symbolischen Ergebnis." +
                                                    "\r\n" +
                                                    "Abhilfe schafft es da die Werte in der \"Ansicht\" neu zu berechnen oder generell ein Werte-Update durchzuführen - zu finden im Hauptmenü unter \"Operationen\"->\"Werte-Update\"." +
                                                    "\r\n" +
                                                    "\nSoll die Berechnung fortgesetzt werden?" +
                                                    "",
                                                    "Wertegegencheck", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) == MessageBoxResult.Yes;   // sonst bricht die aufrufende Berechnung ab
                                }
                            }
                        }
                    }
                }
            catch (Exception exc)
                {
                // proceedWithTasks is still true here, so the negation returns false after the
                // error is shown.
                MessageBox.Show("Bei der Berechnung der symbolischen Werte zwecks Gegencheck zu den numerischen Werten ist ein Fehler aufgetreten:\r\n" + "\n" + exc.Message, "Fehler");
                return !proceedWithTasks; // bricht die aufrufende Berechnung ab
                }

            return proceedWithTasks;
            }

        /// <summary>
        /// True means deviation, using Const_symNumGegencheck_precisionThreshold for both the ratio
        /// and the magnitude test of deltaPrecision.
        /// </summary>
        private static bool scalarGegencheckNotOk(MCScalar orgScalar, MCScalar calcScalar)
            {
            return (deltaPrecision(orgScalar, calcScalar, MCVarious.Const_symNumGegencheck_precisionThreshold));
            }

        /// <summary>
        /// Non-symbolic scalars pass at once. Otherwise the scalar's string value at HIGH precision
        /// is evaluated again and compared with the stored scalar. The return value follows the
        /// same rules as the matrix overload.
        /// </summary>
        public static bool symbolicNumericGegencheck(MCExpressionEval mcExpressionEval, MCScalar mcScalar)
            {
            bool proceedWithTasks = true; // generell

            try
                {
                if (mcScalar.isSymbolic() == false)
                    return proceedWithTasks;

                MCOptions.getMainOptionElement();

                // ein weiterer Berechnungsaufruf mit CALC_SYM_AND_NUM
                MCSymTab mcSymTab_Gegencheck = mcExpressionEval.eval(mcScalar.getStringValue(MCOptions.MCPrecision.HIGH), 0);
                // The comparison needs a scalar result; anything else is turned into an exception
                // and handled by the catch block, which returns false.
                if (mcSymTab_Gegencheck.isScalar() == false)
                    throw new Exception("Das Ergebnis der skalaren Berechnung von [" + mcScalar.name + "] ist keine Skalar mehr!");

                if (scalarGegencheckNotOk(mcScalar, mcSymTab_Gegencheck.mcScalar))
                    {
                    // Any answer other than Yes (No, Cancel or closing the box) stops the calling
                    // calculation.
                    if (MessageBox.Show("Bei dem Vergleich des symbolischen Werts mit dem numerischen (zwecks Gegencheck) ist bei dem Skalar [" + mcScalar.name + "] eine Abweichung aufgetreten!\r\n" +
                                        "\n[" + mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]" +
                                        " und\r\n[" + mcSymTab_Gegencheck.mcScalar.getValueAsStringToShow(MCOptions.MCPrecision.DISPLAY, false) + "]\r\n" +
                                        "\nDas könnte bei der gerade angewählten Berechnung zu zwei unterschiedlichen Ergebnissen führen, dem numerischen und dem symbolischen Ergebnis." +
                                        "\r\n" +
                                        "Abhilfe schafft es da den Wert in der \"Ansicht\" neu zu berechnen oder generell ein Werte-Update durchzuführen - zu finden im Hauptmenü unter \"Operationen\"->\"Werte-Update\"." +
                                        "\r\n" +
                                        "\nSoll die Berechnung fortgesetzt werden?" +
                                        "",
                                        "Wertegegencheck", MessageBoxButton.YesNoCancel, MessageBoxImage.Warning) != MessageBoxResult.Yes)
                        {
                        proceedWithTasks = false;   // bricht die aufrufende Berechnung ab
                        }
                    }
                }
            catch (Exception exc)
                {
                MessageBox.Show("Bei der Berechnung der symbolischen Werte zwecks Gegencheck zu den numerischen Werten ist ein Fehler aufgetreten:\r\n" + "\n" + exc.Message, "Fehler");
                // Returns false, since proceedWithTasks has not been changed before any exception.
                return !proceedWithTasks; // bricht die aufrufende Berechnung ab
                }

            return proceedWithTasks;
            }


        /// <summary>
        /// Puts mcScalar into localScalarList, replacing a same-named entry at its position or
        /// appending it. It then removes one matching entry each from the function and matrix
        /// lists, so a name belongs to only one list. Example: a new scalar "a" while a matrix "a"
        /// exists returns scalarAdded=1 and matRemoved=1. localScalarList must not be null; the
        /// other two may be.
        /// </summary>
        public static MCReg placeMCScalarInList(List<MCScalar> localScalarList, List<MCMat> localMatList, List<MCFct> localFctList, MCScalar mcScalar)
            {
            MCReg retList = new MCReg();

            if (localScalarList == null)
                throw new Exception("Interner Fehler! - Die Skalar-Liste in die der Skalar zu platzieren ist, ist <null>!");

            // string.Compare(string, string) is culture-sensitive and case-sensitive; Find returns
            // only the first match, so a duplicate name later in the list is left untouched.
            MCScalar scalarObj = localScalarList.Find(x => string.Compare(x.name, mcScalar.name) == 0);

            if (scalarObj != null)
                {
                // Skalar-Element bereits in Skalarliste
                // -> nur Wert anpassen:

                int scalarListIndex = localScalarList.IndexOf(scalarObj);
                // Checks the position before overwriting the slot.
                if (scalarListIndex < 0)
                    throw new Exception("Interner Fehler! - Es konnte kein gültiger Index für das bereits existierende Skalar-Objekt [" + mcScalar.name + "] gefunden werden!");

                // The passed object takes the slot and the old object leaves the list; this counts
                // as scalarChanged, not as an add plus a remove.
                localScalarList[scalarListIndex] = mcScalar;        // alten Inhalt mit neuem Inhalt überschreiben

                retList.scalarChanged++;
                }
            else
                {
                // kein Element in Skalarliste gleichen Namens, also hinzufügen:
                localScalarList.Add(mcScalar);
                retList.scalarAdded++;
                }

            // evtl. das Element entsprechend in den anderen Listen löschen:
            if (localFctList != null)
                {
                // List.Remove compares with MCFct's Equals against a probe that carries only the
                // name, and removes at most the first match.
                if (localFctList.Remove(new MCFct(mcScalar.name)) == true)
                    retList.fctRemoved++;
                }
            if (localMatList != null)
                {
                if (localMatList.Remove(new MCMat(mcScalar.name)) == true)
                    retList.matRemoved++;
                }

            return retList;
            }

        /// <summary>
        /// Same steps as placeMCScalarInList for a matrix: replace or append by name in
        /// localMatList, which must not be null, then drop one matching entry from the scalar and
        /// function lists if those lists are given.
        /// </summary>
        public static MCReg placeMCMatInList(List<MCScalar> localScalarList, List<MCMat> localMatList, List<MCFct> localFctList, MCMat mcMat)
            {
            MCReg retList = new MCReg();

            if (localMatList == null)
                throw new Exception("Interner Fehler! - Die Matrix-Liste in die die Matrix zu platzieren ist, ist <null>!");

            MCMat matElement = localMatList.Find(x => string.Compare(x.name, mcMat.name) == 0);

            if (matElement != null)
                {
                // Matrix-Element bereits in Matrixliste
                // -> nur Wert anpassen:

                int matListIndex = localMatList.IndexOf(matElement);
                if (matListIndex < 0)
                    throw new Exception("Interner Fehler! - Es konnte kein gültiger Index für das bereits existierende Matrix-Objekt [" + mcMat.name + "] gefunden werden!");

                localMatList[matListIndex] = mcMat;        // alten Inhalt mit neuem Inhalt überschreiben

                retList.matChanged++;
                }
            else
                {
                // kein Element in Matrixliste gleichen Namens, also hinzufügen:
                localMatList.Add(mcMat);
                retList.matAdded++;
                }

            // evtl. das Element entsprechend in den anderen Listen löschen:
            if (localScalarList != null)
                {
                // The probe scalar exists only to carry the name to List.Remove, which uses
                // MCScalar's Equals.
                if (localScalarList.Remove(new MCScalar(mcMat.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL)) == true)
                    retList.scalarRemoved++;
                }
            if (localFctList != null)
                {
                if (localFctList.Remove(new MCFct(mcMat.name)) == true)
                    retList.fctRemoved++;
                }

            return retList;
            }

        /// <summary>
        /// Same steps for a function: replace or append in localFctList by name, which must not be
        /// null, then drop one matching entry each from the scalar and matrix lists.
        /// </summary>
        public static MCReg placeMCFctInList(List<MCScalar> localScalarList, List<MCMat> localMatList, List<MCFct> localFctList, MCFct mcFct)
            {
            MCReg retList = new MCReg();

            if (localFctList == null)
                throw new Exception("Interner Fehler! - Die Funktions-Liste in die die Funktion zu platzieren ist, ist <null>!");

            MCFct fctElement = localFctList.Find(x => string.Compare(x.name, mcFct.name) == 0);

            if (fctElement != null)
                {
                // Funktions-Element bereits in Funktionsliste
                // -> nur Funktionstext anpassen:

                int fctListIndex = localFctList.IndexOf(fctElement);
                if (fctListIndex < 0)
                    throw new Exception("Interner Fehler! - Es konnte kein gültiger Index für das bereits existierende Fct.-Objekt [" + mcFct.name + "] gefunden werden!");

                localFctList[fctListIndex] = mcFct;        // alten Inhalt mit neuem Inhalt überschreiben

                retList.fctChanged++;
                }
            else
                {
                // kein Element in Funktionsliste gleichen Namens, also hinzufügen:
                localFctList.Add(mcFct);
                retList.fctAdded++;
                }

            // evtl. das Element entsprechend in den anderen Listen löschen:
            if (localScalarList != null)
                {
                // As in placeMCMatInList, a probe scalar carries the name for List.Remove.
                if (localScalarList.Remove(new MCScalar(mcFct.name, MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL)) == true)
                    retList.scalarRemoved++;
                }
            if (localMatList != null)
                {
                if (localMatList.Remove(new MCMat(mcFct.name)) == true)
                    retList.matRemoved++;
                }

            return retList;
            }

        /// <summary>
        /// Returns false for a null function without a message. An invalid name shows a message and
        /// returns false. A recursive definition, found through an MCExpression over the three
        /// lists, also shows a message and returns false. The name is checked first, so the loop
        /// check runs only on valid names.
        /// </summary>
        public static bool validationCheck(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCFct mcFct)
            {
            string str = string.Empty;
            bool retOkOfValidationCheck = true;

            if (mcFct == null)
                return false;

            if (MCExpression.isValidName(mcFct.name, ref str, null, MCExpression.MCValidationNameCheck.CHECKWITH_EXP_LIST) != MCExpression.MCValidationNameCheckResult.IS_OK)
                {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }

            MCExpression mcExpression = new MCExpression(pOSL, pOML, pOFL);

            if (mcFct.checkForEndlessLoop(mcExpression, mcFct.name) == true)
                {
                str = "Für [" + mcFct.name + "] wurde in den Definitionslisten eine (rekursive) Endlos-Schleife entdeckt! Entscheiden Sie zuerst, welche Funktion, Matrix oder Skalar als Berechnungsbasis bestehen soll.";

                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }
            return retOkOfValidationCheck;
            }

        /// <summary>
        /// Same checks and order as the function overload, applied to a matrix.
        /// </summary>
        public static bool validationCheck(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCMat mcMat)
            {
            string str = string.Empty;
            bool retOkOfValidationCheck = true;

            if (mcMat == null)
                return false;

            if (MCExpression.isValidName(mcMat.name, ref str, null, MCExpression.MCValidationNameCheck.CHECKWITH_EXP_LIST) != MCExpression.MCValidationNameCheckResult.IS_OK)
                {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }

            MCExpression mcExpression = new MCExpression(pOSL, pOML, pOFL);

            if (mcMat.checkForEndlessLoop(mcExpression, mcMat.name) == true)
                {
                str = "Für [" + mcMat.name + "] wurde in den Definitionslisten eine (rekursive) Endlos-Schleife entdeckt! Entscheiden Sie zuerst, welche Funktion, Matrix oder Skalar als Berechnungsbasis bestehen soll.";

                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }
            return retOkOfValidationCheck;
            }

        /// <summary>
        /// Same checks and order as the function overload, applied to a scalar.
        /// </summary>
        public static bool validationCheck(List<MCScalar> pOSL, List<MCMat> pOML, List<MCFct> pOFL, MCScalar mcScalar)
            {
            string str = string.Empty;
            bool retOkOfValidationCheck = true;

            if (mcScalar == null)
                return false;

            if (MCExpression.isValidName(mcScalar.name, ref str, null, MCExpression.MCValidationNameCheck.CHECKWITH_EXP_LIST) != MCExpression.MCValidationNameCheckResult.IS_OK)
                {
                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }

            MCExpression mcExpression = new MCExpression(pOSL, pOML, pOFL);
            if (mcScalar.checkForEndlessLoop(mcExpression, mcScalar.name) == true)
                {
                str = "Für [" + mcScalar.name + "] wurde in den Definitionslisten eine (rekursive) Endlos-Schleife entdeckt! Entscheiden Sie zuerst, welche Funktion, Matrix oder Skalar als Berechnungsbasis bestehen soll.";

                MessageBox.Show("Bitte prüfen Sie Ihre Eingaben! :\r\n\r\n" + str, "Fehler");
                retOkOfValidationCheck = false;
                return retOkOfValidationCheck;
                }
            return retOkOfValidationCheck;
            }


        /// <summary>
        /// Builds the message from an optional leading text, the exception message and an optional
        /// trailing text, and shows it with OK/Cancel; the answer is ignored. Both text arguments
        /// must be non-null, because their Length is read.
        /// </summary>
        public static void showStdExceptionMessage(Exception exc, string msgFirst = "", string msgPast = "")
            {
            string excMessageStr = string.Empty;
            // With no leading text, a generic heading comes first; otherwise msgFirst comes first
            // and the heading follows it.
            if (msgFirst.Length == 0)
                excMessageStr = "Unerwartete Exception!\r\n" +
                                "\n" + exc.Message + "\r\n" +
                                "";
            else
                excMessageStr = msgFirst + "\r\n" +
                    "\nUnerwartete Exception!\r\n" +
                                "" + exc.Message + "\r\n" +
                                "";

            if (msgPast.Length > 0)
                excMessageStr = excMessageStr + "\r\n" + msgPast;

            MessageBox.Show(excMessageStr, "Exception!", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            }

        #region valueUpdate

        /// <summary>
        /// One evaluator over the scalar, matrix and function lists serves both stages. Scalars and
        /// matrices are updated first, then vector-analysis elements, but only if the first stage
        /// returned NO_ERROR. mcObj.rc holds the last stage's code and mcObj.excStr a readable
        /// report; all four lists must be set.
        /// </summary>
        public static void valueUpdate(MCValueUpdateObjPassed mcObj)
            {
            string errorMessage = string.Empty;
            int nrTreatedScalars = 0;
            int nrTreatedMatrices = 0;
            int nrTreatedVAElements = 0;

            // Clears any earlier report, so excStr describes only this run.
            mcObj.excStr = string.Empty;

            MCExpressionEval mcExpressionEval = new MCExpressionEval(mcObj.mcScalarList, mcObj.mcMatList, mcObj.mcFctList);

            // errorMessage is filled by the first stage; the second stage clears it again, which
            // is why its text is appended to excStr right away.
            mcObj.rc = valueUpdateScalarsAndMatrices(mcExpressionEval, mcObj.mcScalarList, mcObj.mcMatList, out nrTreatedScalars, out nrTreatedMatrices, ref errorMessage);

            // On cancellation the report shows the code name rather than collected messages,
            // because the stage returns before assembling them.
            if (mcObj.rc == MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER)
                mcObj.excStr += "Fehler in Neuberechnung von Skalaren und Matrizen:\r\n\n" +
                            "rc=[" + mcObj.rc.ToString() + "]";
            else if (mcObj.rc != MCValueUpdateObjPassed.RCCode.NO_ERROR)
                mcObj.excStr += "Fehler in Neuberechnung von Skalaren und Matrizen:\r\n\n" + errorMessage;
            else
                mcObj.excStr += "[" + nrTreatedScalars + "] von [" + mcObj.mcScalarList.Count + "] Skalaren wurden upgedatet!\r\n" +
                            "[" + nrTreatedMatrices + "] von [" + mcObj.mcMatList.Count + "] Matrizen wurden upgedatet!\r\n";


            // Vektoranalyse-Elemente:
            if (mcObj.rc == MCValueUpdateObjPassed.RCCode.NO_ERROR)
                {
                // Running after the first stage means vector-analysis elements are evaluated
                // against the freshly updated scalars and matrices.
                mcObj.rc = valueUpdateVAElements(mcExpressionEval, mcObj.mcVAElementList, out nrTreatedVAElements, ref errorMessage);

                if (mcObj.rc == MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER)
                    mcObj.excStr += "Fehler in Neuberechnung von Vektoranalysis-Objekten::\r\n\n" +
                            "rc=[" + mcObj.rc.ToString() + "]";
                else if (mcObj.rc != MCValueUpdateObjPassed.RCCode.NO_ERROR)
                    mcObj.excStr += Const_Separator_String + "Fehler in Neuberechnung von Vektoranalysis-Objekten:\r\n\n" + errorMessage;
                else
                    mcObj.excStr += "[" + nrTreatedVAElements + "] von [" + mcObj.mcVAElementList.Count + "] Vektoranalysis-Objekten wurden upgedatet!\r\n";
                }


            // On success a closing note is appended. On failure the error heading is put before
            // the collected text, so it appears first.
            if (mcObj.rc == MCValueUpdateObjPassed.RCCode.NO_ERROR)
                mcObj.excStr += Const_Separator_String + "\r\n" +
                            "Alle Werte der Skalare, der Matrizen und der Vektoranalysis-Objekte wurden neu berechnet!\r\n" +
                            "" +
                            "\n" +
                            "Sollen auch Funktionsergebnisse neu berechnet werden, so müssen Sie das evtl. manuell durchführen." +
                            "\r\n\n";
            else
                mcObj.excStr = "Es sind teilweise Fehler beim Werte-Update aufgetreten!\r\n" +
                            Const_Separator_String +
                            "\r\n" +
                            mcObj.excStr;
            }

        /// <summary>
        /// Repeats passes over all non-draft symbolic scalars and all non-draft matrices while any
        /// update reports changes, so values that depend on other updated values settle. Passes are
        /// capped at the total element count, e.g. 3 scalars and 2 matrices allow at most 5. The
        /// do-while runs one pass even for empty lists.
        /// </summary>
        private static MCValueUpdateObjPassed.RCCode valueUpdateScalarsAndMatrices(MCExpressionEval mcExpressionEval, List<MCScalar> localScalarList, List<MCMat> localMatList,
                                        out int nrTreatedScalars, out int nrTreatedMatrices, ref string errorMessage, int maxErrors = Const_MaxErrorsInUpdateValuesList)
            {
            MCValueUpdateObjPassed.RCCode rc = MCValueUpdateObjPassed.RCCode.NO_ERROR;

            errorMessage = string.Empty;
            nrTreatedScalars = 0;
            nrTreatedMatrices = 0;
            int nrDone = 0;
            int loopCount = 0;
            int nrErrors = 0;

            // One flag per list position, set when that element's update reported changes.
            bool[] changesInScalar = new bool[localScalarList.Count];
            for (int k = 0; k < changesInScalar.Length; k++)
                changesInScalar[k] = false;
            bool[] changesInMatrix = new bool[localMatList.Count];
            for (int k = 0; k < changesInMatrix.Length; k++)
                changesInMatrix[k] = false;

            do
                {
                // The counters restart each pass, so the counts reported to the caller describe
                // the last pass only.
                nrTreatedScalars = 0;
                nrTreatedMatrices = 0;
                nrDone = 0;
                loopCount++;

                int scalarListIndex = -1;
                foreach (MCScalar scalar in localScalarList)
                    {
                    scalarListIndex++;

                    // Draft scalars, including those that were originally symbolic only as drafts,
                    // are skipped and not counted.
                    if (scalar.isSymbolic() && scalar.isDraft() == false)    // nur "echte" symbolische Skalare und nicht bei draft ursprünglich symbolische
                        {
                        nrTreatedScalars++;

                        try
                            {
                            // The count returned here feeds nrDone, which decides whether another
                            // pass runs.
                            int retNrDone = scalar.valueUpdate(mcExpressionEval, "ValueUpdate des Skalars [" + scalar.name + "]");
                            nrDone += retNrDone;
                            if (retNrDone > 0)
                                changesInScalar[scalarListIndex] = true;
                            }
                        catch (Exception exc)
                            {
                            // eher unwahrscheinlich:
                            if (MCTask.isOperationCanceledException(exc) == true)
                                {
                                // Cancellation returns at once; messages collected so far and the
                                // rest of the pass are dropped.
                                return MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER;
                                }

                            rc = MCValueUpdateObjPassed.RCCode.CALCULATION_ERROR;
                            // The pre-increment counts every error but keeps only the first
                            // maxErrors messages. With the default 12 and 15 errors, 12 messages
                            // are kept and the summary below reports 3 more.
                            if (++nrErrors <= maxErrors)
                                errorMessage += "Skalar [" + scalar.name + "]: ErrorMessage=[" + exc.Message + "]\r\n" + "\n";

                            // weiter am nächsten Skalar hinten
                            }
                        }
                    }

                int matrixListIndex = -1;
                foreach (MCMat mcMat in localMatList)
                    {
                    matrixListIndex++;

                    // Every matrix type except DRAFT is updated.
                    if (mcMat.getMatrixType() != MCMat.MCMatValueType.DRAFT)
                        {
                        nrTreatedMatrices++;

                        try
                            {
                            // As for scalars, a positive return adds to nrDone and keeps the outer
                            // loop going.
                            int retNrDone = mcMat.valueUpdate(mcExpressionEval, "ValueUpdate der Matrix [" + mcMat.name + "]");
                            nrDone += retNrDone;
                            if (retNrDone > 0)
                                changesInMatrix[matrixListIndex] = true;
                            }
                        catch (Exception exc)
                            {
                            // eher unwahrscheinlich:
                            if (MCTask.isOperationCanceledException(exc) == true)
                                {
                                return MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER;
                                }

                            rc = MCValueUpdateObjPassed.RCCode.CALCULATION_ERROR;
                            if (++nrErrors <= maxErrors)
                                errorMessage += "Matrix [" + mcMat.name + "]: ErrorMessage=[" + exc.Message + "]\r\n" + "\n";

                            // weiter mit der nächsten Matrix
                            }
                        }
                    }

                // Errors end the loop after the full pass with CALCULATION_ERROR; failing elements
                // are not retried in later passes.
                if (nrErrors > 0)
                    {
                    // Zero or negative when all errors fit within maxErrors, in which case no
                    // summary line is added.
                    int nrNotTreated = nrErrors - maxErrors;
                    if (nrNotTreated > 0)
                        errorMessage += "... ... ...\r\n\n"
                                    + "[" + nrNotTreated + "] weitere, nicht angezeigte Fehler bei Skalar- und Matrix-Updates!\r\n\n";

                    return rc;      // bricht die while-Schleife ab
                    }
                }
            while (nrDone > 0 && loopCount < localScalarList.Count + localMatList.Count);
            // NO_ERROR is returned here when the loop stopped because a pass changed nothing or
            // the pass limit was reached.
            return (rc);
            }

        /// <summary>
        /// Updates vector-analysis elements in a single pass, without the repeat loop used for
        /// scalars and matrices. Draft elements and coordinate systems are skipped. Cancellation
        /// returns at once; other errors are collected up to maxErrors, and any error gives
        /// CALCULATION_ERROR.
        /// </summary>
        private static MCValueUpdateObjPassed.RCCode valueUpdateVAElements(MCExpressionEval mcExpressionEval, List<VAElement> localVAElementList,
                                        out int nrTreated, ref string errorMessage, int maxErrors = Const_MaxErrorsInUpdateValuesList)
            {
            MCValueUpdateObjPassed.RCCode rc = MCValueUpdateObjPassed.RCCode.NO_ERROR;

            errorMessage = string.Empty;
            nrTreated = 0;
            int nrDone = 0;
            int nrErrors = 0;

            bool[] changesInVAObj = new bool[localVAElementList.Count];
            for (int k = 0; k < changesInVAObj.Length; k++)
                changesInVAObj[k] = false;

            int vaObjListIndex = -1;
            foreach (VAElement vaObj in localVAElementList)
                {
                vaObjListIndex++;

                // Coordinate-system elements are excluded here; they are neither updated nor
                // counted in nrTreated.
                if (vaObj.isDraft == false && vaObj.isCoordSys() == false)
                    {
                    nrTreated++;

                    try
                        {
                        int retNrDone = vaObj.valueUpdate(mcExpressionEval);
                        nrDone += retNrDone;
                        if (retNrDone > 0)
                            changesInVAObj[vaObjListIndex] = true;
                        }
                    catch (Exception exc)
                        {
                        // eher unwahrscheinlich:
                        if (MCTask.isOperationCanceledException(exc) == true)
                            {
                            return MCValueUpdateObjPassed.RCCode.CANCELLED_BY_USER;
                            }

                        rc = MCValueUpdateObjPassed.RCCode.CALCULATION_ERROR;
                        // Same capping as in the scalar and matrix stage: every error is counted,
                        // but only the first maxErrors are described.
                        if (++nrErrors <= maxErrors)
                            errorMessage += "VAElement " + vaObj.getVAElementType().ToString() + " [" + vaObj.name + "]: ErrorMessage=[" + exc.Message + "]\r\n" + "\n";

                        // weiter mit dem nächsten VAElement
                        }
                    }
                }

            if (nrErrors > 0)
                {
                // Number of errors beyond the cap, reported as a single summary line when
                // positive.
                int nrNotTreated = nrErrors - maxErrors;
                if (nrNotTreated > 0)
                    errorMessage += "... ... ...\r\n\n"
                                + "[" + nrNotTreated + "] weitere, nicht angezeigte Fehler im VAElement-Update!\r\n\n";

                return rc;
                }
            return rc;
            }

        #endregion
        #endregion

        #region Konstante Auffüllzeichenstrings:
        // Konstante Auffüllzeichenstrings:
        private const string Const_Separator_String = "\r\n---------------------------\r\n";
        #endregion
        }
    }
