/*
 * Backs the license page with bindable state for its consent check boxes, their enabled and
 * visibility flags, and a privacy policy link read from application settings. Each setter raises
 * OnPropertyChanged unconditionally, so re-assigning the same value still refreshes bindings. The
 * constructor applies the initial layout through DisplayControl.
 */
using Install.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Install.ViewModel
{ 
    using Common;
    public class LicenseContentViewModel : PropertyChangedBase
    {
        /// <summary>
        /// Read once from Settings.Default when the instance is created; later changes to the
        /// setting are not picked up.
        /// </summary>
        private string privacyPolicyURL = Settings.Default.PrivacyPolicyURL;

        public LicenseContentViewModel(Grid licensePage, RichTextBox licenseContent)
        {
            this.DisplayControl(licensePage, licenseContent);
        }

        public string PrivacyPolicyURL
        {
            get
            {
                return this.privacyPolicyURL;
            }
            set
            {
                this.privacyPolicyURL = value;
                this.OnPropertyChanged("PrivacyPolicyURL");
            }
        }

        private bool isCheckGA;
        public bool IsCheckGA
        {
            get
            {
                return this.isCheckGA;
            }

            set
            {
                this.isCheckGA = value;
                this.OnPropertyChanged("IsCheckGA");
            }
        }

        private bool isEnableGA;
        /// <summary>
        /// Like the other IsEnable flags, this starts false and nothing here sets it.
        /// </summary>
        public bool IsEnableGA
        {
            get
            {
                return this.isEnableGA;
            }

            set
            {
                this.isEnableGA = value;
                this.OnPropertyChanged("IsEnableGA");
            }
        }

        private bool isCheckServerIPAgree;
        public bool IsCheckServerIPAgree
        {
            get
            {
                return this.isCheckServerIPAgree;
            }

            set
            {
                this.isCheckServerIPAgree = value;
                this.OnPropertyChanged("IsCheckServerIPAgree");
            }
        }

        private bool isCheckEulaAgree;
        public bool IsCheckEulaAgree
        {
            get
            {
                return this.isCheckEulaAgree;
            }

            set
            {
                this.isCheckEulaAgree = value;
                this.OnPropertyChanged("IsCheckEulaAgree");
            }
        }

        private bool isEnableEulaAgree;
        public bool IsEnableEulaAgree
        {
            get
            {
                return this.isEnableEulaAgree;
            }

            set
            {
                this.isEnableEulaAgree = value;
                this.OnPropertyChanged("IsEnableEulaAgree");
            }
        }

        private bool isEnableServerIPAgree;
        public bool IsEnableServerIPAgree
        {
            get
            {
                return this.isEnableServerIPAgree;
            }

            set
            {
                this.isEnableServerIPAgree = value;
                this.OnPropertyChanged("IsEnableServerIPAgree");
            }
        }

        /// <summary>
        /// Visibility fields default to Visible, the enum's zero value, so IsDisplayGA stays
        /// visible unless something else hides it.
        /// </summary>
        private Visibility isDisplayGA;
        public Visibility IsDisplayGA
        {
            get
            {
                return this.isDisplayGA;
            }

            set
            {
                this.isDisplayGA = value;
                this.OnPropertyChanged("IsDisplayGA");
            }
        }

        private Visibility isDisplayEulaAgree;
        public Visibility IsDisplayEulaAgree
        {
            get
            {
                return this.isDisplayEulaAgree;
            }

            set
            {
                this.isDisplayEulaAgree = value;
                this.OnPropertyChanged("IsDisplayEulaAgree");
            }
        }

        private Visibility isDisplayServerIPAgree;
        public Visibility IsDisplayServerIPAgree
        {
            get
            {
                return this.isDisplayServerIPAgree;
            }

            set
            {
                this.isDisplayServerIPAgree = value;
                this.OnPropertyChanged("IsDisplayServerIPAgree");
            }
        }

        private Visibility isDisplayURL;
        public Visibility IsDisplayURL
        {
            get
            {
                return this.isDisplayURL;
            }

            set
            {
                this.isDisplayURL = value;
                this.OnPropertyChanged("IsDisplayURL");
            }
        }

        /// <summary>
        /// Both controls are only null-checked and are not otherwise used. When either is null,
        /// every flag keeps its default. Otherwise GA starts checked, both agreements start
        /// unchecked, and the EULA agreement, server IP agreement and URL are set to Hidden, which
        /// keeps their layout space unlike Collapsed.
        /// </summary>
        public void DisplayControl(Grid licensePage, RichTextBox licenseContent)
        {
            if (licensePage != null && licenseContent != null)
            {
                this.IsCheckGA = true;
                this.IsDisplayEulaAgree = Visibility.Hidden;
                this.IsDisplayServerIPAgree = Visibility.Hidden;
                this.IsDisplayURL = Visibility.Hidden;
                this.IsCheckEulaAgree = false;
                this.IsCheckServerIPAgree = false;
            }
        }
    }
}
