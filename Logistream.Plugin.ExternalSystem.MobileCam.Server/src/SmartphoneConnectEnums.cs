/*
 * Declares ButtonState, where ScreenAndMenu (3) equals Screen (1) combined bitwise with Menu (2),
 * and EventType.
 */
namespace Logistream.Plugin.ExternalSystem.MobileCam.Server
{
    public enum ButtonState
    {
        /// <summary>Nothing was pressed </summary>
        None = 0,
        Screen = 1,
        Menu = 2,
        ScreenAndMenu = 3
    }

    public enum EventType
    {
        None = 0,
        Simple = 1,
        Choice = 2,
        Comment = 3
    }
}
