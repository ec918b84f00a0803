/*
 * Models the parameters of a Fotolia search and turns them into an XML-RPC struct for the
 * CookComputing.XmlRpc library. The constructor sets sentinel defaults: -1 for ids, null for
 * strings, US English for language and relevance for order. ToXmlRpcStruct adds a key only when
 * its property differs from that sentinel, so unset fields are left out of the request. Limit and
 * offset are always sent.
 */
using CookComputing.XmlRpc;

namespace Galvitix.Core.Providers.Fotolia.Impl
{
	class FotoliaApiSearchOptions
	{
        #region Constructor

	    public FotoliaApiSearchOptions()
		{
            //default options
			Language = FotoliaLanguage.EnglishUs;
            Query = null;
            // -1 means unset; ToXmlRpcStruct sends an id only when it is greater than -1, so 0 is
            // sent.
            CreatorId = -1;
            RepresentativeCategoryId = -1;
            ConceptualCategoryId = -1;
            GalleyId = -1;
            ColorName = null;
            CountryId = -1;
            MediaId = -1;
            MediaIdModel = -1;
            MediaIdSeries = -1;
            MediaIdSimilar = -1;
            // Starts non-null, so a filters struct is sent unless a caller sets this to null.
            Filters = new FotoliaFilters();
            Order = FotoliaOrder.Relevance;
            // With every default left in place, the struct holds only filters, limit 32 and offset
            // 0.
            Limit = 32;
            Offset = 0;
            IsDetailed = false;
		}
        #endregion

		#region Public properties

		public FotoliaLanguage Language { get; set; }
		public string Query { get; set; }
		public int CreatorId { get; set; }
		public int RepresentativeCategoryId { get; set; }
		public int ConceptualCategoryId { get; set; }
		public int GalleyId { get; set; }
		public string ColorName { get; set; }
		public int CountryId { get; set; }
		public int MediaId { get; set; }
		public int MediaIdModel { get; set; }
		public int MediaIdSeries { get; set; }
		public int MediaIdSimilar { get; set; }
		public FotoliaFilters Filters { get; set; }
		public FotoliaOrder Order { get; set; }
		public int Limit { get; set; }
		public int Offset { get; set; }
		public bool IsDetailed { get; set; }
		#endregion

		#region Public methods

		public XmlRpcStruct ToXmlRpcStruct()
		{
			XmlRpcStruct xmlRpcStruct = new XmlRpcStruct();
			if (Language != FotoliaLanguage.EnglishUs)
			{
				// The language is sent as its enum's integer value.
				xmlRpcStruct.Add("language_id", (int) Language);
			}
			if (Query != null)
			{
				xmlRpcStruct.Add("words", Query);
			}
			if (CreatorId > -1)
			{
				xmlRpcStruct.Add("creator_id", CreatorId);
			}
			if (RepresentativeCategoryId > -1)
			{
				xmlRpcStruct.Add("cat1_id", RepresentativeCategoryId);
			}
			if (ConceptualCategoryId > -1)
			{
				xmlRpcStruct.Add("cat2_id", ConceptualCategoryId);
			}
			if (GalleyId > -1)
			{
				xmlRpcStruct.Add("gallery_id", GalleyId);
			}
			if (ColorName != null)
			{
				xmlRpcStruct.Add("color_name", ColorName);
			}
			if (CountryId > -1)
			{
				xmlRpcStruct.Add("country_id", CountryId);
			}
			if (MediaId > -1)
			{
				xmlRpcStruct.Add("media_id", MediaId);
			}
			if (MediaIdModel > -1)
			{
				xmlRpcStruct.Add("model_id", MediaIdModel);
			}
			if (MediaIdSeries > -1)
			{
				xmlRpcStruct.Add("serie_id", MediaIdSeries);
			}
			if (MediaIdSimilar > -1)
			{
				xmlRpcStruct.Add("similia_id", MediaIdSimilar);
			}
			if (Filters != null)
			{
					xmlRpcStruct.Add("filters", Filters.ToXmlRpcStruct());
			}
			// Relevance is left out as the default, and the default branch maps any order not
			// listed to "relevance".
			if (Order != FotoliaOrder.Relevance)
			{
				string value;
				switch (Order)
				{
					case FotoliaOrder.Price:
						value = "price_1";
						break;
					case FotoliaOrder.Creation:
						value = "creation";
						break;
					case FotoliaOrder.Views:
						value = "nb_views";
						break;
					case FotoliaOrder.Downloads:
						value = "nb_downloads";
						break;
					default:
						value = "relevance";
						break;
				}
				xmlRpcStruct.Add("order", value);
			}
            xmlRpcStruct.Add("limit", Limit);
            xmlRpcStruct.Add("offset", Offset);

			if (IsDetailed)
			{
				// Sent as 1 only when detailed results are requested; otherwise the key is absent.
				xmlRpcStruct.Add("detail_level", 1); 
			}
			return xmlRpcStruct;
		}
		#endregion
	}
}
