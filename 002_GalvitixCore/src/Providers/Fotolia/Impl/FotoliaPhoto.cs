/*
 * Holds one Fotolia photo record as parsed from an XML-RPC response struct. The parameterless
 * constructor gives every collection and thumbnail a non-null default, and the struct constructor
 * chains to it and then fills fields from named keys. Identity, creator, link, three thumbnail
 * sizes and licenses are read unconditionally, while keywords, view and download counts and
 * creation date are read only when present.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Galvitix.Core.Providers.Fotolia.Impl
{
	internal class FotoliaPhoto
	{
		public int Id { get; set; }
		public string Title { get; set; }
		public int Views { get; set; }
		public int CreatorId { get; set; }
		public int Downloads { get; set; }
		public string[] Keywords { get; set; }
		public string CreatorName { get; set; }
		public string AffiliationUrl { get; set; }
		public DateTime CreationDate { get; set; }
		public Dictionary<FotoliaLicense, FotoliaLicenseDetails> Licenses { get; set; }
		public FotoliaSizeDetails TinyThumbnail { get; set; }
		public FotoliaSizeDetails SmallThumbnail { get; set; }
		public FotoliaSizeDetails LargeThumbnail { get; set; }

		public FotoliaPhoto()
		{
			Licenses = new Dictionary<FotoliaLicense, FotoliaLicenseDetails>();
			TinyThumbnail = new FotoliaSizeDetails();
			LargeThumbnail = new FotoliaSizeDetails();
			SmallThumbnail = new FotoliaSizeDetails();
			Keywords = new string[0];
		}
		
		/// <summary>
		/// A null struct leaves the defaults in place.
		/// </summary>
		public FotoliaPhoto(IDictionary rpcStruct) : this()
		{
			if (rpcStruct == null)
				return;
			// Required keys: a missing key or a value of another type makes the cast, ToString or
			// int.Parse throw.
			Id = (int)rpcStruct["id"];
			Title = rpcStruct["title"].ToString();
			CreatorId = (int)rpcStruct["creator_id"];
			CreatorName = rpcStruct["creator_name"].ToString();
			AffiliationUrl = rpcStruct["affiliation_link"].ToString();
			// Thumbnail sizes are parsed from their string form, so they work whether the struct
			// holds numbers or numeric strings.
			TinyThumbnail.Width = int.Parse(rpcStruct["thumbnail_30_width"].ToString());
			TinyThumbnail.Height = int.Parse(rpcStruct["thumbnail_30_height"].ToString());
			TinyThumbnail.Url = rpcStruct["thumbnail_30_url"].ToString();

			SmallThumbnail.Width = int.Parse(rpcStruct["thumbnail_110_width"].ToString());
			SmallThumbnail.Height = int.Parse(rpcStruct["thumbnail_110_height"].ToString());
			SmallThumbnail.Url = rpcStruct["thumbnail_110_url"].ToString();

			LargeThumbnail.Width = int.Parse(rpcStruct["thumbnail_400_width"].ToString());
			LargeThumbnail.Height = int.Parse(rpcStruct["thumbnail_400_height"].ToString());
			LargeThumbnail.Url = rpcStruct["thumbnail_400_url"].ToString();
			
			// Each license entry must be a Hashtable; names outside the listed codes leave license
			// null and are skipped.
			foreach (Hashtable licenseStruct in (object[])rpcStruct["licenses"])
			{
				FotoliaLicense? license = null;
				switch (licenseStruct["name"].ToString())
				{
					case "XS":
						license = FotoliaLicense.XS;
						break;
					case "S":
						license = FotoliaLicense.S;
						break;
					case "M":
						license = FotoliaLicense.M;
						break;
					case "L":
						license = FotoliaLicense.L;
						break;
					case "XL":
						license = FotoliaLicense.XL;
						break;
					case "XXL":
						license = FotoliaLicense.XXL;
						break;
					case "XXXL":
						license = FotoliaLicense.XXXL;
						break;
					case "X":
						license = FotoliaLicense.X;
						break;
					case "E":
						license = FotoliaLicense.E;
						break;

				}
				if (license.HasValue)
				{
					var licenseDetails = new FotoliaLicenseDetails();
					licenseDetails.Price = (int)licenseStruct["price"];
					// Add throws if the same license name appears twice.
					Licenses.Add(license.Value, licenseDetails);
				}
			}

			if (rpcStruct.Contains("keywords"))
			{
				// Split on commas only, so "sky, blue" yields "sky" and " blue" with the space
				// kept.
				Keywords = rpcStruct["keywords"].ToString().Split(new[] {','});
			}

			if (rpcStruct.Contains("nb_views"))
			{
				Views = (int)rpcStruct["nb_views"];
			}

			if (rpcStruct.Contains("nb_downloads"))
			{
				Downloads = (int)rpcStruct["nb_downloads"];
			}

			if (rpcStruct.Contains("creation_date"))
			{
				// Invariant culture keeps date parsing independent of the machine's regional
				// settings.
				CreationDate = DateTime.Parse(rpcStruct["creation_date"].ToString(), System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}
}
