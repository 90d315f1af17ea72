/*
 * Keeps one shared culture setting for the installer. Setting Culture stores the name, builds a
 * CultureInfo and points the resource lookups at it. SettingFlowDirection then reads that culture
 * to choose the window layout direction.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows;

namespace Install.Common
{
    public class CultureService
    {
        private static CultureService current = new CultureService();

        /// <summary>
        /// Two-letter language prefixes for which SettingFlowDirection may return right-to-left.
        /// </summary>
        private static readonly ReadOnlyCollection<string> rightToLeftLanguages =
            new ReadOnlyCollection<string>(new List<string> { "ar", "he" });

        private CultureInfo cultureInfo;

        public static CultureService CurrentCulture
        {
            get { return current; }
        }

        public string LangLocation { get; set; }

        public string Culture
        {
            get
            {
                return Properties.Resources.Culture.ToString();
            }

            set
            {
                this.LangLocation = value;
                // An unknown culture name makes this constructor throw after LangLocation has
                // already been updated, while CultureInfo and the resource culture keep their
                // previous values.
                this.CultureInfo = new CultureInfo(value);
                Properties.Resources.Culture = this.CultureInfo;
            }
        }

        public CultureInfo CultureInfo
        {
            get
            {
                return this.cultureInfo;
            }

            set
            {
                this.cultureInfo = value;
            }
        }

        public static FlowDirection SettingFlowDirection()
        {
            // Only the first two letters are compared, so "ar-SA" gives "ar"; a culture string
            // shorter than two characters makes Substring throw.
            var culture = CurrentCulture.Culture.Substring(0, 2);
            foreach (var language in rightToLeftLanguages)
            {
                var dllPath = string.Format(CultureInfo.InvariantCulture, Constants.ResourcePath, AppDomain.CurrentDomain.BaseDirectory, language);

                // Right-to-left needs both a matching language and its resource file under the
                // application folder; "ar-SA" without that file falls back to left-to-right.
                if (culture == language && File.Exists(dllPath))
                {
                    return FlowDirection.RightToLeft;
                }
            }

            return FlowDirection.LeftToRight;
        }

        public string GetMachineCurrentLocation()
        {
            return NativeMethods.GetUserGeoIDMethods().ToString(CultureInfo.CurrentCulture).Trim();
        }
    }
}
