/*
 * Entity that exposes its parent plugin and a method to send its state.
 */
using Logistream.Common.Plugins;

namespace Logistream.Common.Interfaces
{
    public interface IEntityFromPlugin : IEntity
    {
        IPlugin ParentPlugin { get; }
        void SendState();
    }
}
