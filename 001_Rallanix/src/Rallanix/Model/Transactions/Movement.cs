/*
 * Data shapes for a movements response: a status and a list of movements, each pairing one ticket
 * with its product lines and a ShowWarning flag. The types hold no logic beyond the display name
 * of a product line.
 */
using System;
using System.Collections.Generic;

namespace Rallanix.Model.Transactions
{
    public class MovementsResponse
    {
        public int Status { get; set; }
        public List<Movement> Result { get; set; }
    }

    public class Movement
    {
        public Ticket Ticket { get; set; }
        public List<Producto> Productos { get; set; }

        public bool ShowWarning { get; set; }
    }

    public class Ticket
    {
        public String IPKIdTicket { get; set; }
        public String I000IdShop { get; set; }
        public String V000NumTicket { get; set; }
        public String V000FileTicket {get;set;}
        public String V000Channel { get; set; }
        public String I000IdVALTEVIK { get; set; }
        public string V0000CardUser { get; set; }
        public String IFK1Estatus { get; set; }
        public String V000Notas { get; set; }

        public DateTime DT000Fecha { get; set; }

        public String DT000FechaT { get; set; }

    }

    public class Producto
    {
        public String IPKIdTicketProd { get; set; }
        public String I000IdTicket { get; set; }
        public String I000Id { get; set; }
        public String V000Name { get; set; }
        public int V000Amount { get; set; }

        /// <summary>
        /// Shows the id in parentheses and then the name: id 17 and name Cable give (17) Cable. A
        /// null part becomes empty.
        /// </summary>
        public String DisplayName { get => $"({ I000Id }) { V000Name }"; }
    }
}
