/*
 * Holds paging and ordering parameters that requests embed in SOAP bodies as a pagination XML
 * fragment. Both methods write the optional counters only when they have a value. They write one
 * orders element per Order, in list order, between rowCount and recordsTotal. The two methods
 * differ in the prefix used for the child elements.
 */
using System.Collections.Generic;
using Rallanix.Extensions;

namespace bravovan.Model
{
    public class Pagination
    {
        public int? InitLimit { get; set; }
        public int? RowCount { get; set; }
        public int? RecordsTotal { get; set; }
        public int? ActualPage { get; set; }
        public int? TotalPages { get; set; }
        public List<Order> Orders { get; set; } = new List<Order>();


        public Pagination()
        {
        }

        public string toXMLString()
        {
            // Zero still counts as a value. With InitLimit = 0, RowCount = 20, nothing else set
            // and no orders, the output has only the InitLimit 0 and rowCount 20 children. The
            // fragment declares no namespaces, so the enclosing envelope must bind fid, or LoadXml
            // in Request.Send throws.
            string xml = $@"<fid:pagination>
                                {(this.InitLimit.HasValue ? $"<fid:InitLimit>{this.InitLimit}</fid:InitLimit>" : "")}
                                {(this.RowCount.HasValue ? $"<fid:rowCount>{this.RowCount}</fid:rowCount>" : "")}";

            // Orders defaults to an empty list, which adds no elements; if Orders is set to null,
            // this loop throws NullReferenceException.
            foreach (Order o in Orders)
            {
                xml += $@"<fid:orders>
                                    <fid:columnName>{o.ColumnName}</fid:columnName>
                                    <fid:criterial>{o.Criterial.ToLowerString()}</fid:criterial>
                                </fid:orders>";

            }

            xml += $@"{(this.RecordsTotal.HasValue ? $"<fid:recordsTotal>{this.RecordsTotal}</fid:recordsTotal>" : "")}
                                {(this.ActualPage.HasValue ? $"<fid:actualPage>{this.ActualPage}</fid:actualPage>" : "")}
                                {(this.TotalPages.HasValue ? $"<fid:totalPages>{this.TotalPages}</fid:totalPages>" : "")}
                            </fid:pagination>";

            return xml;
        }

        // Para tener un toString con el namespace fid1 en los elementos internos
        public string toXMLString2()
        {
            // Because the outer element stays fid while the children use fid1, the envelope must
            // declare both prefixes for LoadXml to accept it.
            string xml = $@"<fid:pagination>
                                {(this.InitLimit.HasValue ? $"<fid1:initLimit>{this.InitLimit}</fid1:initLimit>" : "")}
                                {(this.RowCount.HasValue ? $"<fid1:rowCount>{this.RowCount}</fid1:rowCount>" : "")}";

            foreach (Order o in Orders)
            {
                xml += $@"<fid1:orders>
                                    <fid1:columnName>{o.ColumnName}</fid1:columnName>
                                    <fid1:criterial>{o.Criterial.ToLowerString()}</fid1:criterial>
                                </fid1:orders>";

            }

            xml += $@"{(this.RecordsTotal.HasValue ? $"<fid1:recordsTotal>{this.RecordsTotal}</fid1:recordsTotal>" : "")}
                                {(this.ActualPage.HasValue ? $"<fid1:actualPage>{this.ActualPage}</fid1:actualPage>" : "")}
                                {(this.TotalPages.HasValue ? $"<fid1:totalPages>{this.TotalPages}</fid1:totalPages>" : "")}
                            </fid:pagination>";

            return xml;
        }
    }
}
