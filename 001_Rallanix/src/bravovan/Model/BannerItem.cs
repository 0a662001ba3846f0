/*
 * Data holder for one banner entry, with a long id, text fields, a FechaInicio/FechaFin DateTime
 * pair and an integer Orden. Unset dates read as DateTime.MinValue.
 */
using System;

namespace bravovan.Model
{
    public class BannerItem
    {
        public long IdBanner { get; set; }
        public string NombreBanner { get; set; }
        public string Archivo { get; set; }
        public DateTime FechaInicio { get; set; }
        public DateTime FechaFin { get; set; }
        public string Descripcion { get; set; }
        public string Vinculo { get; set; }
        public string TipoVinculo { get; set; }
        public int Orden { get; set; }
    }
}
