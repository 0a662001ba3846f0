/*
 * A BaseEntry subtype with no members of its own, so it uses the inherited Validate.
 */
namespace Rallanix.Model.Entry
{
    public class HourEntry : BaseEntry
    {
        public HourEntry()
        {

        }
    }
}
