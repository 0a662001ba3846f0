namespace Rallanix.ViewModels
{
    /// <summary>
    /// How a registration goes: a new customer signs up, or a customer loaded by the program
    /// activates the account at the first login.
    /// </summary>
    public enum TypeRegister
    {
        NEW,
        FIRST_LOGIN
    }
}
