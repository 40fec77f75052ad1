namespace Database.Operators {
	/// <summary>
	/// Defines the relationship between two values
	/// </summary>
	public enum WhereType
	{
		/// <summary>
		/// Order sets each member's numeric value, so reordering changes any stored or compared
		/// values.
		/// </summary>
		Equal,
		NotEqual,
		GreaterThan,
		LessThan,
		GreaterThanOrEqual,
		LessThanOrEqual
	}
}
