/*
 * Response object that holds movement containers with pagination. Both properties are null until
 * populated.
 */
using System.Collections.Generic;
using Rallanix.WSClient.Model;

namespace Rallanix.WSClient.CustomerArea.Response
{
    public class GetMovementsRP : bravovan.Response
    {
        public List<MovementContainer> Movements { get; set; }
        public bravovan.Model.Pagination Pagination { get; set; }

        public GetMovementsRP() : base(true)
        {
        }
    }
}
