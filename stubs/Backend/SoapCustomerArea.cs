// Stand-in for the program's customer-area SOAP service: sessions, login, profile, codes, prizes,
// exchanges, news, pushes, polls, reviews and sales, all answered from the Store.
using System.Xml.Linq;

namespace Backend;

public partial class Soap
{
    Customer caCustomer;

    object[] Ok(params object[] rest) => new object[] { E("answerCode", 0) }.Concat(rest).ToArray();

    object CustomerArea(string name, XElement op)
    {
        if (name == "SynchroRequest")
        {
            Need(V(op, "campaignId") == null || L(op, "campaignId") == cfg.CampaignId, 9);
            return Ok(E("session", st.NewSession("CA").Id));
        }
        var session = st.GetSession("CA", SessionId(op));
        Need(session != null, 998);
        if (name == "LoginRequest") return Login(session, op);
        string[] anonymous = { "ChangePasswordByRecoveryRequest", "GenerateRecoveryCodeRequest", "GetCampaignRequest", "GetDynamicFieldsRequest",
            "GetGeoLevelsRequest", "VerifyEmailRequest", "RegistrationVCWithVerificationCodeRequest", "GetCountriesRequest", "ReSendRecoveryCodeToEmailRequest" };
        caCustomer = session.CustomerId is long id ? st.CustomerById(id) : null;
        if (!anonymous.Contains(name)) Need(caCustomer != null, 998);
        var c = caCustomer;
        switch (name)
        {
            case "GetCustomerRequest": return Ok(CaCustomer(c));
            case "ModifyCustomerRequest":
                ApplyPersonal(c, C(op, "customer"), true);
                return Ok(CaCustomer(c));
            case "ChangePasswordRequest":
                Need(V(op, "password") != null, 9);
                c.Password = C(op, "password").Value;
                return Ok();
            case "GenerateRecoveryCodeRequest":
            case "ReSendRecoveryCodeToEmailRequest":
            {
                var r = FindByContact(V(op, "email"), V(op, "mobile"));
                Need(r != null, 2);
                bool sms = V(op, "mobile") != null;
                st.SendCode("recovery", r.Id.ToString(), sms ? V(op, "mobile") : V(op, "email"), sms ? "sms-recovery" : "mail-recovery");
                return Ok();
            }
            case "ChangePasswordByRecoveryRequest":
            {
                var r = FindByContact(V(op, "email"), V(op, "mobile"));
                Need(r != null, 2);
                Need(st.CheckCode("recovery", r.Id.ToString(), V(op, "verificationCode")), 3);
                Need(V(op, "newPassword") != null, 9);
                r.Password = C(op, "newPassword").Value;
                return Ok();
            }
            case "VerifyEmailRequest":
            {
                string mobile = V(op, "mobile"), email = V(op, "email");
                Need(mobile != null || email != null, 9);
                Need(FindByContact(email, mobile) == null, 4);
                st.SendCode("register", Store.Digits(mobile) + "|" + email?.ToLowerInvariant(), mobile ?? email, mobile != null ? "sms-registration" : "mail-registration");
                return Ok();
            }
            case "RegistrationVCWithVerificationCodeRequest":
            {
                var cust = C(op, "customer");
                var p = C(cust, "personalInfo");
                string mobile = V(p, "mobileContactData"), email = V(p, "mailContactData");
                bool ok = st.CheckCode("register", Store.Digits(mobile) + "|" + email?.ToLowerInvariant(), V(op, "verificationCode"))
                    || st.CheckCode("register", Store.Digits(mobile) + "|", V(op, "verificationCode"));
                Need(ok, 3);
                Need(V(op, "password") != null, 9);
                var n = NewCustomer(p, null, V(cust, "categoryId") ?? cfg.FinalUserCategory.ToString());
                n.Password = C(op, "password").Value;
                if (L(cust, "registrationShopId") > 0) n.RegistrationShopId = L(cust, "registrationShopId");
                return Ok();
            }
            case "SendPlayerIdRequest": c.PlayerId = V(op, "playerId"); return Ok();
            case "GetCampaignRequest": return Ok(Campaign());
            case "GetDynamicFieldsRequest":
            {
                var (rows, pag) = Page(st.Data.DynamicFields, op);
                return Ok(rows.Select(f => E("dynamicFields", E("id", f.Id), E("campaignID", cfg.CampaignId), E("name", f.Name),
                    E("flags", E("flags", 0), E("isEnabled", true), E("isMandatory", f.Mandatory), E("isVisible", f.Visible), E("chargePoints", false)),
                    E("order", f.Order), f.Options.Select(o => E("options", E("id", o.Id), E("value", o.Value), E("useDefaultValue", false))),
                    E("representation", f.Representation), E("type", E("id", f.DataType), E("dataType", f.DataType), E("length", 100)))), pag);
            }
            case "GetGeoLevelsRequest":
            {
                long father = L(op, "fatherId");
                var (rows, pag) = Page(st.Data.Geo.Where(g => g.Father == father).OrderBy(g => g.Name), op);
                return Ok(rows.Select(g => E("geoLevel", E("id", g.Id), E("name", g.Name))), pag);
            }
            case "GetCountriesRequest":
            {
                var (rows, pag) = Page(new[] { (cfg.CountryCode, cfg.CountryName) }, op);
                return Ok(rows.Select(x => E("countries", E("id", x.Item1), E("name", x.Item2))), pag);
            }
            case "GetMessageSendPushRequest":
            {
                var from = Date(V(op, "dateFrom")) ?? DateTime.MinValue; var to = Date(V(op, "dateTo")) ?? DateTime.MaxValue;
                if (to.TimeOfDay == TimeSpan.Zero && to < DateTime.MaxValue.Date) to = to.AddDays(1);
                var all = st.Data.Pushes.Where(p => p.CustomerId == c.Id && Date(p.Date) >= from && Date(p.Date) < to).OrderByDescending(p => Date(p.Date));
                var (rows, pag) = Page(all, op);
                return Ok(rows.Select(p => E("messageSend", E("id", p.Id), E("subject", p.Subject), E("body", p.Body), E("promotionId", 0),
                    E("newId", 0), E("status", p.Status), E("sendingDate", Iso(p.Date)))), pag);
            }
            case "ReadPushRequest":
            {
                var p = st.Data.Pushes.FirstOrDefault(x => x.Id == L(op, "idMessage") && x.CustomerId == c.Id);
                Need(p != null, 16);
                p.Status = 5;
                return Ok();
            }
            case "GetNewsRequest":
            {
                var now = DateTime.Now;
                var all = st.Data.News.Where(n => (Date(n.Expire) ?? DateTime.MaxValue) >= now).OrderByDescending(n => Date(n.Issued));
                var (rows, pag) = Page(all, op);
                return Ok(rows.Select(n => E("news", E("id", n.Id), E("title", n.Title), E("summaryText", n.Summary), E("fullText", n.Text),
                    E("image", Abs(n.Image)), E("issuedDate", Iso(n.Issued)), E("expireDate", Iso(n.Expire)), E("viewDate", Iso(n.Issued)),
                    E("seen", n.SeenBy.Contains(c.Id)), E("seenCount", n.SeenBy.Count))), pag);
            }
            case "ReadNewsRequest":
            {
                var n = st.Data.News.FirstOrDefault(x => x.Id == L(op, "idNews"));
                Need(n != null, 16);
                if (!n.SeenBy.Contains(c.Id)) n.SeenBy.Add(c.Id);
                return Ok();
            }
            case "GetShopsRequest":
            {
                var (rows, pag) = Page(st.Data.Shops, op);
                return Ok(rows.Select(s => E("shops", E("id", s.Id), E("name", s.Name), E("description", s.Description))), pag);
            }
            case "GetShopsBySellerDealerRequest":
            {
                var (rows, pag) = Page(st.Data.Shops, op);
                return Ok(rows.Select(s => E("shops", E("id", s.Id), E("name", s.Name), E("description", s.Description),
                    E("behaviorFlags", E("isEnabled", s.Enabled), E("visible", true)))), pag);
            }
            case "GetMovementsRequest":
            {
                var from = Date(V(op, "initialDate")) ?? DateTime.MinValue; var to = Date(V(op, "finalDate")) ?? DateTime.MaxValue;
                var all = st.Data.Movements.Where(m => m.CustomerId == c.Id && (V(op, "kind") == null || m.Kind == L(op, "kind"))
                    && Date(m.Date) >= from && Date(m.Date) <= to).OrderByDescending(m => Date(m.Date)).ThenByDescending(m => m.Id);
                var (rows, pag) = Page(all, op);
                return Ok(E("movements", rows.Select(m => E("movement", E("id", m.Id), E("campaign", cfg.CampaignId), E("terminal", 1), E("card", c.Card),
                    E("cardOld", ""), E("kind", m.Kind), E("customer", c.Id), E("operator", 1), E("chargedCredits", 0.0), E("dischargedCredits", 0.0),
                    E("chargedPoints", m.Charged), E("dischargedGiftCredits", 0.0), E("dischargedPoints", m.Discharged), E("chargedPointsStatus", 0.0),
                    E("dischargedPointsStatus", 0.0), E("currencyConversion", 1.0), E("profitMoneyLocal", 0.0), E("totalMoney", m.Money), E("totalBenefits", 0.0),
                    E("dateTime", Iso(m.Date)), E("localTime", Iso(m.Date)), E("notes", m.Notes)))), pag);
            }
            case "GetExchangedPrizesRequest":
            case "GetNotExchangedPrizesRequest":
            {
                bool delivered = name == "GetExchangedPrizesRequest";
                var from = Date(V(op, "deliverDateFrom")) ?? DateTime.MinValue; var to = Date(V(op, "deliverDateTo")) ?? DateTime.MaxValue;
                bool pending = V(op, "pendingReviews") == "1";
                var all = st.Data.Exchanges.Where(x => x.CustomerId == c.Id).OrderByDescending(x => Date(x.Date))
                    .Select(x => (x, items: x.Items.Where(i => i.Delivered == delivered && (!delivered || (Date(i.DeliverDate) >= from && Date(i.DeliverDate) <= to)))
                        .Where(i => !pending || (i.UseReview && i.StarRate == 0)).ToList()))
                    .Where(t => t.items.Count > 0);
                var (rows, pag) = Page(all, op);
                return Ok(rows.Select(t => E("prizes", E("id", t.x.Id), E("code", t.x.Code),
                    delivered ? E("flags", E("flags", 0), E("enabled", true), E("retiredAllPrizes", t.items.Count == t.x.Items.Count)) : null,
                    t.items.Select(i => ExchangeItem(t.x, i, delivered)))), pag);
            }
            case "GetPollsByCustomerRequest":
            {
                var (rows, pag) = Page(st.Data.Polls, op);
                return Ok(rows.Select(p => E("polls", E("id", p.Id), E("title", p.Title), E("flags", E("isEnabled", true), E("isTrivia", false)),
                    E("dateFrom", "2020-01-01T00:00:00"), E("dateTo", "2099-12-31T00:00:00"), E("urlImage", ""), E("effectiveDays", "0"),
                    p.Questions.Select(q => E("questions", E("id", q.Id), E("description", q.Description), E("kind", q.Kind), E("appliedInCalculation", false),
                        E("orderToShow", q.Order), q.Choices.Select(ch => E("choices", E("id", ch.Id), E("description", ch.Description), E("flags", E("isCorrect", false)))))))), pag);
            }
            case "AnswerPollRequest":
            {
                var poll = st.Data.Polls.FirstOrDefault(p => p.Id == V(op, "pollID"));
                Need(poll != null, 11);
                var answers = op.Elements().Where(x => x.Name.LocalName == "questionsAnswers").ToList();
                Need(answers.Count > 0, 9);
                foreach (var a in answers)
                {
                    var q = poll.Questions.FirstOrDefault(x => x.Id == L(a, "questionID"));
                    Need(q != null, 9);
                    var choices = a.Elements().Where(x => x.Name.LocalName == "answerChoiceID").Select(x => long.TryParse(x.Value, out var v) ? v : 0).ToList();
                    Need(choices.All(ch => q.Choices.Any(x => x.Id == ch)), 9);
                    st.PollAnswers.Add(new PollAnswer { PollId = poll.Id, CustomerId = c.Id, QuestionId = q.Id, Text = V(a, "answerStringValue") ?? V(a, "answerLongValue"), Choices = choices });
                }
                if (!poll.AnsweredBy.Contains(c.Id)) poll.AnsweredBy.Add(c.Id);
                return Ok();
            }
            case "GetPrizesByCustomerRequest":
            {
                var all = st.Data.Prizes.Where(p => (V(op, "catalogId") == null || p.CatalogId == L(op, "catalogId"))
                    && (V(op, "prizeID") == null || p.Id == L(op, "prizeID")) && (V(op, "categoryId") == null || p.CategoryId == L(op, "categoryId"))
                    && (V(op, "prizeCode") == null || p.Code == V(op, "prizeCode"))
                    && (V(op, "prizeEnabled") == null || p.Enabled == V(op, "prizeEnabled").Equals("true", StringComparison.OrdinalIgnoreCase))
                    && (!"true".Equals(V(op, "useBalanceCustomer"), StringComparison.OrdinalIgnoreCase) || p.Points <= c.Balance)).OrderBy(p => p.Id);
                var (rows, pag) = Page(all, op);
                return Ok(rows.Select(p =>
                {
                    var cat = st.Data.PrizeCategories.FirstOrDefault(x => x.Id == p.CategoryId);
                    return E("prizeList", E("id", p.Id), E("name", p.Name), E("description", p.Description), E("points", p.Points), E("mark", p.Mark),
                        E("moneyValue", 0.0), E("stock", p.Stock), E("maxToExchange", p.MaxToExchange), E("prizeCode", p.Code),
                        cat == null ? null : E("category", E("id", cat.Id), E("description", cat.Description), E("idFather", cat.Father), E("order", cat.Order), E("imageFile", "")),
                        E("flags", E("enabled", p.Enabled), E("mixedPayment", false), E("onlyMoneyToPay", false), E("outstandingPrize", false)),
                        E("pathImage", p.Image), E("pathImageAbsolute", cfg.PublicUrl + "/images/" + p.Image), E("issueDate", "2024-01-01T00:00:00"),
                        E("foreignId", 0), E("idCatalog", p.CatalogId), E("minimunPointsEP", 0), E("shippingCostLocal", 0), E("shippingCostForeign", 0),
                        E("suggestedRetailPrice", 0), E("currencyId", 1), E("currencySymbol", "C$"), E("termsAndConditions", ""), E("avgQualification", AvgStars(p.Id)));
                }), pag);
            }
            case "GetPrizesCategoriesRequest":
            {
                var (rows, pag) = Page(st.Data.PrizeCategories.OrderBy(x => x.Id), op);
                return Ok(rows.Select(x => E("categoryList", E("id", x.Id), E("description", x.Description), E("idFather", x.Father), E("order", x.Order),
                    E("imageFile", ""), E("flags", E("enabled", true), E("outstandingPrizeCategory", false)))), pag);
            }
            case "GetCatalogsByCustomerRequest":
                return Ok(st.Data.Catalogs.Select(x => E("catalogs", E("id", x.Id), E("description", x.Description), E("flags", E("enable", true), E("validate", true)))));
            case "GetPromotionsOfTargetRequest":
                return Ok(st.Data.Promotions.Where(p => V(op, "status") == null || p.Status == L(op, "status")).Select(p => E("promotions", E("id", p.Id),
                    E("description", p.Description), E("summaryText", p.Summary), E("fullText", p.Text), E("urlImage", Abs(p.Image)))));
            case "NewCardByCardRequest":
            {
                Need(IsSeller(c), 9);
                var cust = C(op, "customer");
                Need(V(cust, "card") != null, 9);
                var n = NewCustomer(C(cust, "personalInfo"), V(cust, "card"), cfg.FinalUserCategory.ToString());
                n.AreaStatus = 0;
                n.RegistrationShopId = L(op, "nodeId");
                return Ok();
            }
            case "OfflineSaleByCardRequest":
            case "SaleByCardRequest":
            {
                Need(IsSeller(c), 9);
                var target = st.Data.Customers.FirstOrDefault(x => x.Card == V(op, "card"));
                Need(target != null, 2);
                Need(target.Status == 1 && !target.CardLocked, 8);
                var products = op.Elements().Where(x => x.Name.LocalName == "productList").ToList();
                double money = D(V(op, "totalMoney"));
                if (money <= 0) money = products.Sum(p => D(V(p, "price")) * Math.Max(1, D(V(p, "amount"))));
                Need(money > 0, 9);
                double points = Math.Floor(money * cfg.PointsPerMoney);
                var notes = string.Join(" ", new[] { V(op, "ticketID") != null ? "Ticket " + V(op, "ticketID") : null, V(op, "notes") }.Where(s => s != null));
                var m = st.AddMovement(target, 2, points, 0, notes, L(op, "nodeId"), money, Date(V(op, "localTime"))?.ToString("yyyy-MM-ddTHH:mm:ss"));
                return Ok(E("customer", E("pointsCharged", target.PointsCharged)), E("movement", E("id", m.Id), E("chargedPoints", m.Charged)));
            }
            case "WriteReviewPrizesRequest":
            {
                long mov = L(op, "movementId");
                var reviews = op.Elements().Where(x => x.Name.LocalName == "prizesReviews").ToList();
                Need(reviews.Count > 0, 9);
                foreach (var r in reviews)
                {
                    var item = st.Data.Exchanges.Where(x => x.CustomerId == c.Id).SelectMany(x => x.Items)
                        .FirstOrDefault(i => i.MovementDeliverId == mov && i.PrizeId == L(r, "prizeId"));
                    Need(item != null, 16);
                    int stars = (int)L(r, "starRate");
                    Need(stars >= 1 && stars <= 5, 9);
                    item.StarRate = stars; item.Review = V(r, "review") ?? "";
                }
                return Ok();
            }
            case "ExchangePrizesRequest": return ExchangePrizes(c, op);
            case "GetVoucherCatalogListRequest": return Ok();
            case "GetWishlistRequest": case "WishlistRequest": case "PrizeSeenRequest": return Ok();
        }
        throw new Fail(10);
    }

    object Login(Session session, XElement op)
    {
        string user = C(op, "username")?.Value?.Trim();
        var c = st.Data.Customers.FirstOrDefault(x => user != null && (user.Equals(x.UserName, StringComparison.OrdinalIgnoreCase) || user.Equals(x.IdentityCard, StringComparison.OrdinalIgnoreCase)));
        Need(c != null, 2);
        Need(c.Password != null && c.Password == C(op, "password")?.Value, 1);
        Need(c.Status == 1 && !c.CardLocked, 8);
        session.CustomerId = c.Id;
        var camp = st.Data.Campaign;
        return Ok(CaCustomer(c), E("campaign", E("id", cfg.CampaignId), E("code", camp["code"]?.ToString()), E("name", camp["name"]?.ToString()),
            E("amountLastMovements", 20), E("pointsTag", camp["pointsTag"]?.ToString()), E("creditsTag", camp["creditsTag"]?.ToString()), E("amountPrizes", 100),
            E("amountDayNewsPrizes", 30), E("rights"), E("operativeFlagsDTO")));
    }

    XElement CaCustomer(Customer c) => E("customer",
        E("id", c.Id), E("card", c.Card), E("status", c.Status), E("fidelyCode", c.Card), E("parentCustomerId", 0), E("totalExchangedPrizes", Exchanged(c)),
        E("identityCard", c.IdentityCard), E("category", c.Category), E("name", c.Name), E("surname", c.Surname), E("gender", c.Gender),
        E("birthdate", Iso(c.Birthdate)), E("notes", c.Notes), E("userName", c.UserName), E("pincode", ""),
        E("expiration", DateTime.Now.AddYears(2).ToString("yyyy-MM-ddT00:00:00")),
        E("flags", E("flags", 0), E("activatedFromPointsCharge", false), E("nameChanged", false)),
        E("privacy", E("usedByGral", true), E("usedByOthers", c.Others), E("usedForPromotions", c.Promotions), E("usedForStatistics", c.Statistics)),
        E("cardType", 1), E("languageId", 1), E("pointsCharged", c.PointsCharged), E("pointsChargedCount", (double)c.ChargedCount),
        E("pointsUsed", c.PointsUsed), E("pointsUsedCount", (double)c.UsedCount), E("pointsStatusCharged", 0.0), E("pointsMLMCharged", 0.0),
        E("pointsStatusUsed", 0.0), E("pointsMLMUsed", 0.0), E("creditsCharged", 0.0), E("creditsUsed", 0.0), E("creditsGiftCharged", 0.0),
        E("rechargesCard", 0), E("usesCard", 0), E("lastMovement", Iso(st.Data.Movements.Where(m => m.CustomerId == c.Id).Select(m => m.Date).Max())),
        E("mailContactData", c.Mail), E("mobileContactData", c.Mobile), E("telephoneContactData", c.Telephone), E("faxContactData", ""),
        E("address", c.Address), E("addressNumber", c.AddressNumber), E("addressPrefix", ""), E("zip", c.Zip),
        E("percentajePointsParentCustomer", 0.0), E("percentajeCreditsParentCustomer", 0.0), E("geo_lat", 0.0), E("geo_long", 0.0),
        E("country", c.Country), E("geoLevel1", c.Geo1), E("geoLevel2", c.Geo2), E("geoLevel3", c.Geo3), E("geoLevel4", 0), E("geoLevel5", 0),
        E("balance_points", c.Balance), E("balance_credits", 0.0), E("balance_gift_credits", 0.0), E("pointsToExpire", 0.0), E("expiredPoints", 0.0),
        E("customer_area_status", c.AreaStatus), E("totalMoneyInSale", st.Data.Movements.Where(m => m.CustomerId == c.Id).Sum(m => m.Money)),
        E("paidMoneyInSale", 0.0), E("totalMlmChildren", 0), E("totalManualDischargedPoints", 0.0), E("totalDischargedPointsInSale", 0.0),
        E("totalDischargedPointsInExchanged", st.Data.Movements.Where(m => m.CustomerId == c.Id && m.Kind == 7).Sum(m => m.Discharged)),
        E("totalDischargedPointsInTransfer", 0.0),
        c.DynamicFields.Select(kv => E("customerDynamicFields", E("id", kv.Key), E("value", kv.Value ?? ""))),
        E("registration_shop_id", c.RegistrationShopId), E("registration_net_id", 0), E("registration_shop_foreign_id", 0), E("registration_net_foreign_id", 0));

    XElement Campaign()
    {
        var camp = st.Data.Campaign;
        var fields = camp["fields"]?.AsObject();
        string[] names = { "Name", "Surname", "Birthdate", "Address", "AddressPrefix", "ZipCode", "Country", "GeoLevels", "DNI", "DNIType", "Telephone", "Fax",
            "Mobile", "Email", "Gender", "Notes", "CustomerDataCanBeUsedForPromotions", "CustomerDataCanBeUsedForStatistics", "CustomerDataCanBeUsedByOthers",
            "AccountNumber", "FrequentFlyerNumber" };
        bool Flag(string n, char k) => (fields?[n]?.ToString() ?? "").Contains(k);
        return E("campaign", E("id", cfg.CampaignId), E("code", (int?)camp["code"] ?? 1), E("name", camp["name"]?.ToString()), E("description", camp["description"]?.ToString()),
            E("dirLogo", ""), E("pathImageAbsolute", ""), E("pointsTag", camp["pointsTag"]?.ToString()), E("creditsTag", camp["creditsTag"]?.ToString()),
            E("amountDaysExpiration", 730), E("amountLastMovement", 20), E("amountPrizes", 100),
            E("completeCustomerFields", names.SelectMany(n => new[] { E("show" + n, Flag(n, 's')), E("isMandatory" + n, Flag(n, 'm')), E("isReadOnly" + n, Flag(n, 'r')) })));
    }

    XElement PrizeInner(Prize p)
    {
        var cat = st.Data.PrizeCategories.FirstOrDefault(x => x.Id == p.CategoryId);
        return E("prize", E("id", p.Id), E("name", p.Name), E("description", p.Description), E("points", p.Points), E("moneyValue", 0.0), E("stock", p.Stock),
            E("maxToExchange", p.MaxToExchange), E("prizeCode", p.Code), cat == null ? null : E("category", E("id", cat.Id), E("description", cat.Description)),
            E("pathImage", p.Image), E("issueDate", "2024-01-01T00:00:00"), E("foreignId", 0), E("idCatalog", p.CatalogId), E("minimunPointsEP", 0),
            E("shippingCostLocal", 0), E("shippingCostForeign", 0), E("suggestedRetailPrice", 0), E("currencyId", 1), E("currencySymbol", "C$"));
    }

    XElement ExchangeItem(Exchange x, ExchangeItem i, bool delivered)
    {
        var p = st.Data.Prizes.First(q => q.Id == i.PrizeId);
        return E("prize", E("id", i.Id), E("exchangeDate", Iso(x.Date)),
            delivered ? E("deliverDate", Iso(i.DeliverDate)) : null,
            delivered ? E("flags", E("flags", 0), E("availableForRetirement", false), E("ordered", true), E("retired", true), E("sentToShop", true), E("inStock", true),
                E("confirmed", true), E("returnedForDamage", false), E("notDeliveredCustomerMissing", false), E("inTransit", false), E("refunded", false)) : null,
            E("points", i.Points), E("moneyUsed", 0.0), E("quantity", i.Quantity), PrizeInner(p), E("foilNumber", x.Code), E("name", p.Name),
            E("shippingCost", E("shippingCost", 0.0), E("shippingTaxes", 0.0)),
            delivered ? E("movementDeliver", E("id", i.MovementDeliverId)) : null,
            delivered ? E("review", E("useReview", i.UseReview), E("starRate", i.StarRate)) : null,
            delivered ? E("trackingSend", E("shippingDate", Iso(i.DeliverDate)), E("shippingDocumentNbr", x.Code), E("sendingCompany", "Entrega local"), E("trackingNumber", x.Code)) : null,
            E("discountVoucherPointsApplyCount", 0));
    }

    object ExchangePrizes(Customer c, XElement op)
    {
        Need(c.Status == 1 && !c.CardLocked, 8);
        var lines = op.Elements().Where(x => x.Name.LocalName == "exchangeablePrizes").ToList();
        Need(lines.Count > 0, 9);
        var wanted = new List<(Prize p, int qty, long shop)>();
        foreach (var l in lines)
        {
            var p = st.Data.Prizes.FirstOrDefault(x => x.Id == L(l, "prizeId") && (V(l, "prizeCode") == null || x.Code == V(l, "prizeCode")));
            Need(p != null && p.Enabled, 7);
            int qty = (int)L(l, "quantity");
            Need(qty > 0 && qty <= p.MaxToExchange, 9);
            Need(p.Stock >= qty + wanted.Where(w => w.p == p).Sum(w => w.qty), 6);
            wanted.Add((p, qty, L(l, "shopId")));
        }
        double total = wanted.Sum(w => w.p.Points * w.qty);
        Need(total <= c.Balance, 5);
        var ship = C(op, "shippingInformation");
        var m = st.AddMovement(c, 7, 0, total, "Canje de premios", wanted[0].shop);
        var ex = new Exchange { Id = st.NewId(), CustomerId = c.Id, MovementId = m.Id, Date = m.Date, Code = "P" + m.Id,
            Notes = string.Join(", ", new[] { V(op, "notes"), V(ship, "address1"), V(ship, "address2"), V(ship, "address3"), V(ship, "contactTelephone") }.Where(s => s != null)) };
        foreach (var w in wanted)
        {
            w.p.Stock -= w.qty;
            ex.Items.Add(new ExchangeItem { Id = st.NewId(), PrizeId = w.p.Id, CatalogId = w.p.CatalogId, Quantity = w.qty, Points = w.p.Points * w.qty });
        }
        st.Data.Exchanges.Add(ex);
        return Ok();
    }

    /// <summary>Marks an exchange delivered (the warehouse's part), with its delivery movement.</summary>
    public bool Deliver(long exchangeId)
    {
        lock (st.Lock)
        {
            var ex = st.Data.Exchanges.FirstOrDefault(x => x.Id == exchangeId);
            if (ex == null) return false;
            var m = st.AddMovement(st.CustomerById(ex.CustomerId), 8, 0, 0, "Entrega de premio " + ex.Code);
            foreach (var i in ex.Items.Where(i => !i.Delivered)) { i.Delivered = true; i.DeliverDate = m.Date; i.MovementDeliverId = m.Id; }
            return true;
        }
    }

    Customer FindByContact(string email, string mobile) => st.Data.Customers.FirstOrDefault(x =>
        (email != null && email.Equals(x.Mail, StringComparison.OrdinalIgnoreCase)) || (mobile != null && Store.SamePhone(mobile, x.Mobile)));

    bool IsSeller(Customer c) => st.Data.Categories.Any(k => k.Id.ToString() == c.Category && (k.Seller || k.Dealer));
    double AvgStars(long prizeId)
    {
        var r = st.Data.Exchanges.SelectMany(x => x.Items).Where(i => i.PrizeId == prizeId && i.StarRate > 0).ToList();
        return r.Count == 0 ? 0.0 : Math.Round(r.Average(i => (double)i.StarRate), 1);
    }
    string Abs(string img) => string.IsNullOrEmpty(img) || img.StartsWith("http") ? img : cfg.PublicUrl + "/images/" + img;
}
