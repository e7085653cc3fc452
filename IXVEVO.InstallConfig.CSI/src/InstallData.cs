/*
 * Keeps a per-instance XML record of printer installs on disk and reads such a record back.
 * CreateData loads any existing record and moves its last install into the history array. It then
 * builds a new last-install node from its arguments and the selection properties, and serializes
 * the result over the file. Reading is a separate path: SetupReadData deserializes a given file
 * into m_readInstallDataXml, and every GetLastInstall method and GetAllPrinterPortNames throws
 * until that call has succeeded. Null values are written as the "uninitialized" placeholder, which
 * the port-name filter drops again when reading.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.InstallConfig.CSI
{
	public class InstallData : IInstallData
	{
		#region consts

		/// <summary>
		/// Placeholder written in place of null values; IsValidPortName rejects it in any letter
		/// case, so it never comes back as a port name.
		/// </summary>
		private const string Uninitialized = "uninitialized";

		#endregion

		#region fields

        private readonly ILogger m_logger;
        private readonly IInstallerConfig m_installerConfig;
        private readonly string m_installDataFileName;
        /// <summary>
        /// Record loaded by SetupReadData for the readers. It is null until a read succeeds and is
        /// independent of the file that CreateData writes.
        /// </summary>
        private InstallDataXML m_readInstallDataXml;

        #endregion

        #region constructor

        /// <summary>
        /// The file path is fixed here and never changes afterwards. InstanceID is inserted with
        /// string.Insert, which throws if the ID is null.
        /// </summary>
        public InstallData(ILogger logger, IInstallerConfig installerConfig)
        {
            m_logger = logger;
            m_installerConfig = installerConfig;
			string tempInstallDataPath = m_installerConfig.InstallationInfo.InstallDataPathPrefix;
			string tempInstallDataFileName = m_installerConfig.InstallationInfo.InstallDataFileName;
			string fileExtension = Path.GetExtension(tempInstallDataFileName);

			// The instance ID goes just before the last extension, e.g. "InstallData.xml" with ID
			// "42" becomes "InstallData42.xml"; a name without extension gets the ID at its end.
			m_installDataFileName = Path.Combine(tempInstallDataPath,
												 tempInstallDataFileName.Insert(tempInstallDataFileName.Length - fileExtension.Length,
																				 m_installerConfig.ProductInfo.InstanceID));

			// The selections start at these defaults, so CreateData writes NoOptIn, empty strings
			// and false unless a caller sets them first.
			WebServicesOptInSelection = OptInModelType.NoOptIn;
			PrinterPortName = string.Empty;
			ProductName = string.Empty;
			SiConnectionsParam = string.Empty;
			UploadInstallReportSelection = false;
			PonyExpressSelection = false;
			PonyExpressAvailable = false;
		}

        #endregion
        #region properties

        public string InstallDataFileName
        { 
            get
            {
                return m_installDataFileName;
            } 
        }

        public string InstallDataArguments
        {
            get
            {
                // The leading space lets callers append this to other arguments, and the quotes
                // keep a path with spaces as one value. For example, C:\Temp\InstallData42.xml
                // yields -installData="C:\Temp\InstallData42.xml" after a space.
                return string.Format(" -installData=\"{0}\"", InstallDataFileName);
            }
        }

        #endregion

        #region public method

        /// <summary>
        /// Replaces any earlier record. A missing file gives null and false, after which the
        /// readers throw again. Malformed XML propagates the exception from Deserialize and leaves
        /// the previous record in place, because the assignment never happens.
        /// </summary>
        public bool SetupReadData(string filename)
        {
            m_readInstallDataXml = Deserialize(filename);

            return (m_readInstallDataXml != null);
        }

        /// <summary>
        /// Reads the connection type that CreateData stored as the enum name; LastInstall must be
        /// present in the loaded record, since it is dereferenced directly.
        /// </summary>
        public DeviceConnectionType GetLastInstallConnectionType()
        {
            if (m_readInstallDataXml != null)
            {
                // The match is case-insensitive, because CreateData writes the enum's ToString
                // form. Any other name of the enum is parsed; unrecognised text maps to None.
                switch(m_readInstallDataXml.LastInstall.ConnectionType.ToUpperInvariant())
                {
                    case ("USB"):
                        return DeviceConnectionType.USB;
                    case ("WIRELESSNETWORK"):
                        return DeviceConnectionType.WirelessNetwork;
                    case ("WIREDNETWORK"):
                        return DeviceConnectionType.WiredNetwork;
                    default:
                        // The written name may be any alias of the value (e.g. "Network").
                        DeviceConnectionType connectionType;
                        return Enum.TryParse(m_readInstallDataXml.LastInstall.ConnectionType, true, out connectionType) ? connectionType : DeviceConnectionType.None;
                }
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        /// <summary>
        /// Returns the stored text as is, which is the "uninitialized" placeholder when CreateData
        /// was given a null name.
        /// </summary>
        public string GetLastInstallPrinterFriendlyName()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.PrinterFriendlyName;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        /// <summary>
        /// Only USB installs store this value; CreateData leaves it unset on the fresh node for
        /// every other connection type.
        /// </summary>
        public string GetLastInstallUSBPrinterPort()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.USBPrinterPort;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        /// <summary>
        /// Holds the IPv4 address, the IPv6 text or the placeholder, as chosen by GetInpIpAddress.
        /// It is written only for non-USB installs that had a network printer object.
        /// </summary>
        public string GetLastInstallIpAddress()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.IPAddress;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        /// <summary>
        /// Like the host name, this is written only for non-USB installs with a printer object,
        /// with the placeholder standing in for a null hardware address.
        /// </summary>
        public string GetLastInstallMacAddress()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.MACAddress;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        public string GetLastInstallHostName()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.HostName;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

		/// <summary>
		/// CreateData stores the selection with ToString, and the four cases below match those
		/// names in any letter case.
		/// </summary>
		public OptInModelType GetLastInstallWebServicesOptInSelection()
		{
			if (m_readInstallDataXml != null)
			{
				switch(m_readInstallDataXml.LastInstall.WebServicesOptInSelection.ToUpperInvariant())
				{
					case ("NOOPTIN"):
						return OptInModelType.NoOptIn;
					case ("CLIENTSOFTWAREOPTIN"):
						return OptInModelType.ClientSoftwareOptIn;
					case ("EWSOPTIN"):
						return OptInModelType.EwsOptIn;
					case ("DECLINED"):
						return OptInModelType.Declined;
					default:
						// Another name of the enum (e.g. "OptInVAS") is parsed; unknown text falls
						// back to NoOptIn rather than failing.
						OptInModelType optIn;
						return Enum.TryParse(m_readInstallDataXml.LastInstall.WebServicesOptInSelection, true, out optIn) ? optIn : OptInModelType.NoOptIn;
				}
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

        public string GetLastInstallPrinterPortName()
        {
            if (m_readInstallDataXml != null)
            {
                return m_readInstallDataXml.LastInstall.PrinterPortName;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

        /// <summary>
        /// Collects distinct, usable port names: the last install first, then the history in file
        /// order. For example, last install "P1" with history "P2", "P1", "uninitialized" gives
        /// ["P1", "P2"]. Duplicates are compared case-sensitively, so "p1" would be kept beside
        /// "P1".
        /// </summary>
        public List<string> GetAllPrinterPortNames()
        {
            m_logger.LogInfo("Attempting to get all printer port names.", LogCat.InstallData);
            if (m_readInstallDataXml != null)
            {
				var list = new List<string>();

				// The growing list is passed in so that each candidate is checked against the
				// names already added.
				if (IsValidPortName(m_readInstallDataXml.LastInstall.PrinterPortName, list))
				{
					list.Add(m_readInstallDataXml.LastInstall.PrinterPortName);
					m_logger.LogInfo("Added port from InstallData.xml to list: " + m_readInstallDataXml.LastInstall.PrinterPortName, LogCat.InstallData);
				}

				// Install may be absent from the record, so it is checked before iterating.
				if (m_readInstallDataXml.Install.IsNotNull() && m_readInstallDataXml.Install.Length > 0)
				{
					foreach (var node in m_readInstallDataXml.Install)
					{
						if (IsValidPortName(node.PrinterPortName, list))
						{
							list.Add(node.PrinterPortName);
							m_logger.LogInfo("Added port from InstallData.xml to list: " + node.PrinterPortName, LogCat.InstallData);
						}
					}
				}
				return list;
            }
            throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
        }

		public string GetLastInstallProductName()
		{
			if (m_readInstallDataXml != null)
			{
				return m_readInstallDataXml.LastInstall.ProductName;
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

		public string GetLastInstallSiConnectionsParam()
		{
			if (m_readInstallDataXml != null)
			{
				return m_readInstallDataXml.LastInstall.SiConnectionsParam;
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

		/// <summary>
		/// The three bool readers return the stored flags directly; CreateData always writes them
		/// from the properties, never as the placeholder.
		/// </summary>
		public bool GetLastInstallUploadInstallReportSelection()
		{
			if (m_readInstallDataXml != null)
			{
				return m_readInstallDataXml.LastInstall.UploadInstallReportSelection;
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

		public bool GetLastInstallPonyExpressSelection()
		{
			if (m_readInstallDataXml != null)
			{
				return m_readInstallDataXml.LastInstall.PonyExpressSelection;
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

		public bool GetLastInstallPonyExpressAvailable()
		{
			if (m_readInstallDataXml != null)
			{
				return m_readInstallDataXml.LastInstall.PonyExpressAvailable;
			}
			throw new ApplicationException("InstallDataXML has not been initialized. Call SetupReadData first.");
		}

        public bool Exists()
        {
            return File.Exists(InstallDataFileName);
        }

        /// <summary>
        /// A missing file does nothing. Failures are logged and swallowed, so a caller can only
        /// learn whether the file is gone by calling Exists afterwards.
        /// </summary>
        public void Delete()
        {
            if (Exists())
            {
                try
                {
                    File.Delete(InstallDataFileName);
                }
                catch (Exception ex)
                {
                    m_logger.LogError(string.Format("Unable to delete InstallData file {0}",
                        InstallDataFileName),
                     LogCat.InstallData);

                    m_logger.LogError(ex, LogCat.InstallData);
                }
            }
        }

        /// <summary>
        /// Only logs its arguments; it neither writes the file nor changes any property.
        /// </summary>
        public void Store(string printDriverModelName, string printPortName, string printerFriendlyName)
        {
            m_logger.LogInfo(string.Format("PrinDriverModelName {0}, PrintPortName {1}, PrinterFriendlyName {2}",
                printDriverModelName,
                printPortName,
                printerFriendlyName),
             LogCat.InstallData);
        }

		/// <summary>
		/// The selection properties feed CreateData, which copies them into the new last-install
		/// node. They are separate from the GetLastInstall values read from a file.
		/// </summary>
		public OptInModelType WebServicesOptInSelection { get; set; }

		public string PrinterPortName { get; set; }

		public string ProductName { get; set; }

		public string SiConnectionsParam { get; set; }

		public bool UploadInstallReportSelection { get; set; }

		public bool PonyExpressSelection { get; set; }

		public bool PonyExpressAvailable { get; set; }

        #endregion

        #region private methods

        /// <summary>
        /// Works in this order: load the old file if there is one, push its last install onto the
        /// history, build and log the new node, make sure the directory exists, then overwrite the
        /// file. For example, a file with last install A and history [B] becomes history [B, A]
        /// with a new last install C. Write failures are logged, not thrown; only a null record
        /// after the read throws.
        /// </summary>
        public void CreateData(DeviceConnectionType dct,
            Installer_NetworkPrinter inp,
            string printerUSBPortName,
            string printerFriendlyName)
        {
            m_logger.LogInfo(string.Format("Creating Install data:  DeviceConnectionType = {0}, PrinterFiendlyName = {1}"
                , dct
                , printerFriendlyName)
                , LogCat.InstallData);

            InstallDataXML idx = new InstallDataXML();

            // check if there is an InstallData file
            if (Exists())
            {
                m_logger.LogInfo("InstallData file already exists and will be overwritten.", LogCat.InstallData);
                try
                {
                    // an install file was found - read its contents and adjust 
                    // the new InstallDataXML object
                    idx = Deserialize(m_installDataFileName);
                    // Deserialize returns null only for a missing file, such as one removed after
                    // Exists. In that case the warning is logged and the null reaches the else
                    // branch at the end, which throws.
                    if (idx != null)
                    {
                        List<InstallDataNode> tempList = new List<InstallDataNode>();
                        if (idx.Install != null)
                            tempList = idx.Install.ToList();

                        // The previous last install becomes the newest history entry, placed after
                        // the older ones.
                        tempList.Add(idx.LastInstall);
                        idx.Install = tempList.ToArray();
                    }
                    else
                    {
                        m_logger.LogWarning("Unable to deserialize previous InstallData file.", LogCat.InstallData);
                    }
                }
                catch (Exception ex)
                {
                    // An unreadable file is replaced, and the new record starts without any of its
                    // history.
                    idx = new InstallDataXML();
                    m_logger.LogWarning("Unable to deserialize previous InstallData file.", LogCat.InstallData);
                    m_logger.LogWarning(ex, LogCat.InstallData);
                }
            }

            // if we have a valid install data XML object - create the data
            if (idx != null)
            {
                idx.LastInstall = new InstallDataNode();
                // Local time, year first with a 24-hour clock, so string order matches time order.
                idx.LastInstall.TimeStamp = DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss");
                // This enum name is what GetLastInstallConnectionType parses back.
                idx.LastInstall.ConnectionType = dct.ToString();
                idx.LastInstall.PrinterFriendlyName = (printerFriendlyName == null) ? Uninitialized : printerFriendlyName;

                // USB records keep only the port; every other type, None included, takes the
                // network branch. The fields of the branch not taken stay unset on the fresh node.
                switch (dct)
                {
                    case DeviceConnectionType.USB:
                        idx.LastInstall.USBPrinterPort = (printerUSBPortName == null) ? Uninitialized : printerUSBPortName;
                        m_logger.LogInfo("USBPrinterPort set to: " + idx.LastInstall.USBPrinterPort, LogCat.InstallData);
                        break;
                    //network install has been done...
                    //this must occur even if CurrentNetworkPrinter is empty, as user may
                    //  have only manually entered data
                    default:
						// A null printer leaves the three network fields unset without skipping
						// the rest of the node or the write.
						if (inp != null)
						{
							idx.LastInstall.IPAddress = GetInpIpAddress(inp);
							m_logger.LogInfo("IPAddress set to: " + idx.LastInstall.IPAddress, LogCat.InstallData);

							idx.LastInstall.HostName = (inp.HostName == null) ? Uninitialized : inp.HostName;
							m_logger.LogInfo("HostName set to: " + idx.LastInstall.HostName, LogCat.InstallData);

							idx.LastInstall.MACAddress = (inp.HardwareAddress == null) ? Uninitialized : inp.HardwareAddress;
							m_logger.LogInfo("MACAddress set to: " + idx.LastInstall.MACAddress, LogCat.InstallData);
						}
                        break;
                }

                // Stored as the enum name, which GetLastInstallWebServicesOptInSelection reads
                // back.
                idx.LastInstall.WebServicesOptInSelection = WebServicesOptInSelection.ToString();
				idx.LastInstall.PrinterPortName = (PrinterPortName == null) ? Uninitialized : PrinterPortName;
				idx.LastInstall.ProductName = (ProductName == null) ? Uninitialized : ProductName;
				idx.LastInstall.SiConnectionsParam = (SiConnectionsParam == null) ? Uninitialized : SiConnectionsParam;
				idx.LastInstall.UploadInstallReportSelection = UploadInstallReportSelection;
				idx.LastInstall.PonyExpressSelection = PonyExpressSelection;
				idx.LastInstall.PonyExpressAvailable = PonyExpressAvailable;

            	// Logged before the write, so the log shows the intended content even if the write
            	// below fails.
            	LogInstallDataXML(idx);

                // now write the new install data file
                string installDateDir = Path.GetDirectoryName(InstallDataFileName);
                // If the directory cannot be created, the method logs the error and returns
                // without writing or throwing.
                if (!Directory.Exists(installDateDir))
                {
                    try
                    {
                        Directory.CreateDirectory(installDateDir);
                    }
                    catch (Exception ex)
                    {
            			m_logger.LogError(string.Format("Unable to create directory {0}", installDateDir), LogCat.InstallData);
                        m_logger.LogError(ex, LogCat.InstallData);
                        return;
                    }
                }

                try
                {
                    // File.CreateText truncates an existing file, so earlier content survives only
                    // through the history copied into idx.
                    using (TextWriter txtwriter = File.CreateText(InstallDataFileName))
                    {
                        XmlSerializer srlzr = new XmlSerializer(typeof(InstallDataXML));
                        srlzr.Serialize(txtwriter, idx);
                        txtwriter.Close();
                    }
                }
                catch (IOException ex)
                {
                    m_logger.LogError("Unable to write InstallData.", LogCat.InstallData);
                    m_logger.LogError(ex, LogCat.InstallData);
                }
                catch (Exception ex)
                {
                    m_logger.LogError("Unable to write InstallData. Unexpected exception.", LogCat.InstallData);
                    m_logger.LogError(ex, LogCat.InstallData);
                }

                // This is logged whether or not the write succeeded.
                m_logger.LogInfo(string.Format("InstallData file name {0}"
                    , InstallDataFileName)
                 , LogCat.InstallData);
            }
            else
            {
                m_logger.LogError("Unexpected null InstallDataXML object detected.  Throwing new exception.", LogCat.InstallData);
                throw new ApplicationException("Unexpected null InstallDataXML object detected.");
            }
        }

        /// <summary>
        /// Prefers the IPv4 address. An empty value or the literal "IPv6" selects the IPv6 text
        /// instead, and with neither present the placeholder is returned. For example, IPv4Address
        /// "IPv6" with IPv6Addresses set returns IPv6Addresses unchanged.
        /// </summary>
        private string GetInpIpAddress(Installer_NetworkPrinter inp)
        {
            // CreateData calls this only with a non-null inp.
            if (inp.IsNull())
            {
                throw new NullReferenceException("inp parameter cannot be null");
            }

            string alias;
			if (string.IsNullOrEmpty(inp.IPv4Address) || inp.IPv4Address.Equals("IPv6"))
            {
				if (string.IsNullOrEmpty(inp.IPv6Addresses))
                {
                    alias = Uninitialized;
                }
                else
                {
					alias = inp.IPv6Addresses;
                }
            }
            else
            {
                alias = inp.IPv4Address;
            }
            return alias;
        }

        /// <summary>
        /// Returns null only when the file is missing; read, parse and deserialization errors
        /// propagate to the caller. Setting XmlResolver to null keeps the document from resolving
        /// external resources while it loads.
        /// </summary>
        private InstallDataXML Deserialize(string fileName)
        {
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;

            if (!File.Exists(fileName))
            {
                return null;
            }

            // read file contents into an XmlDocument
            StreamReader reader = new StreamReader(fileName);
            // The whole file is read into memory, and the reader is closed in finally even when
            // parsing fails.
            try
            {
                xdoc.LoadXml(reader.ReadToEnd());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                reader.Close();
            }

            // The serializer reads from the already parsed root element, so the file is not opened
            // a second time.
            XmlNodeReader xmlReader = new XmlNodeReader(xdoc.DocumentElement);

            XmlSerializer srlzr = new XmlSerializer(typeof(InstallDataXML));
            InstallDataXML idx;
            try
            {
                idx = (InstallDataXML)srlzr.Deserialize(xmlReader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                xmlReader.Close(); // close xmlReader
            }

            return idx;
        }

        /// <summary>
        /// A usable port name is non-null, non-empty, not yet in the list and not the placeholder
        /// in any letter case.
        /// </summary>
        private bool IsValidPortName(string portName, List<string> list)
        {
            return (portName.IsNotNull() && portName.Length > 0 && 
                    !list.Contains(portName) && !portName.ToLowerInvariant().Equals(Uninitialized.ToLowerInvariant()));
        }

        /// <summary>
        /// The history is logged first, then the current node; each part is skipped when it is
        /// null.
        /// </summary>
        private void LogInstallDataXML(InstallDataXML idx)
        {
            if (idx.Install != null)
            {
                m_logger.LogInfo("Previous installs:", LogCat.InstallData);
                foreach (InstallDataNode idn in idx.Install)
                {
                    m_logger.LogInfo(PrettyPrintInstallDataNode(idn), LogCat.InstallData);
                }
            }

            if (idx.LastInstall != null)
            {
                m_logger.LogInfo("Current install:", LogCat.InstallData);
                m_logger.LogInfo(PrettyPrintInstallDataNode(idx.LastInstall), LogCat.InstallData);
            }
        }

        /// <summary>
        /// A null connection type prints as "Indeterminate" and then takes the network layout,
        /// since only "Usb" in any letter case selects the USB port field. The name "USB" that
        /// CreateData writes matches that test.
        /// </summary>
        private string PrettyPrintInstallDataNode(InstallDataNode idn)
        {
            string connectiontype = "Indeterminate";
            if (idn.ConnectionType != null)
            {
                connectiontype = idn.ConnectionType;
            }

            string retval = string.Format("TimeStamp {0}, ConnectionType {1}, PrinterFriendlyName {2}, {3}"
                , idn.TimeStamp
                , connectiontype
                , idn.PrinterFriendlyName
                , connectiontype.Equals("Usb", StringComparison.InvariantCultureIgnoreCase) ? 
                    string.Format("USBPrinterPort {0}", idn.USBPrinterPort) : 
                    string.Format("IPAddress {0}, MACAddress {1}, HostName {2}", idn.IPAddress, idn.MACAddress, idn.HostName));

            return retval;
        }

        #endregion       
    }
}
