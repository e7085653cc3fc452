using System;

using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.IO.Packaging;
using System.Windows.Markup;
using System.Windows.Documents;

using Caliburn.PresentationFramework.ApplicationModel;
using Caliburn.PresentationFramework;
using Caliburn.PresentationFramework.Actions;
using Caliburn.PresentationFramework.Screens;

using CommonServiceLocator;

using IXVEVO.CommonTools.CSI;
using IXVEVO.CommonTypes.CSI;
using IXVEVO.InstallManager.CSI;

namespace IXVEVO.UserInterface.CSI.ViewModel
{
    /// <summary>
    /// Information page. Next is hidden, so the user leaves through Back or the navigation buttons.
    /// </summary>
    public class PrivacyInfoPageViewModel : CSIPageViewModelBase
    {
        public PrivacyInfoPageViewModel()
        {
            //To allow interaction with the RichTextBox we need HasBackEnabled TRUE or
            //else the RichTextBox will throw an exception if you try to scroll it down.
            this.HasBackEnabled = true;
            this.NavigationButtonToHighlight = "InstallSoftware";
            this.NextButtonFunction = ButtonFunctionType.Hidden;
            m_pageName = "PrivacyInfoPage";
            this.AllowMoveToNavigationPage = true;
        }

        /// <summary>
        /// Handles the OnLoaded Event for the control so the focus can be set
        /// to the Back button.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void OnLoaded(RoutedEventArgs eventArgs)
        {
            // The cast is only a sanity check on the event source. The actual work is moving focus
            // to the Back button.
            Control richText = eventArgs.Source as Control;

            if (richText != null)
            {
                RaisePropertyChanged("SetFocusToBackButton");
            }
            else
            {
                throw new ApplicationException("Source of RoutedEvent is not a RichTextBox");
            }
        }

        /// <summary>
        /// Handles the OnLoaded Event for the RichText Control so we can load our
        /// privacy information into it.
        /// </summary>
        /// <param name="eventArgs"></param>
        public void LoadPrivacyInfo(RoutedEventArgs eventArgs)
        {
            RichTextBox richText = eventArgs.Source as RichTextBox;

            if (richText != null)
            {
                LoadFile(InstallManager.InstallationInfo.PrivacyInfoLaunchItem.FileName, richText);
            }
            else
            {
                throw new ApplicationException("Source of RoutedEvent is not a RichTextBox");
            }
        }

        /// <summary>
        /// The load format is chosen by extension, case-insensitively. A .xaml file loads as Xaml,
        /// a .rtf file as Rtf, and anything else as plain text. A missing file shows a message and
        /// leaves the box empty. An empty name throws.
        /// </summary>
        private static void LoadFile(string filename, RichTextBox richTextBox)
        {
            if (string.IsNullOrEmpty(filename))
            {
                throw new ArgumentNullException();
            }

            // Make sure the file exists...
            if (!File.Exists(filename))
            {
                MessageBox.Show("File Doesn't Exist");
                return;
            }

            using (FileStream fileStream = File.OpenRead(filename))
            {
                // Get the content of an existing file and place it in the richtextbox...
                TextRange textRange = new TextRange(
                    richTextBox.Document.ContentStart,
                    richTextBox.Document.ContentEnd);

                // Determine the file format...
                string dataFormatString = DataFormats.Text;
                string fileNameExtension = Path.GetExtension(filename);

                if (string.Compare(fileNameExtension, ".xaml", true) == 0)
                {
                    dataFormatString = DataFormats.Xaml;
                }
                else
                {
                    if (string.Compare(fileNameExtension, ".rtf", true) == 0)
                    {
                        dataFormatString = DataFormats.Rtf;
                    }
                }

                textRange.Load(fileStream, dataFormatString);
            }
        }

        #region VALIDATION
        internal override bool IsValid()
        {
            return true;
        }
        #endregion VALIDATION

        #region Overrides

        public override void OnPageLoad()
        {
            base.OnPageLoad();
            // Set after the base load so this value wins, and Back always returns to
            // AgreeToInstallPage.
            PreviousPage = "AgreeToInstallPage";
        }


        #endregion Overrides
    }
}
