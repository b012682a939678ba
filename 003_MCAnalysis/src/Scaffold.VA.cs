// SCAFFOLD: placeholders for classes not written yet; each is replaced by its real file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Numerics;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace RenraRenHelpers { public static class _RRH {} }
namespace MCAnalysis.dataModels { public static class _DM {} }
namespace MCAnalysis.VASurfaces { public static class VASurface {} }
namespace MCAnalysis.MCDocumentation { public static class _Doc {} }
namespace MCAnalysis
{
  public class VACoordSys : VAElement {
    public enum VACoordSys_Type { KARTESIAN, USER_DEFINED }
    public enum VACoordSys_Id { KARTESIAN, CYLINDER_GREEK, CYLINDER_WRITTEN, SPHERICAL_GREEK, SPHERICAL_WRITTEN, ELLIPTIC, TORUS, ROT_PARABOLISCH, PARABOLISCH }
    public enum VACoordSysError { UNDEF, NO_ERROR, FAULT, CANCELED_BY_USER }
    public enum VACoordSys_Orthogonal { UNDEF, NONORTHOGONAL, RIGHT_HANDED, LEFT_HANDED }
    public VACoordSys() {} public VACoordSys(string name, string[] u, VACoordSys_Id id) {}
    public string[] u; public string label; public MCScalar[] basicCoordScalars; public MCFct[] xyz_von_uvw, h_uvw; public VAFieldVector[] e_uvw;
    public bool isProducerType() => throw new NotImplementedException();
    public VACoordSys_Type getVACoordSysType() => throw new NotImplementedException();
    public VACoordSys readFromFile(BinaryReader r, bool b) => throw new NotImplementedException();
    public void registerScalars(List<MCScalar> s, List<MCMat> m, List<MCFct> f) { throw new NotImplementedException(); }
    public bool validationCheck(MCExpression e, ref string errStr) => throw new NotImplementedException();
    public string[] getGrad(string om) => throw new NotImplementedException(); public string getDiv(MCMat f) => throw new NotImplementedException(); public string[] getRot(MCMat f) => throw new NotImplementedException();
    public string getLaplace(string om) => throw new NotImplementedException(); public string[] getLaplace(MCMat f) => throw new NotImplementedException();
  }
  public class VACoordSys_DataTemplate : VACoordSys {}
  public class VACoordSys_UserDefined : VACoordSys {
    public VACoordSys_UserDefined(string name) {} public VACoordSys_UserDefined(string name, string[] u, MCFct[] xyz) {}
    public void calcAndAssignValues() { throw new NotImplementedException(); }
    public VACoordSys_Orthogonal isOrthogonal() => throw new NotImplementedException();
  }
  public class VACoordSys_Kartesian : VACoordSys { public VACoordSys_Kartesian(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_Cylindrical : VACoordSys { public VACoordSys_Cylindrical(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_Spherical : VACoordSys { public VACoordSys_Spherical(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_Elliptic : VACoordSys { public VACoordSys_Elliptic(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_Torus : VACoordSys { public VACoordSys_Torus(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_RotParabolisch : VACoordSys { public VACoordSys_RotParabolisch(string n, string[] u, VACoordSys_Id id) {} }
  public class VACoordSys_Parabolisch : VACoordSys { public VACoordSys_Parabolisch(string n, string[] u, VACoordSys_Id id) {} }
  public class VAPosVector : VAElement {
    public enum VAVectorError {
      UNDEF, NO_ERROR, EXCEPTION, CANCELED,
      CANCEL_ERROR = CANCELED, INTERNAL_ERROR = EXCEPTION, // CANCELED, INTERNAL_ERROR: MCWindowVADefPosVector. CANCEL_ERROR, EXCEPTION: MCWindowVADefFieldVector
    }
    public VAPosVector() {} public VAPosVector(string n) {} public VAPosVector(string n, VACoordSys cs) {}
    public VACoordSys vaCoordSys; public MCMat r_uvw, r_kart;
    public void substituteUVWToKartesian() { throw new NotImplementedException(); }
  }
  public class VAFieldVector : VAPosVector {
    public VAFieldVector() {} public VAFieldVector(string n) {} public VAFieldVector(string n, VACoordSys cs) {}
    public MCMat v_uvw, v_kart;
    public void transfer_vUVW_To_vKart(MCExpressionSimplify s) { throw new NotImplementedException(); }
  }
  public class VAScalarField : VAElement {
    public enum VAScalarFieldError { UNDEF, NO_ERROR, NO_REAL_SCALAR, FIELD_IS_MATRIX_OR_VEKTOR, FIELD_NO_SCALAR_NOR_MATRIX_NOR_VECTOR, ERROR_CANCELLED, ERROR_EXCEPTION }
    public VAScalarField() {} public VAScalarField(string n) {} public VAScalarField(string n, MCScalar s, VACoordSys cs) {}
    public VACoordSys vaCoordSys; public MCScalar mcScalar;
  }
  public class VAVectorField : VAElement {
    public enum VAVectorFieldError { UNDEF, NO_ERROR, CANCELED, EVAL_ERROR }
    public VAVectorField() {} public VAVectorField(string n) {} public VAVectorField(string n, VACoordSys cs) {}
    public VACoordSys vaCoordSys; public MCMat v_uvw, v_kart;
    public bool isUvwSet() => throw new NotImplementedException(); public bool isKartSet() => throw new NotImplementedException(); public void transfer_vUVW_To_vKart(MCExpressionSimplify s) { throw new NotImplementedException(); }
  }
  public class VASpaceCurve : VAElement {
    public enum VACurveError { NO_ERROR }
    public class VACharacteristics { public MCScalar dsdt; public VAFieldVector T; }
    public VASpaceCurve() {} public VASpaceCurve(string n) {} public VASpaceCurve(string n, VAPosVector a, string t) {}
    public VAPosVector a;
    public VACurveError calc_CharacteristicsTo_dsdt(MCExpressionEval e, string var, out VACharacteristics ch) { throw new NotImplementedException(); }
  }
  public class VASurface : VAElement {
    public class VASurfaceCharacteristics { public MCScalar dSLen; public VAFieldVector dSVec; }
    public VASurface() {}
    public VAPosVector a; public VASurfaceCharacteristics vaCh;
    public VASurfaceIntegration.VASurfaceIntError calc_Characteristics(MCExpressionEval e) => throw new NotImplementedException();
  }
  public class VAVolume : VAElement {
    public enum VAVolume_Error { NO_ERROR }
    public class VAVolumeCharacteristics { public MCScalar dV; }
    public VAVolume() {}
    public VAPosVector a; public VAVolumeCharacteristics vaCh;
    public VAVolume_Error calc_Characteristics(MCExpressionEval e) => throw new NotImplementedException();
  }
}
