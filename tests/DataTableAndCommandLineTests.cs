/*
 * Checks DataTable.ToList, which maps rows to objects by property name or by a property-to-column
 * map, and FLibCMD's parsing of command-line keys, key=value pairs and a command=name argument,
 * with keys matched without regard to case.
 */
using System;
using System.Collections.Generic;
using System.Data;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class DataTableAndCommandLineTests
    {
        public class Disk
        {
            public string Name { get; set; }
            public long Size { get; set; }
        }

        [Fact]
        public void RowsMapToTypedObjects()
        {
            var table = new DataTable();
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Size", typeof(long));
            table.Columns.Add("Label", typeof(string));
            table.Rows.Add("C:", 512L, "System");
            // The second row holds DBNull in Size; mapping it must leave the long property at 0
            // instead of failing.
            table.Rows.Add("D:", DBNull.Value, "Data");

            var disks = table.ToList<Disk>();
            Assert.Equal(2, disks.Count);
            Assert.Equal("C:", disks[0].Name);
            Assert.Equal(512L, disks[0].Size);
            Assert.Equal(0L, disks[1].Size);

            // The map sends property Name to column Label; once a map is given, Size isn't filled
            // even though a column of that name exists.
            var mapped = table.ToList<Disk>(new Dictionary<string, string> { { "Name", "Label" } });
            Assert.Equal("System", mapped[0].Name);
            Assert.Equal(0L, mapped[0].Size);
            // A mapped column that holds DBNull leaves the property at its default too.
            var sizes = table.ToList<Disk>(new Dictionary<string, string> { { "Size", "Size" } });
            Assert.Equal(512L, sizes[0].Size);
            Assert.Equal(0L, sizes[1].Size);

            // With no map and no column for the Size property, ToList throws ArgumentException.
            table.Columns.Remove("Size");
            Assert.Throws<ArgumentException>(() => table.ToList<Disk>());
        }

        [Fact]
        public void CommandLinesAreParsed()
        {
            // Mixes a bare command=Install, dash keys with values (one whose value holds its own
            // =), and dash flags without values.
            var args = new[] { "command=Install", "-server=srv01", "-Path=C:\\a=b", "-verbose", "-empty" };
            Assert.True(FLibCMD.CheckForCommandLineKey(args, "SERVER", true));
            Assert.True(FLibCMD.CheckForCommandLineKey(args, "-verbose", false));
            Assert.False(FLibCMD.CheckForCommandLineKey(args, "verbose", true));
            Assert.False(FLibCMD.CheckForCommandLineKey(args, "missing", false));

            Assert.Equal("srv01", FLibCMD.GetCommandLineValue(args, "server"));
            // Only the first = splits key from value, so the path keeps its own =.
            Assert.Equal("C:\\a=b", FLibCMD.GetCommandLineValue(args, "-path"));
            Assert.Equal(string.Empty, FLibCMD.GetCommandLineValue(args, "missing"));

            Assert.True(FLibCMD.GetCommand(args, "install"));
            Assert.True(FLibCMD.HasCommand(args, "INSTALL"));
            Assert.False(FLibCMD.GetCommand(args, "remove"));
            // A bare "command" without = names no command.
            Assert.False(FLibCMD.GetCommand(new[] { "command" }, "install"));
        }
    }
}
