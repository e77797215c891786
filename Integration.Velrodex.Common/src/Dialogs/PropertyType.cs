/*
 * Tags which dialog field a property-changed event refers to.
 */
namespace Integration.Velrodex.Common.Dialogs
{
    public enum PropertyType
    {
        Server,
        Username,
        Password,
        Type
    }
}
