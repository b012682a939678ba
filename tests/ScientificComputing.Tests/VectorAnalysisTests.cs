/*
 * Checks the vector analysis module: the nabla operators, curve, surface and volume integrals,
 * curve characteristics, refusal of name clashes and wrong coordinate systems, and saving a model
 * to a binary stream. The helpers act like the definition windows. register validates a coordinate
 * system and adds its coordinate scalars to S, M and F; the field and position helpers then fill
 * the u, v, w components and convert them to Cartesian. The theories run each case twice,
 * numerically without a simplifier and symbolically with one. The coordinate systems are static
 * members of MCVarious, so the constructor resets their list before every test. set only finds
 * scalars that some register or parameter call has already added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    // The cases with symbolic: true need the symbolic helpers (derivative, plausibility, integration).
    public class VectorAnalysisTests
    {
        /// <summary>
        /// The lists are per instance, but the coordinate system objects in MCVarious are shared,
        /// so only the lists start empty in each test.
        /// </summary>
        private readonly List<MCScalar> S = new List<MCScalar>();
        private readonly List<MCMat> M = new List<MCMat>();
        private readonly List<MCFct> F = new List<MCFct>();

        public VectorAnalysisTests()
        {
            // ModelFileKeepsFieldsCurvesAndUserCoordinateSystems adds a user system to the static
            // list, and this reset keeps such changes from reaching other tests.
            MCVarious.resetVACoordSys_List();
        }

        // as the definition windows do it: check the coordinate system, register its scalars
        private void register(VACoordSys cs)
        {
            string err = string.Empty;
            // A failed check passes err as the assertion message, so the reported failure names
            // the offending symbol.
            Assert.True(cs.validationCheck(new MCExpressionSimplify(S, M, F), ref err), err);
            // Adds the coordinate names, for example x, y, z for the Cartesian system, so set and
            // the evaluators can find them.
            cs.registerScalars(S, M, F);
        }

        private void set(string name, double value)
        {
            // Find returns null for a name that was never registered, which makes setValue throw;
            // set must come after the matching register call.
            S.Find(x => x.name == name).setValue(value);
        }

        private VAScalarField scalarField(VACoordSys cs, string om)
        {
            register(cs);
            return new VAScalarField("Om", new MCScalar("ScalarField", om), cs);
        }

        // MCWindowVADefVectorField.getDataItem
        private VAVectorField vectorField(VACoordSys cs, params string[] v)
        {
            MCExpressionSimplify simp = new MCExpressionSimplify(S, M, F);
            register(cs);
            VAVectorField f = new VAVectorField("F", cs);
            // Exactly three component strings are needed, and fewer throws
            // IndexOutOfRangeException. The components are named vu, vv and vw.
            for (int i = 0; i < 3; i++) f.v_uvw.m[i, 0] = new MCScalar("v" + "uvw"[i], v[i]);
            // The Cartesian form is derived from the u, v, w form with the simplifier. Any code
            // that reads v_kart needs this step first.
            f.transfer_vUVW_To_vKart(simp);
            return f;
        }

        // MCWindowVADefPosVector.getDataItem
        private VAPosVector posVector(VACoordSys cs, params string[] r)
        {
            register(cs);
            VAPosVector a = new VAPosVector("r", cs);
            // For the cylindrical system, (1, t, 0) turns into the Cartesian x = "1*cos(t)", as
            // checked at the end of the model test.
            for (int i = 0; i < 3; i++) a.r_uvw.m[i, 0] = new MCScalar("r" + "uvw"[i], r[i]);
            a.substituteUVWToKartesian();
            return a;
        }

        private MCIntegrationParameters parameter(string var, double a, double b, bool symbolic)
        {
            // A missing variable is added with value 0, and a name already present is reused, so
            // calling this twice with "t" still gives one scalar.
            if (!S.Exists(x => x.name == var)) S.Add(new MCScalar(var, 0.0, MCScalar.MCScalarType.VARIABLE));
            MCIntegrationParameters p = new MCIntegrationParameters { variable = S.Find(x => x.name == var), a = new MCScalar(a), b = new MCScalar(b) };
            // Without symbolic, the method keeps the default of MCIntegrationParameters.
            if (symbolic) p.method = MCIntegrationParameters.MCIntegrationMethod.symbolisch;
            return p;
        }

        // MCWindowVAOpBasicNabla.symbolicActionWorker
        private MCExpressionSimplify nablaSimplify(bool symbolic)
        {
            // A null simplifier selects the numeric path of VANabla; the symbolic path uses the
            // simplifier.
            return symbolic ? new MCExpressionSimplify(S, M, F) : null;
        }

        private static void assertVector(MCMat v, double x, double y, double z)
        {
            // Each component is compared to 4 decimals.
            Assert.Equal(x, v.m[0, 0].d_value, 4);
            Assert.Equal(y, v.m[1, 0].d_value, 4);
            Assert.Equal(z, v.m[2, 0].d_value, 4);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void GradientOfSumOfSquaresIsTwiceThePosition(bool symbolic)
        {
            VAScalarField om = scalarField(MCVarious.vaCoordSys_Kartesian, "x*x+y*y");
            set("x", 1.5);
            set("y", -0.5);
            // ∇(x²+y²) = (2x, 2y, 0), so at (1.5, -0.5) the gradient is (3, -1, 0).
            VAVectorField grad = VANabla.grad(om, nablaSimplify(symbolic), new MCExpressionEval(S, M, F));
            assertVector(grad.v_kart, 3.0, -1.0, 0.0);
            // Only the symbolic run leaves the component as a symbolic expression.
            Assert.Equal(symbolic, grad.v_kart.m[0, 0].isSymbolic());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DivergenceOfThePositionIsThree(bool symbolic)
        {
            VAVectorField f = vectorField(MCVarious.vaCoordSys_Kartesian, "x", "y", "z");
            // ∂x/∂x + ∂y/∂y + ∂z/∂z = 3 at every point, so no coordinate values are set.
            VAScalarField div = VANabla.div(f, nablaSimplify(symbolic), new MCExpressionEval(S, M, F));
            Assert.Equal(3.0, div.mcScalar.d_value, 5);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RotationOfTheRotatingFieldIsTwoEz(bool symbolic)
        {
            VAVectorField f = vectorField(MCVarious.vaCoordSys_Kartesian, "-y", "x", "0");
            set("x", 0.3);
            set("y", 0.7);
            // The z component is ∂(x)/∂x − ∂(-y)/∂y = 1 + 1 = 2, and the other two are 0.
            VAVectorField rot = VANabla.rot(f, nablaSimplify(symbolic), new MCExpressionEval(S, M, F));
            assertVector(rot.v_kart, 0.0, 0.0, 2.0);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LaplacianOfRSquaredInSphericalCoordinatesIsSix(bool symbolic)
        {
            VAScalarField om = scalarField(MCVarious.vaCoordSys_Spherical_greek, "r*r");
            set("r", 1.3);
            set("ϑ", 0.8);
            // Only the radial part contributes: (1/r²)·d/dr(r²·2r) = 6r²/r² = 6, independent of
            // the values set for r and ϑ.
            VAScalarField lap = VANabla.laplace(om, nablaSimplify(symbolic), new MCExpressionEval(S, M, F));
            Assert.Equal(6.0, lap.mcScalar.d_value, 4);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void CirculationAroundTheUnitCircleIsTwoPi(bool symbolic)
        {
            // The field is given in Cartesian form, and the curve is given in cylindrical
            // coordinates.
            VAVectorField f = vectorField(MCVarious.vaCoordSys_Kartesian, "-y", "x", "0");
            // the unit circle (r, φ, z) = (1, t, 0) in cylindrical coordinates
            VAPosVector circle = posVector(MCVarious.vaCoordSys_Cylinder_greek, "1", "t", "0");
            MCIntegrationParameters p = parameter("t", 0.0, 2.0 * Math.PI, symbolic);

            // On the circle F = (−sin t, cos t, 0) and dr/dt = (−sin t, cos t, 0), so F·dr/dt = 1
            // and the integral over 0…2π is 2π.
            VACurveIntegration.VACurveIntError rc = VACurveIntegration.calc_Int_Fdr(f, new VASpaceCurve("IntegrationCurve", circle, "t"), p,
                out MCScalar result, new MCExpressionSimplify(S, M, F), out MCIntegration.MCIntegrationReturnCode[] rcInt);

            Assert.Equal(VACurveIntegration.VACurveIntError.NO_ERROR, rc);
            Assert.Equal(2.0 * Math.PI, result.d_value, 6);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AreaOfTheUnitSphereIsFourPi(bool symbolic)
        {
            VAPosVector sphere = posVector(MCVarious.vaCoordSys_Spherical_greek, "1", "ϑ", "φ");
            register(MCVarious.vaCoordSys_Kartesian);
            // The surface parameters ϑ and φ get their bounds here, and parameter adds any that
            // are missing as scalars.
            MCIntegrationParameters[] p = { parameter("ϑ", 0.0, Math.PI, symbolic), parameter("φ", 0.0, 2.0 * Math.PI, symbolic) };

            // On the unit sphere |dS| = sin ϑ dϑ dφ, so the area is 2·2π = 4π.
            VASurfaceIntegration.VASurfaceIntError rc = VASurfaceIntegration.calc_Int_dSLen(new VASurface("Kugel", sphere, "ϑ", "φ"), p,
                out MCScalar result, new MCExpressionSimplify(S, M, F), out MCIntegration.MCIntegrationReturnCode[] rcInt);

            Assert.Equal(VASurfaceIntegration.VASurfaceIntError.NO_ERROR, rc);
            Assert.Equal(4.0 * Math.PI, result.d_value, 6);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void VolumeOfACylinderIsPiRSquaredH(bool symbolic)
        {
            // (r, φ, z) = (r, φ, z): the general position of the cylindrical system
            VAPosVector cylinder = posVector(MCVarious.vaCoordSys_Cylinder_greek, "r", "φ", "z");
            register(MCVarious.vaCoordSys_Kartesian);
            MCIntegrationParameters[] p = { parameter("r", 0.0, 2.0, symbolic), parameter("φ", 0.0, 2.0 * Math.PI, symbolic), parameter("z", 0.0, 3.0, symbolic) };

            // The volume element is r dr dφ dz: (2²/2)·2π·3 = 12π.
            VAVolumeIntegration.VAVolumeIntError rc = VAVolumeIntegration.calc_Int_dV(new VAVolume("Zylinder", cylinder, "r", "φ", "z"), p,
                out MCScalar result, new MCExpressionSimplify(S, M, F), out MCIntegration.MCIntegrationReturnCode[] rcInt);

            Assert.Equal(VAVolumeIntegration.VAVolumeIntError.NO_ERROR, rc);
            Assert.Equal(12.0 * Math.PI, result.d_value, 6);
        }

        [Fact]
        public void FieldInAWrongCoordinateSystemIsRefused()
        {
            VAVectorField fCylinder = vectorField(MCVarious.vaCoordSys_Cylinder_greek, "1", "0", "0");
            VAPosVector circle = posVector(MCVarious.vaCoordSys_Cylinder_greek, "1", "t", "0");
            // The curve integral accepts only a Cartesian field. This field was defined in the
            // cylindrical system, so it is refused before any integration; the bounds 0…1 are
            // never used.
            Assert.Equal(VACurveIntegration.VACurveIntError.COORDSYS_NOT_KARTESIAN_ERROR,
                VACurveIntegration.calc_Int_Fdr(fCylinder, new VASpaceCurve("c", circle, "t"), parameter("t", 0.0, 1.0, false),
                    out MCScalar _, new MCExpressionSimplify(S, M, F), out MCIntegration.MCIntegrationReturnCode[] _));

            // a surface integral takes a field in the surface's own system, not in another one
            VAPosVector sphere = posVector(MCVarious.vaCoordSys_Spherical_greek, "1", "ϑ", "φ");
            MCIntegrationParameters[] p = { parameter("ϑ", 0.0, 1.0, false), parameter("φ", 0.0, 1.0, false) };
            // The surface lies in the spherical system and the field in the cylindrical one, so
            // the selection is refused.
            Assert.Equal(VASurfaceIntegration.VASurfaceIntError.COORDSYS_SELECTION_ERROR,
                VASurfaceIntegration.calc_Int_FdSVec(fCylinder, new VASurface("s", sphere, "ϑ", "φ"), p,
                    out MCScalar _, new MCExpressionSimplify(S, M, F), out MCIntegration.MCIntegrationReturnCode[] _));
        }

        // symbolic: the tangent of (cos(t), sin(t), 0) is derived
        [Fact]
        public void TangentOfACartesianCurveIsDerived()
        {
            VAPosVector circle = posVector(MCVarious.vaCoordSys_Kartesian, "cos(t)", "sin(t)", "0");
            // t is added directly with value 0.5 instead of through parameter, because the
            // characteristics are evaluated at one point.
            S.Add(new MCScalar("t", 0.5, MCScalar.MCScalarType.VARIABLE));
            MCExpressionEval eval = new MCExpressionEval(S, M, F);

            Assert.Equal(VASpaceCurve.VACurveError.NO_ERROR,
                new VASpaceCurve("c", circle, "t").calc_CharacteristicsTo_dsdt(eval, "t", out VASpaceCurve.VACharacteristics ch));
            // The tangent comes back symbolic, and evalMat replaces its entries with values at the
            // current t.
            MCMatSymbolic.evalMat(eval, ch.T.v_kart);
            assertVector(ch.T.v_kart, -Math.Sin(0.5), Math.Cos(0.5), 0.0);
            // For the unit circle |dr/dt| = 1, so ds/dt evaluates to 1 for any t.
            Assert.Equal(1.0, eval.eval(ch.dsdt.getStringValue()).mcScalar.d_value, 10);
        }

        [Fact]
        public void CoordinateSymbolTakenByAFunctionIsRefused()
        {
            // A function already uses the name φ, which is a coordinate of the cylindrical system.
            F.Add(new MCFct("φ", "2*x"));
            S.Add(new MCScalar("r", 5.0, MCScalar.MCScalarType.CONSTANT));
            string err = string.Empty;
            VACoordSys cs = MCVarious.vaCoordSys_Cylinder_greek;

            // The check fails and names the clashing symbol in brackets in err.
            Assert.False(cs.validationCheck(new MCExpression(S, M, F), ref err));
            Assert.Contains("[φ]", err);
            // Registering anyway keeps the existing constant r at 5 and adds no scalar φ.
            cs.registerScalars(S, M, F);
            Assert.Equal(5.0, S.Find(x => x.name == "r").d_value); // an existing scalar stays
            Assert.False(S.Exists(x => x.name == "φ"));
        }

        [Fact]
        public void ModelFileKeepsFieldsCurvesAndUserCoordinateSystems()
        {
            // The user system is defined by three function strings that give x, y, z in terms of
            // p, q, s.
            VACoordSys_UserDefined user = new VACoordSys_UserDefined("Schief", new[] { "p", "q", "s" },
                new[] { new MCFct("x", "p+q"), new MCFct("y", "q"), new MCFct("z", "s") });
            // The system goes into the static list and into the model, so saving has to store both
            // references.
            MCVarious.vaCoordSys_List.Add(user);
            MCAnaModel model = new MCAnaModel();
            model.mcVAElementList.Add(user);
            model.mcVAElementList.Add(vectorField(MCVarious.vaCoordSys_Spherical_greek, "r", "0", "0"));
            model.mcVAElementList.Add(new VASpaceCurve("Kreis", posVector(MCVarious.vaCoordSys_Cylinder_greek, "1", "t", "0"), "t"));
            MemoryStream stream = new MemoryStream();
            model.writeToFile(new BinaryWriter(stream));

            // After the reset only the built-in systems remain, so the user system below can only
            // come back from the stream.
            MCVarious.resetVACoordSys_List();
            stream.Position = 0;
            MCAnaModel read = new MCAnaModel();
            Assert.True(read.readFromFile(new BinaryReader(stream)));

            // Reading puts the user system back into the static list, and the same object appears
            // in the element list.
            VACoordSys userRead = MCVarious.vaCoordSys_List.Find(x => x.name == "Schief");
            Assert.Equal("p+q", userRead.xyz_von_uvw[0].fctStr);
            Assert.Contains(userRead, read.mcVAElementList);
            VAVectorField f = (VAVectorField)read.mcVAElementList.Find(x => x.name == "F");
            // A built-in system read back resolves to the shared instance, not to a copy.
            Assert.Same(MCVarious.vaCoordSys_Spherical_greek, f.vaCoordSys);
            Assert.Equal("r", f.v_uvw.m[0, 0].getStringValue());
            // The Cartesian components are available right after loading.
            Assert.True(f.isKartSet());
            VASpaceCurve c = (VASpaceCurve)read.mcVAElementList.Find(x => x.name == "Kreis");
            Assert.Equal("t", c.t);
            Assert.Same(MCVarious.vaCoordSys_Cylinder_greek, c.a.vaCoordSys);
            Assert.Equal("1*cos(t)", c.a.r_kart.m[0, 0].getStringValue());
        }
    }
}
