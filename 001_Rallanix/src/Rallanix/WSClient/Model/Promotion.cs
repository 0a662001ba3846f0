/*
 * Promotion with texts and an image whose setter never stores null.
 */
namespace Rallanix.WSClient.Model
{
    public class Promotion
    {
        private string _urlImage;

        public long Id { get; set; }
        public string Description { get; set; }
        public string SummaryText { get; set; }
        public string FullText { get; set; }
        public string UrlImage
        {
            get => _urlImage;
            // Assigning null stores "img_demo_promocion.png" instead. The getter still returns
            // null if the property was never assigned, because the backing field starts null.
            set => _urlImage = value ?? "img_demo_promocion.png";
        }
    }
}
