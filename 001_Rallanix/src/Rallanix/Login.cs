/*
 * Picks the first login page from CountryInfo's country. Each case builds that country's own page
 * type, and any other country gets the shared EntryPage.
 */
using Rallanix.Common;
using Xamarin.Forms;

namespace Rallanix
{
    /// <summary>
    /// First login page of the configured country; a new page on every read.
    /// </summary>
    public static class Login
    {
        public static Page LoginPage
        {
            get
            {
                // CountryInfo.Instance parses Configuration.Country on first use, so a country
                // name outside CountryApp throws here.
                switch (CountryInfo.Instance.Name)
                {
                    case CountryInfo.CountryApp.ARG:
                        return new Views.Login.Argentina.EntryPage();
                    case CountryInfo.CountryApp.BRA:
                        return new Views.Login.Brasil.EntryPage();
                    case CountryInfo.CountryApp.COL:
                        return new Views.Login.Colombia.EntryAndPasswordPage();
                    case CountryInfo.CountryApp.CRI:
                        return new Views.Login.CostaRica.ChoseEntryPage();
                    case CountryInfo.CountryApp.SLV:
                        return new Views.Login.ElSalvador.EntryPage();
                    case CountryInfo.CountryApp.MEX:
                        return new Views.Login.Mexico.EntryPage();
                    case CountryInfo.CountryApp.NIC:
                        return new Views.Login.Nicaragua.EntryPage();
                    default:
                        // Ecuador has no entry page of its own.
                        return new Views.Login.EntryPage();
                }
            }
        }
    }
}
