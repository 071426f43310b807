// Stand-in for lzip (the native zip plugin the game unpacks downloaded content with): decompress_File
// extracts a zip archive into a folder, handed on to the framework's System.IO.Compression.
using System.IO;
using System.IO.Compression;

public static class lzip
{
    /// <summary>Extracts zipArchive into outPath; progress[0] counts the entries written.
    /// Returns 1 on success, -1 when the archive cannot be opened, -3 when an entry fails to extract.</summary>
    public static int decompress_File(string zipArchive, string outPath, int[] progress, byte[] FileBuffer, int[] proc)
    {
        ZipArchive archive;
        try { archive = new ZipArchive(File.OpenRead(zipArchive), ZipArchiveMode.Read); }
        catch (IOException) { return -1; }
        catch (InvalidDataException) { return -1; }
        using (archive)
        {
            try
            {
                foreach (var entry in archive.Entries)
                {
                    var target = Path.Combine(outPath, entry.FullName);
                    if (entry.FullName.EndsWith("/")) { Directory.CreateDirectory(target); continue; }
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    using (var from = entry.Open())
                    using (var to = File.Create(target))
                        from.CopyTo(to);
                    if (progress != null && progress.Length > 0) progress[0]++;
                }
            }
            catch (IOException) { return -3; }
            catch (InvalidDataException) { return -3; }
        }
        return 1;
    }
}
