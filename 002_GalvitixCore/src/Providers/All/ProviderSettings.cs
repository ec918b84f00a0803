/*
 * Holds one provider's enabled flag and search options, identified only by its ProviderType.
 * Equals and GetHashCode use nothing but the type, so collections treat two settings for the same
 * provider as the same item whatever their flag or options. Changes to IsEnabled are announced
 * through PropertyChanged for bindings, and Clone gives an independent copy.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Galvitix.Core.Providers.All
{
    public class ProviderSettings : INotifyPropertyChanged
    {
        #region Public properties

		public ProviderType ProviderType { get; set; }

        public ProviderSearchOptions SearchOptions { get; set; }
        
        #endregion

        #region Private fields

        private bool m_isEnabled;
        
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region C'tor

        public ProviderSettings()
        {
            SearchOptions = new ProviderSearchOptions();
        }

        public ProviderSettings(ProviderType providerType, bool isEnabled, ProviderSearchOptions searchOptions)
        {
            // No handler can be attached yet, so this assignment raises no event. A null
            // searchOptions is stored as given, unlike the parameterless constructor, which
            // creates default options.
            IsEnabled = isEnabled;
            ProviderType = providerType; 
            SearchOptions = searchOptions;
        }

        #endregion

        #region Public methods
        
        public ProviderSettings Clone()
        {
            // The parameterless constructor gives the clone fresh default options, which it keeps
            // when SearchOptions is null. PropertyChanged handlers are not carried over to the
            // clone.
            ProviderSettings clone = new ProviderSettings();

            clone.IsEnabled = IsEnabled;
            clone.ProviderType = ProviderType;
            if (SearchOptions != null)
            {
                clone.SearchOptions = SearchOptions.Clone();
            }

            return clone;
        }

        #endregion

        #region Object overridden methods

        public override bool Equals(object obj)
        {
            if (obj is ProviderSettings)
            {
                ProviderSettings settings = (ProviderSettings)obj;

                return settings.ProviderType.Equals(ProviderType);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return ProviderType.GetHashCode();
        }
        
        #endregion

		#region Public properties

		public bool IsEnabled
		{
			get { return m_isEnabled; }
			// The event fires on every set, even when the value is unchanged.
			set
			{
				m_isEnabled = value;
				if (PropertyChanged != null)
				{
					PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
				}
			}
		} 
		
		#endregion
	}
}
