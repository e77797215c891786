/*
 * Base for the core object that exposes the license manager, the plugin manager, the four entity
 * collections and a CollectionsHolder bundling them. Every property starts null and is set by
 * derived classes; nothing here keeps CollectionsHolder in step with the separate collection
 * properties.
 */
using Flekosoft.Common;
using Logistream.Common.Interfaces;

namespace Logistream.Common
{
    public abstract class LogistreamCoreBase : PropertyChangedErrorNotifyDisposableBase, ILogistreamCore
    {
        /// <inheritdoc />
        protected LogistreamCoreBase(string instanceName) : base(instanceName)
        {
        }

        /// <inheritdoc />
        public ILicenseManager LicenseManager { get; protected set; }
        /// <inheritdoc />
        public IPluginManager PluginManager { get; protected set; }
        /// <inheritdoc />
        public EntityCollection<IScanner> ScannerCollection { get; protected set; }
        /// <inheritdoc />
        public EntityCollection<IArea> AreaCollection { get; protected set; }
        /// <inheritdoc />
        public EntityCollection<ICamera> CameraCollection { get; protected set; }
        /// <inheritdoc />
        public EntityCollection<IOperator> OperatorCollection { get; protected set; }
        /// <inheritdoc />
        public CollectionsHolder CollectionsHolder { get; protected set; }
    }
}
