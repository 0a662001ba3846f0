using System.Collections.Generic;

namespace Rallanix.WSClient
{
    /// <summary>
    /// User messages for the answer codes of the services, looked up by code whenever a response's
    /// AnswerCode is set, so every code a client sets or a server answers needs an entry.
    /// </summary>
    public class MessageDictionary
    {
        public MessageDictionary()
        {
        }

        public static Dictionary<int, string> Map = new Dictionary<int, string>()
        {
            {0, "Operación realizada correctamente" },
            {1, "La contraseña es incorrecta" },
            {2, "Cliente no encontrado" },
            {3, "El código de verificación no es válido" },
            {4, "El cliente ya está registrado" },
            {5, "No tiene puntos suficientes" },
            {6, "El premio no tiene existencias suficientes" },
            {7, "Premio no encontrado" },
            {8, "La tarjeta o el cliente están bloqueados" },
            {9, "Faltan datos obligatorios o no son válidos" },
            {10, "Operación no disponible" },
            {11, "Encuesta no encontrada" },
            {12, "Terminal u operador incorrectos" },
            {13, "Usuario de back office incorrecto" },
            {14, "La tarjeta ya existe" },
            {15, "El nombre de usuario ya está en uso" },
            {16, "Movimiento no encontrado" },
            {50, "La sesión no existe" },
            {100, "Operación realizada correctamente" },
            {101, "Operador de alianzas o contraseña incorrectos" },
            {102, "Token de alianzas no válido" },
            {666, "No se pudo conectar con el servidor, intente más tarde" },
            {998, "La sesión no es válida o ha caducado" },
            {4444, "No hay conexión a internet" },
        };
    }
}
