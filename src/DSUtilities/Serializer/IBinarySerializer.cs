using System.Runtime.Serialization;

namespace DSUtilities.Serializer
{
    /// <summary>
    /// Serializes objects to bytes and back.
    /// </summary>
    /// <typeparam name="T">The type of the serialized objects.</typeparam>
    public interface IBinarySerializer<T>
    {
        byte[] Serialize(T value);

        T Deserialize(byte[] data, SerializationBinder binder);
    }
}
