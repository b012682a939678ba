/*
 * Models a linear system Y' = A(t)·Y + r(t) built from several named functions, each with its own
 * order, start values, pen, legend and visibility. The state vector is flattened function by
 * function: each function's value and then its derivatives. getStateNames, getStartValues, the
 * right side and setSolutionColumns all rely on that same order. The right side turns every
 * element of A and r once into a small delegate, and each solver call then combines them into a
 * new derivative vector. Serialization follows the tagged pattern: the base record first, then
 * matrices, functions and an end tag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;

namespace RalneMex
{
    /// <summary>
    /// System of ordinary differential equations Y' = A(t)*Y + r(t). Y holds the functions of
    /// ralneMexSysFctList each with its derivatives up to its order - 1 (x1, x1d1, x2, ...); the
    /// rows of A and r give their derivatives. A and r are n x n and n x 1 for the system order n
    /// (the sum of the functions' orders); an element is a number or a formula text in t, the
    /// constants and the state names. dataPt: column 0 = t, column k = function k (k = 1..).
    /// </summary>
    public class RalneMexSysGew : RalneMexGew
    {
        /// <summary>
        /// Each instance is one unknown function of the system together with its drawing settings.
        /// </summary>
        public class RalneMexSysFct
        {
            // in which coordinate system the function is drawn (NONE: not drawn and not shown in the table)
            public enum RalneMexSysGewCoordSys { NONE, LEFT }

            public string name;
            // the order is the number of start values
            public int nth_order => y0?.Length ?? 0;
            public MCScalar[] y0;
            public MVPen mvPen;
            public MVLegendData mvLegend;
            public RalneMexSysGewCoordSys visibleInCoordSys;

            /// <summary>
            /// A new function has order 0, so it adds nothing to the system until resizeOrder gives
            /// it start values.
            /// </summary>
            public RalneMexSysFct(string name)
            {
                this.name = name;
                y0 = new MCScalar[0];
                mvPen = new MVPen();
                mvLegend = new MVLegendData();
                visibleInCoordSys = RalneMexSysGewCoordSys.LEFT;
            }

            /// <summary>
            /// The copy constructor delegates to copyTo, which fills every field.
            /// </summary>
            public RalneMexSysFct(RalneMexSysFct cp)
            {
                cp.copyTo(this);
            }

            // new order n: start values up to n - 1 are kept, new ones are 0
            public void resizeOrder(int n)
            {
                MCScalar[] v = new MCScalar[n];
                for (int i = 0; i < n; i++)
                {
                    v[i] = (i < y0.Length && y0[i] != null) ? y0[i] : new MCScalar(getDiff_N_name(i), MCScalar.MCScalarType.INTERMEDIATE, MCScalar.MCScalarValueType.REAL);
                }
                y0 = v;
            }

            /// <summary>
            /// The index is the derivative number: "x", "xd1", "xd2". These are the state names
            /// that formulas in A and r can refer to.
            /// </summary>
            public string getDiff_N_name(int i)
            {
                return (i == 0) ? name : name + "d" + i.ToString();
            }

            public RalneMexSysFct getCopy()
            {
                return new RalneMexSysFct(this);
            }

            /// <summary>
            /// y0 gets a new array of element copies; the source's y0 must be non-null.
            /// </summary>
            public void copyTo(RalneMexSysFct cp)
            {
                cp.name = name;
                cp.y0 = new MCScalar[y0.Length];
                for (int i = 0; i < y0.Length; i++) cp.y0[i] = y0[i]?.getCopy();
                cp.mvPen = mvPen?.getCopy();
                cp.mvLegend = mvLegend?.getCopy();
                cp.visibleInCoordSys = visibleInCoordSys;
            }

            /// <summary>
            /// These tag values are stored in files, so their numbers must stay fixed.
            /// </summary>
            private enum RalneMexSysFctFid { FID_NAME = 1, FID_ORDER = 2, FID_Y0 = 3, FID_PEN = 4, FID_LEGEND = 5, FID_VISIBLE = 6, FID_END = 999 }

            /// <summary>
            /// The pen and legend are written only when present, and readFromFile resets both to
            /// null first, so a missing tag restores null. The order is written too, but it is not
            /// needed to read the record back.
            /// </summary>
            public void writeToFile(BinaryWriter bw)
            {
                bw.Write((Int32)RalneMexSysFctFid.FID_NAME);
                bw.Write(name ?? string.Empty);
                bw.Write((Int32)RalneMexSysFctFid.FID_ORDER);
                bw.Write(nth_order);
                foreach (MCScalar s in y0)
                {
                    bw.Write((Int32)RalneMexSysFctFid.FID_Y0);
                    s.writeToFile(bw);
                }
                if (mvPen != null)
                {
                    bw.Write((Int32)RalneMexSysFctFid.FID_PEN);
                    mvPen.writeToFile(bw);
                }
                if (mvLegend != null)
                {
                    bw.Write((Int32)RalneMexSysFctFid.FID_LEGEND);
                    mvLegend.writeToFile(bw);
                }
                bw.Write((Int32)RalneMexSysFctFid.FID_VISIBLE);
                bw.Write((Int32)visibleInCoordSys);
                bw.Write((Int32)RalneMexSysFctFid.FID_END);
            }

            /// <summary>
            /// The order value is read and thrown away; the order comes from how many FID_Y0
            /// entries the file holds.
            /// </summary>
            public bool readFromFile(BinaryReader br)
            {
                List<MCScalar> l = new List<MCScalar>();
                mvPen = null;
                mvLegend = null;
                for (RalneMexSysFctFid fid = (RalneMexSysFctFid)br.ReadInt32(); fid != RalneMexSysFctFid.FID_END; fid = (RalneMexSysFctFid)br.ReadInt32())
                {
                    switch (fid)
                    {
                        case RalneMexSysFctFid.FID_NAME: name = br.ReadString(); break;
                        case RalneMexSysFctFid.FID_ORDER: br.ReadInt32(); break;
                        case RalneMexSysFctFid.FID_Y0:
                            MCScalar s = new MCScalar();
                            if (!s.readFromFile(br)) return false;
                            l.Add(s);
                            break;
                        case RalneMexSysFctFid.FID_PEN:
                            mvPen = new MVPen();
                            if (!mvPen.readFromFile(br)) return false;
                            break;
                        case RalneMexSysFctFid.FID_LEGEND:
                            mvLegend = new MVLegendData();
                            if (!mvLegend.readFromFile(br)) return false;
                            break;
                        case RalneMexSysFctFid.FID_VISIBLE: visibleInCoordSys = (RalneMexSysGewCoordSys)br.ReadInt32(); break;
                        default: return false;
                    }
                }
                y0 = l.ToArray();
                return true;
            }
        }

        /// <summary>
        /// For system order n, A must be n x n and rt n x 1, with rt's single column read as column
        /// 0. createRightSide checks this.
        /// </summary>
        public MCMat A, rt;
        public MCFct[] mcYFctSys;
        public List<RalneMexSysFct> ralneMexSysFctList;

        /// <summary>
        /// Starts with no functions, so the system order is 0 until functions with start values are
        /// added.
        /// </summary>
        public RalneMexSysGew()
        {
            variable = "t";
            A = new MCMat("A");
            rt = new MCMat("rt");
            mcYFctSys = new MCFct[0];
            ralneMexSysFctList = new List<RalneMexSysFct>();
        }

        // the copy of cp that the plot calculation computes with the method t
        public RalneMexSysGew(RalneMexSysGew cp, RalneMexMethod.MVMethodType t) : this()
        {
            cp.copyTo(this);
            setMethodOfCopy(t);
        }

        // the system order: the sum of the functions' orders
        public override int nth_order
        {
            get
            {
                int n = 0;
                foreach (RalneMexSysFct f in ralneMexSysFctList) n += f.nth_order;
                return n;
            }
            // Assignments are ignored, so the order can change only through the functions' start
            // values.
            set { }
        }

        /// <summary>
        /// Column 0 is t and columns 1..count hold the functions. With two functions, for example,
        /// extra columns start at index 3.
        /// </summary>
        public override int getAddFctArrayOffset() { return 1 + ralneMexSysFctList.Count; }

        /// <summary>
        /// Functions "x" and "y" give "x,y".
        /// </summary>
        public override string getPlotYNameString() { return string.Join(",", ralneMexSysFctList.ConvertAll(x => x.name)); }

        public override MVSinglePlotType getSinglePlotType() { return MVSinglePlotType.DGLSYSGEW; }

        public override MVSinglePlot getCopy()
        {
            RalneMexSysGew cp = new RalneMexSysGew();
            copyTo(cp);
            return cp;
        }

        /// <summary>
        /// A, rt and each function are duplicated, so the copy used for a plot calculation is
        /// independent of the edited system.
        /// </summary>
        public void copyTo(RalneMexSysGew cp)
        {
            base.copyTo(cp);
            cp.A = A?.getCopy();
            cp.rt = rt?.getCopy();
            cp.mcYFctSys = null;
            if (mcYFctSys != null)
            {
                cp.mcYFctSys = new MCFct[mcYFctSys.Length];
                for (int i = 0; i < mcYFctSys.Length; i++) cp.mcYFctSys[i] = mcYFctSys[i]?.getCopy();
            }
            cp.ralneMexSysFctList = ralneMexSysFctList.ConvertAll(x => x.getCopy());
        }

        /// <summary>
        /// Searches the base and every element of A and rt, skipping nulls. Function names and
        /// start values are not searched.
        /// </summary>
        public override int exchangeSymbolFromTo(string oldSymbol, string newSymbol)
        {
            int cnt = base.exchangeSymbolFromTo(oldSymbol, newSymbol);
            foreach (MCMat mat in new MCMat[] { A, rt })
            {
                if (mat == null) continue;
                foreach (MCScalar s in mat.m) cnt += s?.exchangeSymbolFromTo(oldSymbol, newSymbol) ?? 0;
            }
            return cnt;
        }

        /// <summary>
        /// For x of order 2 and y of order 1 this gives x, xd1, y: the same order as getStartValues
        /// and the indices of Y in createRightSide.
        /// </summary>
        internal override string[] getStateNames()
        {
            List<string> n = new List<string>();
            foreach (RalneMexSysFct f in ralneMexSysFctList)
            {
                for (int i = 0; i < f.nth_order; i++) n.Add(f.getDiff_N_name(i));
            }
            return n.ToArray();
        }

        /// <summary>
        /// Each function adds y0.Length values, so the length equals nth_order.
        /// </summary>
        internal override double[] getStartValues()
        {
            List<double> v = new List<double>();
            foreach (RalneMexSysFct f in ralneMexSysFctList)
            {
                if (f.y0 == null)
                {
                    throw new Exception("Die Anfangsbedingungen von [" + f.name + "] passen nicht zu seiner Ordnung!");
                }
                foreach (MCScalar s in f.y0) v.Add(s.d_value);
            }
            return v.ToArray();
        }

        /// <summary>
        /// The dimension check runs once, before any step. With n = 2, for example, the delegate
        /// returns d0 = r0 + a00·y0 + a01·y1 and d1 = r1 + a10·y0 + a11·y1. The delegates capture
        /// e, so the evaluator must remain usable for as long as the solver calls the result.
        /// </summary>
        internal override Func<double, double[], double[]> createRightSide(DglEvaluator e)
        {
            int n = nth_order;
            if (A == null || rt == null || A.rows != n || A.columns != n || rt.rows != n)
            {
                throw new Exception("Die Matrix A und der Vektor r(" + variable + ") passen nicht zur Ordnung [" + n.ToString() + "] des Dgl.-Systems!");
            }
            // Each element is turned into a delegate once here, so no text has to be prepared
            // again at every solver step.
            Func<double, double[], double>[,] a = new Func<double, double[], double>[n, n];
            Func<double, double[], double>[] r = new Func<double, double[], double>[n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++) a[i, j] = elementValue(A.m[i, j], e);
                r[i] = elementValue(rt.m[i, 0], e);
            }
            return (t, y) =>
            {
                // Each call returns a new array, so a vector the solver keeps from an earlier step
                // is never overwritten.
                double[] d = new double[n];
                for (int i = 0; i < n; i++)
                {
                    d[i] = r[i](t, y);
                    for (int j = 0; j < n; j++) d[i] += a[i, j](t, y) * y[j];
                }
                return d;
            };
        }

        // a matrix element: its number, or its text evaluated at (t, Y)
        internal static Func<double, double[], double> elementValue(MCScalar s, DglEvaluator e)
        {
            if (string.IsNullOrEmpty(s.str_value))
            {
                double c = s.d_value;
                return (t, y) => c;
            }
            if (MCExpression.isSingleNumber(s.str_value, out double d))
            {
                return (t, y) => d;
            }
            string str = MCExpression.prepareForProcessing(s.str_value);
            return (t, y) => e.value(str, t, y);
        }

        /// <summary>
        /// Only each function's value goes into the plot and its derivatives are skipped. For x of
        /// order 2 and y of order 1, y = [x, xd1, y] puts y[0] in column 1 and y[2] in column 2.
        /// </summary>
        internal override void setSolutionColumns(double[,] pt, int row, double[] y)
        {
            int j = 0;
            for (int k = 0; k < ralneMexSysFctList.Count; k++)
            {
                pt[row, 1 + k] = y[j];
                j += ralneMexSysFctList[k].nth_order;
            }
        }

        /// <summary>
        /// These tag values are stored in files, so their numbers must stay fixed.
        /// </summary>
        private enum RalneMexSysGewFid { FID_A = 1, FID_RT = 2, FID_YFCT = 3, FID_SYSFCT = 4, FID_END = 999 }

        /// <summary>
        /// A and rt must be non-null. Functions are written in list order, which reading restores
        /// and which defines the order of the state vector.
        /// </summary>
        public override void writeToFile(BinaryWriter bw)
        {
            base.writeToFile(bw);
            bw.Write((Int32)RalneMexSysGewFid.FID_A);
            A.writeToFile(bw);
            bw.Write((Int32)RalneMexSysGewFid.FID_RT);
            rt.writeToFile(bw);
            foreach (MCFct f in mcYFctSys)
            {
                bw.Write((Int32)RalneMexSysGewFid.FID_YFCT);
                f.writeToFile(bw);
            }
            foreach (RalneMexSysFct f in ralneMexSysFctList)
            {
                bw.Write((Int32)RalneMexSysGewFid.FID_SYSFCT);
                f.writeToFile(bw);
            }
            bw.Write((Int32)RalneMexSysGewFid.FID_END);
        }

        /// <summary>
        /// The function list is rebuilt from the file. A and rt are replaced only when their tags
        /// appear, and otherwise keep their current values.
        /// </summary>
        public override bool readFromFile(BinaryReader br)
        {
            if (!base.readFromFile(br))
            {
                return false;
            }
            List<MCFct> fl = new List<MCFct>();
            ralneMexSysFctList = new List<RalneMexSysFct>();
            for (RalneMexSysGewFid fid = (RalneMexSysGewFid)br.ReadInt32(); fid != RalneMexSysGewFid.FID_END; fid = (RalneMexSysGewFid)br.ReadInt32())
            {
                switch (fid)
                {
                    case RalneMexSysGewFid.FID_A:
                        A = new MCMat("A");
                        if (!A.readFromFile(br)) return false;
                        break;
                    case RalneMexSysGewFid.FID_RT:
                        rt = new MCMat("rt");
                        if (!rt.readFromFile(br)) return false;
                        break;
                    case RalneMexSysGewFid.FID_YFCT:
                        MCFct f = new MCFct();
                        if (!f.readFromFile(br)) return false;
                        fl.Add(f);
                        break;
                    case RalneMexSysGewFid.FID_SYSFCT:
                        // The empty name is a placeholder; sf.readFromFile overwrites it when the
                        // record has FID_NAME.
                        RalneMexSysFct sf = new RalneMexSysFct(string.Empty);
                        if (!sf.readFromFile(br)) return false;
                        ralneMexSysFctList.Add(sf);
                        break;
                    default: return false;
                }
            }
            mcYFctSys = fl.ToArray();
            return true;
        }
    }
}
