using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
#pragma warning disable CS0108

namespace FuncLib {
  using System.Runtime.Serialization;

  /// <summary>The object copier.</summary>
  public static class ObjectCopier {
    /// <summary>The clone.</summary>
    /// <param name="source">The source.</param>
    /// <typeparam name="T">The type</typeparam>
    /// <returns>The <see cref="T"/>.</returns>
    /// <exception cref="ArgumentException">if source is not serializable</exception>
    public static T Clone<T>(T source) {
      // The check is on the static type T, not the runtime type of source, so a serializable base
      // with a non-serializable subclass passes here and fails later in Serialize.
      if (!typeof(T).IsSerializable) {
        throw new ArgumentException("The type must be serializable.", "source");
      }

      if (ReferenceEquals(source, null)) {
        return default(T);
      }

      // The copy is a full serialize/deserialize round trip, so every object reachable from source
      // must also be serializable.
      IFormatter formatter = new BinaryFormatter();
      Stream stream = new MemoryStream();
      using (stream) {
        formatter.Serialize(stream, source);
        // The stream must be rewound to the start before Deserialize, or it would read from the
        // end and find nothing.
        stream.Seek(0, SeekOrigin.Begin);
        return (T)formatter.Deserialize(stream);
      }
    }
  }
}
