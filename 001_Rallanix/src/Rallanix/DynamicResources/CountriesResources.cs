/*
 * Loads the full country list into one shared observable collection by requesting pages of 100
 * from the customer area service until the reported total is reached.
 */
using Rallanix.Extensions;
using System.Threading.Tasks;
using Rallanix.WSClient.Model;

namespace Rallanix.DynamicResources
{
    public class CountriesResources
    {
        public RangeObservableCollection<Country> Countries { get; set; } = new RangeObservableCollection<Country>();

        public static CountriesResources Instance { get; } = new CountriesResources();

        private static int SHIFT { get; } = 100;

        private CountriesResources()
        {
        }

        /// <summary>
        /// Pages through countries from offset 0 and adds each page to Countries, on top of
        /// whatever it already holds. With a total of 250 it requests offsets 0, 100 and 200, then
        /// stops once the offset reaches 300. With a total of 0, one request still goes out because
        /// the loop checks only after the first page.
        /// </summary>
        public async Task SearchCountries()
        {
            int initLimit = 0;
            int recordsTotal = 0;

            do
            {
                bravovan.Model.Pagination pagination = new bravovan.Model.Pagination()
                {
                    InitLimit = initLimit,
                    RowCount = SHIFT
                };

                WSClient.CustomerArea.Request.GetCountryRQ request = new WSClient.CustomerArea.Request.GetCountryRQ
                {
                    Session = await TokenResource.Instance.CustomerArea(),
                    Pagination = pagination
                };

                WSClient.CustomerArea.Response.GetCountryRP response = await request.Send();

                recordsTotal = response.Pagination.RecordsTotal.Value;
                initLimit += SHIFT;
                Countries.AddRange(response.Countries);
            } while (initLimit < recordsTotal);
        }
    }
}
