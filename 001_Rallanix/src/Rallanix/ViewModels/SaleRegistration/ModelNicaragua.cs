/*
 * Looks up a sales customer from a two-field form: one field for an identity card number and one
 * for a name. Search takes the first field that has a value and runs the search that matches it.
 * It then records which field and value were used in LabelType and LabelValue.
 */
using Rallanix.Common.Converters;
using Rallanix.DynamicResources;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.SaleRegistration;
using Rallanix.Resx;
using Rallanix.WSClient.BackOffice.Request;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.BackOffice.Response;
using MonkeyCache.FileStore;
using Newtonsoft.Json;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Rallanix.Views;
using bravovan.BackOffice.Request;

namespace Rallanix.ViewModels.SaleRegistration
{
    public class ModelNicaragua : SearchUserSaleRegistrationViewModel
    {
        public ModelNicaragua()
        {
            SearchCommand = new Command(async () => await Search());

            Form.Add(new DocumentEntry
            {
                Label = "Escribe el número de cédula"
            });

            Form.Add(new BaseEntry
            {
                Label = "Nombre"
            });
            
        }


        #region METHODS

        public async Task Search()
        {
            // Form validation runs first, and Block stops a second tap from starting another
            // search while one is still running.
            if (!ValidateForm())
                return;

            if (Block)
                return;

            Block = true;

            // List.Find returns the first entry with a non-empty value, so if both fields are
            // filled, the identity card field wins because it was added first.
            var entry = Form.Find(it => it.Value != "");

            // Only the identity card entry's label contains "Escribe", so the label alone picks
            // the search type.
            if (entry.Label.Contains("Escribe"))
                await SearchByIdentityCard(entry);
            else
                await SearchByName(entry);

            LabelType = entry.Label;
            LabelValue = entry.Value;
            Block = false;
        }

        

        #endregion
    }
}
