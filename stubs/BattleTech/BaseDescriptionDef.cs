// Stand-in for the game's base description: an id, a name and details.
namespace BattleTech
{
    public class BaseDescriptionDef
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Details { get; set; }

        public BaseDescriptionDef() { }

        public BaseDescriptionDef(string id, string name, string details, string icon)
        {
            Id = id;
            Name = name;
            Details = details;
        }
    }
}
