/*
 * Deserialized menu response made of a code, a message and a list of menu items. Each item
 * resolves its icon to a server-provided URL for the current platform. When no such URL is found,
 * it falls back to a bundled image file name that ImageIcon chooses from the item's app section.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.Model.Session
{
    public class MenuJSON
    {
        public string code { get; set; }
        public string message { get; set; }
        public List<MenuItem> response { get; set; }

        public MenuJSON()
        {
        }

        /// <summary>
        /// Maps app section keys to bundled image names; two pairs of keys share an image, and any
        /// other key, including null, falls to ico_home.png.
        /// </summary>
        private static string ImageIcon(string section)
        {
            switch (section)
            {
                case "MyAccountPage":
                case "my_account_seller":
                    return "mi_cuenta.png";
                case "catalog":
                    return "catalogo_premios.png";
                case "promotions":
                    return "promociones.png";
                case "customer_registration":
                    return "registro_cliente.png";
                case "sale_registration":
                    return "registro_venta.png";
                case "ticket_registration":
                case "ticket_registration_seller":
                    return "registro_ticket.png";
                case "notifications":
                    return "notifications.png";
                case "news":
                    return "noticias.png";
                case "contact":
                    return "contacto_aclaraciones.png";
                case "terms":
                    return "terminos_condiciones.png";
                case "privacy":
                    return "aviso_privacidad.png";
                default:
                    return "ico_home.png";
            }
        }


        public class MenuItem
        {
            public string MenuId { get; set; }
            public string MenuType { get; set; }

            public String MenuSection { get; set; }
            public String MenuSectionApp { get; set; }

            public MenuIcon MenuIcon { get; set; }

            /// <summary>
            /// Android takes the first icon of type xxhdpi, other platforms the first of type 3X. A
            /// null MenuIcon, list, match or url falls back to ImageIcon: for example, section news
            /// with no icons gives noticias.png.
            /// </summary>
            public string Image
            {
                get
                {
                    if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                    {
                        return this.MenuIcon?.android?.Find(it => it.type == "xxhdpi")?.url ?? ImageIcon(MenuSectionApp);
                    }
                    else
                    {
                        return this.MenuIcon?.ios?.Find(it => it.type == "3X")?.url ?? ImageIcon(MenuSectionApp);
                    }
                }
            }


        }

        /// <summary>
        /// Nested icon record: a density or scale label in type and the image address in url.
        /// </summary>
        public class Image
        {
            public string type { get; set; }
            public string url { get; set; }
        }

        public class MenuIcon
        {
            public List<Image> android { get; set; }
            public List<Image> ios { get; set; }
        }

    }
}
