/*
 * Saves and loads text and byte files by file name inside the user's documents folder, and
 * GetFilePath joins that folder to the name on every call. Saves let IO exceptions propagate,
 * while loads catch any exception and return null, so a caller reading a missing or unreadable
 * file gets null instead of an error.
 */
using System;
using System.IO;

namespace MyDrugs.Util
{
    public class FileSystemService : IFileSystemService
	{
        public void SaveText(string filename, string text)
        {
            var filePath = GetFilePath(filename);
            File.WriteAllText(filePath, text);
        }

        public string LoadText(string filename)
        {
            try
            {
                var filePath = GetFilePath(filename);
                var text = File.ReadAllText(filePath);
                return text;
            }
            catch(Exception)
            {
                // Failure gives null, not an empty string, so an empty saved file still loads as
                // an empty string.
                return null;
            }
        }
        
        static string GetFilePath(string filename)
        {
            string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string filePath = Path.Combine(folderPath, filename);
            return filePath;
        }

        public void SaveBytes(string filename, byte[] bytes)
        {
            var filePath = GetFilePath(filename);
            File.WriteAllBytes(filePath, bytes);
        }

        public byte[] LoadBytes(string filename)
        {
            try
            {
                var filePath = GetFilePath(filename);
                var bytes = File.ReadAllBytes(filePath);
                return bytes;
            }
            catch(Exception)
            {
                return null;
            }
        }
    }
}
