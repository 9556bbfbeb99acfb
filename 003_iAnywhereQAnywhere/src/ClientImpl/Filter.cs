namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// Selects beans. OrderBy lists the expressions to sort by, or is null.
	/// </summary>
	internal class Filter
	{
		public string[] OrderBy { get; set; }
	}

	/// <summary>
	/// Matches each key property with a parameter, in key order.
	/// </summary>
	internal class FilterByKeys : Filter
	{
		public FilterByKeys(string[] keys)
		{
			Keys = keys;
		}

		public string[] Keys { get; set; }
	}

	/// <summary>
	/// A SQL condition, with '?' for its parameters. The second argument is not used.
	/// </summary>
	internal class FilterByCondition : Filter
	{
		public FilterByCondition(string condition, int reserved, string[] orderBy)
		{
			Condition = condition;
			OrderBy = orderBy;
		}

		public string Condition { get; set; }
	}

	/// <summary>
	/// A condition over more tables than the repository's own: ExtendedFrom follows its from clause.
	/// </summary>
	internal class FilterBySelector : FilterByCondition
	{
		public FilterBySelector(string condition, string extendedFrom) : base(condition, 0, null)
		{
			ExtendedFrom = extendedFrom;
		}

		public string ExtendedFrom { get; set; }
	}
}
