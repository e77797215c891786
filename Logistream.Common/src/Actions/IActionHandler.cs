/*
 * Contract for a consumer that is given actions through one method.
 */
namespace Logistream.Common.Actions
{
    public interface IActionHandler
    {
        void HandleAction(IAction action);
    }
}
