using System;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    /// <summary>
    /// One reference of a linear motion system, as read from the LinearMotionSystem
    /// configurations and sent to the gear belt linear axis panel.
    /// </summary>
    [Serializable]
    public class LinearMotionReference
    {
        public string LinearMotionSystemName { get; set; }

        public string LinearMotionSystemId { get; set; }

        public string ReferenceName { get; set; }

        public string ReferenceId { get; set; }

        public string ReferenceValue { get; set; }

        public string ImageName { get; set; }

        public string AppDataLabel { get; set; }
    }
}
