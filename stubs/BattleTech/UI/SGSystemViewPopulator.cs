// Stand-in for the star system panel: its description fields and active faction widgets.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using BattleTech.UI.TMProWrapper;

namespace BattleTech.UI
{
    public class SGSystemViewPopulator
    {
        public StarSystem starSystem;
        public List<SGNavigationActiveFactionWidget> SystemActiveFactionWidget = new List<SGNavigationActiveFactionWidget>();
        public List<LocalizableText> SystemDescriptionFields = new List<LocalizableText>();

        /// <summary>
        /// Does nothing in this stub; the game fills the panel's description fields and faction
        /// widgets for the system.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateRoutedSystem()
        {
        }

        public void SetField(List<LocalizableText> fields, string text)
        {
            foreach (LocalizableText field in fields) field.SetText(text);
        }
    }
}
