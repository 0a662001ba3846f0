/*
 * Response object that holds dynamic field definitions and their pagination. Neither is
 * initialised here, so both start null.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetDynamicFieldsRP : bravovan.Response
    {
        public List<DynamicField> DynamicFields { get; set; }
        public bravovan.Model.Pagination Pagination { get; set; }

        public GetDynamicFieldsRP() : base(true)
        {
        }
    }
}
