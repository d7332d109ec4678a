using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace Ixrora
{
    public class MainViewModel
    {
        /// <summary>
        /// A relative path, resolved against the process's current working directory.
        /// </summary>
        private const string recentFilesFile = "recentFiles.txt";
        public ObservableCollection<string> RecentFiles { get; set; } = new ObservableCollection<string>();

        public MainViewModel()
        {
            // Carica i file recenti all'avvio
            LoadRecentFiles();
        }

        private void AddExistingRecentFile(string filePath)
        {
            // Aggiunge un file recente solo se esiste
            if (File.Exists(filePath))
            {
                AddRecentFile(filePath);
            }
        }

        /// <summary>
        /// Keeps the list most-recent-first, without duplicates and with at most five entries, and
        /// rewrites the file on every call. For example, re-adding the third entry moves it to
        /// index 0.
        /// </summary>
        public void AddRecentFile(string filePath)
        {
            if (RecentFiles.Contains(filePath))  // If the string is already in the list
            {
                RecentFiles.Remove(filePath);    // Move it to the top of the list
            }
            RecentFiles.Insert(0, filePath);     // Insert at the first index
            if (RecentFiles.Count > 5)           // Make sure there are not more
            {
                // Index 5 is the sixth entry, the one pushed past the limit by the insert.
                RecentFiles.RemoveAt(5);         // than 5 values in the list
            }
            SaveRecentFiles();
        }

        /// <summary>
        /// Entries whose files no longer exist are skipped. The file keeps them until the next
        /// AddRecentFile rewrites it.
        /// </summary>
        private void LoadRecentFiles()
        {
            // Carica l'elenco dei file recenti dal file se esiste
            if (File.Exists(recentFilesFile))
            {
                // Legge il file e lo aggiunge all'elenco
                string[] files = File.ReadAllLines(recentFilesFile);
                for (int j = 0; j < files.Length; j++)
                {
                    string file = files[j];
                    if (File.Exists(file))
                    {
                        RecentFiles.Add(file);
                    }
                }
            }
        }

        private void SaveRecentFiles()
        {
            // Salva la collezione dei file recenti in un file
            File.WriteAllLines(recentFilesFile, RecentFiles);
        }
    }
}
