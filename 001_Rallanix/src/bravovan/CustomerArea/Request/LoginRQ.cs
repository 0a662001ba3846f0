/*
 * Builds the SOAP login request for the customer area and turns the server's XML reply into a
 * LoginRP. Body fills a fixed envelope template with the request properties, inserting Session
 * into the session element. HandleResonde then loads the reply into an XDocument and maps the
 * LoginResponse element, with its customer and campaign children, onto model objects. The
 * properties must be set before Body runs, because the template reads them only at that point.
 */
using System;
using System.IO;
using System.Security;
using System.Xml;
using System.Xml.Linq;
using Rallanix.WSClient.Model;
using System.Linq;
using Rallanix.WSClient.Model.Enum;
using bravovan.CustomerArea.Response;
using Xamarin.Essentials;
using Acr.UserDialogs;

namespace bravovan.CustomerArea.Request
{
	/// <summary>
	/// Ties the request to LoginRP through the generic base, so HandleResonde returns that type.
	/// </summary>
	public class LoginRQ : CustomerAreaRQ<LoginRP>
	{
		/// <summary>
		/// Passed through SecurityElement.Escape in Body, so a value such as "a&lt;b" goes out as
		/// "a&amp;lt;b" and cannot break the envelope.
		/// </summary>
		public string Username { get; set; }
		/// <summary>
		/// Escaped the same way as Username before being placed inside the password element.
		/// </summary>
		public string Password { get; set; }
		/// <summary>
		/// Sent as its underlying integer value through the (int) cast, not as the enum member
		/// name.
		/// </summary>
		public DeviceType DeviceType { get; set; }
		/// <summary>
		/// When null, the versionFW element is left out entirely; any other value, including an
		/// empty string, is wrapped in the element and inserted without escaping.
		/// </summary>
		public string VersionFW { get; set; }
		/// <summary>
		/// Inserted as-is into the rememberMe element; string.Format turns a null value into an
		/// empty string, which produces an empty element.
		/// </summary>
		public string RememberMe { get; set; }

		/// <summary>
		/// Empty constructor, so callers set the properties, usually with an object initializer,
		/// before the request is sent.
		/// </summary>
		public LoginRQ()
		{
		}

		/// <summary>
		/// Placeholders map in order: {0} is the customer-area namespace bound to the fid prefix,
		/// {1} Session, {2} and {3} the escaped credentials, {4} the device type, {5} the optional
		/// version element and {6} RememberMe.
		/// </summary>
		protected override string Body()
		{
			// The verbatim string uses single-quoted attributes so it needs no escaped double
			// quotes. With VersionFW "1.2", placeholder {5} becomes
			// <fid:versionFW>1.2</fid:versionFW>; with null it is empty, so the line between
			// deviceType and rememberMe is blank.
			return string.Format(@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{0}'>
                <soapenv:Header/>
                <soapenv:Body>
                <fid:LoginRequest>
                    <fid:session>{1}</fid:session>
                    <fid:username>{2}</fid:username>
                    <fid:password>{3}</fid:password>
                    <fid:deviceType>{4}</fid:deviceType>
                    {5}
                    <fid:rememberMe>{6}</fid:rememberMe>
                </fid:LoginRequest>
             </soapenv:Body>
           </soapenv:Envelope>", Settings.CUSTOMER_AREA_NS, Session, SecurityElement.Escape(Username), SecurityElement.Escape(Password), (int)DeviceType, 
					VersionFW != null ? "<fid:versionFW>" + VersionFW + "</fid:versionFW>" : "", RememberMe);
		}

		/// <summary>
		/// This parses the SOAP login reply into a LoginRP. Int32.Parse and Int16.Parse take the
		/// possibly null result of ?.Value, so an absent numeric element throws
		/// ArgumentNullException and non-numeric text throws FormatException. Fields read through
		/// the Rallanix.Common.Utilities helpers are not parsed directly here.
		/// </summary>
		protected override LoginRP HandleResonde(string responseString)
		{
			// Declared outside the using blocks so the parsed tree outlives the disposed readers.
			XDocument doc;
			// With CheckCharacters off, characters outside the XML character ranges do not make
			// the reader throw.
			var readerSettings = new XmlReaderSettings { CheckCharacters = false };
			// XDocument.Load reads the whole input before returning, so disposing both readers
			// right afterwards leaves doc complete.
			using (var stringReader = new StringReader(responseString))
			{
				using (var xmlReader = XmlReader.Create(stringReader, readerSettings))
				{
					doc = XDocument.Load(xmlReader);
				}
			}

			// Braces around the URI form the expanded-name syntax that XName accepts, so ns +
			// "answerCode" matches only an answerCode element in that namespace. The Where filters
			// below compare LocalName alone and match in any namespace.
			string ns = "{" + Settings.CUSTOMER_AREA_NS + "}";

			// Each First call throws InvalidOperationException when nothing matches, so the reply
			// must hold a LoginResponse with customer and campaign children, plus flags, privacy,
			// rights and operativeFlagsDTO elements beneath them. Flags are found through
			// Descendants, and the flags element holds a child also named flags, so both match;
			// First takes the outer one in document order. Boolean fields are true only for the
			// exact text "true", so "True" or a missing element gives false. In the dynamic-field
			// list, the id and value elements are read without ?., so a missing one throws
			// NullReferenceException, while no customerDynamicFields elements at all gives an
			// empty list.
			LoginRP result = doc.Descendants()
				.Where(x => x.Name.LocalName == "LoginResponse")
				.Select(x => new LoginRP
				{
					AnswerCode = Int32.Parse(((x.Element(ns + "answerCode")?.Value))),
					Customer = x.Elements()
					   .Where(x1 => x1.Name.LocalName == "customer")
					   .Select(x1 => new CustomerLogin
					   {
						   Id = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "id")?.Value)),
						   Card = (x1.Element(ns + "card")?.Value),
						   Status = Int16.Parse((x1.Element(ns + "status")?.Value)),
						   FidelyCode = (x1.Element(ns + "fidelyCode")?.Value),
						   ParentCustomerId = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "parentCustomerId")?.Value)),
						   TotalExchangedPrizes = Int32.Parse((x1.Element(ns + "totalExchangedPrizes")?.Value)),
						   IdentityCard = (x1.Element(ns + "identityCard")?.Value),
						   Category = (x1.Element(ns + "category")?.Value),
						   Name = (x1.Element(ns + "name")?.Value),
						   Surname = (x1.Element(ns + "surname")?.Value),
						   Gender = (x1.Element(ns + "gender")?.Value),
						   UserName = (x1.Element(ns + "userName")?.Value),
						   Pincode = (x1.Element(ns + "pincode")?.Value),
						   Expiration = Rallanix.Common.Utilities.ParseDate((x1.Element(ns + "expiration")?.Value)),
						   Flags = x1.Descendants()
						   .Where(x2 => x2.Name.LocalName == "flags")
						   .Select(x2 => new CustomerLoginFlags
						   {
							   Flags = (x2.Element(ns + "flags")?.Value),
							   ActivatedFromPointsCharge = (x2.Element(ns + "activatedFromPointsCharge")?.Value) == "true",
							   NameChanged = (x2.Element(ns + "nameChanged")?.Value) == "true",
							   FailCardActivation = (x2.Element(ns + "failCardActivation")?.Value) == "true",
							   MigratedFromValteVik1 = (x2.Element(ns + "migratedFromValteVik1")?.Value) == "true",
							   MigratedFromValteVik2 = (x2.Element(ns + "migratedFromValteVik2")?.Value) == "true",
							   FatherExtension = (x2.Element(ns + "fatherExtension")?.Value) == "true",
							   ActivatedOfflineWithoutPoints = (x2.Element(ns + "activatedOfflineWithoutPoints")?.Value) == "true",
							   Merged = (x2.Element(ns + "merged")?.Value) == "true",
							   Imported = (x2.Element(ns + "imported")?.Value) == "true",
							   WonPointsByCompleteAllData = (x2.Element(ns + "wonPointsByCompleteAllData")?.Value) == "true",
							   DecrementCardStockByImport = (x2.Element(ns + "decrementCardStockByImport")?.Value) == "true",
							   NotGivePointsOnActivationFromExternalComponent = (x2.Element(ns + "notGivePointsOnActivationFromExternalComponent")?.Value) == "true"
						   })
						   .First(),
						   Privacy = x1.Descendants()
						    .Where(x2 => x2.Name.LocalName == "privacy")
						    .Select(x2 => new CustomerLoginPrivacy
						    {
								UsedByGral = (x2.Element(ns + "usedByGral")?.Value) == "true",
							    UsedByOthers = (x2.Element(ns + "usedByOthers")?.Value) == "true",
							    UsedForPromotions = (x2.Element(ns + "usedForPromotions")?.Value) == "true",
							    UsedForStatistics = (x2.Element(ns + "usedForStatistics")?.Value) == "true"
						    })
						   .First(),
						   CardType = Int32.Parse((x1.Element(ns + "cardType")?.Value)),
						   LanguageId = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "languageId")?.Value)),
						   PointsCharged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsCharged")?.Value)),
						   PointsChargedCount = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsChargedCount")?.Value)),
						   PointsUsed = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsUsed")?.Value)),
						   PointsUsedCount = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsUsedCount")?.Value)),
						   PointsStatusCharged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsStatusCharged")?.Value)),
						   PointsMLMCharged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsMLMCharged")?.Value)),
						   PointsStatusUsed = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsStatusUsed")?.Value)),
						   PointsMLMUsed = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsMLMUsed")?.Value)),
						   CreditsCharged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "creditsCharged")?.Value)),
						   CreditsUsed = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "creditsUsed")?.Value)),
						   CreditsGiftCharged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "creditsGiftCharged")?.Value)),
						   RechargesCard = Int32.Parse((x1.Element(ns + "rechargesCard")?.Value)),
						   UsesCard = Int32.Parse((x1.Element(ns + "usesCard")?.Value)),
						   LastMovement = Rallanix.Common.Utilities.ParseDate((x1.Element(ns + "lastMovement")?.Value)),
						   MailContactData = (x1.Element(ns + "mailContactData")?.Value),
						   MobileContactData = (x1.Element(ns + "mobileContactData")?.Value),
						   TelephoneContactData = (x1.Element(ns + "telephoneContactData")?.Value),
						   FaxContactData = (x1.Element(ns + "faxContactData")?.Value),
						   Address = (x1.Element(ns + "address")?.Value),
						   AddressNumber = (x1.Element(ns + "addressNumber")?.Value),
						   AddressPrefix = (x1.Element(ns + "addressPrefix")?.Value),
						   Zip = (x1.Element(ns + "zip")?.Value),
						   PercentajePointsParentCustomer = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "percentajePointsParentCustomer")?.Value)),
						   PercentajeCreditsParentCustomer = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "percentajeCreditsParentCustomer")?.Value)),
						   Geo_lat = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "geo_lat")?.Value)),
						   Geo_long = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "geo_long")?.Value)),
						   Country = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "country")?.Value)),
						   GeoLevel1 = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "geoLevel1")?.Value)),
						   GeoLevel2 = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "geoLevel2")?.Value)),
						   GeoLevel3 = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "geoLevel3")?.Value)),
						   GeoLevel4 = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "geoLevel4")?.Value)),
						   GeoLevel5 = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "geoLevel5")?.Value)),
						   Balance_points = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "balance_points")?.Value)),
						   Balance_credits = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "balance_credits")?.Value)),
						   Balance_status_points = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "balance_status_points")?.Value)),
						   PointsToExpire = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "pointsToExpire")?.Value)),
						   ExpiredPoints = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "expiredPoints")?.Value)),
						   Customer_area_status = Int16.Parse((x1.Element(ns + "customer_area_status")?.Value)),
						   TotalMoneyInSale = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "totalMoneyInSale")?.Value)),
						   PaidMoneyInSale = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "paidMoneyInSale")?.Value)),
						   TotalMlmChildren = Int32.Parse((x1.Element(ns + "totalMlmChildren")?.Value)),
						   TotalManualDischargedPoints = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "totalManualDischargedPoints")?.Value)),
						   TotalDischargedPointsInSale = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "totalDischargedPointsInSale")?.Value)),
						   TotalDischargedPointsInExchanged = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "totalDischargedPointsInExchanged")?.Value)),
						   TotalDischargedPointsInTransfer = Rallanix.Common.Utilities.ConvertDouble((x1.Element(ns + "totalDischargedPointsInTransfer")?.Value)),
						   DynamicFieldList = x1.Descendants(ns + "customerDynamicFields").Select(x2 => new PersonalInfoDynamicField
						   {
							   Id = long.Parse(x2.Element(ns + "id").Value),
							   Value = x2.Element(ns + "value").Value
						   }).ToList(),
						   Registration_shop_id = Int32.Parse((x1.Element(ns + "registration_shop_id")?.Value)),
						   Registration_net_id = Int32.Parse((x1.Element(ns + "registration_net_id")?.Value)),
						   Registration_shop_foreign_id = Int32.Parse((x1.Element(ns + "registration_shop_foreign_id")?.Value)),
						   Registration_net_foreign_id = Int32.Parse((x1.Element(ns + "registration_net_foreign_id")?.Value))
					   }).First(),
					Campaign = x.Elements()
					  .Where(x1 => x1.Name.LocalName == "campaign")
					  .Select(x1 => new CustomerCampaign
					  {

						  Id = Rallanix.Common.Utilities.SaveInt64((x1.Element(ns + "id")?.Value)),
						  Code = (x1.Element(ns + "code")?.Value),
						  Name = (x1.Element(ns + "name")?.Value),
						  AmountLastMovements = Int32.Parse((x1.Element(ns + "amountLastMovements")?.Value)),
						  PointsTag = (x1.Element(ns + "pointsTag")?.Value),
						  CreditsTag = (x1.Element(ns + "creditsTag")?.Value),
						  AmountPrizes = Int32.Parse((x1.Element(ns + "amountPrizes")?.Value)),
						  AmountDayNewsPrizes = Int32.Parse((x1.Element(ns + "amountDayNewsPrizes")?.Value)),
						  Rights = x1.Descendants()
						  .Where(x2 => x2.Name.LocalName == "rights")
						  .Select(x2 => new CampaignRights
						  {
						  })
						  .First(),
						  OperativeFlagsDTO = x1.Descendants()
						  .Where(x2 => x2.Name.LocalName == "operativeFlagsDTO")
						  .Select(x2 => new OperativeFlagsDTO
						  {
						  })
						  .First()
					  }).First()
				}).First();

			// Reaching this line means every First call found a match, so result is a fully built
			// LoginRP and never null. Any parse or lookup failure has already thrown out of the
			// method.
			return result;

		}

	}
}
