using System;
using Install.Common;

namespace Install.Model
{
    /// <summary>
    /// A printer found by the search or added by hand.
    /// </summary>
    public class Printer : PropertyChangedBase
    {
        private bool isSelected;

        /// <summary>
        /// Initializes a new instance of the <see cref="Printer" /> class.
        /// </summary>
        public Printer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Printer" /> class.
        /// </summary>
        /// <param name="name">Model name</param>
        /// <param name="connection">"USB" or the printer's IP address</param>
        /// <param name="description">Description (location)</param>
        /// <param name="isSelected">Selected for install</param>
        public Printer(string name, string connection, string description, bool isSelected)
        {
            this.Name = name;
            this.ConnectionTypeStr = connection;
            this.Description = description;
            this.IsSelected = isSelected;
            if (string.Equals(connection, "USB", StringComparison.OrdinalIgnoreCase))
            {
                this.ConnectionType = ConnectionType.USB;
            }
            else
            {
                this.ConnectionType = ConnectionType.NET;
                this.IPAddress = connection;
            }
        }

        /// <summary>
        /// Gets or sets the model name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the IP address (network printers)
        /// </summary>
        public string IPAddress { get; set; }

        /// <summary>
        /// Gets or sets the connection shown to the user: the IP address or "USB"
        /// </summary>
        public string ConnectionTypeStr { get; set; }

        /// <summary>
        /// Gets or sets the connection type
        /// </summary>
        public ConnectionType ConnectionType { get; set; }

        /// <summary>
        /// Gets or sets the description (location)
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the destination of the model (NB, NBAP, OB, OBAP)
        /// </summary>
        public string Destination { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets a value indicating whether the printer is selected for install
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.SetProperty(ref this.isSelected, value); }
        }
    }
}
