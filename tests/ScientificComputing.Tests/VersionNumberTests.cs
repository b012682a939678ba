/*
 * Writes an MCVersionNumber to an in-memory stream, reads it back, and checks its string form,
 * isThisApplication and the sign VersionCompare gives in each direction. The stream is rewound
 * before reading, or the reader would start at the end.
 */
using System.IO;
using MCAnalysis;
using Xunit;

namespace ScientificComputing.Tests
{
    public class VersionNumberTests
    {
        [Fact]
        public void WrittenVersionReadsBackAndComparesAsTheLoadersNeedIt()
        {
            var written = new MCVersionNumber(2, 3, 4, 5);
            var stream = new MemoryStream();
            written.writeToFile(new BinaryWriter(stream));
            stream.Position = 0;

            var read = new MCVersionNumber();
            Assert.True(read.readFromFile(new BinaryReader(stream)));
            Assert.Equal("2.3.4.5", read.getVersionString());
            Assert.True(read.isThisApplication());
            Assert.Equal(0, MCVersionNumber.VersionCompare(written, read));
            // a file newer than the code is refused by the loaders: compare > 0
            Assert.Equal(4, MCVersionNumber.VersionCompare(new MCVersionNumber(3, 0, 0, 0), read));
            // Only the last part differs, so the older first argument gives -1.
            Assert.Equal(-1, MCVersionNumber.VersionCompare(read, new MCVersionNumber(2, 3, 4, 6)));
        }
    }
}
