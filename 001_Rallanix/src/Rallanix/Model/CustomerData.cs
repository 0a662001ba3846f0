/*
 * Holds every field of the customer registration form as a typed entry object, each with a Value
 * and its own Validate. Validate runs every entry's check and combines the results, and
 * CleanValues blanks every entry so the same form can be reused. The parameterless constructor
 * creates none of the entries; it leaves all of them null except DynamicFields. The owner must
 * therefore assign each entry, Branch aside, before calling either method, or it throws
 * NullReferenceException. Replacing an entry through a setter passes that property's name to
 * OnPropertyChanged, but changing an entry's Value does not go through these setters.
 */
using System.Collections.Generic;
using Rallanix.ViewModels;
using BooleanEntry = Rallanix.Model.Entry.BooleanEntry;
using Rallanix.Model.UserRegistration;

namespace Rallanix.Model
{
    public class CustomerData : BaseViewModel
    {
        /// <summary>
        /// Plain backing fields; the other entries below use private auto-properties as backing
        /// storage, which behave the same way for these setters.
        /// </summary>
        private PickerEntry _delegation;
        private PickerEntry _colony;
        private BasicEntry _otherColony;
        private BasicEntry _references;
        private PickerEntry _branch;
        private ZipCodeEntry _zipCode;

        private DocumentEntry _document { get; set; }
        public DocumentEntry Document { get => _document; set { _document = value; OnPropertyChanged(nameof(Document)); } }
        

        private TextEntry _name { get; set; }
        public TextEntry Name { get => _name; set { _name = value; OnPropertyChanged(nameof(Name)); } }


        private TextEntry _lastname { get; set; }
        public TextEntry Lastname { get => _lastname; set { _lastname = value; OnPropertyChanged(nameof(Lastname)); } }


        private BirthDateEntry _dateOfBirth { get; set; }
        public BirthDateEntry DateOfBirth { get => _dateOfBirth; set { _dateOfBirth = value; OnPropertyChanged(nameof(DateOfBirth)); } }


        private BasicEntry _address { get; set; }
        public BasicEntry Address { get => _address; set { _address = value; OnPropertyChanged(nameof(Address)); } }


        private DocumentEntry _dni { get; set; }
        public DocumentEntry DNI { get => _dni; set { _dni = value; OnPropertyChanged(nameof(DNI)); } }


        private PickerEntry _state { get; set; }
        public PickerEntry State { get => _state; set { _state = value; OnPropertyChanged(nameof(State)); } }

        public PickerEntry Delegation { get => _delegation; set { _delegation = value; OnPropertyChanged(nameof(Delegation)); } }

        public PickerEntry Colony { get => _colony; set { _colony = value; OnPropertyChanged(nameof(Colony)); } }

        public BasicEntry OtherColony { get => _otherColony; set { _otherColony = value; OnPropertyChanged(nameof(OtherColony)); } }

        public BasicEntry References { get => _references; set { _references = value; OnPropertyChanged(nameof(References)); } }
        public PickerEntry Branch { get => _branch; set { _branch = value; OnPropertyChanged(nameof(Branch)); } }

        private PickerEntry _city { get; set; }
        public PickerEntry City { get => _city; set { _city = value; OnPropertyChanged(nameof(City)); } }


        private PhoneEntry _mobileNumber { get; set; }
        public PhoneEntry MobileNumber { get => _mobileNumber; set { _mobileNumber = value; OnPropertyChanged(nameof(MobileNumber)); } }


        private EmailEntry _email { get; set; }
        public EmailEntry Email { get => _email; set { _email = value; OnPropertyChanged(nameof(Email)); } }

        public ZipCodeEntry ZipCode { get => _zipCode; set { _zipCode = value; OnPropertyChanged(nameof(ZipCode)); } }


        private RadioEntry _gender { get; set; }
        public RadioEntry Gender { get => _gender; set { _gender = value; OnPropertyChanged(nameof(Gender)); } }


        private PasswordEntry _password { get; set; }
        public PasswordEntry Password { get => _password; set { _password = value; OnPropertyChanged(nameof(Password)); } }


        private PasswordEntry _confirmPassword { get; set; }
        public PasswordEntry ConfirmPassword { get => _confirmPassword; set { _confirmPassword = value; OnPropertyChanged(nameof(ConfirmPassword)); } }


        /// <summary>
        /// Starts as an empty list, so a form with no extra fields validates and cleans with no
        /// iterations; assigning null instead makes both Validate and CleanValues throw.
        /// </summary>
        private List<DynamicEntry> _dynamicFields = new List<DynamicEntry>();
        public List<DynamicEntry> DynamicFields { get => _dynamicFields; set { _dynamicFields = value; OnPropertyChanged(nameof(DynamicFields)); } }


        private BooleanEntry _termsAndContitions { get; set; }
        public BooleanEntry TermsAndContitions { get => _termsAndContitions; set { _termsAndContitions = value; OnPropertyChanged(nameof(TermsAndContitions)); } }


        private BooleanEntry _useOfDataForPromotions { get; set; }
        public BooleanEntry UseOfDataForPromotions { get => _useOfDataForPromotions; set { _useOfDataForPromotions = value; OnPropertyChanged(nameof(UseOfDataForPromotions)); } }


        private BooleanEntry _useOfDataToBeShared { get; set; }
        public BooleanEntry UseOfDataToBeShared { get => _useOfDataToBeShared; set { _useOfDataToBeShared = value; OnPropertyChanged(nameof(UseOfDataToBeShared)); } }

        public CustomerData()
        {
        }

        /// <summary>
        /// Uses non-short-circuit &amp;= so every entry's Validate is still called after one fails.
        /// The result is true only if all checks pass: for example, Name false and all others true
        /// gives false, with every entry still checked.
        /// </summary>
        public bool Validate()
        {

            bool result = Name.Validate();
            result &= Lastname.Validate();
            result &= DateOfBirth.Validate();
            result &= DNI.Validate();
            result &= Address.Validate();
            result &= State.Validate();
            result &= Colony.Validate();
            result &= OtherColony.Validate();
            result &= References.Validate();
            result &= ZipCode.Validate();
            result &= MobileNumber.Validate();
            result &= Email.Validate();
            result &= Gender.Validate();
            result &= Password.Validate();
            result &= ConfirmPassword.Validate();
            // Branch is optional: a null Branch counts as valid, while an assigned one must pass
            // its own check.
            result &= Branch == null || Branch.Validate();
            result &= TermsAndContitions.Validate();
            result &= UseOfDataForPromotions.Validate();
            result &= UseOfDataToBeShared.Validate();

            result &= Password.Validate();
            result &= ConfirmPassword.Validate();

            // Dynamic fields are checked last, in list order; an empty list adds nothing to the
            // result.
            foreach (DynamicEntry item in DynamicFields)
            {
                result &= item.Validate();
            }

            return result;
        }

        /// <summary>
        /// Resets each entry's Value in place, keeping the same entry objects and the same
        /// DynamicFields list; text, picker, date, radio and password values become null.
        /// </summary>
        public void CleanValues()
        {
            Name.Value = null;
            Lastname.Value = null;
            DateOfBirth.Value = null;
            DNI.Value = null;
            Address.Value = null;
            State.Value = null;
            Colony.Value = null;
            OtherColony.Value = null;
            References.Value = null;
            ZipCode.Value = null;
            MobileNumber.Value = null;
            Email.Value = null;
            Gender.Value = null;
            Password.Value = null;
            ConfirmPassword.Value = null;
            // Same optional rule as in Validate: a null Branch is skipped instead of dereferenced.
            if (Branch != null) Branch.Value = null;
            // The three consent entries are reset to false rather than null.
            TermsAndContitions.Value = false;
            UseOfDataForPromotions.Value = false;
            UseOfDataToBeShared.Value = false;

            Password.Value = null;
            ConfirmPassword.Value = null;

           // Only values are cleared; the dynamic entries themselves stay in the list.
           for(int i=0;i<DynamicFields.Count;i++) DynamicFields[i].Value = null;

        }
    }

}
