using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IXRIVAN.Communication;
using IXRIVAN.Misc;

namespace IXRIVAN.Classes
{
    /// <summary>
    /// چاپ متن قالب چاپ پر شده؛ پارامترها در قالب به شکل &lt;نام&gt; می آیند. چاپگر شبکه وقتی
    /// تنظیم PrinterIP هست، وگرنه اولین چاپگر بلوتوث جفت شده
    /// </summary>
    public class Printer
    {
        private readonly string _text;

        public Printer(string text)
        {
            _text = text ?? "";
        }

        public static string SetParameter_String(string name, string value, string text)
        {
            // Placeholder names match in any case: the ledger templates are upper-cased before they are filled.
            return text == null ? null : Regex.Replace(text, Regex.Escape("<" + name + ">"), m => value ?? "", RegexOptions.IgnoreCase);
        }

        public static string SetParameter_Decimal(string name, decimal value, string text)
        {
            return SetParameter_String(name, value.ToString("#,0.##"), text);
        }

        public void Print()
        {
            var buffer = new List<byte>(Encoding.UTF8.GetBytes(_text + "\n\n\n"));
            var ip = SettingsCache.GetKey("PrinterIP");
            if (!string.IsNullOrEmpty(ip))
            {
                int.TryParse(SettingsCache.GetKey("PrinterPort"), out int port);
                new TCPClient(buffer, ip, port > 0 ? port : 9100).SendViaSocket();
                return;
            }
            var device = ClsBluetooth.GetAll().FirstOrDefault();
            if (device != null)
            {
                new ClsBluetooth(device, buffer).Print();
            }
        }
    }
}
