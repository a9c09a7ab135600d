#region namespaces

using System.IO;
using System.Threading;

#endregion

namespace FuncLib {
    public static class FLibFile {
        #region Compare
        /// <summary>
        /// Compares two files.
        /// </summary>
        /// <param name="file1">Path to file1.</param>
        /// <param name="file2">Path to file2.</param>
        /// <returns>TRUE if the files are equal.
        /// <br></br>FALSE if the files differ or could not be read.</returns>
        public static bool Compare(string file1, string file2) {
            try {
                // Paths are compared as exact strings, so different spellings of the same file are
                // still read and compared byte by byte.
                if (file1 == file2)
                    return true;
                int file1byte, file2byte;
                // Read access only, so read-only files and files that others read are compared too.
                using FileStream fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read);
                using FileStream fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read);
                // Files of different length are rejected before any bytes are read.
                if (fs1.Length != fs2.Length) {
                    fs1.Close();
                    fs2.Close();
                    return false;
                }
                do {
                    file1byte = fs1.ReadByte();
                    file2byte = fs2.ReadByte();
                }
                while ((file1byte == file2byte) && (file1byte != -1));
                fs1.Close();
                fs2.Close();
                return ((file1byte - file2byte) == 0);
            } catch {
                // Any open or read failure reports the files as different. Streams opened before
                // the failure are closed by their using declarations.
                return false;
            }
        } 
        #endregion

        #region Delete
        /// <summary>
        /// Attemps to delete the specified file.
        /// <br></br>This function handles retries, especially useful when the dang file gets locked temporarily.
        /// </summary>
        /// <param name="FileName">Path to file to delete.</param>
        /// <returns>Delete file.</returns>
        public static void Delete(string FileName) {
            int iAttempts = 1;
            // A missing file returns at once. A file that stays locked is tried 11 times, about
            // one second in all, and then left in place without an error.
            while (File.Exists(FileName)) {
                try {
                    File.Delete(FileName);
                } catch { }
                if (!File.Exists(FileName) || (iAttempts > 10))
                    break;
                Thread.Sleep(100);
                iAttempts++;
            }
        }
        #endregion

        #region Move
        /// <summary>
        /// Moves a file.
        /// </summary>
        /// <param name="Source">Path to source file.</param>
        /// <param name="Target">Path to target file.</param>
        /// <returns>File in target path.</returns>
        public static void Move(string Source, string Target) {
            FileInfo tmp = new FileInfo(Target);
            // A folder that cannot be created, a source that cannot be opened or copied: the
            // error reaches the caller, and nothing is moved.
            if (!Directory.Exists(tmp.DirectoryName))
                Directory.CreateDirectory(tmp.DirectoryName);
            Stream stream = null;
            int iAttempts = 1;
            while (stream == null) {
                try {
                    // The loop waits until the source can be opened for exclusive write, so it
                    // is not still being written by another process. As in Delete, it is tried
                    // 11 times, about one second in all; the last failure is thrown.
                    stream = File.Open(Source, FileMode.Open, FileAccess.Write, FileShare.None);
                } catch when (iAttempts <= 10) { }
                if (stream != null) {
                    stream.Close();
                    break;
                }
                Thread.Sleep(100);
                iAttempts++;
            }
            // Copy and then delete is used instead of File.Move so that an existing target is
            // overwritten. If the source delete gives up, both files remain.
            File.Copy(Source, Target, true);
            Delete(Source);
        } 
        #endregion
    }
}
