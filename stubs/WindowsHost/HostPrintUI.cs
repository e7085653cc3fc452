// Stand-in Windows PC (not product code): printui.dll's PrintUIEntryW, for IPrintUIAPI
// (PrintUIAPIMarshaller). It runs the driver and queue commands the product sends against the
// spooler's tables: /if adds the queue (/b; a name in use gets " (Copy N)") with its driver (/m,
// listed in the INF /f) on the port (/r, added when new), /dl deletes a queue, /dd a driver no
// queue uses; /y, /k and /Xs need the queue. It answers with printui's Win32 codes, and the
// spooler must be running.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using IXVEVO.PDUObjects.CSI;

namespace WindowsHost
{
    public class HostPrintUI : IPrintUIAPI
    {
        private const int ERROR_FILE_NOT_FOUND = 2;
        private const int ERROR_INVALID_PARAMETER = 87;
        private const int RPC_S_SERVER_UNAVAILABLE = 1722;
        private const int ERROR_UNKNOWN_PRINTER_DRIVER = 1797;
        private const int ERROR_INVALID_PRINTER_NAME = 1801;
        private const int ERROR_PRINTER_DRIVER_IN_USE = 3001;

        public int PrintUIEntry(string commandLine)
        {
            List<string> words = HostTable.Words(commandLine);
            var args = new Dictionary<string, string>();
            for (int i = 0; i < words.Count; i++)
            {
                // A switch is a slash and letters; a value may be a local path (/f of the driver store here).
                if (IsSwitch(words[i]))
                {
                    args[words[i]] = i + 1 < words.Count && !IsSwitch(words[i + 1]) ? words[i + 1] : string.Empty;
                }
            }
            int code = HostServiceManipulator.State("Spooler") != "Running" ? RPC_S_SERVER_UNAVAILABLE : Run(args);
            HostState.Record("printui " + commandLine + " -> " + code);
            return code;
        }

        private static int Run(Dictionary<string, string> args)
        {
            string name = Value(args, "/n");
            if (args.ContainsKey("/if"))
            {
                return AddPrinter(Value(args, "/b"), Value(args, "/m"), Value(args, "/r"), Value(args, "/f"));
            }
            if (args.ContainsKey("/dd"))
            {
                string driver = Value(args, "/m");
                if (HostTable.Find("drivers", driver) == null)
                {
                    return ERROR_UNKNOWN_PRINTER_DRIVER;
                }
                if (HostTable.Read("printers").Any(p => HostTable.Same(p[1], driver)))
                {
                    return ERROR_PRINTER_DRIVER_IN_USE;
                }
                HostTable.Remove("drivers", driver);
                return 0;
            }
            if (args.ContainsKey("/dl") || args.ContainsKey("/y") || args.ContainsKey("/k") || args.ContainsKey("/Xs"))
            {
                if (HostTable.Find("printers", name) == null)
                {
                    return ERROR_INVALID_PRINTER_NAME;
                }
                if (args.ContainsKey("/dl"))
                {
                    HostTable.Remove("printers", name);
                }
                return 0;
            }
            return ERROR_INVALID_PARAMETER;
        }

        private static int AddPrinter(string name, string driver, string port, string inf)
        {
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(driver) || string.IsNullOrEmpty(port) || string.IsNullOrEmpty(inf))
            {
                return ERROR_INVALID_PARAMETER;
            }
            string infPath = HostTable.LocalPath(inf);
            if (!File.Exists(infPath))
            {
                return ERROR_FILE_NOT_FOUND;
            }
            if (!File.ReadAllText(infPath).Contains("\"" + driver + "\""))
            {
                return ERROR_UNKNOWN_PRINTER_DRIVER;
            }
            // A name in use gets " (Copy 1)", " (Copy 2)", ... as on Windows.
            string given = name;
            for (int copy = 1; HostTable.Find("printers", name) != null; copy++)
            {
                name = given + " (Copy " + copy + ")";
            }
            HostTable.Put("drivers", driver, infPath);
            if (HostTable.Find("ports", port) == null)
            {
                HostTable.Put("ports", port);
            }
            HostTable.Put("printers", name, driver, port);
            return 0;
        }

        private static bool IsSwitch(string word)
        {
            return Regex.IsMatch(word, "^/[A-Za-z]+$");
        }

        private static string Value(Dictionary<string, string> args, string key)
        {
            string value;
            return args.TryGetValue(key, out value) ? value : null;
        }
    }
}
