/*
 * Builds the customer registration form model from the campaign settings returned by the
 * customer-area service, and keeps it in one shared instance. SearchFieldsAttributes fetches the
 * campaign using the cached customer-area token. It creates one entry per form field with its
 * show, read-only and mandatory flags, and for the final-user category it calls DynamicFields.
 * DynamicFields keeps only the customer-profile and occupation fields and sorts the occupation
 * options into per-profile buckets in the static ProfileOptions. It also wires the profile entry
 * so that ChangeState refills the occupation options from the bucket of the selected profile,
 * which means the occupation entry has no options until a profile is chosen.
 */
using Rallanix.Common;
using Rallanix.Configuration;
using Rallanix.Model;
using Rallanix.Model.Entry;
using Rallanix.Model.UserRegistration;
using Rallanix.Resx;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.CustomerArea.Request;
using Rallanix.WSClient.CustomerArea.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FieldsAttrRP = bravovan.CustomerArea.Response.SynchroRP;
using FieldsAttrRQ = bravovan.CustomerArea.Request.SynchroRQ;
using Flags = Rallanix.WSClient.Model.Flags;
using TextEntry = Rallanix.Model.UserRegistration.TextEntry;
using BirthDateEntry = Rallanix.Model.UserRegistration.BirthDateEntry;
using PickerEntry = Rallanix.Model.UserRegistration.PickerEntry;
using ZipCodeEntry = Rallanix.Model.UserRegistration.ZipCodeEntry;
using PhoneEntry = Rallanix.Model.UserRegistration.PhoneEntry;
using EmailEntry = Rallanix.Model.UserRegistration.EmailEntry;
using DocumentEntry = Rallanix.Model.UserRegistration.DocumentEntry;
using PasswordEntry = Rallanix.Model.UserRegistration.PasswordEntry;

namespace Rallanix.DynamicResources
{
    public class CustomerDataResource
    {
        /// <summary>
        /// Created once when the type is first used; the private constructor keeps callers on this
        /// shared instance.
        /// </summary>
        private static CustomerDataResource _Instance = new CustomerDataResource();
        public static CustomerDataResource Instance { get { return _Instance; } }

        /// <summary>
        /// SearchFieldsAttributes replaces this object as a whole, so a reference taken before that
        /// call keeps pointing at the old form.
        /// </summary>
        public CustomerData CustomerData { get; set; } = new CustomerData();
        private CustomerDataResource()
        { }

        private static long CUSTOMER_PROFILE = Configuration.Configuration.Instance.CUSTOMER_PROFILE_ID;
        private static long CONSTRUCTION_COMPANY = Configuration.Configuration.Instance.CONSTRUCTION_COMPANY;
        private static long CONSTRUCTION_SPECIALIST = Configuration.Configuration.Instance.CONSTRUCTION_SPECIALIST;
        private static long CONSTRUCTION_PROFESSIONAL = Configuration.Configuration.Instance.CONSTRUCTION_PROFESSIONAL;
        private static long HOME_USE = Configuration.Configuration.Instance.HOME_USE;
        private static long OCCUPATION_ID = Configuration.Configuration.Instance.OCCUPATION_ID;
        /// <summary>
        /// Static initializers run in textual order, so the id fields above already hold their
        /// configured values here; if two of those ids are equal, the initializer throws and the
        /// type cannot load.
        /// </summary>
        public static Dictionary<long, List<Option>> ProfileOptions = new Dictionary<long, List<Option>>
        {
            { CONSTRUCTION_COMPANY, new List<Option>() },
            { CONSTRUCTION_SPECIALIST, new List<Option>() },
            { CONSTRUCTION_PROFESSIONAL, new List<Option>() },
            { HOME_USE, new List<Option>() },
        };

        /// <summary>
        /// Static, unlike the occupation field below; it holds the profile entry from the most
        /// recent DynamicFields call.
        /// </summary>
        private static DynamicEntry ProfileField { get; set; }
        private DynamicEntry SpecialDynamicField { get; set; }
        private List<Option> SpecialOptions { get; set; }

        /// <summary>
        /// isDynamicReadOnly is passed through to DynamicFields and only affects the dynamic
        /// entries, not the fixed fields built here.
        /// </summary>
        public async Task SearchFieldsAttributes(long category, bool isDynamicReadOnly = false)
        {
            // Construir el Request
            var request = new GetCampaignRQ();

            // Obtener el token y guardarlo en la instancia
            request.Session = await TokenResource.Instance.CustomerArea();

            // Enviar la petición
            var response = await request.Send();

            // Si es token inválido o hay un problema al realizar la petición
            if (!response.AnswerCode.Equals(ClientCode.CORRECT))
            {
                // On a failed answer CustomerData keeps its previous value, and no password,
                // consent or dynamic entries are set.
                return;
            }

            // Si existió una respuesta satisfactoria
            WSClient.Model.CompleteCustomerFields fieldsAttr = response.Campaign.CompleteCustomerFields;
            // Each entry takes (show, read-only, mandatory) from the campaign. State, Delegation
            // and City share the geo-level flags, while Colony, OtherColony and References are
            // always hidden.
            CustomerData = new CustomerData
            {
                Name = new TextEntry(fieldsAttr.ShowName, fieldsAttr.IsReadOnlyName, fieldsAttr.IsMandatoryName) { Label = AppResources.CustomerName },
                Lastname = new TextEntry(fieldsAttr.ShowSurname, fieldsAttr.IsReadOnlySurname, fieldsAttr.IsMandatorySurname) { Label = AppResources.Lastname },
                DateOfBirth = new BirthDateEntry(fieldsAttr.ShowBirthdate, fieldsAttr.IsReadOnlyBirthdate, fieldsAttr.IsMandatoryBirthdate) { Label = AppResources.DateOfBirth },
                Address = new BasicEntry(fieldsAttr.ShowAddress, fieldsAttr.IsReadOnlyAddress, fieldsAttr.IsMandatoryAddress) { Label = AppResources.Street },
                State = new PickerEntry(fieldsAttr.ShowGeoLevels, fieldsAttr.IsReadOnlyGeoLevels, fieldsAttr.IsMandatoryGeoLevels) { Label = AppResources.State },
                Delegation = new PickerEntry(fieldsAttr.ShowGeoLevels, fieldsAttr.IsReadOnlyGeoLevels, fieldsAttr.IsMandatoryGeoLevels) { Label = AppResources.Delegation },
                Colony = new PickerEntry(false, false, false) { Label = AppResources.Suburb },
                OtherColony = new BasicEntry(false, false, false),
                References = new BasicEntry(false, false, false),
                City = new PickerEntry(fieldsAttr.ShowGeoLevels, fieldsAttr.IsReadOnlyGeoLevels, fieldsAttr.IsMandatoryGeoLevels) { Label = AppResources.City },
                ZipCode = new ZipCodeEntry(fieldsAttr.ShowZipCode, fieldsAttr.IsReadOnlyZipCode, fieldsAttr.IsMandatoryZipCode) { Label = AppResources.ZipCode },
                Gender = new Model.UserRegistration.RadioEntry(Configuration.Configuration.Instance.FinalUserCategory != category && fieldsAttr.ShowGender, fieldsAttr.IsReadOnlyGender, fieldsAttr.IsMandatoryGender)
                {
                    Label = AppResources.Gender,
                    Options = new List<Model.Entry.RadioEntry.RadioOption>
                    {
                        new Model.Entry.RadioEntry.RadioOption { Label = AppResources.GenderFemale, Value = "F" },
                        new Model.Entry.RadioEntry.RadioOption { Label = AppResources.GenderMale, Value = "M" }
                    }
                },
                MobileNumber = new PhoneEntry(fieldsAttr.ShowMobile, fieldsAttr.IsReadOnlyMobile, fieldsAttr.IsMandatoryMobile) { Label = AppResources.MobileNumber },
                Email = new EmailEntry(fieldsAttr.ShowEmail, fieldsAttr.IsReadOnlyEmail, fieldsAttr.IsMandatoryEmail) { Label = AppResources.Email },
                DNI = new DocumentEntry(fieldsAttr.ShowDNI, fieldsAttr.IsReadOnlyDNI, fieldsAttr.IsMandatoryDNI) { Label = AppResources.DocumentLabel },
            };

            // Set dynamic fields if category is final user
            if (Configuration.Configuration.Instance.FinalUserCategory == category)
            {
                // This must follow the assignment above, because DynamicFields writes into the
                // newly created CustomerData.
                await DynamicFields(isDynamicReadOnly);
            }

            // Password entries are shown and required only when CountryInfo reports COL; in other
            // cases they exist but are hidden and optional.
            if (CountryInfo.Instance.Name == CountryInfo.CountryApp.COL)
            {
                CustomerData.Password = new PasswordEntry(true, false, true) { Label = AppResources.Password };
                CustomerData.ConfirmPassword = new PasswordEntry(true, false, true) { Label = AppResources.ConfirmPassword };
            }
            else
            {
                CustomerData.Password = new PasswordEntry(false, false, false);
                CustomerData.ConfirmPassword = new PasswordEntry(false, false, false);
            }
            // Always show terms and conditions
            CustomerData.TermsAndContitions = new BooleanEntry()
            {
                Show = true,
                Required = true,
                Value = true
            };

            // Configuring data use
            CustomerData.UseOfDataForPromotions = new BooleanEntry
            {
                Show = fieldsAttr.ShowCustomerDataCanBeUsedForPromotions,
                Label = AppResources.AcceptPromotions,
                Required = fieldsAttr.IsMandatoryCustomerDataCanBeUsedForPromotions,
                Value = true
            };

            // Unlike the promotions consent, this entry is given no starting Value.
            CustomerData.UseOfDataToBeShared = new BooleanEntry
            {
                Show = fieldsAttr.ShowCustomerDataCanBeUsedByOthers,
                Label = AppResources.AcceptShare,
                Required = fieldsAttr.IsMandatoryCustomerDataCanBeUsedByOthers
            };
        }

        /// <summary>
        /// Rebuilds the dynamic entries and the profile buckets on each call; it is safe to call
        /// again because both are reset first.
        /// </summary>
        public async Task DynamicFields(bool readOnly = false)
        {
            // Reset the collections
            CustomerData.DynamicFields = new List<DynamicEntry>();
            // ProfileOptions is static and shared across calls, so without these clears a second
            // load would append every occupation option again.
            ProfileOptions[CONSTRUCTION_COMPANY].Clear();
            ProfileOptions[CONSTRUCTION_PROFESSIONAL].Clear();
            ProfileOptions[CONSTRUCTION_SPECIALIST].Clear();
            ProfileOptions[HOME_USE].Clear();

            // Request a session for dynamic fields
            FieldsAttrRP customerAreaToken = await new FieldsAttrRQ
            {
                Kind = Configuration.Configuration.Instance.CustomerKind,
                CampaignId = Configuration.Configuration.Instance.CustomerCampaignID
            }.Send();

            // Get the properties of the web service
            var DFResponse = await new GetDynamicFieldsRQ
            {
                Session = customerAreaToken.Session,

            }.Send();
            // Entries are collected here and added to CustomerData in one step after the loop.
            List<DynamicEntry> list = new List<DynamicEntry>();


            // Sorting by Id makes the order of the resulting entries independent of the order the
            // service returns them in.
            foreach (WSClient.Model.DynamicField field in DFResponse.DynamicFields.OrderBy(it => it.Id))
            {
                {

                    // Only the customer-profile and occupation fields become entries; all other
                    // dynamic fields are skipped.
                    if (field.Id != Configuration.Configuration.Instance.CUSTOMER_PROFILE_ID && field.Id != Configuration.Configuration.Instance.OCCUPATION_ID)
                        continue;

                    // An entry is read-only when the caller asks for it or when the service marks
                    // the field as disabled.
                    DynamicEntry customerField = new DynamicEntry(field.Flags.IsVisible, readOnly || !field.Flags.IsEnabled, field.Flags.IsMandatory)
                    {
                        Id = field.Id,
                        CampaignId = field.CampaignId,
                        Label = field.Name
                    };


                    // Assignment if is customer profile
                    if (customerField.Id == CUSTOMER_PROFILE)
                    {
                        // A change of the selected profile refills the occupation options through
                        // ChangeState.
                        customerField.ElementChanged += (sender, e) => ChangeState();

                        // Assigment to the global instance
                        ProfileField = customerField;
                    }

                    // An option whose id is in several configured lists is added to each matching
                    // bucket; an option that is in none of them is never offered.
                    if (customerField.Id == OCCUPATION_ID)
                    {
                        // Search all options
                        foreach (Option o in field.Options)
                        {
                            // The occupation entry itself receives no options here; it gets them
                            // from a bucket once a profile is selected.
                            if (Configuration.Configuration.Instance.CONSTRUCTION_COMPANY_LIST.Contains(o.Id))
                                ProfileOptions[CONSTRUCTION_COMPANY].Add(o);
                            if (Configuration.Configuration.Instance.CONSTRUCTION_PROFESSIONAL_LIST.Contains(o.Id))
                                ProfileOptions[CONSTRUCTION_PROFESSIONAL].Add(o);
                            if (Configuration.Configuration.Instance.CONSTRUCTION_SPECIALIST_LIST.Contains(o.Id))
                                ProfileOptions[CONSTRUCTION_SPECIALIST].Add(o);
                            if (Configuration.Configuration.Instance.HOME_USE_LIST.Contains(o.Id))
                                ProfileOptions[HOME_USE].Add(o);
                        }

                        // Assignment to the global instance
                        SpecialDynamicField = customerField;
                    }
                    else
                        customerField.Options.AddRange(field.Options);


                    // Stage it to append
                    list.Add(customerField);
                }

            }

            // Set dynamic fields
            CustomerData.DynamicFields.AddRange(list);
        }

        /// <summary>
        /// Called when the profile entry changes. The selected profile id must be one of the four
        /// keys of ProfileOptions, or the indexer throws KeyNotFoundException.
        /// </summary>
        private void ChangeState()
        {

            // When nothing is selected, the occupation options are left as they are.
            if (ProfileField.Value == null) return;
            // Clearing first makes the list hold exactly one bucket, rather than the options of
            // several profiles picked one after another.
            SpecialDynamicField.Options.Clear();
            SpecialDynamicField.Options.AddRange(ProfileOptions[ProfileField.Value.GetSelectedId()]);
        }
    }
}
