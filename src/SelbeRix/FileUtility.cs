/*
 * Wraps three file-system calls so the caller gets true or false instead of an exception; each
 * returns true when there was nothing to do.
 */
using System.IO;

namespace SelbeRix
{
    /// <summary>
    /// File operations that report failure by their result instead of throwing.
    /// </summary>
    public static class FileUtility
    {
        public static bool TryDelete(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool TryDeleteDir(string path)
        {
            try
            {
                if (Directory.Exists(path))
                {
                    // Recursive, so files and subdirectories inside go as well.
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        public static bool TryCreateParentDirectory(string path)
        {
            string dir = Path.GetDirectoryName(path);
            // A path with no directory part, such as a bare file name, gives an empty or null dir
            // and counts as success.
            if (string.IsNullOrEmpty(dir) || Directory.Exists(dir))
            {
                return true;
            }
            try
            {
                Directory.CreateDirectory(dir);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }
    }
}
