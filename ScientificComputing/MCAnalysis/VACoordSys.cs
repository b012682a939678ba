/*
 * Models a three-dimensional coordinate system by its coordinate names, the Cartesian position x,
 * y, z as formula text in those names, the scale factors and the unit vectors. It builds symbolic
 * formula text for grad, div, rot and Laplace, and evaluates position, tangent and length at a
 * point given as coordinate texts. Each built-in subclass calls setCoordinates through the base
 * constructor, then setFormulas, because setFormulas formats its templates with the names already
 * stored in u. Systems are written as tagged binary fields. When read back, a built-in system
 * resolves to the same-named entry in MCVarious.vaCoordSys_List, and a user-defined one is
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MCAnalysis
{
    /// <summary>
    /// Ein Koordinatensystem der Vektoranalysis: die Koordinaten u, v, w (u[0..2], danach evtl.
    /// Parameter wie a oder R), x(u,v,w), y(u,v,w), z(u,v,w), die Skalenfaktoren h_u, h_v, h_w und
    /// die Einheitsvektoren e_u, e_v, e_w (kartesische Komponenten als Text in u, v, w).
    /// Die Formeltexte von grad, div, rot und Laplace gelten für orthogonale Koordinaten.
    /// </summary>
    public class VACoordSys : VAElement
    {
        /// <summary>
        /// The integer values are written to files by writeToFile and read back as the type tag, so
        /// existing numbers must stay unchanged.
        /// </summary>
        public enum VACoordSys_Type
        {
            UNDEF = -1,
            KARTESIAN = 0,
            USER_DEFINED = 1,
            CYLINDRICAL = 2,
            SPHERICAL = 3,
            ELLIPTIC = 4,
            TORUS = 5,
            ROT_PARABOLISCH = 6,
            PARABOLISCH = 7
        }

        /// <summary>
        /// The values are implicit, so their order fixes the integers written under FID_ID;
        /// inserting or reordering members changes what those numbers mean.
        /// </summary>
        public enum VACoordSys_Id
        {
            KARTESIAN, CYLINDER_GREEK, CYLINDER_WRITTEN, SPHERICAL_GREEK, SPHERICAL_WRITTEN, ELLIPTIC, TORUS, ROT_PARABOLISCH, PARABOLISCH
        }

        public enum VACoordSysError { UNDEF, NO_ERROR, FAULT, CANCELED_BY_USER }

        /// <summary>
        /// Written as an integer under FID_ORTHOGONAL; getLength uses the NONORTHOGONAL case to
        /// choose between the uvw and Cartesian components.
        /// </summary>
        public enum VACoordSys_Orthogonal { UNDEF, NONORTHOGONAL, RIGHT_HANDED, LEFT_HANDED }

        /// <summary>
        /// Field tags in the binary format; each tag precedes its data and FID_END closes the
        /// record, so the numbers must stay stable.
        /// </summary>
        private enum VACoordSysFid
        {
            FID_TYPE = 1, FID_ID = 2, FID_U = 3, FID_XYZ = 4, FID_H = 5, FID_E = 6, FID_ORTHOGONAL = 7,
            FID_END = 999
        }

        /// <summary>
        /// Starting value of every coordinate scalar created in setCoordinates, for x, y, z, the
        /// coordinates and any parameters.
        /// </summary>
        public const double Const_DefaultCoordValue = 1.0;

        /// <summary>
        /// Coordinate names; entries 0 to 2 are the coordinates and any further entries are
        /// parameters such as a or R, used as {3} in the formula templates.
        /// </summary>
        public string[] u;
        public string label;
        /// <summary>
        /// Scalars for x, y, z followed by one for each entry of u, in that order.
        /// </summary>
        public MCScalar[] basicCoordScalars;
        /// <summary>
        /// Three entries each, indexed 0 to 2 like u: the Cartesian x, y, z as functions of u, v,
        /// w, and the scale factors h_u, h_v, h_w.
        /// </summary>
        public MCFct[] xyz_von_uvw, h_uvw;
        public VAFieldVector[] e_uvw;
        public VACoordSys_Id id;

        /// <summary>
        /// Parameterless form used by VACoordSys_DataTemplate, which exists only to call
        /// readFromFile; every array stays null.
        /// </summary>
        public VACoordSys() { }

        public VACoordSys(string name, string[] u, VACoordSys_Id id) : base(name)
        {
            this.id = id;
            setCoordinates(u);
        }

        /// <summary>
        /// u, das Label und die Skalare x, y, z und u... (Vorgabewert 1) setzen.
        /// </summary>
        protected void setCoordinates(string[] coordNames)
        {
            u = coordNames;
            // Only the first three names go into the label, so parameters are left out; for
            // example, name "Z" with u = {r, phi, z, R} gives "Z (r, phi, z)".
            label = name + " (" + u[0] + ", " + u[1] + ", " + u[2] + ")";
            List<MCScalar> l = new List<MCScalar>();
            foreach (string n in new[] { "x", "y", "z" })
                l.Add(new MCScalar(n, Const_DefaultCoordValue, MCScalar.MCScalarType.VARIABLE));
            foreach (string n in u)
                l.Add(new MCScalar(n, Const_DefaultCoordValue, MCScalar.MCScalarType.VARIABLE));
            basicCoordScalars = l.ToArray();
        }

        /// <summary>
        /// Formeln setzen; in den Texten steht {0}, {1}, {2} für u, v, w und {3} für den ersten Parameter.
        /// </summary>
        protected void setFormulas(string[] xyz, string[] h, string[] e)
        {
            // Maps a template to concrete text, e.g. "{0}*sin({1})" with u = {r, th, ph} becomes
            // "r*sin(th)"; {3} becomes an empty string when there is no parameter.
            Func<string, string> f = s => string.Format(s, u[0], u[1], u[2], u.Length > 3 ? u[3] : string.Empty);
            xyz_von_uvw = new MCFct[3];
            h_uvw = new MCFct[3];
            e_uvw = new VAFieldVector[3];
            for (int i = 0; i < 3; i++)
            {
                // "xyz"[i] names the functions x, y and z; the scale factors are named after their
                // coordinate, e.g. h_r.
                xyz_von_uvw[i] = new MCFct("xyz"[i].ToString(), f(xyz[i]));
                h_uvw[i] = new MCFct("h_" + u[i], f(h[i]));
            }
            for (int i = 0; i < 3; i++)
                e_uvw[i] = unitVector(i, new[] { f(e[3 * i]), f(e[3 * i + 1]), f(e[3 * i + 2]) });
        }

        /// <summary>
        /// In its own basis e_i is the unit column with 1 at position i; its Cartesian components
        /// come from kart, and texts that are single numbers become numeric scalars.
        /// </summary>
        protected VAFieldVector unitVector(int i, string[] kart)
        {
            VAFieldVector e = new VAFieldVector("e_" + u[i], this);
            for (int k = 0; k < 3; k++)
            {
                e.v_uvw.m[k, 0] = new MCScalar(i == k ? 1.0 : 0.0);
                e.v_kart.m[k, 0] = scalarOf(kart[k]);
            }
            return e;
        }

        public override VAElement_Type getVAElementType() { return VAElement_Type.COORD_SYS; }

        public virtual VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.UNDEF; }

        /// <summary>
        /// Die mitgelieferten Koordinatensysteme (nicht vom Benutzer definiert).
        /// </summary>
        public bool isProducerType() { return getVACoordSysType() != VACoordSys_Type.USER_DEFINED; }

        /// <summary>
        /// Die mitgelieferten Systeme sind orthogonal und rechtshändig.
        /// </summary>
        public virtual VACoordSys_Orthogonal isOrthogonal() { return VACoordSys_Orthogonal.RIGHT_HANDED; }

        public override VAElement getCopy()
        {
            // MemberwiseClone shares the arrays with the original, so copyTo must replace each one
            // with a new array of copies.
            VACoordSys cp = (VACoordSys)MemberwiseClone();
            copyTo(cp);
            return cp;
        }

        public void copyTo(VACoordSys cp)
        {
            base.copyTo(cp);
            cp.id = id;
            cp.label = label;
            cp.u = (string[])u?.Clone();
            cp.basicCoordScalars = basicCoordScalars == null ? null : Array.ConvertAll(basicCoordScalars, s => s.getCopy());
            cp.xyz_von_uvw = xyz_von_uvw == null ? null : Array.ConvertAll(xyz_von_uvw, f => f?.getCopy());
            cp.h_uvw = h_uvw == null ? null : Array.ConvertAll(h_uvw, f => f?.getCopy());
            cp.e_uvw = e_uvw == null ? null : Array.ConvertAll(e_uvw, e => (VAFieldVector)e?.getCopy());
            // The copied unit vectors still point back to the original system; they are rebound to
            // the copy.
            if (cp.e_uvw != null)
                foreach (VAFieldVector e in cp.e_uvw)
                    if (e != null) e.vaCoordSys = cp;
            // orthogonal belongs only to the user-defined subclass and is carried over only when
            // both objects are of that type.
            if (cp is VACoordSys_UserDefined ud && this is VACoordSys_UserDefined org) ud.orthogonal = org.orthogonal;
        }

        #region Skalare der Koordinaten

        /// <summary>
        /// Jedes Koordinaten-Symbol (x, y, z, u, v, w, Parameter) muss frei oder ein Skalar sein.
        /// Fehler werden an errStr angehängt; true, wenn alles in Ordnung ist.
        /// </summary>
        public bool validationCheck(MCExpression mcExpression, ref string errStr)
        {
            // The length before checking lets the method tell whether this call appended any
            // error, whatever errStr already held.
            int len = errStr.Length;
            if (u == null || u.Length < 3)
            {
                errStr += "- Das Koordinatensystem [" + name + "] hat keine drei Koordinaten!\r\n";
                return false;
            }
            foreach (MCScalar s in basicCoordScalars)
            {
                MCSymTab st = mcExpression.symLook(s.name);
                // A reserved name is reported first; otherwise a name is accepted if it is unknown
                // or already a scalar.
                if (MCExpression.isReservedName(s.name))
                    errStr += "- Das Symbol [" + s.name + "] des Koordinatensystems [" + name + "] ist ein reservierter Name!\r\n";
                else if (st != null && !st.isScalar())
                    errStr += "- Das Symbol [" + s.name + "] des Koordinatensystems [" + name + "] ist bereits als Matrix oder Funktion definiert!\r\n";
            }
            return errStr.Length == len;
        }

        /// <summary>
        /// Trägt die noch nicht vorhandenen Koordinaten-Skalare in die Skalarliste ein; vorhandene
        /// Skalare bleiben, wie sie sind.
        /// </summary>
        public void registerScalars(List<MCScalar> mcScalarList, List<MCMat> mcMatList, List<MCFct> mcFctList)
        {
            if (basicCoordScalars == null) return;
            foreach (MCScalar s in basicCoordScalars)
            {
                // A name already used by a scalar, matrix or function is skipped, so x, y, z given
                // twice (also as coordinates) are added only once, and existing definitions are
                // never overwritten.
                if (mcScalarList.Exists(x => string.Compare(x.name, s.name) == 0)) continue;
                if (mcMatList?.Exists(x => string.Compare(x.name, s.name) == 0) == true) continue;
                if (mcFctList?.Exists(x => string.Compare(x.name, s.name) == 0) == true) continue;
                mcScalarList.Add(s.getCopy());
            }
        }

        #endregion

        #region Formeln für grad, div, rot und Laplace

        /// <summary>
        /// The scale factor as raw formula text in u, v, w, used as a building block for the
        /// differential operators below.
        /// </summary>
        private string h(int i) { return h_uvw[i].fctStr; }

        private static string mul(string a, string b) { return MCMat.op(MCExpression.MCExprSymbolicOp.MCOP_MUL, a, b); }
        private static string div(string a, string b) { return MCMat.op(MCExpression.MCExprSymbolicOp.MCOP_DIV, a, b); }
        private static string plus(string a, string b) { return MCMat.op(MCExpression.MCExprSymbolicOp.MCOP_PLUS, a, b); }
        private static string minus(string a, string b) { return MCMat.op(MCExpression.MCExprSymbolicOp.MCOP_MINUS, a, b); }

        private static string diff(string f, string var)
        {
            // A literal zero gives "0" rather than a Diff call, so zero terms and components stay
            // short.
            return isZero(f) ? "0" : "Diff(" + f + "," + var + ")";
        }

        private static bool isZero(string s) { return MCExpression.isSingleNumber(s, out double d) && d == 0.0; }

        /// <summary>
        /// Component i is (∂Φ/∂u_i)/h_i; with cylindrical scale factors 1, r, 1 the middle
        /// component is Diff(Φ,φ)/r.
        /// </summary>
        public string[] getGrad(string om)
        {
            string[] g = new string[3];
            for (int i = 0; i < 3; i++)
                g[i] = div(diff(om, u[i]), h(i));
            return g;
        }

        public string getDiv(MCMat f)
        {
            string sum = "0";
            // For i = 0, 1, 2 the cyclic indices give the products h1·h2, h2·h0 and h0·h1, each
            // times the component F_i and differentiated by u_i.
            for (int i = 0; i < 3; i++)
                sum = plus(sum, diff(mul(mul(h((i + 1) % 3), h((i + 2) % 3)), MCMat.elementText(f.m[i, 0])), u[i]));
            // The sum is divided by h0·h1·h2; for cylindrical coordinates this is (Diff(r·F_r,r) +
            // Diff(F_φ,φ) + Diff(r·F_z,z))/r, before MCMat.op shortens factors of 1.
            return div(sum, mul(mul(h(0), h(1)), h(2)));
        }

        public string[] getRot(MCMat f)
        {
            string[] r = new string[3];
            for (int i = 0; i < 3; i++)
            {
                // (i, j, k) runs cyclically over (0,1,2), (1,2,0), (2,0,1), which fixes the sign
                // of each curl component for a right-handed system.
                int j = (i + 1) % 3, k = (i + 2) % 3;
                string t = minus(diff(mul(h(k), MCMat.elementText(f.m[k, 0])), u[j]), diff(mul(h(j), MCMat.elementText(f.m[j, 0])), u[k]));
                // The numerator is ∂(h_k F_k)/∂u_j − ∂(h_j F_j)/∂u_k, and dividing by h_j·h_k is
                // the same as multiplying by h_i/(h0·h1·h2).
                r[i] = div(t, mul(h(j), h(k)));
            }
            return r;
        }

        public string getLaplace(string om)
        {
            string sum = "0";
            for (int i = 0; i < 3; i++)
                sum = plus(sum, diff(mul(div(mul(h((i + 1) % 3), h((i + 2) % 3)), h(i)), diff(om, u[i])), u[i]));
            return div(sum, mul(mul(h(0), h(1)), h(2)));
        }

        /// <summary>
        /// Laplace eines Vektorfelds: kartesisch komponentenweise, sonst grad(div F) - rot(rot F).
        /// </summary>
        public string[] getLaplace(MCMat f)
        {
            string[] r = new string[3];
            // The check compares the texts to exactly "1", as the Cartesian system sets them; any
            // other text, even one that simplifies to 1, takes the general path.
            if (Array.TrueForAll(h_uvw, x => x.fctStr == "1"))
            {
                for (int i = 0; i < 3; i++)
                    r[i] = getLaplace(MCMat.elementText(f.m[i, 0]));
                return r;
            }
            // Uses the identity ΔF = grad(div F) − rot(rot F), componentwise in the basis e_u,
            // e_v, e_w.
            string[] gradDiv = getGrad(getDiv(f));
            string[] rot = getRot(f);
            // The first curl is stored as unnamed text scalars in a 3×1 matrix so that getRot can
            // take it as input a second time.
            MCMat rotMat = new MCMat("rot", 3, 1, true);
            for (int i = 0; i < 3; i++)
                rotMat.m[i, 0] = new MCScalar(string.Empty, rot[i]);
            string[] rotRot = getRot(rotMat);
            for (int i = 0; i < 3; i++)
                r[i] = minus(gradDiv[i], rotRot[i]);
            return r;
        }

        #endregion

        #region Geometrie an einer Stelle r(u(..), v(..), w(..))

        internal static MCScalar scalarOf(string text)
        {
            // A plain number becomes a numeric scalar; any other text becomes an unnamed scalar
            // that holds the text.
            return MCExpression.isSingleNumber(text, out double d) ? new MCScalar(d) : new MCScalar(string.Empty, text);
        }

        /// <summary>
        /// Ersetzt gleichzeitig die Symbole names[i] im Text durch texts[i] (in Klammern, wo nötig).
        /// </summary>
        internal static string substitute(string text, string[] names, string[] texts)
        {
            // The first pass swaps every name for a unique placeholder _VA<i>_, so text inserted
            // for one name is never replaced again as another name; for example, texts {v, u} swap
            // u and v.
            string s = text;
            for (int i = 0; i < texts.Length; i++)
                MCExpression.exchangeSymbols(ref s, names[i], "_VA" + i + "_");
            for (int i = 0; i < texts.Length; i++)
            {
                string t = MCExpression.deBraceExpression(texts[i]);
                // A symbol or a non-negative number is inserted bare; anything else, including a
                // negative number such as -2, is wrapped in parentheses so that a*{0} cannot turn
                // into a*-2 or a*t+1.
                bool single = MCExpression.isValidSymbolSyntax(t) || (MCExpression.isSingleNumber(t, out double d) && d >= 0.0);
                MCExpression.exchangeSymbols(ref s, "_VA" + i + "_", single ? t : "(" + t + ")");
            }
            return MCExpression.deBraceExpression(s);
        }

        /// <summary>
        /// Vereinfacht den Text, wenn alle seine Symbole bekannt sind; sonst bleibt er als Text stehen.
        /// </summary>
        internal static MCScalar simplified(MCExpressionSimplify mcSimplify, string text)
        {
            if (MCExpression.isSingleNumber(text, out double d)) return new MCScalar(d);
            // Simplification runs only if every symbol in the text is known to mcSimplify;
            // otherwise, or if the result is not a scalar, the text is kept unchanged in an
            // unnamed scalar.
            if (mcSimplify != null && MCExpression.getSymbols(text).TrueForAll(n => mcSimplify.symLook(n) != null))
            {
                MCSymTab st = mcSimplify.simplify(text);
                if (st.isScalar())
                {
                    // The result is a copy, unnamed and marked INTERMEDIATE, with its text set to
                    // the simplified form so that both the value and its expression are kept.
                    MCScalar r = st.mcScalar.getCopy();
                    r.name = string.Empty;
                    r.scalarType = MCScalar.MCScalarType.INTERMEDIATE;
                    r.substituteFlag = false;
                    r.str_value = st.simplified_Str;
                    return r;
                }
            }
            return new MCScalar(string.Empty, text);
        }

        internal string[] positionTexts(MCMat r_uvw)
        {
            string[] p = new string[3];
            // With no position given, the coordinate names themselves are used, so substituting
            // them leaves the formulas in their general form.
            for (int i = 0; i < 3; i++) p[i] = r_uvw == null ? u[i] : MCMat.elementText(r_uvw.m[i, 0]);
            return p;
        }

        /// <summary>
        /// x, y, z an der Stelle r_uvw (u, v, w als Texte eingesetzt).
        /// </summary>
        internal MCMat kartPosition(MCMat r_uvw)
        {
            string[] p = positionTexts(r_uvw);
            MCMat r = new MCMat("r_kart", 3, 1, true);
            for (int k = 0; k < 3; k++)
                r.m[k, 0] = scalarOf(substitute(xyz_von_uvw[k].fctStr, u, p));
            return r;
        }

        /// <summary>
        /// Die kartesischen Komponenten des Einheitsvektors e_i an der Stelle r_uvw.
        /// </summary>
        internal string[] unitVectorAt(int i, MCMat r_uvw)
        {
            string[] p = positionTexts(r_uvw);
            string[] e = new string[3];
            // The Cartesian component texts of e_i depend on position; here the coordinate names
            // are replaced by the position texts.
            for (int k = 0; k < 3; k++) e[k] = substitute(MCMat.elementText(e_uvw[i].v_kart.m[k, 0]), u, p);
            return e;
        }

        /// <summary>
        /// Kartesische Komponenten des Vektors mit den Komponenten v_uvw (bzgl. e_u, e_v, e_w) an der
        /// Stelle r_uvw (null: an der allgemeinen Stelle u, v, w).
        /// </summary>
        internal MCMat kartFromUVW(MCMat v_uvw, MCMat r_uvw, MCExpressionSimplify mcSimplify)
        {
            string[][] e = new string[3][];
            for (int i = 0; i < 3; i++) e[i] = unitVectorAt(i, r_uvw);
            MCMat v = new MCMat("v_kart", 3, 1, true);
            for (int k = 0; k < 3; k++)
            {
                string t = "0";
                // Cartesian component k is Σ_i v_i·(e_i)_k; in cylindrical coordinates v = (1, 0,
                // 0) at φ gives (cos φ, sin φ, 0).
                for (int i = 0; i < 3; i++) t = plus(t, mul(MCMat.elementText(v_uvw.m[i, 0]), e[i][k]));
                v.m[k, 0] = simplified(mcSimplify, t);
            }
            return v;
        }

        /// <summary>
        /// d/dp des Textes f: 1 für f = p, 0 wenn f nicht von p abhängt, sonst Diff(f,p).
        /// </summary>
        internal static string derivative(MCExpression mcExpression, string f, string p)
        {
            f = MCExpression.deBraceExpression(f);
            // The exact-name and independence checks come first, so a coordinate given as p or as
            // a constant yields 1 or 0 rather than a Diff call.
            if (string.CompareOrdinal(f, p) == 0) return "1";
            if (mcExpression.isReallyIndependentOf(f, p)) return "0";
            return "Diff(" + f + "," + p + ")";
        }

        /// <summary>
        /// Der Tangentenvektor dr/dp der Stelle r_uvw(p): Komponenten (du_i/dp)*h_i bzgl. e_i und
        /// kartesisch.
        /// </summary>
        internal VAFieldVector getTangent(MCExpressionSimplify mcSimplify, MCMat r_uvw, string p)
        {
            // r_uvw must not be null here, because getCopy is called on it two lines further down.
            string[] pos = positionTexts(r_uvw);
            VAFieldVector T = new VAFieldVector("dr/d" + p, this);
            T.r_uvw = r_uvw.getCopy();
            T.substituteUVWToKartesian();
            for (int i = 0; i < 3; i++)
                T.v_uvw.m[i, 0] = simplified(mcSimplify, mul(derivative(mcSimplify, pos[i], p), substitute(h(i), u, pos)));
            // The Cartesian form is built from the uvw components just set, so those must be
            // filled in first.
            T.v_kart = kartFromUVW(T.v_uvw, r_uvw, mcSimplify);
            return T;
        }

        /// <summary>
        /// Die Länge eines Vektors: aus den Komponenten bzgl. e_u, e_v, e_w bei orthogonalen
        /// Koordinaten, sonst aus den kartesischen.
        /// </summary>
        internal MCScalar getLength(VAFieldVector v, MCExpressionSimplify mcSimplify)
        {
            // In an orthogonal system the e_i are orthonormal, so the uvw components give the
            // length directly; otherwise the Cartesian ones are used.
            MCMat c = isOrthogonal() == VACoordSys_Orthogonal.NONORTHOGONAL ? v.v_kart : v.v_uvw;
            string sum = "0";
            double numSum = 0.0;
            bool numeric = true;
            for (int i = 0; i < 3; i++)
            {
                string t = MCMat.elementText(c.m[i, 0]);
                // Zero components are skipped; if all are zero, the numeric path returns sqrt(0) =
                // 0.
                if (isZero(t)) continue;
                if (MCExpression.isSingleNumber(t, out double d)) numSum += d * d;
                else numeric = false;
                sum = plus(sum, MCMat.op(MCExpression.MCExprSymbolicOp.MCOP_SQUARED, t, null));
            }
            // If every nonzero component is a number, the result is numeric, e.g. (3, 4, 0) gives
            // 5; otherwise the text sqrt(sum of squares) is simplified where possible.
            return numeric ? new MCScalar(Math.Sqrt(numSum)) : simplified(mcSimplify, "sqrt(" + sum + ")");
        }

        #endregion

        #region Datei

        public override void writeToFile(BinaryWriter binWriter)
        {
            base.writeToFile(binWriter);

            // The type is written first; readFromFile uses it to decide between looking up a
            // built-in system and rebuilding a user-defined one.
            binWriter.Write((int)VACoordSysFid.FID_TYPE);
            binWriter.Write((int)getVACoordSysType());
            binWriter.Write((int)VACoordSysFid.FID_ID);
            binWriter.Write((int)id);
            if (u != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_U);
                binWriter.Write(u.Length);
                foreach (string s in u) binWriter.Write(s);
            }
            if (xyz_von_uvw != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_XYZ);
                // Exactly three strings with no count, matching readStrings(binReader, 3) on the
                // reading side.
                foreach (MCFct f in xyz_von_uvw) binWriter.Write(f.fctStr);
            }
            if (h_uvw != null)
            {
                binWriter.Write((int)VACoordSysFid.FID_H);
                foreach (MCFct f in h_uvw) binWriter.Write(f.fctStr);
                // Scale factors, unit vectors and orthogonality are written only together, under
                // the h_uvw check; each unit vector gives three texts, nine in all, in the order
                // e_u, e_v, e_w.
                binWriter.Write((int)VACoordSysFid.FID_E);
                foreach (VAFieldVector e in e_uvw)
                    for (int k = 0; k < 3; k++) binWriter.Write(MCMat.elementText(e.v_kart.m[k, 0]));
                binWriter.Write((int)VACoordSysFid.FID_ORTHOGONAL);
                binWriter.Write((int)isOrthogonal());
            }
            binWriter.Write((int)VACoordSysFid.FID_END);
        }

        /// <summary>
        /// Liest ein Koordinatensystem und liefert das eigentliche Objekt: ein mitgeliefertes System
        /// aus MCVarious.vaCoordSys_List (gleicher Name), ein selbst definiertes neu erzeugt, bei
        /// insertIntoCoordSysList auch dort eingetragen (ein gleichnamiges ersetzend). null bei Fehler.
        /// </summary>
        public VACoordSys readFromFile(BinaryReader binReader, bool insertIntoCoordSysList)
        {
            // The base part is read into a temporary element only for its name and isDraft; the
            // fields below follow it in the stream.
            VAElement el = new VAElement();
            if (!el.readFromFile(binReader)) return null;

            VACoordSys_Type type = VACoordSys_Type.UNDEF;
            string[] uRead = null, xyz = null, hRead = null, eRead = null;
            VACoordSys_Orthogonal ortho = VACoordSys_Orthogonal.UNDEF;
            VACoordSysFid fid;
            // Every tag up to FID_END is consumed before any lookup, so the reader stays aligned
            // with the stream even when the built-in instance is returned.
            while ((fid = (VACoordSysFid)binReader.ReadInt32()) != VACoordSysFid.FID_END)
            {
                switch (fid)
                {
                    case VACoordSysFid.FID_TYPE: type = (VACoordSys_Type)binReader.ReadInt32(); break;
                    // The id is read past but not kept.
                    case VACoordSysFid.FID_ID: binReader.ReadInt32(); break;
                    case VACoordSysFid.FID_U:
                        uRead = new string[binReader.ReadInt32()];
                        for (int i = 0; i < uRead.Length; i++) uRead[i] = binReader.ReadString();
                        break;
                    case VACoordSysFid.FID_XYZ: xyz = readStrings(binReader, 3); break;
                    case VACoordSysFid.FID_H: hRead = readStrings(binReader, 3); break;
                    case VACoordSysFid.FID_E: eRead = readStrings(binReader, 9); break;
                    case VACoordSysFid.FID_ORTHOGONAL: ortho = (VACoordSys_Orthogonal)binReader.ReadInt32(); break;
                    // An unknown tag cannot be skipped, since its length is not known, so reading
                    // stops with null.
                    default: return null;
                }
            }

            if (type != VACoordSys_Type.USER_DEFINED)
                return MCVarious.vaCoordSys_List?.Find(x => string.Compare(x.name, el.name) == 0);

            VACoordSys_UserDefined cs = uRead == null || xyz == null
                ? new VACoordSys_UserDefined(el.name)
                : new VACoordSys_UserDefined(el.name, uRead, new[] { new MCFct("x", xyz[0]), new MCFct("y", xyz[1]), new MCFct("z", xyz[2]) });
            cs.isDraft = el.isDraft;
            // Scale factors and unit vectors are rebuilt only when both were stored and the
            // coordinate names are known, because their names are derived from u.
            if (hRead != null && eRead != null && cs.u != null)
            {
                cs.h_uvw = new MCFct[3];
                cs.e_uvw = new VAFieldVector[3];
                for (int i = 0; i < 3; i++)
                {
                    cs.h_uvw[i] = new MCFct("h_" + cs.u[i], hRead[i]);
                    cs.e_uvw[i] = cs.unitVector(i, new[] { eRead[3 * i], eRead[3 * i + 1], eRead[3 * i + 2] });
                }
                cs.orthogonal = ortho;
            }
            if (insertIntoCoordSysList && MCVarious.vaCoordSys_List != null)
            {
                int idx = MCVarious.vaCoordSys_List.FindIndex(x => string.Compare(x.name, cs.name) == 0);
                // A new name is appended and a user-defined system with the same name is replaced;
                // a built-in system with that name is never replaced, and null is returned
                // instead.
                if (idx < 0) MCVarious.vaCoordSys_List.Add(cs);
                else if (!MCVarious.vaCoordSys_List[idx].isProducerType()) MCVarious.vaCoordSys_List[idx] = cs;
                else return null;
            }
            return cs;
        }

        /// <summary>
        /// Reads a fixed number of strings without a count prefix, as writeToFile wrote them for
        /// xyz, h and e.
        /// </summary>
        private static string[] readStrings(BinaryReader binReader, int n)
        {
            string[] s = new string[n];
            for (int i = 0; i < n; i++) s[i] = binReader.ReadString();
            return s;
        }

        #endregion
    }

    /// <summary>
    /// Platzhalter beim Lesen einer Datei: readFromFile(binReader, true) liefert das eigentliche System.
    /// </summary>
    public class VACoordSys_DataTemplate : VACoordSys
    {
        public VACoordSys_DataTemplate() { }
    }

    public class VACoordSys_Kartesian : VACoordSys
    {
        public VACoordSys_Kartesian(string name, string[] u, VACoordSys_Id id) : base(name, u, id)
        {
            // Identity position, all scale factors exactly "1" and the identity matrix for the
            // unit vectors; the "1" texts make getLaplace(MCMat) work componentwise.
            setFormulas(new[] { "{0}", "{1}", "{2}" }, new[] { "1", "1", "1" },
                        new[] { "1", "0", "0", "0", "1", "0", "0", "0", "1" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.KARTESIAN; }
    }

    /// <summary>
    /// Zylinderkoordinaten (r, φ, z).
    /// </summary>
    public class VACoordSys_Cylindrical : VACoordSys
    {
        public VACoordSys_Cylindrical(string name, string[] u, VACoordSys_Id id) : base(name, u, id)
        {
            // With u = {r, φ, z}: x = r·cos φ, y = r·sin φ, and h_φ = r, the factor that grad, div
            // and Laplace divide by.
            setFormulas(new[] { "{0}*cos({1})", "{0}*sin({1})", "{2}" }, new[] { "1", "{0}", "1" },
                        new[] { "cos({1})", "sin({1})", "0", "-sin({1})", "cos({1})", "0", "0", "0", "1" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.CYLINDRICAL; }
    }

    /// <summary>
    /// Kugelkoordinaten (r, ϑ, φ), ϑ von der z-Achse gemessen.
    /// </summary>
    public class VACoordSys_Spherical : VACoordSys
    {
        public VACoordSys_Spherical(string name, string[] u, VACoordSys_Id id) : base(name, u, id)
        {
            // Rows of e are e_r, e_ϑ and e_φ; the scale factors are 1, r and r·sin ϑ.
            setFormulas(new[] { "{0}*sin({1})*cos({2})", "{0}*sin({1})*sin({2})", "{0}*cos({1})" },
                        new[] { "1", "{0}", "{0}*sin({1})" },
                        new[] { "sin({1})*cos({2})", "sin({1})*sin({2})", "cos({1})",
                                "cos({1})*cos({2})", "cos({1})*sin({2})", "-sin({1})",
                                "-sin({2})", "cos({2})", "0" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.SPHERICAL; }
    }

    /// <summary>
    /// Elliptische Zylinderkoordinaten (ξ, φ, z) mit dem Brennpunktabstand a.
    /// </summary>
    public class VACoordSys_Elliptic : VACoordSys
    {
        /// <summary>
        /// The fourth name "a" is appended so that the templates can use {3}; setCoordinates then
        /// also creates a scalar a.
        /// </summary>
        public VACoordSys_Elliptic(string name, string[] u, VACoordSys_Id id) : base(name, new[] { u[0], u[1], u[2], "a" }, id)
        {
            // The shared factor √(sinh²ξ + sin²φ) appears in both scale factors and as the
            // denominator of every unit-vector component.
            const string q = "sqrt(sqr(sinh({0}))+sqr(sin({1})))";
            setFormulas(new[] { "{3}*cosh({0})*cos({1})", "{3}*sinh({0})*sin({1})", "{2}" },
                        new[] { "{3}*" + q, "{3}*" + q, "1" },
                        new[] { "sinh({0})*cos({1})/" + q, "cosh({0})*sin({1})/" + q, "0",
                                "-cosh({0})*sin({1})/" + q, "sinh({0})*cos({1})/" + q, "0",
                                "0", "0", "1" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.ELLIPTIC; }
    }

    /// <summary>
    /// Toruskoordinaten (r, ϑ, φ) um den Ring mit dem Radius R; für R = 0 die Kugelkoordinaten.
    /// </summary>
    public class VACoordSys_Torus : VACoordSys
    {
        /// <summary>
        /// The parameter "R" is appended as u[3], so {3} becomes R and a scalar R is created with
        /// the others.
        /// </summary>
        public VACoordSys_Torus(string name, string[] u, VACoordSys_Id id) : base(name, new[] { u[0], u[1], u[2], "R" }, id)
        {
            // The templates match the spherical ones with r·sin ϑ replaced by R + r·sin ϑ in x, y
            // and h_φ.
            setFormulas(new[] { "({3}+{0}*sin({1}))*cos({2})", "({3}+{0}*sin({1}))*sin({2})", "{0}*cos({1})" },
                        new[] { "1", "{0}", "{3}+{0}*sin({1})" },
                        new[] { "sin({1})*cos({2})", "sin({1})*sin({2})", "cos({1})",
                                "cos({1})*cos({2})", "cos({1})*sin({2})", "-sin({1})",
                                "-sin({2})", "cos({2})", "0" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.TORUS; }
    }

    /// <summary>
    /// Rotationsparabolische Koordinaten (u, v, φ).
    /// </summary>
    public class VACoordSys_RotParabolisch : VACoordSys
    {
        public VACoordSys_RotParabolisch(string name, string[] u, VACoordSys_Id id) : base(name, u, id)
        {
            // s = √(u² + v²) is both scale factor h_u and h_v and the denominator of the
            // components of e_u and e_v.
            const string s = "sqrt(sqr({0})+sqr({1}))";
            setFormulas(new[] { "{0}*{1}*cos({2})", "{0}*{1}*sin({2})", "(sqr({0})-sqr({1}))/2" },
                        new[] { s, s, "{0}*{1}" },
                        new[] { "{1}*cos({2})/" + s, "{1}*sin({2})/" + s, "{0}/" + s,
                                "{0}*cos({2})/" + s, "{0}*sin({2})/" + s, "-{1}/" + s,
                                "-sin({2})", "cos({2})", "0" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.ROT_PARABOLISCH; }
    }

    /// <summary>
    /// Parabolische Zylinderkoordinaten (u, v, z).
    /// </summary>
    public class VACoordSys_Parabolisch : VACoordSys
    {
        public VACoordSys_Parabolisch(string name, string[] u, VACoordSys_Id id) : base(name, u, id)
        {
            // The same shared root as in the rotational case; here the third coordinate is the
            // straight z with scale factor 1.
            const string s = "sqrt(sqr({0})+sqr({1}))";
            setFormulas(new[] { "(sqr({0})-sqr({1}))/2", "{0}*{1}", "{2}" },
                        new[] { s, s, "1" },
                        new[] { "{0}/" + s, "{1}/" + s, "0", "-{1}/" + s, "{0}/" + s, "0", "0", "0", "1" });
        }
        public override VACoordSys_Type getVACoordSysType() { return VACoordSys_Type.PARABOLISCH; }
    }
}
