// Stand-in for a star system's definition.
using System.Collections.Generic;
using UnityEngine;

namespace BattleTech
{
    public class StarSystemDef
    {
        public DescriptionDef Description = new DescriptionDef();
        public List<string> ContractEmployerIDList = new List<string>();
        public FactionValue OwnerValue;
        public Vector3 Position;
    }
}
