/*
 * Stores a four-part version number together with an application id, and writes it to or reads it
 * from a binary stream as tagged fields. The range checks sort the id into application families.
 * VersionCompare orders two versions and also reports which part first differs. writeToFile and
 * readFromFile share one layout: an int field id followed by an int value, repeated, and closed by
 * the end marker.
 */
using System.IO;

namespace MCAnalysis
  {
  public class MCVersionNumber
    {
    /// <summary>
    /// These four version parts and the application id are the whole state of an instance, and each
    /// one is written and read as a single 32-bit int.
    /// </summary>
    private int mcMainVersion;
    private int mcSubVersion;
    private int mcBuild;
    private int mcRevision;
    private int mcAppId;

    /// <summary>
    /// Inclusive id range used by isMCAnaApplication and isThisApplication; mcAppId_current lies
    /// inside it, so every newly constructed instance passes both checks until readFromFile loads a
    /// different id.
    /// </summary>
    private const int    mcAppId_Min = 9600;
    private const int    mcAppId_Max = 9799;
    private const int    mcAppId_current = 9601;


    /// <summary>
    /// Tags written before each value in the binary record; FID_END closes the record, and the
    /// reader stops when it meets that tag.
    /// </summary>
    private enum MCVersionNumberFid
      {
      FID_APP_ID = 0, FID_MAINVERSION = 1, FID_SUBVERSION = 2, FID_BUILD = 3, FID_REVISION = 4,
      FID_END = 999
      }


    /// <summary>
    /// Each family check uses inclusive bounds, and the five ranges do not overlap, so at most one
    /// of these predicates is true for a given id.
    /// </summary>
    public bool isMVs2Application()
      { return (mcAppId >= 9000 && mcAppId <= 9199); }    // MVs2-Applikation: 9.000 - 9.199

    public bool isMVc2Application()
      { return (mcAppId >= 9200 && mcAppId <= 9399); }    // MVc2-Applikation: 9.200 - 9.399

    public bool isRalneMexApplication()
      { return (mcAppId >= 9400 && mcAppId <= 9419); }    // RalneMex-Applikation: 9.400 - 9.419

    public bool isMCAnaApplication()
      { return (mcAppId >= mcAppId_Min && mcAppId <= mcAppId_Max); }      // MCAnalysis-Applikation: 9.600 - 9.799

    public bool isMTuApplication()
      { return (mcAppId >= 9800 && mcAppId <= 9819); }    // MTuStudio-Applikation: 9.800 - 9.819


    public MCVersionNumber()
      {
      mcMainVersion = 0;
      mcSubVersion = 0;
      mcBuild = 0;
      mcRevision = 0;
      mcAppId = mcAppId_current;
      }

    public MCVersionNumber(int mainVer, int subVer, int build, int revision)
      {
      mcMainVersion = mainVer;
      mcSubVersion = subVer;
      mcBuild = build;
      mcRevision = revision;
      mcAppId = mcAppId_current;
      }

    public int getMainVersionNr()
      {
      return mcMainVersion;
      }

    public int getSubVersionNr()
      {
      return mcSubVersion;
      }

    public int getBuildNr()
      {
      return mcBuild;
      }

    public int getRevisionNr()
      {
      return mcRevision;
      }

    public int getAppIdNr()
      {
      return mcAppId;
      }


    public string getVersionString()
      {
      return mcMainVersion.ToString() + "." + mcSubVersion.ToString() + "."
              + mcBuild.ToString() + "." + mcRevision.ToString();
      }   //  end of getVersionString()


    public static int VersionCompare(MCVersionNumber first, MCVersionNumber second)
      {

      if (first.mcMainVersion != second.mcMainVersion)
        { return first.mcMainVersion > second.mcMainVersion ? 4 : -4; }

      if (first.mcSubVersion != second.mcSubVersion)
        { return first.mcSubVersion > second.mcSubVersion ? 3 : -3; }

      if (first.mcBuild != second.mcBuild)
        { return first.mcBuild > second.mcBuild ? 2 : -2; }

      if (first.mcRevision != second.mcRevision)
        { return first.mcRevision > second.mcRevision ? 1 : -1; }

      return 0;
      }

    public bool isThisApplication()
      {
      return (mcAppId >= mcAppId_Min && mcAppId <= mcAppId_Max) ? true : false;
      }


    /// <summary>
    /// Writes 11 ints (44 bytes): five id/value pairs in the fixed order app id, main, sub, build,
    /// revision, followed by the end tag.
    /// </summary>
    public void writeToFile(BinaryWriter binWriter)
      {
      //  Immer in der Reihenfolge Feld-ID, Feldinhalt
      binWriter.Write((int)MCVersionNumberFid.FID_APP_ID);
      binWriter.Write(mcAppId);
      binWriter.Write((int)MCVersionNumberFid.FID_MAINVERSION);
      binWriter.Write(mcMainVersion);
      binWriter.Write((int)MCVersionNumberFid.FID_SUBVERSION);
      binWriter.Write(mcSubVersion);
      binWriter.Write((int)MCVersionNumberFid.FID_BUILD);
      binWriter.Write(mcBuild);
      binWriter.Write((int)MCVersionNumberFid.FID_REVISION);
      binWriter.Write(mcRevision);
      binWriter.Write((int)MCVersionNumberFid.FID_END);
      }   //  end of writeToFile(


    /// <summary>
    /// Tags may arrive in any order, and a field whose tag is absent keeps its current value;
    /// reading continues until the end tag.
    /// </summary>
    public bool readFromFile(BinaryReader binReader)
      {
      MCVersionNumberFid fId;

      for (fId = (MCVersionNumberFid)binReader.ReadInt32(); fId != MCVersionNumberFid.FID_END;
                                      fId = (MCVersionNumberFid)binReader.ReadInt32())
        {
        switch (fId)
          {
          case MCVersionNumberFid.FID_END:
            { break; }

          case MCVersionNumberFid.FID_APP_ID:
            {
            mcAppId = binReader.ReadInt32();
            break;
            }   //  case MCVersionNumberFid.FID_APP_ID:

          case MCVersionNumberFid.FID_MAINVERSION:
            {
            mcMainVersion = binReader.ReadInt32();
            break;
            }   // case MCVersionNumberFid.FID_MAINVERSION:

          case MCVersionNumberFid.FID_SUBVERSION:
            {
            mcSubVersion = binReader.ReadInt32();
            break;
            }   // case MCVersionNumberFid.FID_SUBVERSION:

          case MCVersionNumberFid.FID_BUILD:
            {
            mcBuild = binReader.ReadInt32();
            break;
            }   // case MCVersionNumberFid.FID_BUILD:

          case MCVersionNumberFid.FID_REVISION:
            {
            mcRevision = binReader.ReadInt32();
            break;
            }   // case MCVersionNumberFid.FID_REVISION:

          // An unknown tag makes the method return false at once, and any fields already read in
          // this call stay overwritten.
          default:
            return false;
          }   //  switch (fId)
        }  // for (fId =...
      return true;
      }   //  end of readFromFile(

    }   // public class MCVersionNumber
  }    // namespace MCAnalysis
