/*
 * Area entity held in an entity collection. It has lists of registration and unregistration
 * strings, linked camera Guids, and methods that test a value against each string list.
 */
using System;
using Flekosoft.Common.Collection;

namespace Logistream.Common.Interfaces
{
    public interface IArea : IEntity
    {
        EntityCollection<IArea> ParentCollection { get; }
        ListCollection<string> RegistrationStrings { get; }
        ListCollection<string> UnRegistrationStrings { get; }
        ListCollection<Guid> CameraList { get; }
        bool CheckRegistrationStrings(string value);
        bool CheckUnRegistrationStrings(string value);
    }
}
