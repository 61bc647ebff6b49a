/*
 * Checks ZipHelper.UnZipFirmwareArchive against archives that WriteZip builds in the temp folder:
 * which entries it extracts, where they land, that their bytes match, and that the archive is
 * closed afterwards, also when extraction is refused. Every name carries m_id, which is fresh for
 * each test because xunit builds a new instance per test, so the files don't clash with others in
 * the temp folder.
 */
using System;
using System.IO;
using System.IO.Compression;
using RalleNo;
using Xunit;

namespace Updater.Tests
{
    public class ZipHelperTests
    {
        private readonly string m_id = Guid.NewGuid().ToString("N");

        [Fact]
        public void UnZipFirmwareArchiveExtractsOnlyFirmwareFiles()
        {
            byte[] small = { 1, 2, 3 };
            byte[] large = new byte[20000];
            new Random(1).NextBytes(large);
            string zip = WriteZip(("a" + m_id + ".WSW", small), ("b" + m_id + ".wsw", large), ("c" + m_id + ".txt", small),
                (m_id + "/d.wsw", small));

            var files = ZipHelper.UnZipFirmwareArchive(zip);

            string temp = Path.GetTempPath();
            // Only .wsw entries come out, matched in any letter case and in archive order, at the
            // temp path joined with the entry name, so d.wsw lands in a subfolder named m_id.
            Assert.Equal(new[] { Path.Combine(temp, "a" + m_id + ".WSW"), Path.Combine(temp, "b" + m_id + ".wsw"),
                Path.Combine(temp, m_id, "d.wsw") }, files);
            Assert.Equal(small, File.ReadAllBytes(files[0]));
            Assert.Equal(large, File.ReadAllBytes(files[1]));
            Assert.Equal(small, File.ReadAllBytes(files[2]));
            Assert.False(File.Exists(Path.Combine(temp, "c" + m_id + ".txt")));
            files.ForEach(File.Delete);
            // Directory.Delete without recursion throws if the subfolder isn't empty, so this also
            // fails if anything else was extracted there.
            Directory.Delete(Path.Combine(temp, m_id));
            AssertReleased(zip);
        }

        [Fact]
        public void EntryOutsideTheTempFolderIsRefused()
        {
            // The entry name climbs out of the temp folder, so extraction must raise IOException
            // and leave no file one level up.
            string zip = WriteZip(("../" + m_id + ".wsw", new byte[] { 1 }));

            Assert.Throws<IOException>(() => ZipHelper.UnZipFirmwareArchive(zip));
            Assert.False(File.Exists(Path.Combine(Path.GetTempPath(), "..", m_id + ".wsw")));
            AssertReleased(zip);
        }

        /// <summary>The archive can be opened alone, so the extraction closed it; then it is deleted.</summary>
        private static void AssertReleased(string zip)
        {
            File.Open(zip, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
            File.Delete(zip);
        }

        private string WriteZip(params (string Name, byte[] Data)[] entries)
        {
            string zip = Path.Combine(Path.GetTempPath(), m_id + ".zip");
            using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            {
                foreach (var entry in entries)
                {
                    // In create mode a ZipArchive allows only one open entry stream at a time, so
                    // each one is disposed before the next CreateEntry.
                    using (Stream stream = archive.CreateEntry(entry.Name).Open())
                    {
                        stream.Write(entry.Data, 0, entry.Data.Length);
                    }
                }
            }
            return zip;
        }
    }
}
