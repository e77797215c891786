/*
 * Bundles the scanner, area, camera and operator collections in one object, so they can be handed
 * around together, as ExternalSystemIntegration.SetCollections does. The references are fixed at
 * construction, while the collections themselves remain mutable.
 */
using Logistream.Common.Interfaces;

namespace Logistream.Common
{
    public class CollectionsHolder
    {
        public CollectionsHolder(
            EntityCollection<IScanner> scannerCollection, 
            EntityCollection<IArea> areaCollection,
            EntityCollection<ICamera> cameraCollection,
            EntityCollection<IOperator> operatorCollection
            )
        {
            ScannerCollection = scannerCollection;
            AreaCollection = areaCollection;
            CameraCollection = cameraCollection;
            OperatorCollection = operatorCollection;
        }

        public EntityCollection<IScanner> ScannerCollection { get; }

        public EntityCollection<IArea> AreaCollection { get; }

        public EntityCollection<ICamera> CameraCollection { get; }

        public EntityCollection<IOperator> OperatorCollection { get; }

    }
}
