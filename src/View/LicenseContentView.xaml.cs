/*
 * Shows the license agreement page. The license text is loaded as RTF into a rich text box, and a
 * readme line with a clickable link is built below it. The Next button is controlled through two
 * handlers supplied by the caller. It is enabled once the license has been scrolled to the bottom,
 * or when both agreement checkboxes are checked. Unchecking an agreement can disable it again. The
 * view model holds the agreement flags, which the clickable labels toggle and the checkbox
 * handlers read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Navigation;
using Install.Common;
using Install.ViewModel;

namespace Install.View
{
    /// <summary>
    /// Interaction logic for LicenseContentView.xaml
    /// </summary>
    public partial class LicenseContentView : Common.BasePage
    {
        private readonly LicenseContentViewModel licenseContentViewModel;
        private bool isScrollEnd = false;
        /// <summary>
        /// The caller supplies these handlers, and they are the only way this page changes the
        /// state of the Next button.
        /// </summary>
        private MainWindowViewModel.EnableButtonNextEventHandler eventEnableButtonNext;
        private MainWindowViewModel.DisableButtonNextEventHandler eventDisableButtonNext;
        public bool IsEnableGA { get; set; }
        public LicenseContentView(MainWindowViewModel.EnableButtonNextEventHandler eventEnable, MainWindowViewModel.DisableButtonNextEventHandler disableButton)
        {
            try
            {
                InitializeComponent();
                this.FlowDirection = CultureService.SettingFlowDirection();
                // The view model receives the named page and rich text box elements, so
                // InitializeComponent has to run before this line.
                licenseContentViewModel = new LicenseContentViewModel(licensePage, licenseContent);
                DataContext = licenseContentViewModel;
                SetContentToLicenseAndEnableButtonNext(eventEnable);
                eventEnableButtonNext = eventEnable;
                eventDisableButtonNext = disableButton;
                // This is an absolute file URI next to the running executable, so
                // Hyperlink_RequestNavigate takes its file branch and opens the local path.
                Uri referReadmeUri = new Uri(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), Constants.RelativePathForReadme));
                var linkTextReadme = Properties.Resources.UI_EULA_README;
                var wholeTextRefer = string.Format(CultureInfo.InvariantCulture, Properties.Resources.UI_EULA_REFER_README, linkTextReadme);
                var listInlines = GetTextWithHyperLink(wholeTextRefer, linkTextReadme, referReadmeUri);
                foreach (var item in listInlines)
                {
                    // Only the link part of the readme sentence is bold; the text around it stays
                    // normal.
                    if (item is Hyperlink)
                    {
                        item.FontWeight = FontWeights.Bold;
                    }
                }
                referReadme.Inlines.AddRange(listInlines);
            }
            catch (System.InvalidOperationException ex)
            {
                // Only InvalidOperationException is caught and logged; any other exception still
                // propagates out of the constructor.
                Common.Log.Logger.WriteError(ex, false);
            }
        }

        private void SetContentToLicenseAndEnableButtonNext(MainWindowViewModel.EnableButtonNextEventHandler eventEnable)
        {

            this.licenseContent.Focus();
            // Subtracting the vertical scrollbar width keeps the document's page inside the
            // visible area, so lines wrap before they reach the scrollbar.
            licenseContent.Document.PageWidth = licenseContent.Width - SystemParameters.VerticalScrollBarWidth;

            using (MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(Properties.Resources.License)))
            {
                // Loading into the selection replaces the selected content of the document with
                // the RTF text taken from the resource string.
                this.licenseContent.Selection.Load(stream, DataFormats.Rtf);
            }

            TextPointer tpStart = licenseContent.Document.ContentStart;
            TextPointer tpEnd = licenseContent.Document.ContentStart;
            // Both pointers are ContentStart, so the selection collapses to the top of the
            // document and no text stays highlighted after loading.
            licenseContent.Selection.Select(tpStart, tpEnd);

            eventEnableButtonNext = eventEnable;
        }

        private void ScrollChangedLicenseContent(object sender, ScrollChangedEventArgs e)
        {
            if (isScrollEnd)
            {
                return;
            }

            // Both sides are truncated to int to absorb fractional layout values. For example,
            // offset 480.6 plus viewport 120.2 gives 600, extent 600.9 gives 600, and 600 >= 600
            // counts as the end.
            if (((int)(e.VerticalOffset + licenseContent.ViewportHeight)) >= (int)licenseContent.ExtentHeight)
            {
                // This latch makes the end-of-scroll step run only once; this class never clears
                // it.
                isScrollEnd = true;
                this.licenseContentViewModel.IsEnableGA = true;
                eventEnableButtonNext?.Invoke(null, null);
            }
        }

        private void CheckboxEulaSendInfo_Checked(object sender, RoutedEventArgs e)
        {
            UpdateIsEnableGA(sender as CheckBox);
            // Next is enabled only when both the EULA and the server agreement flags are set.
            if (licenseContentViewModel != null && licenseContentViewModel.IsCheckEulaAgree && licenseContentViewModel.IsCheckServerIPAgree)
            {
                eventEnableButtonNext.Invoke(sender, e);
            }

        }

        private void CheckboxEulaSendInfo_Unchecked(object sender, RoutedEventArgs e)
        {
            UpdateIsEnableGA(sender as CheckBox);
            // Disabling is considered only when both agreement checkboxes are visible.
            // DisableButtonNext then disables Next if either of them is unchecked.
            if (licenseContentViewModel != null && licenseContentViewModel.IsDisplayEulaAgree == Visibility.Visible && licenseContentViewModel.IsDisplayServerIPAgree == Visibility.Visible)
            {
                DisableButtonNext(sender, e);
            }

        }

        private void DisableButtonNext(object sender, RoutedEventArgs e)
        {
            if (!licenseContentViewModel.IsCheckEulaAgree || !licenseContentViewModel.IsCheckServerIPAgree)
            {
                eventDisableButtonNext.Invoke(sender, e);
            }
        }

        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            try
            {
                string uri;
                // File URIs are opened by their local path and other URIs by their absolute form,
                // and the shell opens either one with its default handler.
                if (e.Uri.Scheme == Uri.UriSchemeFile)
                {
                    uri = e.Uri.LocalPath;
                }
                else { uri = e.Uri.AbsoluteUri; }
                Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
            }
            catch (System.Exception ex)
            {
                Common.Log.Logger.WriteError(ex, false);
            }

            // The event is marked handled even when starting the process fails, so navigation does
            // not continue to a hosting frame.
            e.Handled = true;
        }

        private void UpdateIsEnableGA(CheckBox checkBox)
        {
            IsEnableGA = checkBox.IsChecked.Value;
            // The value from the checkbox is overwritten at once, so IsEnableGA ends up equal to
            // the view model's IsCheckGA.
            IsEnableGA = this.licenseContentViewModel.IsCheckGA;
        }

        private void HyperLink_MouseEnter(object sender, MouseEventArgs e)
        {
            (sender as Hyperlink).Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#005E5E");
            (sender as Hyperlink).TextDecorations = TextDecorations.Underline;
        }
        /// <summary>
        /// This restores the same brush the link is created with in GetTextWithHyperLink and
        /// removes the underline.
        /// </summary>
        private void HyperLink_MouseLeave(object sender, MouseEventArgs e)
        {
            (sender as Hyperlink).Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#007373");
            (sender as Hyperlink).TextDecorations = null;
        }
        private void HyperLink_MouseDown(object sender, MouseButtonEventArgs e)
        {
            (sender as Hyperlink).Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#003B3B");
            (sender as Hyperlink).TextDecorations = TextDecorations.Underline;
        }

        /// <summary>
        /// Clicking the label flips the EULA agreement flag, just as a checkbox click would.
        /// </summary>
        private void LabelEulaAgree_Checked(object sender, MouseButtonEventArgs e)
        {
            licenseContentViewModel.IsCheckEulaAgree = !licenseContentViewModel.IsCheckEulaAgree;
        }

        private void LabelServerAgree_Checked(object sender, MouseButtonEventArgs e)
        {
            licenseContentViewModel.IsCheckServerIPAgree = !licenseContentViewModel.IsCheckServerIPAgree;
        }

        /// <summary>
        /// The link is split at its first match. For example, "See Readme for details" with link
        /// "Readme" has pos 4 and yields "See ", then the link, then " for details", because
        /// linkEnd is 10 and the length is 22.
        /// </summary>
        private List<Inline> GetTextWithHyperLink(string baseText, string linkText, Uri linkUri)
        {
            var listInlines = new List<Inline>();

            try
            {
                int pos = baseText.IndexOf(linkText, StringComparison.CurrentCulture);
                // If the link text is not found, the whole text becomes one plain run and no link
                // is added.
                if (pos == -1) // there's no link
                {
                    listInlines.Add(new Run(baseText));
                    return listInlines;
                }
                var textBefore = new Run(baseText.Substring(0, pos));
                listInlines.Add(textBefore);
                var link = new Hyperlink(new Run(linkText))
                {
                    Foreground = (SolidColorBrush)new BrushConverter().ConvertFrom("#007373"),
                    TextDecorations = null,
                    NavigateUri = linkUri,
                };
                link.RequestNavigate += new RequestNavigateEventHandler(Hyperlink_RequestNavigate);
                link.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(HyperLink_MouseDown);
                link.MouseEnter += new MouseEventHandler(HyperLink_MouseEnter);
                link.MouseLeave += new MouseEventHandler(HyperLink_MouseLeave);

                listInlines.Add(link);
                var linkEnd = pos + linkText.Length;
                // When the link ends the text, no empty trailing run is added. An empty leading
                // run is still added when the link starts at position 0.
                if (baseText.Length - linkEnd > 0)
                {
                    var textAfter = new Run(baseText.Substring(linkEnd));
                    listInlines.Add(textAfter);
                }
                return listInlines;
            }
            catch (Exception ex)
            {
                Common.Log.Logger.WriteError(ex, false);
                // On failure the caller still gets one run: the base text, or empty text when it
                // is null or empty.
                var baseTextOrEmpty = !string.IsNullOrEmpty(baseText) ? baseText : string.Empty;
                listInlines.Add(new Run(baseTextOrEmpty));
                return listInlines;
            }
        }
    }
}
