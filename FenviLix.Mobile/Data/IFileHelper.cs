/*
 * Platform hook that resolves a local file path and exports a database file.
 */
namespace FenviLix.Mobile.Data
{
    public interface IFileHelper
    {
        string GetLocalFilePath(string filename);
        void ExportDatabase(string dbpath, string dbFileName);
    }
}
