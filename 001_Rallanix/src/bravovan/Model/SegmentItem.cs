/*
 * Data holder pairing an integer Idsegmento with a text Segmento.
 */
namespace bravovan.Model
{
    public class SegmentItem
    {
        public int Idsegmento { get; set; }
        public string Segmento { get; set; }
    }
}
