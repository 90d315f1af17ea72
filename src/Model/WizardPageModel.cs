using System.Windows.Media;
using Install.Common;

namespace Install.Model
{
    /// <summary>
    /// One step of the wizard in the main window's step list.
    /// </summary>
    public class WizardPageModel : PropertyChangedBase
    {
        private ImageSource imagePath;
        private ImageSource linePath;
        private string statusPage;

        /// <summary>
        /// Gets or sets the step's icon (normal, current or finished)
        /// </summary>
        public ImageSource ImagePath
        {
            get { return this.imagePath; }
            set { this.SetProperty(ref this.imagePath, value); }
        }

        /// <summary>
        /// Gets or sets the line drawn below the step
        /// </summary>
        public ImageSource LinePath
        {
            get { return this.linePath; }
            set { this.SetProperty(ref this.linePath, value); }
        }

        /// <summary>
        /// Gets or sets the step's position (0 to 5)
        /// </summary>
        public int IndexPage { get; set; }

        /// <summary>
        /// Gets or sets the step's state: "Normal", "CurrentPage", "Finisher" or "FinisherAhead"
        /// </summary>
        public string StatusPage
        {
            get { return this.statusPage; }
            set { this.SetProperty(ref this.statusPage, value); }
        }

        /// <summary>
        /// Gets or sets the step's name
        /// </summary>
        public string PageName { get; set; }
    }
}
