namespace iAnywhere.QAnywhere.ClientImpl
{
	internal enum JoinTypeType
	{
		CROSS,
		LOJ
	}

	/// <summary>
	/// Maps a bean onto one table: its key properties, which properties are read and written (an
	/// include list, or else an exclude list, or else all), and how the table joins the one before
	/// it.
	/// </summary>
	internal class SchemaHelper
	{
		public string TableName { get; set; }
		public string CorrelationName { get; set; }
		public string[] Keys { get; set; }
		public string[] IncludeReadableProps { get; set; }
		public string[] ExcludeReadableProps { get; set; }
		public string[] IncludeWritableProps { get; set; }
		public string[] ExcludeWritableProps { get; set; }
		public JoinTypeType JoinType { get; set; }
		public string JoinCondition { get; set; }
	}
}
