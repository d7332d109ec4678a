namespace Ixrora
{
    /// <summary>
    /// Comp.Compress(DirectoryInfo) reads the size of each .gz copy it made from this folder.
    /// </summary>
    static class TAppConfig
    {
        public static string BackupPath;
    }
}
