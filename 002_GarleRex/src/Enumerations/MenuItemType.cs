/*
 * Lists the menu entries; no values are assigned, so each takes its position, with Status as zero.
 */
namespace GarleRex.Enumerations
{
    public enum MenuItemType
    {
        Status,
        About,
        Profile,
        Settings,
        SettingsActivity,
        SettingsGeneral,
        SettingsWellnessCheck,
        SettingsWellnessCheckPause,
        SettingsIvrSettings,
        Contact,
        Logout,
        History,
        Help,
        Bluetooth,
        Upgrade
    }
}
