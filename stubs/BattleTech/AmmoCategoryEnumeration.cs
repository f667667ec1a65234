// Stand-in for the game's table of ammunition categories: the categories the parts name, with the ids their own
// comparisons imply (autocannons 1-4, LB-X 11-14, and the autocannons' tracer, precision and AP rounds at id+35, +39, +43).
using System.Collections.Generic;
using System.Linq;

namespace BattleTech
{
    public static class AmmoCategoryEnumeration
    {
        private static readonly List<AmmoCategoryValue> categories = new List<AmmoCategoryValue>
        {
            new AmmoCategoryValue(0, "NotSet"),
            new AmmoCategoryValue(1, "AC2"),
            new AmmoCategoryValue(2, "AC5"),
            new AmmoCategoryValue(3, "AC10"),
            new AmmoCategoryValue(4, "AC20"),
            new AmmoCategoryValue(11, "LB2X"),
            new AmmoCategoryValue(12, "LB5X"),
            new AmmoCategoryValue(13, "LB10X"),
            new AmmoCategoryValue(14, "LB20X"),
            new AmmoCategoryValue(36, "AC2Tracer"),
            new AmmoCategoryValue(37, "AC5Tracer"),
            new AmmoCategoryValue(38, "AC10Tracer"),
            new AmmoCategoryValue(39, "AC20Tracer"),
            new AmmoCategoryValue(40, "AC2Precision"),
            new AmmoCategoryValue(41, "AC5Precision"),
            new AmmoCategoryValue(42, "AC10Precision"),
            new AmmoCategoryValue(43, "AC20Precision"),
            new AmmoCategoryValue(44, "AC2AP"),
            new AmmoCategoryValue(45, "AC5AP"),
            new AmmoCategoryValue(46, "AC10AP"),
            new AmmoCategoryValue(47, "AC20AP"),
            new AmmoCategoryValue(48, "ATM"),
            new AmmoCategoryValue(49, "ATM_ER"),
            new AmmoCategoryValue(50, "ATM_HE"),
            new AmmoCategoryValue(51, "SRMInferno")
        };

        public static AmmoCategoryValue GetAmmoCategoryByName(string name)
        {
            return categories.FirstOrDefault(c => c.Name == name);
        }

        public static AmmoCategoryValue GetAmmoCategoryByID(int id)
        {
            return categories.FirstOrDefault(c => c.AmmoCategoryID == id);
        }
    }
}
