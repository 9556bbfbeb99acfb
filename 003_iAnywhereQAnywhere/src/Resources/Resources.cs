namespace iAnywhere.QAnywhere.Resources
{
	/// <summary>
	/// The library's resources. BeanRepositoryDB imports this namespace but looks nothing up in it.
	/// </summary>
	internal static class Resources
	{
	}
}
