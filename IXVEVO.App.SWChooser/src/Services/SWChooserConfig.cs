/*
 * Reads the installer configuration XML once at construction and exposes fixed bonus-pack defaults
 * alongside values taken from the product info. The file name, parameters, relative path and CD
 * root are constants set before parsing, so they hold whatever the XML contains; only WebPackUrl,
 * ProductTitle and AdditionalSWConfigFileName come from the file.
 */
using System;
using System.IO;
using System.Linq;
using IXVEVO.App.SWChooser.Interfaces;
using IXVEVO.InstallConfig.CSI;
using IXVEVO.XMLSchemaObjects.CSI;
using System.Xml.Serialization;
namespace IXVEVO.App.SWChooser.Services {
	public class SWChooserConfig : ISWChooserConfig
	{
		public SWChooserConfig( InstallerConfigFileStream icfs, ILaunchActionItemResolver actionItemResolver )
		{
			CDRootPath = ".";
			BonusPackExeFileName = "Setup.exe";
			BonusPackExeParams = "";
			BonusPackRelativePath = ".";

			XmlSerializer xmlSer = new XmlSerializer( typeof( InstallerConfigXML ) ); 
			InstallerConfigXML cfg = (InstallerConfigXML)xmlSer.Deserialize( icfs.GetStream() );

			// When the action items list is null, WebPackUrl, the title and the additional config
			// name all stay null.
			if( cfg.cfgProductInfo.ProductLaunchActionItems != null ) {
				var item = cfg.cfgProductInfo
					.ProductLaunchActionItems
					.FirstOrDefault( i => i.Name == "Choose More Software Action" );
				// A missing "Choose More Software Action" item falls back to the fixed default
				// address rather than leaving the URL empty.
				WebPackUrl = item != null ? actionItemResolver.ResolveUrl( item ) : "http://www.printvendor.example/go/eprintcenter";

				m_productTitle = cfg.cfgProductInfo.Title;
				m_additionalSWConfigFileName = cfg.cfgProductInfo.AdditionalSWConfigFileName;
			}
		
		}

		#region ISWChooserConfig Members

		public string BonusPackExeFileName {
			get;
			private set;
		}
		public string BonusPackExeParams {
			get;
			private set;
		}
		public string BonusPackRelativePath {
			get;
			private set;
		}
		public string CurrentDirectory {
			get {
				return AppDomain.CurrentDomain.SetupInformation.ApplicationBase;
			}
		}
		public string CDRootPath {
			get;
			set;
		}
		public DriveType CDDriveType {
			get {
				return DriveType.CDRom;
			}
		}
		public string WebPackUrl {
			get;
			private set;
		}
		public string ProductTitle {
			get {
				return m_productTitle;
			}
		}
		public bool AppCanLaunchBonusPack {
			get {
				return false;
			}
		}
		public string AdditionalSWConfigFileName {
			get {
				return m_additionalSWConfigFileName;
			}
		}

		#endregion

		private readonly string m_productTitle;
		private readonly string m_additionalSWConfigFileName;
	}
}
