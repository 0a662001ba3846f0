/*
 * Transaction product with two display labels.
 */
using System;

namespace Rallanix.Model.Transactions
{
    public class Product
    {
        public String Name { get; set; }
        public String ImageURL { get; set; }
        public String Brand { get; set; }

        public String Code { get; set; }

        public int Points { get; set; }

        /// <summary>
        /// Example: code A1 gives Código A1. Points use no thousands separator, so 1500 gives 1500
        /// puntos.
        /// </summary>
        public string CodeLabel { get => "Código " + Code; }

        public string PointsLabel { get => $"{ Points } puntos"; }
    }
}
