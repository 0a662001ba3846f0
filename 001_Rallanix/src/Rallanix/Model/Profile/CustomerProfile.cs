/*
 * Keeps the signed-in customer's profile as one shared, change-notifying instance that views bind
 * to and that Prize reads for the point balance. Either SetInfoFromCustomer overload copies a
 * service customer record into it and then starts SearchUserType. That method looks up the
 * customer's category asynchronously and picks which configured deletion and terms ids apply.
 * CleanCustomer resets the personal data on sign-out. Because SearchUserType is async void, the
 * overloads return before those ids are set.
 */
using Rallanix.DynamicResources;
using Rallanix.Resx;
using Rallanix.ViewModels;
using Rallanix.WSClient.Model;
using Rallanix.WSClient.Terminal.Request;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rallanix.Model.Profile
{
    public class CustomerProfile : BaseNotificationChangedModel
    {

        private long _id;
        private string _username;
        private string _card;
        private string _category;
        private string _name;
        private string _surnaname;
        private int _points = 0;
        private int _pointsRedeemed = 0;

        private int _redeemedProdutcs = 0;

        private int _pointsToExpire = 0;
        /// <summary>
        /// Public backing field for DateOfBirth; neither overload nor CleanCustomer writes it, so
        /// it keeps any earlier value.
        /// </summary>
        public DateTime _dateOfBirth;

        private string _address;
        private string _zip;
        private long _country;
        private string _gender;
        private bool _acceptTerms;
        private bool _acceptPromotions;

        private bool _acceptShareOthers;
        private string _email;

        private string _mobileNUmber;
        private string _identityCArd;

        private List<PersonalInfoDynamicField> _dynamicFields;

        /// <summary>
        /// Each setter raises PropertyChanged on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public long Id { get { return _id; } set { _id = value; OnPropertyChanged("Id"); } }

        public string Username { get => _username; set { _username = value; OnPropertyChanged("Username"); } }

        public string Card { get { return _card; } set { _card = value; OnPropertyChanged("Card"); } }

        public string Category { get { return _category; } set { _category = value; OnPropertyChanged("Category"); } }

        public string Name { get { return _name; } set { _name = value; OnPropertyChanged("Name"); } }

        public string Surname { get { return _surnaname; } set { _surnaname = value; OnPropertyChanged("Surname"); } }
        public int Points { get { return _points; } set { _points = value; OnPropertyChanged("Points"); } }
        public int PointsRedeemed { get { return _pointsRedeemed; } set { _pointsRedeemed = value; OnPropertyChanged("PointsRedeemed"); } }
        public int RedeemedProdutcs { get { return _redeemedProdutcs; } set { _redeemedProdutcs = value; OnPropertyChanged("RedeemedProdutcs"); } }
        public int PointsToExpire { get { return _pointsToExpire; } set { _pointsToExpire = value; OnPropertyChanged("PointsToExpire"); } }

        public DateTime DateOfBirth { get => _dateOfBirth; set { _dateOfBirth = value; OnPropertyChanged("DateOfBirth"); } }

        public string Address { get => _address; set { _address = value; OnPropertyChanged("Address"); } }
        public string Zip { get => _zip; set { _zip = value; OnPropertyChanged("Zip"); } }
        public long Country { get => _country; set { _country = value; OnPropertyChanged("Country"); } }
        public string Gender { get => _gender; set { _gender = value; OnPropertyChanged("Gender"); } }
        public bool AcceptTerms { get => _acceptTerms; set { _acceptTerms = value; OnPropertyChanged("AcceptTerms"); } }
        public bool AcceptPromotions { get => _acceptPromotions; set { _acceptPromotions = value; OnPropertyChanged("AcceptPromotions"); } }
        public bool AcceptShareOthers { get => _acceptShareOthers; set { _acceptShareOthers = value; OnPropertyChanged("AcceptShareOthers"); } }
        public string Email { get => _email; set { _email = value; OnPropertyChanged("Email"); } }
        public string MobileNumber { get => _mobileNUmber; set { _mobileNUmber = value; OnPropertyChanged("MobileNumber"); } }

        public string IdentityCard { get => _identityCArd; set { _identityCArd = value; OnPropertyChanged("IdentityCard"); } }

        public List<PersonalInfoDynamicField> DynamicFields { get => _dynamicFields; set { _dynamicFields = value; OnPropertyChanged("DynamicFields"); } }

        /// <summary>
        /// A null Surname adds nothing after the space, so a name with no surname keeps a trailing
        /// space.
        /// </summary>
        public string FullName { get => Name + " " + (Surname != null ? Surname : ""); }

        /// <summary>
        /// The geography and account ids from here on raise no change notification.
        /// </summary>
        public long StateId { get; set; }

        public long DelegationId { get; set; }
        public long ColonyId { get; set; }

        public long DeleteAccountId { get; set; }

        public long RequestDeleteAccountId { get; set; }

        public long CompleteDeleteAccountId { get; set; }

        public long DeleteAccountDateId { get; set; }

        public long TyCId { get; set; }


        /// <summary>
        /// Private, so that Instance stays the only profile.
        /// </summary>
        private CustomerProfile()
        {
        }

        
        /// <summary>
        /// Fills the profile from the login response, whose country and geography values are copied
        /// without null checks.
        /// </summary>
        public void SetInfoFromCustomer(CustomerLogin customer)
        {
            Id = customer.Id;
            Username = customer.UserName;
            Name = customer.Name;
            Card = customer.Card;
            Surname = customer.Surname;
            Points = (int)customer.Balance_points;
            PointsRedeemed = (int)customer.TotalDischargedPointsInExchanged;
            RedeemedProdutcs = customer.TotalExchangedPrizes;
            PointsToExpire = (int)customer.PointsToExpire;
            StateId = customer.GeoLevel1;
            DelegationId = customer.GeoLevel2;
            ColonyId = customer.GeoLevel3;
            // Street and number are joined by a space; a null part becomes empty text.
            Address = customer.Address + " " + customer.AddressNumber;
            Zip = customer.Zip;
            Country = customer.Country;
            Gender = customer.Gender;
            AcceptPromotions = customer.Privacy.UsedForPromotions;
            // AcceptTerms is derived: it is true when either privacy consent is given, so consent
            // to promotions alone still sets it.
            AcceptTerms = customer.Privacy.UsedForPromotions || customer.Privacy.UsedByOthers;
            AcceptShareOthers = customer.Privacy.UsedByOthers;
            Email = customer.MailContactData;
            MobileNumber = customer.MobileContactData;
            IdentityCard = customer.IdentityCard;
            Category = customer.Category;
            DynamicFields = customer.DynamicFieldList;

            // Runs without being awaited, so the account ids are set later.
            SearchUserType();
        }

        /// <summary>
        /// Same copy from the full customer record, whose country and geography fields may be null.
        /// </summary>
        public void SetInfoFromCustomer(bravovan.Model.Customer customer)
        {
            Id = customer.Id;
            Username = customer.UserName;
            Name = customer.Name;
            Card = customer.Card;
            Surname = customer.Surname;
            Points = (int)customer.Balance_points;
            PointsRedeemed = (int)customer.TotalDischargedPointsInExchanged;
            RedeemedProdutcs = customer.TotalExchangedPrizes;
            PointsToExpire = (int)customer.PointsToExpire;
            Address = customer.Address + " " + customer.AddressNumber;
            Zip = customer.Zip;
            // A null country gives 0, the value a signed-out profile holds.
            Country = customer.Country ?? 0;

            // Geography ids are only overwritten when present, so a missing level keeps the value
            // held (0 after a sign-out).
            if (customer.GeoLevel1.HasValue)
                StateId = customer.GeoLevel1.Value;
            if (customer.GeoLevel2.HasValue)
                DelegationId = customer.GeoLevel2.Value;
            if (customer.GeoLevel3.HasValue)
                ColonyId = customer.GeoLevel3.Value;

            Gender = customer.Gender;
            AcceptPromotions = customer.Privacy.UsedForPromotions;
            AcceptTerms = customer.Privacy.UsedForPromotions || customer.Privacy.UsedByOthers;
            AcceptShareOthers = customer.Privacy.UsedByOthers;
            Email = customer.MailContactData;
            MobileNumber = customer.MobileContactData;
            IdentityCard = customer.IdentityCard;
            Category = customer.Category;
            DynamicFields = customer.DynamicFields;

            SearchUserType();
        }

        private async void SearchUserType()
        {
            // Requests one page of categories, starting at 0 with a row count of 100, using the
            // terminal session id.
            GetCategoriesRQ get = new GetCategoriesRQ
            {
                SessionID = await TokenResource.Instance.Terminal(),
                Pagination = new bravovan.Model.Pagination
                {
                    InitLimit = 0,
                    RowCount = 100
                }
            };
            var responsegetCategories = await get.Send();

            // Category holds the category id as text; a null or non-numeric id, a failed request or
            // no match leaves category null, and the member gets the final user's ids.
            Category category = long.TryParse(Category, out long categoryId) ? responsegetCategories.CategoryList?.FirstOrDefault(x => x.Id == categoryId) : null;

            // Dealer is checked before seller, so a category flagged as both gets the distributor
            // ids.
            if (category?.Flags.DealerCategory == true)
            {
                DeleteAccountId = Configuration.Configuration.Instance.DISTRIBUTOR_USER_DELETE_ACCOUNT_ID;
                RequestDeleteAccountId = Configuration.Configuration.Instance.DISTRIBUTOR_USER_REQUEST_DELETE_ACCOUNT_ID;
                CompleteDeleteAccountId = Configuration.Configuration.Instance.DISTRIBUTOR_COMPLETE_DELETE_ACCOUNT_ID;
                DeleteAccountDateId = Configuration.Configuration.Instance.DISTRIBUTOR_USER_DELETE_ACCOUNT_DATE_ID;
                TyCId = Configuration.Configuration.Instance.DISTRIBUTOR_USER_TYC_ID;
            }
            else if (category?.Flags.SellerCategory == true)
            {
                DeleteAccountId = Configuration.Configuration.Instance.SELLER_USER_DELETE_ACCOUNT_ID;
                RequestDeleteAccountId = Configuration.Configuration.Instance.SELLER_USER_REQUEST_DELETE_ACCOUNT_ID;
                CompleteDeleteAccountId = Configuration.Configuration.Instance.SELLER_USER_COMPLETE_DELETE_ACCOUNT_ID;
                DeleteAccountDateId = Configuration.Configuration.Instance.SELLER_USER_DELETE_ACCOUNT_DATE_ID;
                TyCId = Configuration.Configuration.Instance.SELLER_USER_TYC_ID;
            }
            else
            {
                // The final-user ids are the fallback for any unmatched or unflagged category.
                DeleteAccountId = Configuration.Configuration.Instance.FINAL_USER_DELETE_ACCOUNT_ID;
                RequestDeleteAccountId = Configuration.Configuration.Instance.FINAL_USER_REQUEST_DELETE_ACCOUNT_ID;
                CompleteDeleteAccountId = Configuration.Configuration.Instance.FINAL_USER_COMPLETE_DELETE_ACCOUNT_ID;
                DeleteAccountDateId = Configuration.Configuration.Instance.FINAL_USER_DELETE_ACCOUNT_DATE_ID;
                TyCId = Configuration.Configuration.Instance.FINAL_USER_TYC_ID;
            }
        }
        /// <summary>
        /// Resets the profile on sign-out; the deletion, terms and dynamic-field values are left as
        /// they were.
        /// </summary>
        public void CleanCustomer()
        {
            // DateOfBirth is not reset either. Every setter here raises PropertyChanged, so bound
            // views clear.
            Id = 0;
            Username = null;
            Name = null;
            Card = null;
            Surname = null;
            Points = 0;
            PointsRedeemed = 0;
            RedeemedProdutcs = 0;
            PointsToExpire = 0;
            Address = null;
            Zip = null;
            Country = 0;
            StateId = 0;
            DelegationId = 0;
            ColonyId = 0;
            Gender = null;
            AcceptPromotions = false;
            AcceptTerms = false;
            AcceptShareOthers = false;
            Email = null;
            MobileNumber = null;
            IdentityCard = null;
            Category = null;
        }

        /// <summary>
        /// Created once at type initialization; every caller shares it.
        /// </summary>
        public static CustomerProfile Instance { get; } = new CustomerProfile();
    }

}
