/*
 * Lists locales from LocaleMapping and applies a chosen one through ResourceManagerService. The
 * constructor preselects the item matching the current locale. Because the constructor turns
 * AutoSwitch on, assigning SelectedLocale switches the locale at once.
 */
using System.ComponentModel;
using System.Linq;
using Caliburn.Core.Metadata;
using Caliburn.PresentationFramework.ApplicationModel;
using IXVEVO.App.PostInstall.WPFUI.Localization;
using IXVEVO.App.PostInstall.WPFUI.ViewModels.Interfaces;
using IXVEVO.CommonTools.CSI;

namespace IXVEVO.App.PostInstall.WPFUI.ViewModels {
	[PerRequest(typeof(ILocSwitcherViewModel))]
	public class LocSwitcherViewModel : Presenter, ILocSwitcherViewModel, INotifyPropertyChanged, IOverlay {
		private readonly LocaleMapping m_localeMapping;
		private LocaleMapping.MappingItem m_selectedLocale;
		private ILogger m_logger;


		public LocSwitcherViewModel(LocaleMapping localeMapping, ILogger logger) {
			m_localeMapping = localeMapping;
			m_logger =logger;
			AutoSwitch = true;
			// Stays null if no item's Ietf equals the current locale name; SwitchToSelectedLocale
			// then throws NullReferenceException.
			m_selectedLocale = m_localeMapping.Items.FirstOrDefault(i => i.Ietf == ResourceManagerService.CurrentLocale.Name);
		}

		public string[] AvailableLocaleNames => m_localeMapping.Items.Select(m => m.Name).ToArray();
		
		public LocaleMapping.MappingItem[] AvailableLocales {
			get {
				var top = m_localeMapping.Items.Take(1);
				var rest = m_localeMapping.Items.Skip(1);
				rest = rest.OrderBy(m => m.Name);
				// Keeps the first mapping item on top and sorts the rest by Name, so en, fr, de
				// gives en, de, fr. Union also drops any item equal to an earlier one.
				return top.Union(rest).ToArray();
			}
		}

		public void SwitchToSelectedLocale() 
		{
			ResourceManagerService.ChangeLocale(m_selectedLocale.Ietf);
			m_logger.LogInfo("Changed locale to = " +m_selectedLocale.Ietf, LogCat.UI);
		}
		
		public bool AutoSwitch { get; set; }
		public LocaleMapping.MappingItem SelectedLocale {
			get { return m_selectedLocale; }
			set {
				m_selectedLocale = value;
				if (AutoSwitch) {
					SwitchToSelectedLocale();
				}
			}
		}
	}
}
