// Stand-in for the Visual J# runtime's classes (vjslib), which no package registry serves here.
// It holds only the members that src/RalleNo/ZipHelper.cs calls and hands the work on to
// System.IO.Compression and System.IO. Java's byte is sbyte, as in J#.
using System;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Runtime.InteropServices;

namespace java.util
{
    public interface Enumeration
    {
        bool hasMoreElements();

        object nextElement();
    }
}

namespace java.util.zip
{
    public class ZipFile
    {
        private readonly ZipArchive m_archive;

        public ZipFile(string path)
        {
            m_archive = System.IO.Compression.ZipFile.OpenRead(path);
        }

        public Enumeration entries()
        {
            return new EntryEnumeration(m_archive.Entries);
        }

        public java.io.InputStream getInputStream(ZipEntry entry)
        {
            return new java.io.InputStream(entry.m_entry.Open());
        }

        public void close()
        {
            m_archive.Dispose();
        }

        private sealed class EntryEnumeration : Enumeration
        {
            private readonly ReadOnlyCollection<ZipArchiveEntry> m_entries;
            private int m_next;

            public EntryEnumeration(ReadOnlyCollection<ZipArchiveEntry> entries)
            {
                m_entries = entries;
            }

            public bool hasMoreElements()
            {
                return m_next < m_entries.Count;
            }

            public object nextElement()
            {
                return new ZipEntry(m_entries[m_next++]);
            }
        }
    }

    public class ZipEntry
    {
        internal readonly ZipArchiveEntry m_entry;

        internal ZipEntry(ZipArchiveEntry entry)
        {
            m_entry = entry;
        }

        public string getName()
        {
            return m_entry.FullName;
        }
    }
}

namespace java.io
{
    public class InputStream
    {
        private readonly System.IO.Stream m_stream;

        internal InputStream(System.IO.Stream stream)
        {
            m_stream = stream;
        }

        /// <summary>Reads into the buffer and returns the count read, or -1 at the end of the stream.</summary>
        public int read(sbyte[] b)
        {
            int count = m_stream.Read(MemoryMarshal.AsBytes(b.AsSpan()));
            return count == 0 && b.Length > 0 ? -1 : count;
        }

        public void close()
        {
            m_stream.Dispose();
        }
    }

    public class OutputStream
    {
        private readonly System.IO.Stream m_stream;

        internal OutputStream(System.IO.Stream stream)
        {
            m_stream = stream;
        }

        public void write(sbyte[] b, int off, int len)
        {
            m_stream.Write(MemoryMarshal.AsBytes(b.AsSpan(off, len)));
        }

        public void close()
        {
            m_stream.Dispose();
        }
    }

    public class FileOutputStream : OutputStream
    {
        /// <summary>Creates the file, or overwrites it where it exists.</summary>
        public FileOutputStream(string path)
            : base(new System.IO.FileStream(path, System.IO.FileMode.Create))
        {
        }
    }
}
