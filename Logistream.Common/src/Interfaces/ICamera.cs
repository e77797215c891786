/*
 * Camera entity in an entity collection, with one registration string, one unregistration string
 * and a test method for each.
 */
namespace Logistream.Common.Interfaces
{
    public interface ICamera : IEntity
    {
        EntityCollection<ICamera> ParentCollection { get; }
        string RegistrationString { get; set; }
        string UnRegistrationString { get; set; }
        bool CheckRegistrationString(string value);
        bool CheckUnRegistrationString(string value);
    }
}
