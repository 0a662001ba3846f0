/*
 * Data holder for a segment, with a long id, a name and a Galeria list that starts as null.
 */
using System.Collections.Generic;

namespace bravovan.Model
{
    public class SegmentoGaleria
    {
        public long IdSegmento { get; set; }
        public string NombreSegmento { get; set; }
        public List<Galeria> Galerias { get; set; }
    }
}
