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
                Assert.False(FLibFile.Compare(a, c));
                File.WriteAllText(c, "longer");
                Assert.False(FLibFile.Compare(a, c));
                Assert.False(FLibFile.Compare(a, Path.Combine(folder, "none.txt")));

                var target = Path.Combine(folder, "sub", "moved.txt");
                FLibFile.Move(c, target);
                Assert.False(File.Exists(c));
                Assert.Equal("longer", File.ReadAllText(target));
                FLibFile.Move(a, target);
                Assert.Equal("same", File.ReadAllText(target));

                FLibFile.Delete(b);
                Assert.False(File.Exists(b));
                FLibFile.Delete(b);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
