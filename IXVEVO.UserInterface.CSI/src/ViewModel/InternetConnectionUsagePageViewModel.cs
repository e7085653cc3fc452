using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO;
using System.Globalization;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Represents the View Model for the Intenet Connection Usage page.
    /// </summary>
    public class InternetConnectionUsagePageViewModel : CSIPageViewModelBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public InternetConnectionUsagePageViewModel()
        {
            HasBackEnabled = true;
            NavigationButtonToHighlight = "InstallSoftware";
            NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "InternetConnectionUsagePage";
            // Lets the user jump straight to the navigation page from here.
            AllowMoveToNavigationPage = true;
        }

        /// <summary>
        /// This event is raised when the page is loaded.
        /// </summary>
        /// <param name="eventArgs">The routed event arguments</param>
        public void OnLoaded(RoutedEventArgs eventArgs)
        {
            var control = eventArgs.Source as Control;
            if (control != null)
            {

                RaisePropertyChanged("SetFocusToBackButton");

            }
            else
            {
                throw new ApplicationException("Source of RoutedEvent is not a RichTextBox");
            }
        }

        /// <summary>
        /// This event is raised when the text box is loaded.
        /// </summary>
        /// <param name="eventArgs">The routed event arguments</param>
        public void LoadICU(RoutedEventArgs eventArgs)
        {
            var richTextBox = eventArgs.Source as RichTextBox;
            if (richTextBox != null)
            {
                // The file to show comes from the installation info's internet launch item.
                LoadFile(InstallManager.InstallationInfo.InternetInfoLaunchItem.FileName, richTextBox);
            }
            else
            {
                throw new ApplicationException("Source of RoutedEvent is not a RichTextBox");
            }
        }

        /// <summary>
        /// Represent the view model loaded rich text file
        /// </summary>
        /// <param name="filename">The name of the file</param>
        /// <param name="richTextBox">The pointer to the textbox that loads the file</param>
        private static void LoadFile(string filename, RichTextBox richTextBox)
        {
            // A null or empty name throws; a name that is not on disk only shows a message and
            // leaves the box as it was.
            if (String.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }
            if (!File.Exists(filename))
            {
                MessageBox.Show("File Doesn't Exist");
            }
            else
            {
                using (FileStream fs = File.OpenRead(filename))
                {
                    // Loading into the whole document range replaces any existing content.
                    TextRange range = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);
                    // Plain text is the fallback for any extension other than .xaml or .rtf,
                    // matched case-insensitively.
                    string dataFormat = DataFormats.Text;
                    string ext = Path.GetExtension(filename);

                    if (String.Compare(ext, ".xaml", true, CultureInfo.InvariantCulture) == 0)
                    {
                        dataFormat = DataFormats.Xaml;
                    }
                    else if (String.Compare(ext, ".rtf", true, CultureInfo.InvariantCulture) == 0)
                    {
                        dataFormat = DataFormats.Rtf;
                    }
                    range.Load(fs, dataFormat);
                }
            }
        }

        /// <summary>
        /// Handles validation of user input
        /// </summary>
        /// <returns></returns>
        internal override bool IsValid()
        {
            return true;
        }

        /// <summary>
        /// Invoked to configure view model for display
        /// </summary>
        public override void OnPageLoad()
        {
            base.OnPageLoad();
            // Back always returns to the agreement page, whatever page led here.
            PreviousPage = "AgreeToInstallPage";
        }
    }

}
