/*
 * Deletes files whose last write time is older than a cutoff, optionally walking every
 * subdirectory, and logs each file it removes. DeleteFilesOlderThanDays turns a day count into a
 * cutoff, clears the shared freedMegabytes total, runs DeleteFilesBefore and then logs that total.
 * DeleteMatchingFilesOlderThanDays applies the same age test only to files matching a search
 * pattern, and adds to the total without clearing or reporting it.
 */
using System;
using System.IO;

namespace Ixrora
{
    class LogFileCleaner
    {
        /// <summary>
        /// Running total shared by both delete methods and every recursion level;
        /// DeleteFilesOlderThanDays resets it, so its report counts only that run's deletions.
        /// </summary>
        private static double freedMegabytes;
        public static void DeleteFilesOlderThanDays(string path, double days, bool recursive)
        {
            var logger = log4net.LogManager.GetLogger("DeleteFilesByNumDays");

            logger.Info(string.Format("开始删除{0}天前的日志", days));
            freedMegabytes = 0;
            // The cutoff is computed once here, so every recursion level compares against the same
            // instant. With days of 7, only files last written more than seven days before this
            // call are removed. A negative day count puts the cutoff in the future, so every file
            // qualifies.
            DeleteFilesBefore(path, DateTime.Now.AddDays(-days), recursive);
            logger.Info(string.Format("日志删除成功,已释放{0}MB空间", freedMegabytes));
        }

        public static void DeleteFilesBefore(string path, DateTime cutoff, bool recursive)
        {
            DirectoryInfo dir = new DirectoryInfo(path);
            var logger = log4net.LogManager.GetLogger("DeleteFiles");
            foreach (FileInfo f in dir.GetFiles())
            {
                if (f.LastWriteTime < cutoff)
                {
                    logger.Info(string.Format("正在删除过期的文件，删除路径为【{0}】", f.FullName));
                    // Clearing the read-only flag first lets Delete remove files marked read-only
                    // instead of throwing.
                    f.IsReadOnly = false;
                    // Length is read before the file is deleted. For example, 5,242,880 bytes
                    // divides to 5.0 MB, and the 1024.0 divisors keep the fraction in double
                    // arithmetic.
                    freedMegabytes += (f.Length / 1024.0 / 1024.0);
                    f.Delete();
                }
            }
            if (recursive)
            {
                DirectoryInfo[] subDirs = dir.GetDirectories();
                for (int i = 0; i < subDirs.Length; i++)
                {
                    DeleteFilesBefore(subDirs[i].FullName, cutoff, recursive);
                }
            }
        }

        public static void DeleteMatchingFilesOlderThanDays(string path, double days, string searchPattern, bool recursive)
        {
            var logger = log4net.LogManager.GetLogger("DeleteFiles");
            DateTime cutoff = DateTime.Now.AddDays(-days);

            DirectoryInfo dir = new DirectoryInfo(path);
            foreach (FileInfo file in dir.GetFiles(searchPattern))
            {
                if (file.LastWriteTime < cutoff)
                {
                    logger.Info(string.Format("正在删除过期的文件，删除路径为【{0}】", file.FullName));
                    file.IsReadOnly = false;
                    freedMegabytes += (file.Length / 1024.0 / 1024.0);
                    file.Delete();
                }
            }
            if (recursive)
            {
                DirectoryInfo[] subDirs = dir.GetDirectories();
                for (int i = 0; i < subDirs.Length; i++)
                {
                    DeleteMatchingFilesOlderThanDays(subDirs[i].FullName, days, searchPattern, recursive);
                }
            }
        }
    }
}
