/*
 * String constants grouped under a messaging name, one per kind of event in the app.
 */
namespace GarleRex.Constants
{
    public static class MessagingConstants
    {
        /// <summary>
        /// Each value is the exact text matched wherever the constant is used, so code that uses
        /// these names stays in step, while a hand-typed literal must repeat the value exactly,
        /// even where its spelling differs from the field name.
        /// </summary>
        public const string UserDto = "UserDto";
        public const string UserDetailsDto = "UserDetailsDto";
        public const string CircleItemDtos = "CircleItemDtos";
        public const string UserLogout = "UserLogout";
        public const string ActivityTimer = "ActvityTimer";
        public const string ActivityDeleted = "ActivityDeleted";
        public const string ActivityEnded = "ActvityEnded";
        public const string NotificationReceived = "NotificationReceived";
        public const string BluetoothClick = "BluetoothClick";
        public const string BluetoothFallDetected = "BluetoothFallDetected";
        public const string BluetoothLongPressed = "BluetoothLongPressed";
        public const string BluetoothInformationChanged = "BluetoothInformationChanged";
        public const string HelpRequestEnded = "HelpRequestEnded";
        public const string ViewCircleItem = "ViewCircleItem";
        public const string ContactSelected = "ContactSelected";
        public const string ReciprocalInvite = "ReciprocalInvite";
        public const string SelectMediaSource = "SelectMediaSource";
    }
}
