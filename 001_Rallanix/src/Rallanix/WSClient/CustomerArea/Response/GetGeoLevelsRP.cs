/*
 * Response object that holds geo levels and pagination.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetGeoLevelsRP : bravovan.Response
    {
        /// <summary>
        /// These are public fields rather than properties, and both start null.
        /// </summary>
        public List<GeoLevel> GeoLevelList;
        public bravovan.Model.Pagination Pagination;

        public GetGeoLevelsRP() : base(true)
        {
        }
    }
}
