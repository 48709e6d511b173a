/*
 * Static helpers that pass straight through to System.IO.File to read and write whole files.
 */
using System.IO;

namespace WellaZo {
    /// <summary>
    /// File class's wrapper.
    /// </summary>
    public static class FileUtil {
        public static byte[] ReadAllBytes(string path) {
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// Creates the file, or overwrites it if it already exists.
        /// </summary>
        public static void WriteAllBytes(string path, byte[] bytes) {
            File.WriteAllBytes(path, bytes);
        }

        public static void WriteAllLines(string path, string[] lines) {
            File.WriteAllLines(path, lines);
        }
    }
}
