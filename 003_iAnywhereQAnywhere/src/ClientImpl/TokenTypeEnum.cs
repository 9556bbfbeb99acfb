namespace iAnywhere.QAnywhere.ClientImpl
{
	/// <summary>
	/// The kind of a Token. Nothing in this library makes tokens yet, so it names no kind.
	/// </summary>
	enum TokenTypeEnum
	{
	}
}
