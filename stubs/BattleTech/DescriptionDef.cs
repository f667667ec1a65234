// Stand-in for the game's description of a def: the base description plus cost, rarity and shop names.
namespace BattleTech
{
    public class DescriptionDef : BaseDescriptionDef
    {
        public int Cost { get; set; }
        public float Rarity { get; set; }
        public bool Purchasable { get; set; }
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string UIName { get; set; }

        public DescriptionDef() { }

        public DescriptionDef(string id, string name, string details, string icon)
            : base(id, name, details, icon) { }

        public DescriptionDef(string id, string name, string details, string icon, int cost, float rarity, bool purchasable, string manufacturer, string model, string uiName)
            : base(id, name, details, icon)
        {
            Cost = cost;
            Rarity = rarity;
            Purchasable = purchasable;
            Manufacturer = manufacturer;
            Model = model;
            UIName = uiName;
        }
    }
}
