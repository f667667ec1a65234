using System.Collections.Generic;

namespace Extended_CE
{
    /// <summary>
    /// MechSettings.json in the part's folder: the MechDef ids of mechs built without a lower arm
    /// or a hand on each side.
    /// </summary>
    public class ActuatorInfo
    {
        public List<string> MechsWithoutLeftArmLower;
        public List<string> MechsWithoutLeftHand;
        public List<string> MechsWithoutRightArmLower;
        public List<string> MechsWithoutRightHand;
    }
}
