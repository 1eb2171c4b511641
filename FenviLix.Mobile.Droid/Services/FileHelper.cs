/*
 * Provides paths for local app files and copies a database file out to a folder on external
 * storage. The export writes into a folder that is created on demand.
 */
using System.IO;
using FenviLix.Mobile.Data;

namespace FenviLix.Mobile.Droid.Services
{
    public class FileHelper : IFileHelper
    {
        public string GetLocalFilePath(string filename)
        {
            // Personal resolves to the app's private files folder. The name is joined onto it
            // without checking that the file exists.
            string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
            return System.IO.Path.Combine(path, filename);
        }

        /// <summary>
        /// The database file is copied in 16 KB chunks to a folder on external storage. A failure
        /// reaches the caller.
        /// </summary>
        public void ExportDatabase(string dbpath, string dbFileName)
        {
            FileStream source = null;
            FileStream destination = null;
            try
            {
                source = File.OpenRead(dbpath);
                destination = File.Create(GetAccessibleFilesPath() + "/" + dbFileName);
                byte[] bufferProgress = new byte[16384];
                int current = 0;
                // Read returns how many bytes it filled, and only that many are written. A
                // 40,000-byte file therefore copies as 16,384, 16,384 and 7,232 bytes.
                while ((current = source.Read(bufferProgress, 0, bufferProgress.Length)) > 0)
                {
                    destination.Write(bufferProgress, 0, current);
                }
            }
            finally
            {
                if (source != null) { source.Close(); }
                if (destination != null) { destination.Close(); }
            }
        }

        private string GetAccessibleFilesPath()
        {
            var dbDirectory = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;
            var targetDbDirectory = System.IO.Path.Combine(dbDirectory, "FenviLix_db");

            Directory.CreateDirectory(targetDbDirectory);

            return targetDbDirectory;
        }
    }
}
