/*
 * Response object that holds voucher lists, each with its own prize catalog.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetVoucherCatalogListRP : bravovan.Response
    {
        public List<VoucherList> VoucherLists { get; set; }

        public GetVoucherCatalogListRP() : base(true)
        {
        }
    }
}
