// Stand-in for the program's terminal, back-office and alliances SOAP services: operator logins,
// customer searches, card locks, first-login activation and the contact mail.
using System.Xml.Linq;

namespace Backend;

public partial class Soap
{
    object Terminal(string name, XElement op)
    {
        if (name == "SynchroAndLoginRequest")
        {
            Need(V(op, "serialNumber") == cfg.TerminalSerial && V(op, "username") == cfg.TerminalOperator && C(op, "password")?.Value == cfg.TerminalPassword, 12);
            var s = st.NewSession("T"); s.Operator = true;
            return Ok(E("sessionID", s.Id), E("operator", F("id", 1), F("username", cfg.TerminalOperator), F("name", "Operador"), F("surname", "Local"), F("language", 1),
                E("flags", F("flags", 1), F("isEnabled", true)),
                F("profile", F("rights", 0), new[] { "canDoNewCard", "canChargeCredits", "canDischargeCredits", "canChargePoints", "canDischargePoints", "canDoSale",
                    "canApplyDiscount", "canAcceptVouchers", "canDeliverPromotions", "canLockCard", "canUnlockCard", "canReplaceCard", "canSearchCustomer",
                    "canExchangePrizes", "canDeliverPrizes", "canExtendExpirationDate", "canModifyCategory", "canDeliverStatusPoints", "canRequestPoints",
                    "canCancelTransaction", "canTransferPoints", "canCancelOtherTerminalTransactions", "canCancelTransactionById", "canLockCustomers",
                    "canUnlockCustomers", "canModifyCustomer", "canDoCheckIn", "canDoCheckOut" }.Select(r => F(r, true)))));
        }
        var session = st.GetSession("T", SessionId(op));
        Need(session != null && session.Operator, 998);
        var active = st.Data.Customers.Where(c => !c.CardLocked);
        switch (name)
        {
            case "GetCategoriesRequest":
            {
                var (rows, pag) = Page(st.Data.Categories, op, true);
                return Ok(rows.Select(k => E("category", F("id", k.Id), F("name", k.Name),
                    F("flags", F("flags", 0), F("sellerCategory", k.Seller), F("dealerCategory", k.Dealer)))), pag);
            }
            case "GetCustomersByDNIRequest":
                return Ok(active.Where(c => Same(c.IdentityCard, V(op, "identityCard"))).Select(c => TCustomer("customer", c)));
            case "GetInfoRequest":
            {
                var c = st.Data.Customers.FirstOrDefault(x => x.Card == V(op, "card"));
                Need(c != null, 2);
                return Ok(TCustomer("customer", c));
            }
            case "LockCardRequest":
            {
                var c = st.Data.Customers.FirstOrDefault(x => x.Id == L(op, "customerID") && x.Card == V(op, "card"));
                Need(c != null, 2);
                c.CardLocked = true; c.Status = 2;
                st.AddMovement(c, 13, 0, 0, "Bloqueo de tarjeta");
                return Ok();
            }
            case "SearchCustomerByCardRequest":
            {
                var (rows, pag) = Page(active.Where(c => c.Card == V(op, "card")), op, true);
                return Ok(rows.Select(c => TCustomer("customerList", c)), pag);
            }
            case "SearchCustomerByIdentityCardRequest":
                return Ok(active.Where(c => Same(c.IdentityCard, V(op, "identityCard"))).Select(c => TCustomer("customerList", c)));
            case "SearchCustomerByPersonalDataRequest":
            case "SearchCustomerByPersonalDataByCampaignRequest":
            {
                string nm = V(op, "name"), sn = V(op, "surname"), mail = V(op, "email"), phone = V(op, "cellphone"), card = V(op, "card");
                Need(nm != null || sn != null || mail != null || phone != null || card != null, 9);
                var found = active.Where(c => (nm == null || Has(c.Name, nm)) && (sn == null || Has(c.Surname, sn))
                    && (mail == null || Same(c.Mail, mail)) && (phone == null || Store.SamePhone(c.Mobile, phone)) && (card == null || c.Card == card));
                var (rows, pag) = Page(found, op, true);
                return Ok(rows.Select(c => TCustomer("customerList", c)), pag);
            }
        }
        throw new Fail(10);
    }

    object BackOffice(string name, XElement op)
    {
        if (name == "SynchroRequest") return Ok(E("sessionId", st.NewSession("BO").Id));
        var session = st.GetSession("BO", SessionId(op));
        Need(session != null, 998);
        if (name == "LoginRequest")
        {
            Need(V(op, "username") == cfg.BackOfficeUser && C(op, "password")?.Value == cfg.BackOfficePassword, 13);
            session.Operator = true;
            return Ok(E("operator", F("id", 1), F("username", cfg.BackOfficeUser), F("name", "Back office"), F("surname", "Local"), F("language", 1),
                E("flags", F("flags", 1), F("isEnabled", true))));
        }
        Need(session.Operator, 998);
        switch (name)
        {
            case "GenVerifyCodeByCustomerRequest":
            {
                var c = st.CustomerById(L(op, "customerID"));
                Need(c != null, 2);
                string mobile = V(op, "mobile"), mail = V(op, "email");
                Need(mobile != null || mail != null, 9);
                var code = st.SendCode("first", c.Id.ToString(), mobile ?? mail, mobile != null ? "sms-activation" : "mail-activation");
                if (mobile != null && mail != null)
                    st.Outbox.Add(new OutMessage { To = mail, Kind = "mail-activation", Code = code, Date = Store.Now(), Text = "Su código de verificación es " + code });
                return Ok();
            }
            case "VerifyCodeByCustomerRequest":
            {
                var c = st.CustomerById(L(op, "customerID"));
                Need(c != null, 2);
                Need(st.CheckCode("first", c.Id.ToString(), V(op, "verificationCode")), 3);
                st.Codes["firstok:" + c.Id] = "1";
                return Ok();
            }
            case "ModifyUsernameAndPasswordRequest":
            {
                var c = st.CustomerById(L(op, "customerId"));
                Need(c != null, 2);
                Need(st.Codes.Remove("firstok:" + c.Id), 3);
                string user = V(op, "username") ?? c.IdentityCard;
                Need(!st.Data.Customers.Any(x => x != c && user.Equals(x.UserName, StringComparison.OrdinalIgnoreCase)), 15);
                Need(V(op, "password") != null, 9);
                c.UserName = user; c.Password = C(op, "password").Value; c.AreaStatus = 1;
                return Ok();
            }
            case "ModifyCustomerRequest":
            {
                var cust = C(op, "customer");
                var c = st.CustomerById(L(cust, "id"));
                Need(c != null, 2);
                ApplyPersonal(c, C(cust, "personalInfo"), false);
                if (V(cust, "customer_area_status") != null) c.AreaStatus = (int)L(cust, "customer_area_status");
                return Ok();
            }
            case "GetShopsRequest":
                return Ok(st.Data.Shops.Select(s => E("netsAndShops", F("id", s.Id), F("name", s.Name), F("description", s.Description), F("address", s.Address),
                    F("geoLevel1", s.Geo1), F("geoLevel2", s.Geo2), F("geoLevel3", 0))));
            case "GetShopsByDealerRequest":
            {
                var (rows, pag) = Page(st.Data.Shops, op, true);
                return Ok(rows.Select(s => E("shops", F("id", s.Id), F("foreignId", s.Id), F("name", s.Name), F("description", s.Description), F("companyName", s.Name),
                    F("country", cfg.CountryCode), F("geoLevel1", s.Geo1), F("geoLevel2", s.Geo2), F("geoLevel3", 0), F("geoLevel4", 0), F("geoLevel5", 0),
                    F("address", s.Address), F("geoLat", 0), F("geoLong", 0), F("contactName", ""), F("localCurrency", 1), F("addressNumber", ""), F("zip", ""), F("taxNumber", ""),
                    F("telephone", ""), F("contactTelephone", ""), F("shopType", "1"), F("shopCategory1", 0), F("shopCategory2", 0))), pag);
            }
        }
        throw new Fail(10);
    }

    object Alliances(string name, XElement op)
    {
        XElement U(string n, object v) => new XElement(n, v);
        if (name == "LoginWS")
        {
            Need(V(op, "operadorWS") == cfg.AlliancesOperator && C(op, "contrasenia")?.Value == cfg.AlliancesPassword, 101);
            var token = st.NewSession("AL").Id;
            return new object[] { U("answerCode", 100), U("token", token), U("textoError", "") };
        }
        if (name == "Contacto")
        {
            Need(V(op, "token") != null && st.GetSession("AL", V(op, "token")) != null, 102);
            Need(V(op, "cuerpoMsj") != null && (V(op, "emailRemitente") != null || V(op, "celular") != null), 9);
            st.Outbox.Add(new OutMessage { To = V(op, "emailDestinatario"), Kind = "mail-contact", Code = "", Date = Store.Now(),
                Text = $"{V(op, "asunto")}: {V(op, "nombre")} <{V(op, "emailRemitente")}> {V(op, "celular")}: {V(op, "cuerpoMsj")}" });
            return new object[] { U("answerCode", 100), U("textoError", "") };
        }
        throw new Fail(10);
    }

    XElement TCustomer(string wrapper, Customer c) => E(wrapper,
        F("id", c.Id), F("campaignId", cfg.CampaignId), F("card", c.Card), F("status", c.Status), F("fidelyCode", c.Card), F("parentCustomerId", 0),
        F("mlmCustomerId", 0), F("zoneId", 0), F("zoneForeignId", 0), F("customer_area_status", c.AreaStatus), F("totalExchangedPrizes", Exchanged(c)),
        F("issuedDate", Iso(c.IssuedDate)), F("totalManualDischargedPoints", 0.0), F("totalDischargedPointsInSale", 0.0),
        F("totalDischargedPointsInExchanged", st.Data.Movements.Where(m => m.CustomerId == c.Id && m.Kind == 7).Sum(m => m.Discharged)),
        F("totalDischargedPointsInTransfer", 0.0), F("totalMoneyInSale", 0.0), F("paidMoneyInSale", 0.0),
        F("registration_shop_id", c.RegistrationShopId), F("registration_net_id", 0), F("registration_shop_foreign_id", 0), F("registration_net_foreign_id", 0),
        F("balanceData", F("category", c.Category), F("status", c.Status), F("cardType", 1), F("pointsCharged", c.PointsCharged), F("pointsUsed", c.PointsUsed),
            F("creditsCharged", 0.0), F("creditsUsed", 0.0), F("creditsGiftCharged", 0.0), F("creditsGiftUsed", 0.0), F("rechargesCard", 0.0), F("usesCard", 0),
            F("balance_points", c.Balance), F("balance_credits", 0.0), F("balance_gift_credits", 0.0), F("total_money_in_sale", 0.0), F("paid_money_in_sale", 0.0),
            F("pointsChargedCount", c.ChargedCount), F("pointsUsedCount", c.UsedCount), F("creditsUsedCount", 0), F("creditsGiftUsedCount", 0),
            F("pointsToExpire", 0.0), F("expiredPoints", 0.0), F("pointsToMoney", 0.0)),
        F("personalInfo", F("identityCard", c.IdentityCard), F("name", c.Name), F("surname", c.Surname), F("gender", c.Gender), F("birthdate", Iso(c.Birthdate)),
            F("notes", c.Notes), F("userName", c.UserName),
            F("privacy", F("flags", 0), F("usedForPromotions", c.Promotions), F("usedForStatistics", c.Statistics), F("usedByOthers", c.Others),
                F("canGetCurrentLocation", false), F("canComunicaVerification", true)),
            F("mailContactData", c.Mail), F("mobileContactData", c.Mobile), F("telephoneContactData", c.Telephone), F("faxContactData", ""),
            F("address", c.Address), F("addressNumber", c.AddressNumber), F("addressPrefix", ""), F("zip", c.Zip), F("country", c.Country),
            F("geoLevel1", c.Geo1), F("geoLevel2", c.Geo2), F("geoLevel3", c.Geo3), F("geoLevel4", 0), F("geoLevel5", 0),
            F("facebookId", ""), F("twitterId", ""), F("instagramId", ""), F("youtubeId", ""),
            c.DynamicFields.Select(kv => F("customerDynamicFields", F("id", kv.Key), F("value", kv.Value ?? "")))),
        F("customerAreaFlags", F("flags", 0), F("useWeb", true), F("useiOS", true), F("useAndroid", true), F("useJME", false), F("useBB", false)));

    static bool Same(string a, string b) => a != null && b != null && a.Trim().Equals(b.Trim(), StringComparison.OrdinalIgnoreCase);
    static bool Has(string a, string b) => a != null && a.Contains(b.Trim(), StringComparison.OrdinalIgnoreCase);
}
