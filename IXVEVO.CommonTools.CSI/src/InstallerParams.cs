/*
 * Builds a case-insensitive table of installer flags from an InstallerParams.xml file and the
 * command line, and answers option lookups from it. Initialize runs once: it parses the arguments,
 * optionally loads the XML file, builds the usage text, lets command-line values replace or add
 * entries, and logs the result. Because the usage text is built before the command-line merge, it
 * lists only flags defined in the XML file. CheckOption, GetOption, GetInstallOptions and
 * GetCommandString all read the same m_flagDict, so each key reflects whichever source set it
 * last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using System.Reflection;
using IXVEVO.XMLSchemaObjects.CSI;

namespace IXVEVO.CommonTools.CSI
{
	public class InstallerParams : IInstallerParams
	{
		/// <summary>
		/// Flag entry whose fields are readonly. The value is returned as stored, and the validate
		/// text is used only to extend the usage line.
		/// </summary>
		internal struct CommandFlag
		{
			public CommandFlag(string flag, string usage, string value)
			{
				m_flag = flag;
				m_usage = usage;
				m_value = value;
				m_validate = string.Empty;
			}

			/// <summary>
			/// A null validate is stored as empty, so GetUsage adds no "Valid Options:" line for
			/// it.
			/// </summary>
			public CommandFlag(string flag, string usage, string value, string validate)
			{
				m_flag = flag;
				m_usage = usage;
				m_value = value;

				if (null != validate)
					m_validate = validate;
				else
					m_validate = string.Empty;
			}

			public string GetValue()
			{
				return m_value;
			}

			/// <summary>
			/// Without validate text this gives "flag&lt;TAB&gt;usage". With it, a second indented
			/// line follows, starting "Valid Options:" and then the text.
			/// </summary>
			public string GetUsage()
			{
				if (m_validate == string.Empty)
					return string.Format("{0}\t{1}", m_flag, m_usage);
				else
					return string.Format("{0}\t{1}\n\t\tValid Options:{2}", m_flag, m_usage, m_validate);
			}

			readonly string m_flag;
			readonly string m_usage;
			readonly string m_value;
			readonly string m_validate;
		};

		public InstallerParams(ILogger logger, CmdLineArgs cmdLineArgs)
		{
			m_logger = logger;
			m_isInitialized = false;
			m_cmdLineArgs = cmdLineArgs;
			m_customParamsFileName = "InstallerParams.xml";
		}
		
		/// <summary>
		/// A second call only logs and returns. If given, the InstallerParamsConfigFilePath
		/// argument names the folder searched for the XML file; otherwise GetXmlFileName's default
		/// search applies. A missing or unreadable XML file throws and leaves the object
		/// uninitialized.
		/// </summary>
		public void Initialize(bool useXmlParamsFile)
		{
			m_logger.LogInfo("Entering InstallerParams Initialize( " + useXmlParamsFile + " ). m_isInitialized = " + m_isInitialized, LogCat.InstallerParams);
			if (m_isInitialized)
				return;

			var cmdLineParams = ParseCommandLine(m_cmdLineArgs.Args);

			if(useXmlParamsFile)
			{
				if (cmdLineParams.ContainsKey("InstallerParamsConfigFilePath"))
				{
					m_logger.LogInfo("Custom InstallerParamsConfigFilePath added: " + cmdLineParams["InstallerParamsConfigFilePath"], LogCat.InstallerParams);
					m_configFilePath = cmdLineParams["InstallerParamsConfigFilePath"];
				}
				else
				{
					m_logger.LogVerbose("Using Default InstallerParamsConfigFilePath", LogCat.InstallerParams, LogVerb.Medium);
					m_configFilePath = string.Empty;
				}

				ProcessXMLParamsFile();
			}

			// At this point m_flagDict holds only flags from the XML file.
			SetUsage();

			if(cmdLineParams.Count > 0)
				OverRideFromCmdLine(cmdLineParams);

			LogParameters(true);
			m_isInitialized = true;

			m_logger.LogInfo("Exiting InstallerParams Initialize( " + useXmlParamsFile + " ). m_isInitialized = " + m_isInitialized, LogCat.InstallerParams);
		}
		
		public string GetUsage
		{
			get { return m_usage; }
		}

		/// <summary>
		/// Command-line entries are stored with empty usage text and replace any XML entry with the
		/// same key, ignoring case.
		/// </summary>
		public void OverRideFromCmdLine(Dictionary<string, string>commandParams)
		{
			foreach (KeyValuePair<string, string> keyValuePair in commandParams)
			{
				m_flagDict[keyValuePair.Key] = new CommandFlag(keyValuePair.Key, "", keyValuePair.Value);
			}
		}
		
		/// <summary>
		/// True only when the flag exists and its value equals "true", ignoring case. A bare flag
		/// such as "-silent" is parsed to "true", so it passes.
		/// </summary>
		public bool CheckOption(string option)
		{
			if (m_flagDict.ContainsKey(option))
				return (0 == string.Compare(m_flagDict[option].GetValue(), "true", true));
			return false;
        }
		
		public string GetOption(string option)
		{
			if (m_flagDict.ContainsKey(option))
				return m_flagDict[option].GetValue();

			return string.Empty;
        }

		public bool IsInitialized { get { return m_isInitialized; } }

		/// <summary>
		/// Returns a new case-insensitive copy, so callers cannot change the stored flags through
		/// it.
		/// </summary>
		public Dictionary<string, string> GetInstallOptions()
		{
			var installParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach (KeyValuePair<string, CommandFlag> keyValuePair in m_flagDict)
			{
				if (!installParams.ContainsKey(keyValuePair.Key))
				{
					installParams[keyValuePair.Key] = keyValuePair.Value.GetValue();
				}
			}
			return installParams;
		}

		/// <summary>
		/// Produces "-key=value" pairs separated by single spaces, in the dictionary's enumeration
		/// order.
		/// </summary>
		public string GetCommandString()
		{
			StringBuilder sb = new StringBuilder();

			foreach (KeyValuePair<string, CommandFlag> keyValuePair in m_flagDict)
			{
				sb.Append("-").Append(keyValuePair.Key).Append("=").Append(keyValuePair.Value.GetValue()).Append(" ");
			}
			return  sb.ToString().Trim();
		}
		
		#region Private Member

		/// <summary>
		/// Throws FileNotFoundException when no file is found, and rethrows deserialization errors
		/// after logging them. The reader prohibits DTD processing and has no XML resolver. Each
		/// x_Param replaces any earlier entry with the same flag.
		/// </summary>
		private void ProcessXMLParamsFile()
		{
			string xmlParametersFile = GetXmlFileName();

			if (null == xmlParametersFile)
			{
				m_logger.LogError("XmlFile could not be found. ConfigFilePath = '" + m_configFilePath + "'.", LogCat.InstallerParams);
				m_isInitialized = false;
				throw new System.IO.FileNotFoundException("File not found. Verify installer package.", m_customParamsFileName);
			}
			m_logger.LogVerbose("Using XML Param File: '" + xmlParametersFile + "'", LogCat.InstallerParams, LogVerb.Medium);

			object file;
			using (Stream s = new FileStream(xmlParametersFile, FileMode.Open, FileAccess.Read, FileShare.Read))
			{
				Type type = typeof(x_InstallerParams);
				XmlSerializer serializer = new XmlSerializer(type);
				try
				{
					XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
					using (XmlReader reader = XmlReader.Create(s, readerSettings))
					{
						file = serializer.Deserialize(reader);
					}
				}
				catch(Exception ex)
				{
					m_logger.LogError("Could Not deserialize XML file", LogCat.InstallerParams);
					m_logger.LogError(ex, LogCat.InstallerParams);
					throw;
				}
				finally
				{
					s.Close();
				}
			}

			x_InstallerParams installerParams = (x_InstallerParams)file;

			if (null != installerParams.x_Params)
			{
				if (installerParams.x_Params.x_Param.Length > 0)
				{
					foreach (var param in installerParams.x_Params.x_Param)
					{
						m_flagDict[param.flag] = new CommandFlag(param.flag, param.usage, param.value, param.validate);
					}
				}
			}
		}

		/// <summary>
		/// When a custom folder is set, only that folder is checked. Otherwise the bare file name
		/// is tried relative to the current directory, then in the folder of the assembly returned
		/// by GetCallingAssembly. Returns null when no file is found.
		/// </summary>
		private string GetXmlFileName()
		{
			string dllDir = Assembly.GetCallingAssembly().Location;

			string configXmlFilePath;
			if (m_configFilePath != string.Empty)
			{
				configXmlFilePath = System.IO.Path.Combine(m_configFilePath, m_customParamsFileName);
				if (File.Exists(configXmlFilePath))
				{
					return configXmlFilePath;
				}
            }
			else
			{
				if (File.Exists(m_customParamsFileName))
				{
					// first search the current directory for m_customParamsFileName.xml
					return m_customParamsFileName;
				}
                else // does the file exist where the dll is being called from?
				{
					configXmlFilePath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(dllDir), m_customParamsFileName);
					if (File.Exists(configXmlFilePath))
					{
						return configXmlFilePath;
					}
				}
			}
			m_logger.LogError("Could not find InstallerParams.xml", LogCat.InstallerParams);
			m_logger.LogError(string.Format(@"Config file path ""{0}""; Dir of the exe: ""{1}""; Dir of the dll: ""{2}""", m_configFilePath, Environment.CurrentDirectory, dllDir), LogCat.InstallerParams);


			return null;
		}

		/// <summary>
		/// Keys are compared ignoring case, and a later argument replaces an earlier one with the
		/// same key. Empty arguments are skipped. An argument with no "-" or "/" followed by text
		/// is only logged.
		/// </summary>
		private Dictionary<string, string> ParseCommandLine(IEnumerable<string> args)
		{

			m_logger.LogInfo("CommandLine: ", LogCat.InstallerParams);
			var commandParams = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

			if (null != args)
			{
				foreach (var arg in args)
				{
					if (arg != string.Empty)
					{
						m_logger.LogInfo("arg: " + arg, LogCat.InstallerParams);

						// The lazy key stops at the first ':' or '=', so "/Path:C:\x" gives key
						// Path and value C:\x. The value needs at least one character, so "-key="
						// falls through to the single-flag form and becomes key "key=" with value
						// "true".
						Match nameValuePair = Regex.Match(arg, @"[-/](?<key>.+?)[:=](?<val>.+)");
						if (nameValuePair.Success)
						{
							string value = nameValuePair.Groups["val"].Value;
							// A value wrapped in matching quotes loses them. Trim removes every
							// leading and trailing quote character, not just one pair.
							if (value.EndsWith("\"") && value.StartsWith("\"")) value = value.Trim(new[] {'\"'});
							if (value.EndsWith("'") && value.StartsWith("'")) value = value.Trim(new[] {'\''});

							commandParams[nameValuePair.Groups["key"].Value.Trim()] = value.Trim();
						}
						else
						{
							Match singleTest = Regex.Match(arg, @"[-/](?<key2>.+)");
							if (singleTest.Success)
							{
								commandParams[singleTest.Groups["key2"].Value.Trim()] = "true";
							}
							else
							{
								m_logger.LogWarning("CommandLine arg not formatted correctly: " + arg, LogCat.InstallerParams);
							}
						}
					}
				}
			}
			return commandParams;
		}

		void SetUsage()
		{
			StringBuilder usageBuilder = new StringBuilder();
			foreach (KeyValuePair<string, CommandFlag> keyValuePair in m_flagDict)
			{
				usageBuilder.AppendFormat("{0}\n", keyValuePair.Value.GetUsage());
			}
			m_usage = usageBuilder.ToString();
		}

		/// <summary>
		/// When skipEmptyParams is true, entries with an empty value are not logged.
		/// </summary>
		void LogParameters(bool skipEmptyParams)
		{
			foreach (KeyValuePair<string, CommandFlag> keyValuePair in m_flagDict)
			{
				string value = keyValuePair.Value.GetValue();
                if (!value.Equals(string.Empty) || !skipEmptyParams)
                {
                    m_logger.LogInfo(keyValuePair.Key + ":" + value, LogCat.InstallerParams);  
                }	
			}
		}
		#endregion Private Member

		/// <summary>
		/// Case-insensitive, so "Silent" and "silent" from either source refer to the same entry.
		/// </summary>
		private readonly Dictionary<string, CommandFlag> m_flagDict = new Dictionary<string, CommandFlag>(StringComparer.OrdinalIgnoreCase);
		private string m_usage = "";
		private bool m_isInitialized = false;
		private readonly ILogger m_logger;
		/// <summary>
		/// An empty value selects GetXmlFileName's default search; otherwise it is a folder
		/// combined with m_customParamsFileName.
		/// </summary>
		private string m_configFilePath;
		private readonly CmdLineArgs m_cmdLineArgs;
		private readonly string m_customParamsFileName;
	}
}
