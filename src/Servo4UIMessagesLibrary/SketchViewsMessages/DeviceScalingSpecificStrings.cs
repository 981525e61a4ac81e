namespace Servo4UIMessagesLibrary.SketchViewsMessages
{
    /// <summary>
    /// Keys of the scalingFractions and scalingFactors maps of an ApplyScalingRequest: the
    /// parameter names that the scaling business presenters read.
    /// </summary>
    public static class DeviceScalingSpecificStrings
    {
        public const string PositionMF = "MOTION_USRPMF";
        public const string PositionUnit = "MOTION_USRPPU";
        public const string VelocityMF = "MOTION_USRVMF";
        public const string VelocityUnit = "MOTION_USRVPU";
        public const string AccelerationMF = "MOTION_USRAMF";
        public const string AccelerationUnit = "MOTION_USRAPU";

        public const string PositionNum = "MOTION_NORMPOSNUM";
        public const string PositionDenom = "MOTION_NORMPOSDENOM";
        public const string VelocityNum = "MOTION_SCALSPEEDNUM";
        public const string VelocityDenom = "MOTION_SCALSPEEDDENOM";
        public const string AccelerationNum = "MOTION_SCALRAMPNUM";
        public const string AccelerationDenom = "MOTION_SCALRAMPDENOM";
    }
}
