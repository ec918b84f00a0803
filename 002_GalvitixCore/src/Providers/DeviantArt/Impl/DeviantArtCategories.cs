/*
 * Loads the DeviantArt category tree from an embedded XML resource into the static Categories list
 * the first time the class is used. The static constructor passes each top-level
 * categories/category element to ParseCategories. ParseCategories recurses into nested category
 * elements, links each child to its parent, and seals each child list once it is filled. Any
 * exception is logged, not thrown. After a failed load, Categories stays unsealed and holds only
 * the categories added before the failure.
 */
using Galvitix.Core.Collections;
using System;
using System.Xml;

namespace Galvitix.Core.Providers.DeviantArt.Impl
{
	/// <summary>
	/// Contains the categories name and path for every DeviantArt object
	/// </summary>
	internal static class DeviantArtCategories
	{
        // Constants

        private const string CATEGORIES_RESOURCE = "Providers/DeviantArt/Impl/DeviantArtCategories.xml";

		// Fields

		/// <summary>
		/// The base readonly array of Categories
		/// </summary>
        public static readonly SealableList<DeviantArtRelativeCategory> Categories;

		// Algorithmica

		/// <summary>
		/// Default register ctor
		/// </summary>
        static DeviantArtCategories()
		{
            // The list is created before the try, so Categories is never null, even when loading
            // fails.
            Categories = new SealableList<DeviantArtRelativeCategory>();

			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load( Utils.ResourceUtil.LoadResourceStream(CATEGORIES_RESOURCE));

				XmlNodeList nodes = doc.SelectNodes("categories/category");

				if (nodes == null)
				{
					return;
				}

				foreach (XmlNode node in nodes)
				{
					DeviantArtRelativeCategory category = ParseCategories(node, null);

					if (category == null)
					{
						continue;
					}
					
					Categories.Add(category);
				}

                // Sealing happens only after every top-level category has been added.
                Categories.Seal();
			}
			catch (Exception ex)
			{
				if (Logging.Log.Error()) 
				    Logging.Log.Error("Exception caught while trying to initialize DeviantArtCategories in it's constructor", ex);
			}
		}

		/// <summary>
		/// Parses a child category in recursion
		/// </summary>
		/// <param name="categoryNode"></param>
		/// <param name="parentCategory"></param>
		/// <returns></returns>
		private static DeviantArtRelativeCategory ParseCategories(XmlNode categoryNode, DeviantArtRelativeCategory parentCategory)
		{
			// Both attributes are read directly, so an element without one of them throws, and the
			// constructor's catch ends the whole load.
			string name = categoryNode.Attributes["name"].Value;
			string path = categoryNode.Attributes["path"].Value;

			// A child gets its parent in the ToDeviantArtCategory form; top-level categories get
			// null.
			DeviantArtRelativeCategory category = new DeviantArtRelativeCategory(name, path, parentCategory == null ? null : parentCategory.ToDeviantArtCategory());

			XmlNodeList childCategories = categoryNode.SelectNodes("category");

			if (childCategories == null)
			{
				return null;
			}

			foreach (XmlNode childCategory in childCategories)
			{
				DeviantArtRelativeCategory childCategoryObj = ParseCategories(childCategory, category);

				if (childCategoryObj != null)
				{
					category.ChildCategories.Add(childCategoryObj);
				}
			}

            // Each child list is sealed only after all of its children have been parsed and added.
            category.ChildCategories.Seal();
			return category;
		}
	}
}
