/*
 * Packs files into a new zip archive and unpacks single-file archives in memory. The archive file
 * is created at construction and each AddFile streams one file into an entry. The zip is complete
 * only after Dispose writes it.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace VELVORA.Core.IO
{
    /// <summary>Writes a zip archive of the added files when disposed.</summary>
    public class Zip : IDisposable
    {
        private readonly ZipArchive archive;

        public Zip(string path)
        {
            archive = new ZipArchive(File.Create(path), ZipArchiveMode.Create);
        }

        public void AddFile(string path)
        {
            // Only the file name is kept, so files from different folders with the same name give
            // duplicate entries.
            using (var entry = archive.CreateEntry(Path.GetFileName(path)).Open())
            using (var file = File.OpenRead(path))
            {
                file.CopyTo(entry);
            }
        }

        public void Dispose()
        {
            archive.Dispose();
        }

        /// <summary>The content of the archive's first file.</summary>
        public static byte[] DeCompress(byte[] data)
        {
            using (var archive = new ZipArchive(new MemoryStream(data)))
            using (var entry = archive.Entries[0].Open())
            using (var result = new MemoryStream())
            {
                entry.CopyTo(result);
                return result.ToArray();
            }
        }
    }
}
