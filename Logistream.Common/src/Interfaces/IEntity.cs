/*
 * Named entity extended with an editable comment and an enabled flag.
 */
namespace Logistream.Common.Interfaces
{
    public interface IEntity : INamedEntity
    {
        string Comment { get; set; }
        bool IsEnabled { get; set; }
    }
}
