/*
 * Registration picker that also carries a numeric Id and CampaignId; its three flags pass
 * unchanged to the PickerEntry constructor.
 */
using Rallanix.Model.UserRegistration;

namespace Rallanix.Model.UserRegistration
{
    public class DynamicEntry : PickerEntry
    {

        public long Id { get; set; }
        public long CampaignId { get; set; }

        public DynamicEntry(bool show, bool isReadOnly, bool isMandatory) : base(show, isReadOnly,isMandatory)
        {
        }
    }
}
