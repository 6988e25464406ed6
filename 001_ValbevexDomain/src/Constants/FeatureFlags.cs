/*
 * Holds one global switch, off by default, for Bluetooth features.
 */
namespace Valbevex.Domain.Constants
{
    public static class FeatureFlags
    {
        public static bool BluetoothFeatures = false;
    }
}
