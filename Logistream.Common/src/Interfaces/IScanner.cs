/*
 * Scanner entity that accepts scanned data and has dynamic area and operator references, each with
 * an event for reset to default.
 */
using System;

namespace Logistream.Common.Interfaces
{
    public interface IScanner : IEntity, IScannedDataProvider
    {
        EntityCollection<IScanner> ParentCollection { get; }
        IDynamicEntityReference Area { get; }
        IDynamicEntityReference Operator { get; }
        event EventHandler AreaWasResetToDefaultEvent;
        event EventHandler OperatorWasResetToDefaultEvent;
    }
}
