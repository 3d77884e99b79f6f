using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace DSUtilities.Serializer
{
    /// <summary>
    /// Creates the serializers of a type.
    /// </summary>
    /// <typeparam name="T">The type of the serialized objects.</typeparam>
    public sealed class SerializerFactory<T>
    {
        private static readonly Lazy<SerializerFactory<T>> LazyObj = new Lazy<SerializerFactory<T>>(() => new SerializerFactory<T>());

        private SerializerFactory()
        {
        }

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static SerializerFactory<T> Instance
        {
            get { return LazyObj.Value; }
        }

        /// <summary>
        /// Creates a serializer that writes the binary format of the BinaryFormatter.
        /// </summary>
        public IBinarySerializer<T> CreateBinarySerializer()
        {
            return new BinarySerializer();
        }

        private sealed class BinarySerializer : IBinarySerializer<T>
        {
            public byte[] Serialize(T value)
            {
                using (var stream = new MemoryStream())
                {
                    new BinaryFormatter().Serialize(stream, value);
                    return stream.ToArray();
                }
            }

            public T Deserialize(byte[] data, SerializationBinder binder)
            {
                using (var stream = new MemoryStream(data))
                {
                    return (T)new BinaryFormatter { Binder = binder }.Deserialize(stream);
                }
            }
        }
    }
}
