namespace Database {
	/// <summary>
	/// Represents the method that will handle delegates for asynchronous Querys
	/// </summary>
	public delegate void QueryCallback(string data);
}
