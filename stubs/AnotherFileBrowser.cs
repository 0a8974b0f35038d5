// Stand-in for AnotherFileBrowser's Windows folder dialog: reads the folder's path from standard input.
using System;

namespace AnotherFileBrowser.Windows
{
    public class BrowserProperties
    {
        public string filter;
        public int filterIndex;
    }

    public class FileBrowser
    {
        /// <summary>
        /// Ignores the properties and reads a path from standard input, where the library opens a
        /// folder dialog.
        /// </summary>
        public void OpenFolderBrowser(BrowserProperties _bp, Action<string> _callback)
        {
            Console.WriteLine("Folder (empty line cancels):");
            string path = Console.ReadLine();
            if (!string.IsNullOrEmpty(path))
                _callback(path);
        }
    }
}
