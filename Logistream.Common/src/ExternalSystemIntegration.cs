/*
 * Base for entities linking the system to an outside system. It keeps its owning plugin, lets
 * subclasses raise Connected and Disconnected events, and receives the shared entity collections
 * through SetCollections. The instance name also becomes the initial Name, and subclasses
 * implement SendState.
 */
using System;
using Logistream.Common.Interfaces;
using Logistream.Common.Plugins;

namespace Logistream.Common
{
    public abstract class ExternalSystemIntegration : Entity, IExternalSystemIntegration
    {
        protected ExternalSystemIntegration(Guid guid, bool isClientSide, string instanceName, IPlugin parentPlugin) : base(guid, isClientSide, instanceName)
        {
            ParentPlugin = parentPlugin;
            Name = instanceName;
        }

        /// <summary>
        /// Null until SetCollections is called.
        /// </summary>
        public CollectionsHolder CollectionsHolder { get; private set; }

        public event EventHandler DisconnectedEvent;

        protected void OnDisconnectedEvent()
        {
            DisconnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ConnectedEvent;

        protected void OnConnectedEvent()
        {
            ConnectedEvent?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Subscribers are dropped on dispose, so this entity no longer references its
                // listeners.
                ConnectedEvent = null;
                DisconnectedEvent = null;
            }
            base.Dispose(disposing);
        }

        public abstract void SendState();

        /// <inheritdoc />
        public virtual void SetCollections(CollectionsHolder collectionsHolder)
        {
            CollectionsHolder = collectionsHolder;
        }

        /// <inheritdoc />
        public IPlugin ParentPlugin { get; }
    }
}
