/*
 * Data holder for a gallery, with a long id, a name, double width and height, and a Banners list
 * that starts as null.
 */
using System.Collections.Generic;

namespace bravovan.Model
{
    public class Galeria
    {
        public long IdGaleria { get; set; }
        public string NombreGaleria { get; set; }
        public double Ancho { get; set; }
        public double Alto { get; set; }
        public List<BannerItem> Banners { get; set; }
    }
}
