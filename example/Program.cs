/*
 * Shows how FuncLib is called. It first tries to build an FLibProvider and prints whether the
 * constructor threw DllNotFoundException. It then runs static jobs that need no provider: a 7-zip
 * round trip of a repeated text, a small XML document built and read back by path, and three
 * address checks.
 */
using System;
using System.Text;
using System.Xml;
using FuncLib;

namespace FuncLib.Example
{
    internal static class Program
    {
        private static void Main()
        {
            // Instance jobs need an FLibProvider, and its constructor wants the hash of the
            // deployed FuncLib.dll, which callers receive with their licence.
            try
            {
                new FLibProvider("not-the-hash");
                Console.WriteLine("provider: created");
            }
            catch (DllNotFoundException)
            {
                Console.WriteLine("provider: refused (wrong hash)");
            }

            // The static jobs need no provider.
            var text = Encoding.UTF8.GetBytes("FuncLib FuncLib FuncLib FuncLib FuncLib FuncLib FuncLib FuncLib");
            var packed = FLibCompression.Compress7zip(text);
            var unpacked = Encoding.UTF8.GetString(FLibCompression.Decompress7zip(packed));
            Console.WriteLine("7-zip: " + text.Length + " bytes -> " + packed.Length + " bytes -> \"" + unpacked + "\"");

            XmlDocument document = FLibXML.XMLDocumentNew("computers");
            FLibXML.XMLNodeAdd(ref document, "/computers", "computer", "server01", FLibXMLModes.Append);
            Console.WriteLine("xml: " + document.OuterXml);
            Console.WriteLine("xml: /computers/computer = " + FLibXML.XMLNodeGetInnerText(ref document, "/computers/computer"));

            Console.WriteLine("valid address 192.168.1.10: " + FLibValidation.IsIPAddress("192.168.1.10"));
            // The last pair holds G, which is not a hexadecimal digit, so this check is given a
            // malformed address.
            Console.WriteLine("valid MAC 00-11-22-33-44-5G: " + FLibValidation.IsMACAddress("00-11-22-33-44-5G"));
            Console.WriteLine("valid mail someone@example.com: " + FLibValidation.IsMailAddress("someone@example.com"));
        }
    }
}
