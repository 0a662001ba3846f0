/*
 * Maps numeric movement type codes to Spanish display labels through one static dictionary, Map,
 * which is filled once when the class is first used and then read by key. The codes are not
 * contiguous: 32, 33, 38 to 40, 42 to 46 and 50 have no entry, and nothing above 74 exists. For
 * those codes a lookup with the indexer throws KeyNotFoundException, while TryGetValue returns
 * false.
 */
using System.Collections.Generic;

namespace Rallanix.WSClient
{
    public class MovementDictionary
    {
        /// <summary>
        /// Has no work to do, because Map is static and needs no instance to be read.
        /// </summary>
        public MovementDictionary()
        {
        }

        /// <summary>
        /// Public, static and writable, so any code in the process can read it without an instance,
        /// and any entry added or replaced is seen by every other reader. Keys are the integer
        /// codes and values are the labels returned exactly as written; for example, 7 gives
        /// "Redención de premio".
        /// </summary>
        public static Dictionary<int, string> Map = new Dictionary<int, string>()
        {
            {1, "Registro" },
            {2, "Venta" },
            {3, "Puntos Acumulados" },
            {4, "Carga de créditos" },
            {5, "Beneficio directo" },
            {6, "Extensión de fecha de expiración" },
            {7, "Redención de premio" },
            {8, "Entrega de premio" },
            {9, "Comisión de extensión" },
            {10, "Depreciación de puntos" },
            {11, "Comisión de MLM" },
            {12, "Transferencia de puntos" },
            {13, "Cancelación de movimiento" },
            {14, "Nueva tarjeta GIFT" },
            {15, "Descarga de puntos" },
            {16, "Entrega de premios" },
            {17, "Créditos de descarga" },
            {18, "Créditos de descarga GIFT" },
            {19, "Bloqueo de usuario" },
            {20, "Tarjeta de desbloqueo" },
            {21, "Sustitución de tarjeta" },
            {22, "Asignación de tarjeta" },
            {23, "Activación de tarjeta" },
            {24, "Carga de puntos por completar datos" },
            {25, "Cambio de contraseña" },
            {26, "Cambio de categoría" },
            {27, "Devolución de venta" },
            {28, "Comision MLM Carga" },
            {29, "Comision MLM Descarga" },
            {30, "Bloqueo de cliente a customer area" },
            {31, "Desbloqueo de cliente a customer area" },
            {34, "Importación de Cliente" },
            {35, "Registración de Intención" },
            {36, "Encuesta completada" },
            {37, "Suscripción de notificaciones push" },
            {41, "Compra de Mercancia" },
            {47, "Bloquero de area cliente" },
            {48, "Desbloquero de area cliente" },
            {49, "Cambio categoria" },
            {51, "Facebook: Me gusta" },
            {52, "Facebook: Me encanta" },
            {53, "Facebook: Me divierte" },
            {54, "Facebook: Me asombra" },
            {55, "Facebook: Me entristece" },
            {56, "Facebook: Me enoja" },
            {57, "Facebook: Repost" },
            {58, "Facebook: Comentar" },
            {59, "Facebook: Me gusta en la fan page" },
            {60, "Facebook: Participó en un concurso" },
            {61, "Facebook: Posteo en la fan page" },
            {62, "Facebook: Uso del hashtag" },
            {63, "Twitter: Seguir" },
            {64, "Twitter: Responder" },
            {65, "Twitter: Retweet" },
            {66, "Twitter: Fav" },
            {67, "Twitter: Uso del hashtag" },
            {68, "Instagram: Seguir" },
            {69, "Instagram: Me gusta" },
            {70, "Instagram: Comentar" },
            {71, "Instagram: Uso del hashtag" },
            {72, "Youtube: Suscribirse" },
            {73, "Youtube: Me gusta" },
            {74, "Youtube: No me gusta" },

        };
    }
}
