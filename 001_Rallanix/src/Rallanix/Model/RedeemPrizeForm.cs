/*
 * Plain data holder of strings for a prize delivery request: contact email, address parts,
 * receiving person and reference, with no validation or logic.
 */
namespace Rallanix.Model
{
    public class RedeemPrizeForm
    {
        public string Email { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string TownHall { get; set; }
        public string Suburb { get; set; }
        public string Street { get; set; }
        public string InteriorNumber { get; set; }
        public string ReceivingPerson { get; set; }
        public string Reference { get; set; }
        


        public RedeemPrizeForm()
        {
        }
    }

}
