/*
 * Checks that FLibSerialization round-trips a [Serializable] object through XML, a single-line XML
 * string and binary form, and that ObjectCopier makes independent deep copies.
 */
using System;
using System.Collections.Generic;
using FuncLib;
using Xunit;

namespace FuncLib.Tests
{
    public class SerializationTests
    {
        /// <summary>
        /// The Serializable attribute is what lets the binary path and ObjectCopier accept this
        /// type; Unmarked lacks it for the failure case.
        /// </summary>
        [Serializable]
        public class Server
        {
            public string Name { get; set; }
            public List<string> Disks { get; set; } = new List<string>();
        }

        public class Unmarked
        {
            public string Name { get; set; }
        }

        [Fact]
        public void ObjectsRoundTripThroughXmlStringAndBinary()
        {
            var server = new Server { Name = "srv", Disks = { "C:", "D:" } };

            var fromXml = (Server)FLibSerialization.Deserialize(FLibSerialization.Serialize(server), typeof(Server));
            Assert.Equal(new[] { "C:", "D:" }, fromXml.Disks);

            string text = FLibSerialization.SerializeToString(server);
            Assert.DoesNotContain("\n", text);
            Assert.Equal("srv", ((Server)FLibSerialization.DeserializeFromString(text, typeof(Server))).Name);

            var fromBinary = (Server)FLibSerialization.DeserializeBinary(FLibSerialization.SerializeBinary(server));
            Assert.Equal("D:", fromBinary.Disks[1]);

            // XML whose root does not match the requested type gives null instead of an exception.
            Assert.Null(FLibSerialization.DeserializeFromString("<Other />", typeof(Server)));
        }

        [Fact]
        public void ObjectCopierClonesDeeply()
        {
            var server = new Server { Name = "srv", Disks = { "C:" } };
            var copy = ObjectCopier.Clone(server);
            // Adding to the copy's list leaves the original with one disk, so the list itself was
            // copied and not shared.
            copy.Disks.Add("D:");
            Assert.Single(server.Disks);
            Assert.Equal("srv", copy.Name);
            Assert.Null(ObjectCopier.Clone<Server>(null));
            // Clone rejects a type without [Serializable] with ArgumentException, while a null
            // input simply comes back as null.
            Assert.Throws<ArgumentException>(() => ObjectCopier.Clone(new Unmarked()));
        }
    }
}
