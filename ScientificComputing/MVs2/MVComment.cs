/*
 * Holds a document's notes and a flag for showing them at load, copies both into another instance,
 * and stores them in a tagged binary block where each value follows an Int32 id and FID_END closes
 * it.
 */
using System.IO;

namespace MVs2
{
    /// <summary>
    /// The notes of a document and whether they are shown when it is opened.
    /// </summary>
    public class MVComment
    {
        public string commentsText;
        public bool openCommentDialogAtLoad;

        public MVComment()
        {
            commentsText = string.Empty;
            openCommentDialogAtLoad = false;
        }

        public void copyTo(MVComment cp)
        {
            cp.commentsText = commentsText;
            cp.openCommentDialogAtLoad = openCommentDialogAtLoad;
        }

        private enum MVCommentFid { FID_TEXT = 1, FID_OPEN_AT_LOAD = 2, FID_END = 999 }

        public void writeToFile(BinaryWriter binWriter)
        {
            binWriter.Write((int)MVCommentFid.FID_TEXT);
            // A null text is written as an empty string, so reading it back gives empty rather
            // than null.
            binWriter.Write(commentsText ?? string.Empty);
            binWriter.Write((int)MVCommentFid.FID_OPEN_AT_LOAD);
            binWriter.Write(openCommentDialogAtLoad);
            binWriter.Write((int)MVCommentFid.FID_END);
        }

        public bool readFromFile(BinaryReader binReader)
        {
            // Ids are read until FID_END; a field that is absent keeps its current value.
            for (MVCommentFid fid = (MVCommentFid)binReader.ReadInt32(); fid != MVCommentFid.FID_END; fid = (MVCommentFid)binReader.ReadInt32())
            {
                switch (fid)
                {
                    case MVCommentFid.FID_TEXT: commentsText = binReader.ReadString(); break;
                    case MVCommentFid.FID_OPEN_AT_LOAD: openCommentDialogAtLoad = binReader.ReadBoolean(); break;
                    // An unknown id stops reading with false, because its payload length is
                    // unknown.
                    default: return false;
                }
            }
            return true;
        }
    }
}
