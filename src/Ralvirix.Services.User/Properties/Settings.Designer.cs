namespace Ralvirix.Services.User.Properties {



    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]

    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.8.1" +

            ".0")]

    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("<soap:Envelope xmlns:soap=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:inb=\"htt" +

            "p://tempuri.org/InboundCheckCustDDLIISWebService/\" xmlns:x50=\"urn:microsoft-dyn" +

            "amics-nav/xmlports/x50016\" xmlns:wsa=\"http://www.w3.org/2005/08/addressing\">\n\t<" +

            "soap:Header>\n\t\t<wsa:Action>http://tempuri.org/InboundCheckCustDDLIISWebService/" +

            "InboundCheckCustDDLIISWebService/CheckCustomer</wsa:Action>\n\t</soap:Header>\n\t<s" +

            "oap:Body>\n\t\t<inb:CheckCustomer>\n\t\t\t<inb:inboundVerifyCustInvCombi>\n\t\t\t\t<x" +

            "50:Contact>\n\t\t\t\t\t<!--Zero or more repetitions:-->\n\t\t\t\t\t<x50:Customer_No>{" +

            "CustomerNumber}</x50:Customer_No>\n\t\t\t\t\t<!--Zero or more repetitions:-->\n\t\t\t\t" +

            "\t<x50:Invoice_No>{InvoiceNumber}</x50:Invoice_No>\n\t\t\t\t</x50:Contact>\n\t\t\t</inb" +

            ":inboundVerifyCustInvCombi>\n\t\t</inb:CheckCustomer>\n\t</soap:Body>\n</soap:Envelo" +

            "pe>")]

        public string RalvirixCustomerRequest {
            get {
                return ((string)(this["RalvirixCustomerRequest"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("http://127.0.0.1:47816/CheckCustomer")]

        [global::System.Configuration.SettingsDescriptionAttribute("Address the customer request is posted to (SOAP 1.2); the default is the CustomerCheck stand-in")]

        public string RalvirixCustomerServiceUrl {
            get {
                return ((string)(this["RalvirixCustomerServiceUrl"]));
            }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]

        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]

        [global::System.Configuration.DefaultSettingValueAttribute("True")]

        [global::System.Configuration.SettingsDescriptionAttribute("If the snapshot of the last session should be loaded on login")]

        public bool LoadSnapshot {
            get {
                return ((bool)(this["LoadSnapshot"]));
            }
        }
    }
}
