namespace Rallanix.WSClient.Model.Enum
{
    /// <summary>
    /// Geographic levels: state, city (municipality) and colony.
    /// </summary>
    public enum GeoLevelID
    {
        ESTADO = 1,
        MUNICIPIO = 2,
        COLONIA = 3
    }
}
