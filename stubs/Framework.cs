// Stand-in for the maker's framework, which no registry serves: the two marker interfaces that
// the entities implement. Nothing calls a member through either, so they declare none.
namespace GALREVAN.Framework.Common
{
    public interface IMetadataObject
    {
    }
}

namespace GALREVAN.Framework.Entities.Metadata
{
    public interface IMetadataContent
    {
    }
}
