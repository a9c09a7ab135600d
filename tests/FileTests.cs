/*
 * Exercises FLibFile on text files in a temp folder that the finally block removes with everything
 * in it. Compare is checked on equal, different, differently sized, missing and held-open inputs.
 * Move is then checked into a new subfolder, over an existing file and into targets that cannot be
 * made, and Delete is called twice.
 */
using System;
using System.IO;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class FileTests
    {
        [Fact]
        public void FilesAreComparedMovedAndDeleted()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run gets its own folder.
            var folder = Path.Combine(Path.GetTempPath(), "FuncLibFiles" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var a = Path.Combine(folder, "a.txt");
                var b = Path.Combine(folder, "b.txt");
                var c = Path.Combine(folder, "c.txt");
                File.WriteAllText(a, "same");
                File.WriteAllText(b, "same");
                File.WriteAllText(c, "sane");
                Assert.True(FLibFile.Compare(a, b));
                // Same length with one byte different: not equal.
                Assert.False(FLibFile.Compare(a, c));
                File.WriteAllText(c, "longer");
                Assert.False(FLibFile.Compare(a, c));
                // A missing second file yields false instead of an exception.
                Assert.False(FLibFile.Compare(a, Path.Combine(folder, "none.txt")));
                // The first file is closed again when the second cannot be opened.
                File.Open(a, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
                // A file that another reader holds open is read too.
                using (new FileStream(b, FileMode.Open, FileAccess.Read, FileShare.Read))
                    Assert.True(FLibFile.Compare(a, b));

                var target = Path.Combine(folder, "sub", "moved.txt");
                // The "sub" folder does not exist yet; Move creates it.
                FLibFile.Move(c, target);
                Assert.False(File.Exists(c));
                Assert.Equal("longer", File.ReadAllText(target));
                // A second Move onto the same target replaces the file already there.
                FLibFile.Move(a, target);
                Assert.Equal("same", File.ReadAllText(target));
                // A missing source, or a target folder that cannot be made, reaches the caller.
                Assert.Throws<FileNotFoundException>(() => FLibFile.Move(a, target));
                // The target's parent would be the file moved.txt, so the folder cannot be created
                // and b stays where it was.
                Assert.ThrowsAny<IOException>(() => FLibFile.Move(b, Path.Combine(target, "moved.txt")));
                Assert.True(File.Exists(b));

                FLibFile.Delete(b);
                Assert.False(File.Exists(b));
                // Deleting a file that is already gone raises nothing.
                FLibFile.Delete(b);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
