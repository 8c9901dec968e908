using System;
using System.ComponentModel;
using System.Globalization;
using System.Resources;

namespace GarriVan
{
    /// <summary>
    /// An attribute we can use to annotate our properites with descriptions.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// True if we described it.
        /// </summary>
        private bool _localized;
    
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="text">The default description text if not found.</param>
        public LocalizedDescriptionAttribute( string text ) : base( text )
        {
            _localized = false;
        }
    
        /// <summary>
        /// This property calls the component of resources that handle localization
        /// So the correct string is returned according to the local
        /// </summary>
        public override string Description
        {
            get
            {
                // The resource lookup runs once, using DescriptionValue as the key, and later
                // calls return the cached text.
                if (!_localized) 
                {
                    _localized = true;
                    try
                    {
                        string resource = Properties.Resources.ResourceManager.GetString(DescriptionValue,CultureInfo.CurrentUICulture);
                        // When no resource matches the key, the constructor text is kept as the
                        // description.
                        if (resource != null)
                            DescriptionValue = resource;
                    }
                    // Turn off all the exceptions ... the only one we have to worry about
                    // is when we get somehow wrong with the Resource File and return to
                    // the default message.
                    catch (InvalidOperationException) // Resource not correct, cannot be loaded ...
                    {
                    } 
                    catch (MissingManifestResourceException)
                    { // No resource found of required type
                    }
                }
                return base.Description;
            }
        }
    }
}
