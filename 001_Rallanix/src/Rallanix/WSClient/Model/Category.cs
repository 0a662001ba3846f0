/*
 * Data holders for a customer category and its flags: a raw flag value next to separate seller and
 * dealer booleans.
 */
using System;

namespace Rallanix.WSClient.Model
{
	public class Category
	{
        public Int32 Id { get; set; }
		public string Name { get; set; }
        public CategoryFlags Flags { get; set; }
    }
    public class CategoryFlags
    {
        public Int64 Flags { get; set; }
        public Boolean SellerCategory { get; set; }
        public Boolean DealerCategory { get; set; }
    }
}
