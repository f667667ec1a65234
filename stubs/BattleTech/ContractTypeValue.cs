// Stand-in for a kind of contract.
namespace BattleTech
{
    public class ContractTypeValue
    {
        public string FriendlyName;
    }
}
