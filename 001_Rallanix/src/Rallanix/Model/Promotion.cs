/*
 * Holds one URL string for a promotion, with no other behavior.
 */
namespace Rallanix.Model
{
    public class Promotion
    {
        public Promotion()
        {
        }

        public string URL { get; set; }
    }
}
