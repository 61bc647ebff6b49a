/*
 * Extracts each zip entry whose extension matches ".wsw", ignoring case, into the system temp
 * folder, using the Java zip and stream classes, and returns the paths written.
 * UnZipFirmwareArchive picks entries with GetZipFiles, checks each destination through
 * GetExtractionPath and copies bytes with UnZipFileStream. The archive is closed on every exit,
 * including when an exception is thrown.
 */
using System.Collections.Generic;
using java.util.zip;
using java.io;
using java.util;

namespace RalleNo
{
    public static class ZipHelper
    {
        public const string FirmwareExtension = ".wsw";

        public static List<string> UnZipFirmwareArchive(string path)
        {
            List<string> files = new List<string>();

            ZipFile zf = new ZipFile(path);
            try
            {
                List<ZipEntry> zipFiles = GetZipFiles(zf, FirmwareExtension);

                foreach (ZipEntry zfile in zipFiles)
                {
                    string target = GetExtractionPath(System.IO.Path.GetTempPath(), zfile.getName());
                    InputStream inputStr = zf.getInputStream(zfile);
                    FileOutputStream outputStr = null;

                    // Both streams are closed even when the output file can't be created or the copy
                    // throws.
                    try
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target));
                        outputStr = new FileOutputStream(target);
                        UnZipFileStream(inputStr, outputStr);
                    }
                    finally
                    {
                        if (outputStr != null) outputStr.close();
                        inputStr.close();
                    }
                    // The path is recorded only after its copy finishes; an exception stops the
                    // loop, and files already extracted stay on disk.
                    files.Add(target);
                }
                return files;
            }
            finally
            {
                zf.close();
            }
        }

        private static string GetExtractionPath(string baseFolder, string entryName)
        {
            string basePath = System.IO.Path.GetFullPath(baseFolder);
            // The trailing separator makes the prefix check exact: without it a base of "C:\Temp"
            // would also accept "C:\TempX\a.wsw".
            if (!basePath.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                basePath += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses "..", so an entry "../a.wsw" resolves above the base and is
            // rejected; an absolute entry name makes Combine drop the base and fails the same way.
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(basePath, entryName));
            if (!fullPath.StartsWith(basePath, System.StringComparison.OrdinalIgnoreCase))
            {
                throw new System.IO.IOException("Archive entry is outside the target folder: " + entryName);
            }
            return fullPath;
        }

        /// <summary>
        /// Метод выполняет распаковку файла (сжатого в формате Zip)
        /// </summary>
        /// <param name="stream">Файл для распаковки</param>
        /// <param name="stream2">Поток, куда распаковывается файл</param>
        public static void UnZipFileStream(InputStream stream, OutputStream stream2)
        {
            int len = 0;
            sbyte[] buffer = new sbyte[8000];
            // read returns -1 at end of stream, and a zero-length read writes nothing and loops
            // again; the output is left open for the caller to close.
            while ((len = stream.read(buffer)) >= 0)
            {
                stream2.write(buffer, 0, len);
            }
        }

        public static List<ZipEntry> GetZipFiles(ZipFile zipfile, string extension)
        {
            List<ZipEntry> result = new List<ZipEntry>();

            Enumeration entries = zipfile.entries();
            while (entries.hasMoreElements())
            {
                ZipEntry entry = (ZipEntry)entries.nextElement();

                string ext = System.IO.Path.GetExtension(entry.getName());
                // The extension includes its leading dot, and the true argument ignores case, so
                // ".WSW" also matches.
                if (string.Compare(ext, extension, true) == 0)
                {
                    result.Add(entry);
                }
            }

            return result;
        }
    }
}
