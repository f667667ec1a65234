// Stand-in for the system panel's active faction widget: it keeps the factions and owner it shows.
using System.Collections.Generic;

namespace BattleTech.UI
{
    public class SGNavigationActiveFactionWidget
    {
        public List<string> ActiveFactions;
        public string OwnerFaction;

        public void ActivateFactions(List<string> activeFactions, string ownerFaction)
        {
            ActiveFactions = activeFactions;
            OwnerFaction = ownerFaction;
        }
    }
}
