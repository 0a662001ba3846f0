/*
 * Holds three integers as private auto-properties, which can be used only inside this class.
 */
namespace bravovan.Model
{
    public class ArregloPrograma
    {
        private int Idprograma { get; set; }
        private int Tieneregistro { get; set; }
        private int Funcionalidad { get; set; }

    }
}
