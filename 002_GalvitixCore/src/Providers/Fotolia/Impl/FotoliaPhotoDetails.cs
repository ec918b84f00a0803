/*
 * Holds one photo's view and download counts, creation date and per-license pixel size and dpi,
 * filled from an RPC response dictionary. The dictionary constructor chains to the parameterless
 * one so it starts with an empty license map, then reads fixed keys and turns each license entry
 * into a map item.
 */
namespace Galvitix.Core.Providers.Fotolia.Impl
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Represent photo details data.
    /// </summary>
    internal class FotoliaPhotoDetails
    {
        /// <summary>
        /// Number of views.
        /// </summary>
        public int Views { get; set; }

        /// <summary>
        /// Number of downloads.
        /// </summary>
        public int Downloads { get; set; }

        /// <summary>
        /// Creation date.
        /// </summary>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Sizes available.
        /// </summary>
        public Dictionary<FotoliaLicense, FotoliaLicenseDetails> Licenses { get; set; }

        /// <summary>
        /// Default contructor.
        /// </summary>
        public FotoliaPhotoDetails()
        {
            // The dictionary constructor chains here, so Licenses starts empty even when the
            // response has no license details.
            Licenses = new Dictionary<FotoliaLicense, FotoliaLicenseDetails>();
        }

        /// <summary>
        /// Contructor from a dictionary.
        /// </summary>
        /// <param name="rpcStruct">The dictionary.</param>
        public FotoliaPhotoDetails(IDictionary rpcStruct) : this()
        {
            // These are unboxing casts: each value must be a boxed int, so a missing key or a
            // value of another type throws.
            Views = (int)rpcStruct["nb_views"];
            Downloads = (int)rpcStruct["nb_downloads"];

            // Parsed in the invariant culture; an unparseable date throws FormatException.
            CreationDate = DateTime.Parse(rpcStruct["creation_date"].ToString(), System.Globalization.CultureInfo.InvariantCulture);

            // A missing or non-dictionary licenses_details entry leaves Licenses empty instead of
            // failing.
            IDictionary licenses = rpcStruct["licenses_details"] as IDictionary;
            if (licenses == null)
            {
                return;
            }

            // Only the values are read and the outer keys are ignored; each value must be a
            // Hashtable, or the cast throws.
            foreach (object license in licenses.Values)
            {
                Hashtable licenseHashtable = (Hashtable)license;

                FotoliaLicenseDetails details = new FotoliaLicenseDetails();
                // Width, height and dpi are parsed from their text form with the current culture,
                // so the raw values may be numbers or strings.
                details.Width = int.Parse(licenseHashtable["width"].ToString()); 
                details.Height = int.Parse(licenseHashtable["height"].ToString());
                details.Dpi = int.Parse(licenseHashtable["dpi"].ToString());

                FotoliaLicense? licenseValue = null;

                // A name other than the eight listed codes leaves licenseValue null, so that
                // license is dropped without error.
                switch (licenseHashtable["license_name"].ToString())
	            {
                    case "XS":
                        licenseValue = FotoliaLicense.XS;
                        break;
                    case "S":
                        licenseValue = FotoliaLicense.S;
                        break;
                    case "M":
                        licenseValue = FotoliaLicense.M;
                        break;
                    case "L":
                        licenseValue = FotoliaLicense.L;
                        break;
                    case "XL":
                        licenseValue = FotoliaLicense.XL;
                        break;
                    case "XXL":
                        licenseValue = FotoliaLicense.XXL;
                        break;
                    case "X":
                        licenseValue = FotoliaLicense.X;
                        break;
                    case "E":
                        licenseValue = FotoliaLicense.E;
                        break;
	            }

                // For example, an entry named M with width 1200 becomes Licenses[M] with Width
                // 1200; a second entry with the same name makes Add throw ArgumentException.
                if (licenseValue.HasValue)
                {
                    Licenses.Add(licenseValue.Value, details);
                }
            }
        }
    }
}
