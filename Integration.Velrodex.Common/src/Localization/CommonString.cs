/*
 * The user-interface strings of the Velrodex library (the strongly typed string resource the
 * dialogs and controls read), in English.
 */
namespace Integration.Velrodex.Localization.Strings
{
    public static class CommonString
    {
        public static string AllreadyExist => "Server {0} already exists.";
        public static string Connected => "Connected";
        public static string DialogNameAddGeViScope => "Add server";
        public static string Disable => "Disable";
        public static string Disabled => "Disabled";
        public static string Disconnected => "Disconnected";
        public static string Enable => "Enable";
        public static string Error => "Error";
        public static string NeedToRestartDialogCaption => "Restart required";
        public static string NeedToRestartDialogText => "The changes take effect after the program is restarted.";
        public static string Reconnecting => "Reconnecting";
        public static string Remove => "Remove";
        public static string RemoveGeViScope => "Remove server {0}?";
    }
}
