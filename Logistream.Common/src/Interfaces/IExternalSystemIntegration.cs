/*
 * Plugin-provided entity that is handed the shared collections holder.
 */
namespace Logistream.Common.Interfaces
{
    public interface IExternalSystemIntegration : IEntityFromPlugin
    {
        void SetCollections(CollectionsHolder collectionsHolder);
    }
}
