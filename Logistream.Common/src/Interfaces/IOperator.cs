/*
 * Operator entity with registration and unregistration strings and a test method for each. It also
 * has a dynamic camera reference, and an event reports when that reference is reset to default.
 */
using System;

namespace Logistream.Common.Interfaces
{
    public interface IOperator : IEntity
    {
        EntityCollection<IOperator> ParentCollection { get; }
        IDynamicEntityReference Camera { get; }
        string RegistrationString { get; set; }
        string UnRegistrationString { get; set; }
        bool CheckRegistrationString(string value);
        bool CheckUnRegistrationString(string value);
        event EventHandler CameraWasResetToDefaultEvent;
    }
}
