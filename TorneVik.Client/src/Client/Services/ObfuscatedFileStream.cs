using System.IO;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Files kept in ObfuscatedStream's stored form: Write gives a stream whose plain bytes are
    /// stored to the file when it is disposed; Read gives the plain bytes of a stored file.
    /// </summary>
    public static class ObfuscatedFileStream
    {
        public static Stream Write(string path)
        {
            return new FileWriter(path);
        }

        public static Stream Read(string path)
        {
            var bytes = File.ReadAllBytes(path);
            return new ObfuscatedStream(bytes, 0, bytes.Length);
        }

        private class FileWriter : ObfuscatedStream
        {
            private string _path;

            public FileWriter(string path)
            {
                _path = path;
            }

            protected override void Dispose(bool disposing)
            {
                if (disposing && _path != null)
                {
                    File.WriteAllBytes(_path, ToArray());
                    _path = null;
                }
                base.Dispose(disposing);
            }
        }
    }
}
