// Stand-in for the ERP customer-check web service (the SOAP 1.2 "CheckCustomer" operation the user
// service signs in with): confirms exactly the customer/invoice-number pairs listed in a file.
//
//   dotnet CustomerCheck.dll <pairs file> [port]     (listens on http://127.0.0.1:<port, 47816>/CheckCustomer)
//
// Pairs file: one "customer;invoice" per line; blank lines and lines starting with '#' are skipped.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace CustomerCheck
{
    public static class Program
    {
        private static readonly XNamespace SOAP = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace INB = "http://tempuri.org/InboundCheckCustDDLIISWebService/";
        private static readonly XNamespace X50 = "urn:microsoft-dynamics-nav/xmlports/x50016";

        public static int Main(string[] pArgs)
        {
            if (pArgs.Length < 1 || pArgs.Length > 2)
            {
                Console.Error.WriteLine("usage: CustomerCheck <pairs file> [port]");
                return 2;
            }
            HashSet<(string, string)> tPairs = ReadPairs(pArgs[0]);
            int tPort = pArgs.Length > 1 ? int.Parse(pArgs[1]) : 47816;

            HttpListener tListener = new HttpListener();
            tListener.Prefixes.Add($"http://127.0.0.1:{tPort}/");
            tListener.Start();
            Console.WriteLine($"CustomerCheck stand-in: {tPairs.Count} pair(s), listening on http://127.0.0.1:{tPort}/CheckCustomer");

            while (true)
            {
                HttpListenerContext tContext = tListener.GetContext();
                try
                {
                    Answer(tContext, tPairs);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                }
                finally
                {
                    tContext.Response.Close();
                }
            }
        }

        private static HashSet<(string, string)> ReadPairs(string pPath)
        {
            HashSet<(string, string)> tPairs = new HashSet<(string, string)>();
            foreach (string tLine in File.ReadAllLines(pPath))
            {
                string[] tParts = tLine.Split(';');
                if (tLine.TrimStart().StartsWith("#") || tParts.Length != 2)
                    continue;
                tPairs.Add((tParts[0].Trim(), tParts[1].Trim()));
            }
            return tPairs;
        }

        /// <summary>
        /// A POST to /CheckCustomer with one customer and one invoice number gets a
        /// CheckCustomerResponse whose result says whether that pair is listed; anything else a fault.
        /// </summary>
        private static void Answer(HttpListenerContext pContext, HashSet<(string, string)> pPairs)
        {
            HttpListenerRequest tRequest = pContext.Request;
            if (tRequest.HttpMethod != "POST" || tRequest.Url.AbsolutePath != "/CheckCustomer")
            {
                Write(pContext.Response, 404, Fault("Sender", "only POST /CheckCustomer is served"));
                return;
            }

            XDocument tDoc;
            try
            {
                tDoc = XDocument.Load(tRequest.InputStream);
            }
            catch (Exception e)
            {
                Write(pContext.Response, 400, Fault("Sender", e.Message));
                return;
            }

            XElement tContact = tDoc.Root?.Element(SOAP + "Body")?.Element(INB + "CheckCustomer")
                ?.Element(INB + "inboundVerifyCustInvCombi")?.Element(X50 + "Contact");
            List<XElement> tCustomers = tContact?.Elements(X50 + "Customer_No").ToList();
            List<XElement> tInvoices = tContact?.Elements(X50 + "Invoice_No").ToList();
            if (tCustomers == null || tCustomers.Count != 1 || tInvoices.Count != 1)
            {
                Write(pContext.Response, 400, Fault("Sender", "expected one Customer_No and one Invoice_No in CheckCustomer"));
                return;
            }

            bool tConfirmed = pPairs.Contains((tCustomers[0].Value.Trim(), tInvoices[0].Value.Trim()));
            Console.WriteLine($"CheckCustomer {tCustomers[0].Value}: {(tConfirmed ? "confirmed" : "refused")}");
            XElement tBody = new XElement(INB + "CheckCustomerResponse",
                new XElement(INB + "CheckCustomerResult", tConfirmed ? "true" : "false"));
            Write(pContext.Response, 200, tBody);
        }

        private static XElement Fault(string pCode, string pReason)
            => new XElement(SOAP + "Fault",
                new XElement(SOAP + "Code", new XElement(SOAP + "Value", "soap:" + pCode)),
                new XElement(SOAP + "Reason", new XElement(SOAP + "Text", new XAttribute(XNamespace.Xml + "lang", "en"), pReason)));

        private static void Write(HttpListenerResponse pResponse, int pStatus, XElement pBodyContent)
        {
            XDocument tEnvelope = new XDocument(new XElement(SOAP + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", SOAP.NamespaceName),
                new XElement(SOAP + "Body", pBodyContent)));
            byte[] tBytes = Encoding.UTF8.GetBytes(tEnvelope.ToString(SaveOptions.DisableFormatting));
            pResponse.StatusCode = pStatus;
            pResponse.ContentType = "application/soap+xml; charset=utf-8";
            pResponse.ContentLength64 = tBytes.Length;
            pResponse.OutputStream.Write(tBytes, 0, tBytes.Length);
        }
    }
}
