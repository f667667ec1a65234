// Stand-in for the game's description of a def: the base description plus rarity, model and name shown.
namespace BattleTech
{
    public class DescriptionDef : BaseDescriptionDef
    {
        public float Rarity { get; set; }
        public string Model { get; set; }
        public string UIName { get; set; }

        public DescriptionDef() { }

        public DescriptionDef(string id, string name, string details, string icon)
            : base(id, name, details, icon) { }

        public DescriptionDef(string id, string name, string details, string icon, int cost, float rarity, bool purchasable, string manufacturer, string model, string uiName)
            : base(id, name, details, icon)
        {
            Rarity = rarity;
            Model = model;
            UIName = uiName;
        }
    }
}
