using System.IO;

namespace RalneMex
{
    /// <summary>
    /// RalneMex's options, stored with the model. The options of the open model are the main
    /// option element the dialogs read.
    /// </summary>
    public class MVOptions
    {
        private static MVOptions mainOptionElement = new MVOptions();

        public static MVOptions getMainOptionElement() { return mainOptionElement; }

        public static void setMainOptionElement(MVOptions o) { mainOptionElement = o ?? new MVOptions(); }

        // the method a new differential equation starts with
        public RalneMexMethod.MVMethodType ralneMex1MethodType, ralneMexNMethodType, ralneMexSysMethodType;
        // arrows of a new direction field in x and y
        public int ralneMex1NrOfDirFieldX, ralneMex1NrOfDirFieldY;
        // elements of the same name are replaced by those of a loaded (imported) file, else kept
        public bool replaceElementsAtLoad, replaceElementsAtImport;

        public MVOptions()
        {
            ralneMex1MethodType = RalneMexMethod.MVMethodType.RUNGE_KUTTA;
            ralneMexNMethodType = RalneMexMethod.MVMethodType.RUNGE_KUTTA;
            ralneMexSysMethodType = RalneMexMethod.MVMethodType.RUNGE_KUTTA;
            ralneMex1NrOfDirFieldX = 20;
            ralneMex1NrOfDirFieldY = 20;
            replaceElementsAtLoad = true;
            replaceElementsAtImport = true;
        }

        private enum MVOptionsFid
        {
            FID_METHOD_1 = 1, FID_METHOD_N = 2, FID_METHOD_SYS = 3, FID_DIRFIELD_X = 4, FID_DIRFIELD_Y = 5,
            FID_REPLACE_AT_LOAD = 6, FID_REPLACE_AT_IMPORT = 7, FID_END = 999
        }

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVOptionsFid.FID_METHOD_1);
            binWriter.Write((int)ralneMex1MethodType);
            binWriter.Write((int)MVOptionsFid.FID_METHOD_N);
            binWriter.Write((int)ralneMexNMethodType);
            binWriter.Write((int)MVOptionsFid.FID_METHOD_SYS);
            binWriter.Write((int)ralneMexSysMethodType);
            binWriter.Write((int)MVOptionsFid.FID_DIRFIELD_X);
            binWriter.Write(ralneMex1NrOfDirFieldX);
            binWriter.Write((int)MVOptionsFid.FID_DIRFIELD_Y);
            binWriter.Write(ralneMex1NrOfDirFieldY);
            binWriter.Write((int)MVOptionsFid.FID_REPLACE_AT_LOAD);
            binWriter.Write(replaceElementsAtLoad);
            binWriter.Write((int)MVOptionsFid.FID_REPLACE_AT_IMPORT);
            binWriter.Write(replaceElementsAtImport);
            binWriter.Write((int)MVOptionsFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader)
        {
            for (MVOptionsFid fid = (MVOptionsFid)binReader.ReadInt32(); fid != MVOptionsFid.FID_END; fid = (MVOptionsFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVOptionsFid.FID_METHOD_1: ralneMex1MethodType = (RalneMexMethod.MVMethodType)binReader.ReadInt32(); break;
                    case MVOptionsFid.FID_METHOD_N: ralneMexNMethodType = (RalneMexMethod.MVMethodType)binReader.ReadInt32(); break;
                    case MVOptionsFid.FID_METHOD_SYS: ralneMexSysMethodType = (RalneMexMethod.MVMethodType)binReader.ReadInt32(); break;
                    case MVOptionsFid.FID_DIRFIELD_X: ralneMex1NrOfDirFieldX = binReader.ReadInt32(); break;
                    case MVOptionsFid.FID_DIRFIELD_Y: ralneMex1NrOfDirFieldY = binReader.ReadInt32(); break;
                    case MVOptionsFid.FID_REPLACE_AT_LOAD: replaceElementsAtLoad = binReader.ReadBoolean(); break;
                    case MVOptionsFid.FID_REPLACE_AT_IMPORT: replaceElementsAtImport = binReader.ReadBoolean(); break;
                    default: return false;
                }
            }
            return true;
        }
    }

    /// <summary>
    /// The versions this code writes and the newest formats it reads (files are read upwards
    /// compatible only).
    /// </summary>
    public static class MVUpwardPortables
    {
        public static MVVersionNumber mvVersionNumber_currentFileFormat = new MVVersionNumber(1, 0, 0, 0);
        public static MVVersionNumber mvVersionNumber_currentCode = new MVVersionNumber(1, 0, 0, 0);
        // the format of the drag-and-drop data exchanged with MCAnalysis
        public static MVVersionNumber mvctVersionNumber_currentDragAndDropFormat = new MVVersionNumber(1, 0, 0, 0);
    }
}
