namespace Rallanix
{
    /// <summary>
    /// Answer codes of the services.
    /// </summary>
    public static class ClientCode
    {
        public const int CORRECT = 0;
    }
}
