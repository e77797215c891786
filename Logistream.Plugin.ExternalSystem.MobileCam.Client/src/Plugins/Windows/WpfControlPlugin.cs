/*
 * Client-side plug-in whose entities come with a WPF control that shows and edits them.
 * The host asks GetControl for the instance that GetInstance returned.
 */
using System;
using System.Windows.Controls;

namespace Logistream.Common.Plugins.Windows
{
    public abstract class WpfControlPlugin : Plugin
    {
        protected WpfControlPlugin(Guid pluginGuid, Type entityType, string name, string description, bool isClientSide, Version version)
            : base(pluginGuid, entityType, name, description, isClientSide, version)
        {
        }

        /// <summary>Returns the control that shows and edits the given instance of this plug-in.</summary>
        public ContentControl GetControl(object instance)
        {
            return InternalGetControl(instance);
        }

        protected abstract ContentControl InternalGetControl(object instance);
    }
}
