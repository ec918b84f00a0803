namespace Galvitix.Core.Providers.Fotolia.Impl
{
	/// <summary>
	/// Represents a Fotolia category
	/// </summary>
	internal class FotoliaCategory
	{
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public int Id
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		public string Name 
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the sub categories count.
		/// </summary>
		/// <value>The sub categories count.</value>
		public int SubCategoriesCount
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the sub categories.
		/// </summary>
		/// <value>The sub categories.</value>
		public FotoliaCategory[] SubCategories 
		{
			get;
			set;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="FotoliaCategory"/> class.
		/// </summary>
		public FotoliaCategory()
		{
			// Starts as an empty array so callers can iterate without a null check; a later
			// assignment may still set it to null.
			this.SubCategories = new FotoliaCategory[0];
		}
	}
}
