namespace Rallanix.Resx {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources_es_SV {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources_es_SV() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((object.ReferenceEquals(resourceMan, null))) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Rallanix.Resx.AppResources.es-SV", typeof(AppResources_es_SV).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string CountryName {
            get {
                return ResourceManager.GetString("CountryName", resourceCulture);
            }
        }
        
        internal static string CountryCodePhone {
            get {
                return ResourceManager.GetString("CountryCodePhone", resourceCulture);
            }
        }
        
        internal static string CountryCodePhoneRequest {
            get {
                return ResourceManager.GetString("CountryCodePhoneRequest", resourceCulture);
            }
        }
        
        internal static string State {
            get {
                return ResourceManager.GetString("State", resourceCulture);
            }
        }
        
        internal static string Delegation {
            get {
                return ResourceManager.GetString("Delegation", resourceCulture);
            }
        }
        
        internal static string LoginLabel {
            get {
                return ResourceManager.GetString("LoginLabel", resourceCulture);
            }
        }
        
        internal static string DocumentLabel {
            get {
                return ResourceManager.GetString("DocumentLabel", resourceCulture);
            }
        }
        
        internal static string SelectState {
            get {
                return ResourceManager.GetString("SelectState", resourceCulture);
            }
        }
        
        internal static string RegisterMe {
            get {
                return ResourceManager.GetString("RegisterMe", resourceCulture);
            }
        }
        
        internal static string Street {
            get {
                return ResourceManager.GetString("Street", resourceCulture);
            }
        }
        
        internal static string SaleIdCard {
            get {
                return ResourceManager.GetString("SaleIdCard", resourceCulture);
            }
        }
        
        internal static string CardPlaceholder {
            get {
                return ResourceManager.GetString("CardPlaceholder", resourceCulture);
            }
        }
        
        internal static string LoginText1 {
            get {
                return ResourceManager.GetString("LoginText1", resourceCulture);
            }
        }
        
        internal static string LoginText2 {
            get {
                return ResourceManager.GetString("LoginText2", resourceCulture);
            }
        }
        
        internal static string ContactPhone {
            get {
                return ResourceManager.GetString("ContactPhone", resourceCulture);
            }
        }
        
        internal static string ContactNumberPhone {
            get {
                return ResourceManager.GetString("ContactNumberPhone", resourceCulture);
            }
        }
        
        internal static string ContactEmail {
            get {
                return ResourceManager.GetString("ContactEmail", resourceCulture);
            }
        }
        
        internal static string ContactSchedule {
            get {
                return ResourceManager.GetString("ContactSchedule", resourceCulture);
            }
        }
        
        internal static string ContactFacebook {
            get {
                return ResourceManager.GetString("ContactFacebook", resourceCulture);
            }
        }
        
        internal static string ContactTwitter {
            get {
                return ResourceManager.GetString("ContactTwitter", resourceCulture);
            }
        }
        
        internal static string ContactYoutube {
            get {
                return ResourceManager.GetString("ContactYoutube", resourceCulture);
            }
        }
        
        internal static string ContactInstagram {
            get {
                return ResourceManager.GetString("ContactInstagram", resourceCulture);
            }
        }
        
        internal static string FacebookLink {
            get {
                return ResourceManager.GetString("FacebookLink", resourceCulture);
            }
        }
        
        internal static string TwitterLink {
            get {
                return ResourceManager.GetString("TwitterLink", resourceCulture);
            }
        }
        
        internal static string YoutubeLink {
            get {
                return ResourceManager.GetString("YoutubeLink", resourceCulture);
            }
        }
        
        internal static string InstagramLink {
            get {
                return ResourceManager.GetString("InstagramLink", resourceCulture);
            }
        }
        
        internal static string WriteUsContact {
            get {
                return ResourceManager.GetString("WriteUsContact", resourceCulture);
            }
        }
        
        internal static string ContactName {
            get {
                return ResourceManager.GetString("ContactName", resourceCulture);
            }
        }
        
        internal static string ContactUserPhone {
            get {
                return ResourceManager.GetString("ContactUserPhone", resourceCulture);
            }
        }
        
        internal static string ContactUserEmail {
            get {
                return ResourceManager.GetString("ContactUserEmail", resourceCulture);
            }
        }
        
        internal static string ContactMessage {
            get {
                return ResourceManager.GetString("ContactMessage", resourceCulture);
            }
        }
    }
}
