// Stand-in for the maker's base library Flekosoft.Common (not available from any registry),
// written from its callers in this repository.
namespace Flekosoft.Common.Serialization
{
    /// <summary>An object whose state is saved and loaded by the serializers in its Serializers list.</summary>
    public interface ISerializable
    {
    }

    /// <summary>Saves (Serialize) and loads (Deserialize) the state of one object.</summary>
    public interface ISerializer
    {
        void Serialize();
        void Deserialize();
    }
}
