/*
 * Remembers which path to use for each INF file, keyed by file name alone. SetInf stores a path,
 * and GetInfPath returns it, or the caller's own argument when nothing was stored.
 */
using System;
using System.Collections.Generic;
using IXVEVO.CommonTools.CSI;
using System.IO;

namespace IXVEVO.PDUObjects.CSI
{
    public class DriverManagement : IDriverManagement
    {
        private ILogger m_logger;
        /// <summary>
        /// Keys are case-insensitive, so "Driver.INF" and "driver.inf" name the same entry.
        /// </summary>
        private Dictionary<string, string> m_infDictionary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public DriverManagement(ILogger logger)
        {
            m_logger = logger;
        }

        public string GetInfPath(string infFile)
        {
            // Strips any directory, so "C:\a\x.inf" looks up "x.inf".
            string key = Path.GetFileName(infFile);

            if (m_infDictionary.ContainsKey(key))
            {
                return m_infDictionary[key];
            }

            return infFile;
        }

        public void SetInf(string infFile, string infFilePath)
        {
            string key = Path.GetFileName(infFile);

            m_logger.LogInfo("setting inf: " + key + " = " + infFilePath, LogCat.PDUTools);
            m_infDictionary[key] = infFilePath;
        }
    }
}
